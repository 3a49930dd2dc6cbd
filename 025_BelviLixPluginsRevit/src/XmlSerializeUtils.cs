using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit
{
    /// <summary>XML text of the plug-in objects kept on model elements (metadata, room settings, shunt data).</summary>
    public static class XmlSerializeUtils
    {
        public static string SerializeObject<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                serializer.Serialize(writer, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    
        public static T DeserializeObject<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    
        /// <summary>Reads XML that is held as UTF-16 text (its declaration may name utf-16).</summary>
        public static T DeserializeObjectUnicode<T>(string xml)
        {
            using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(xml)))
            using (var reader = new StreamReader(stream, Encoding.Unicode))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
