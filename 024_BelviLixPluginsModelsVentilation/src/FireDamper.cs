using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to fire damper element. Inherits all AirDevice elements
	/// klass defines fire damper related database elements
	/// </summary>
    [XmlRoot("fire_damper")]
    public class FireDamper : AirDevice
    {
    }
}
