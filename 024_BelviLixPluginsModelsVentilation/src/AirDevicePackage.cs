/*
 * Groups a list of air devices with an optional roof inlet under a roof_cowl root, and finds the
 * exhaust and outdoor devices in that list by matching their Class strings. Only the user code,
 * devices and inlet are serialized; the XmlIgnore properties carry system ids, airflows and a
 * height level that are set in code. The derived properties read Devices directly, so Devices must
 * be set before any of them is used.
 */
using System.Xml.Serialization;
using BelviLix.Plugins.Statistics;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to store package element
	/// </summary>
    [XmlInclude(typeof(AirDevice))]
    [XmlInclude(typeof(RoofInlet))]
    [XmlRoot("roof_cowl")]
    public class AirDevicePackage : IStatistics
    {
        /// <summary>
        /// user code
        /// </summary>
        [XmlElement("user_code")]
        public string UserCode { get; set; } = string.Empty;

        /// <summary>
        /// air device list in package
        /// </summary>
        [XmlArray("air_devices")]
        [XmlArrayItem(ElementName = "air_device")]
        public List<AirDevice> Devices { get; set; }

        /// <summary>
        /// inlet element in package
        /// </summary>
        [XmlElement("roof_inlet")]
        public RoofInlet Inlet { get; set; }

        [XmlIgnore]
        public string InletUserCode { get; set; } = string.Empty;

        [XmlIgnore]
        public string ExhaustSystemID { get; set; } = string.Empty;

        [XmlIgnore]
        public string OutdoorSystemID { get; set; } = string.Empty;

        [XmlIgnore]
        public int HeightLevel { get; set; }

        [XmlIgnore]
        public double ExhaustAirflow { get; set; }

        [XmlIgnore]
        public double OutdoorAirflow { get; set; }

        /// <summary>
        /// Null when Devices is empty, since FirstOrDefault then yields null.
        /// </summary>
        [XmlIgnore]
        public string MainDeviceClass => Devices.FirstOrDefault()?.Class;

        [XmlIgnore]
        public bool IncludesExhaustDevice => Devices.Exists(device => device.Class == "dExhaustType");

        /// <summary>
        /// First device whose Class is dExhaustType, or null when none matches;
        /// IncludesExhaustDevice answers the same question as a bool.
        /// </summary>
        [XmlIgnore]
        public AirDevice ExhaustDevice => Devices.FirstOrDefault(airDevice => airDevice.Class == "dExhaustType");

        /// <summary>
        /// Gives -1 when no device matches; it calls Class.Equals, so a device with a null Class
        /// that comes before any match throws.
        /// </summary>
        [XmlIgnore]
        public int ExhaustDeviceIndex => Devices.FindIndex(ad => ad.Class.Equals("dExhaustType"));

        [XmlIgnore]
        public bool IncludesOutdoorDevice => Devices.Exists(device => device.Class == "dOutdoorType");

        [XmlIgnore]
        public AirDevice OutdoorDevice => Devices.FirstOrDefault(airDevice => airDevice.Class == "dOutdoorType");

        [XmlIgnore]
        public int OutdoorDeviceIndex => Devices.FindIndex(ad => ad.Class.Equals("dOutdoorType"));

        [XmlIgnore]
        public bool IncludesRoofInletPart => Inlet != null;

        /// <summary>
        /// Stricter than IncludesRoofInletPart: the inlet must also carry a QpdMemoryStream, so an
        /// inlet without one counts as a part only.
        /// </summary>
        [XmlIgnore]
        public bool IncludesRoofInlet => Inlet != null && Inlet.QpdMemoryStream != null;

        public bool CreateInfoText { get; set; }

        public string StatisticsProductClass()
        {
            // Distinct keeps the first occurrence of each class, so classes dExhaustType,
            // dOutdoorType, dExhaustType join to "dExhaustType;dOutdoorType"; an empty list gives
            // an empty string.
            var typeList = Devices.Select(airDevice => airDevice.Class).Distinct().ToList();
            return string.Join(";", typeList);
        }

        public string StatisticsCustomClass() =>
            "roofHood";
    }
}
