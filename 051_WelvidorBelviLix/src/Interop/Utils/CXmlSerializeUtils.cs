// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Writes objects as XML text and reads them back.
    /// </summary>
    public static class CXmlSerializeUtils
    {
        /// <summary>
        /// The object the XML holds; extraTypes are the derived types it may contain (null for
        /// none).
        /// </summary>
        public static T DeserializeObject<T>(string xml, Type[] extraTypes)
        {
            var serializer = extraTypes == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), extraTypes);
            using (var reader = new StringReader(xml))
                return (T)serializer.Deserialize(reader);
        }

        /// <summary>
        /// The object's XML text; extraTypes as for DeserializeObject.
        /// </summary>
        public static string SerializeObject<T>(T obj, Type[] extraTypes)
        {
            var serializer = extraTypes == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), extraTypes);
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }
    }
}
