/*
 * XML-serialized list of UI words stored as a text asset in Resources. Load reads a UICollection
 * root element whose UIWords array holds UIWord items. LoadXml parses the asset's text with DTD
 * processing prohibited and no resolver, so no document type declarations or external references
 * are processed.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("UICollection")]
public class UIContainer
{
    [XmlArray("UIWords")]
    [XmlArrayItem("UIWord")]
    public UIWord[] UIWords;

    public static UIContainer Load(string path)
    {
        return LoadXml<UIContainer>(path);
    }

    /// <summary>
    /// Reads an XML document from Resources into T; WordsContainer loads its words the same way.
    /// </summary>
    public static T LoadXml<T>(string path) where T : class
    {
        // Resources.Load returns null when no asset exists at the path, and then reading _xml.text
        // throws.
        TextAsset _xml = Resources.Load<TextAsset>(path);

        XmlSerializer serializer = new XmlSerializer(typeof(T));

        StringReader reader = new StringReader(_xml.text);

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Prohibit;
        settings.XmlResolver = null;

        T collection;
        using (XmlReader xmlReader = XmlReader.Create(reader, settings))
        {
            // Malformed XML makes Deserialize throw InvalidOperationException, so the method
            // returns a result only on a successful parse.
            collection = serializer.Deserialize(xmlReader) as T;
        }

        reader.Close();

        return collection;
    }
}
