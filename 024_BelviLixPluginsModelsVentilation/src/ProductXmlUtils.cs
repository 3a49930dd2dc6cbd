using System.IO;
using System.Xml.Serialization;
using BelviLix.Plugins.Models.Ventilation;

namespace BelviLix.Plugins
{
    /// <summary>An air device as the XML text kept on its family in the model, and back.</summary>
    public static class Utils
    {
        public static string SerializeProductToXml(AirDevice device)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(AirDevice)).Serialize(writer, device);
                return writer.ToString();
            }
        }

        /// <summary>The air device in the XML text, or null when the text holds none.</summary>
        public static AirDevice DeserializeToProduct(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                    return new XmlSerializer(typeof(AirDevice)).Deserialize(reader) as AirDevice;
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }
    }
}
