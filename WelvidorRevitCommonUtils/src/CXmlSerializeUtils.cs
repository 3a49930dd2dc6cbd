using System;
using System.IO;
using System.Xml.Serialization;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// Objects to XML text and back, with the extra types the serializer needs to know.
    /// </summary>
    public static class CXmlSerializeUtils
    {
        public static string SerializeObject<T>(T value, Type[] extraTypes = null)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T DeserializeObject<T>(string xml, Type[] extraTypes)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T), extraTypes ?? Type.EmptyTypes).Deserialize(reader);
            }
        }
    }
}
