using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
    /// A duct silencer; a bend silencer goes into the elbow duct the user picked.
    /// </summary>
    [XmlRoot("silencer")]
    public class Silencer : AirDevice
    {
        /// <summary>Unique id of the elbow the bend silencer replaces.</summary>
        [XmlIgnore]
        public string ElbowDuctUniqueId { get; set; }
    }
}
