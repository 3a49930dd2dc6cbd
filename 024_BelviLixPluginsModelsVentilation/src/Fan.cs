using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
    /// klass to fan element. Inherits all AirDevice elements
    /// </summary>
    [XmlRoot("fan")]
    public class Fan : AirDevice
    {
    }

    public class FanVariant : AirDeviceVariant
    {
    }
}
