using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
	/// <summary>
	/// klass to flow damper element. Inherits all AirDevice elements
	/// klass defines flow damper related database elements
	/// </summary>
	[XmlRoot("flow_damper")]
	public class FlowDamper : AirDevice
	{
	}
}
