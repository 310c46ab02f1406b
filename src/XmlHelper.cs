using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes T as XML. A serialized string is UTF-8 with its byte-order mark, decoded, so it
/// starts with '\uFEFF' and then the XML declaration; GameDataManager relies on that in its save.
/// </summary>
public class XmlHelper<T>
{
    public T DeserializeObjectToString(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        // A leading byte-order mark character is not valid XML text, so it is dropped first.
        using (StringReader reader = new StringReader(xml.TrimStart('\uFEFF')))
        {
            return (T)serializer.Deserialize(reader);
        }
    }

    public string SerializeObjectToString(T obj)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (MemoryStream stream = new MemoryStream())
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(true);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    /// <summary>
    /// Reads a text asset from Resources, e.g. "AdConfig.xml" is loaded as "AdConfig".
    /// </summary>
    public T ReadData(string file)
    {
        return DeserializeObjectToString(Resources.Load(Path.ChangeExtension(file, null)).ToString());
    }
}
