// BelviLix element and calculation layer (Welvidor.BelviLix): settings objects read from XML (a file or a text) by the .NET XML serializer.
using System.IO;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    public class CRevSerializeXmlBase
    {
        public static T fromXmlFile<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static T fromXmlString<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
