using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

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
        TextAsset _xml = Resources.Load<TextAsset>(path);

        XmlSerializer serializer = new XmlSerializer(typeof(WordsContainer));

        StringReader reader = new StringReader(_xml.text);

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;

        WordsContainer collection;
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            collection = serializer.Deserialize(xmlReader) as WordsContainer;
        }

        reader.Close();

        return collection;
    }
}

public class Word
{
    [XmlAttribute]
    public string NameId;
}
