using System.Xml.Serialization;

/// <summary>
/// The names of the objects in one language. The word at index N names object number N.
/// </summary>
[XmlRoot("WordsCollection")]
public class WordsContainer
{
    [XmlArray("Words")]
    [XmlArrayItem("Word")]
    public Word[] Words;

    public static WordsContainer Load(string path)
    {
        return UIContainer.LoadXml<WordsContainer>(path);
    }
}

public class Word
{
    [XmlAttribute]
    public string NameId;
}
