using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to fancoil element. Inherits all ClimateBeam elements
	/// klass defines fancoil related database elements
	/// </summary>
    [XmlRoot("fan_coil")]
    [XmlInclude(typeof(ClimateBeam))]
    [XmlInclude(typeof(FanCoil))]
    public class FanCoil : ClimateBeam
    {
    }

    /// <summary>
	/// klass to fancoil element. Inherits all ClimateBeamVariant elements
	/// klass defines fancoil related database variant element elements
	/// </summary>
    public class FanCoilVariant : ClimateBeamVariant
    {
    }
}
