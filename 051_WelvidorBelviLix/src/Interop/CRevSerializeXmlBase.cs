// BelviLix element and calculation layer (Welvidor.BelviLix): settings objects read from XML (a file or a text) by the .NET XML serializer.
using System.IO;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    public class CRevSerializeXmlBase
    {
        /// <summary>The object the file holds; default (null) where the file does not read as one.</summary>
        public static T fromXmlFile<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                try
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                catch (System.InvalidOperationException)
                {
                    return default(T);
                }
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
