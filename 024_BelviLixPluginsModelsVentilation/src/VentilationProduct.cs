using System.IO;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
    /// Base of the ventilation products: the geometry model and, for products read from a
    /// compiled database, the stream they came from.
    /// </summary>
    public class VentilationProduct : DBCommon
    {
        [XmlIgnore]
        public Stream SourceDatabaseStream { get; set; }

        [XmlElement("geometry_model")]
        public string GeometryModelBase64Encoded { get; set; }
    }
}
