using System.Xml.Serialization;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to ventilation products list element
	/// </summary>
    [XmlRoot("insert")]
    public class ProductsList
    {
        /// <summary>
        /// list of air devices (the products)
        /// </summary>
        [XmlArray("products")]
        [XmlArrayItem(typeof(AirDevice), ElementName = "air_device")]
        [XmlArrayItem(typeof(ClimateBeam), ElementName = "climate_beam")]
        [XmlArrayItem(typeof(FlowDamper), ElementName = "flow_damper")]
        [XmlArrayItem(typeof(FireDamper), ElementName = "fire_damper")]
        public List<AirDevice> AirDevices { get; set; } = new List<AirDevice>();
    }
}
