using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Written as a VAVDevice element; XmlSerializer ignores all of its own properties, so only the
    /// inherited id attributes reach the XML.
    /// </summary>
    [XmlType("VAVDevice")]
    public class VAVDevice : DomesticWaterDevice
    {
        /// <summary>
        /// Avoid using element related properties in constructor, since it will be called by XmlSerializer.
        /// </summary>
        public VAVDevice()
        {
            SupplyAirFlow = 0;
            ExtractAirFlow = 0;
            SupplyAirFlowUI = "0";
            ExtractAirFlowUI = "0";
            // IsVAVDevice is not serialized, so it is true on every instance built here, including
            // loaded ones.
            IsVAVDevice = true;
        }

        [XmlIgnore]
        public double SupplyAirFlow { get; set; }

        /// <summary>
        /// This is not used at the moment, but it's here for future considerations only.
        /// </summary>
        [XmlIgnore]
        public double ExtractAirFlow { get; set; }

        /// <summary>
        /// Derived property from SupplyAirFlow that displays converted UI values.  
        /// </summary>
        [XmlIgnore]
        public string SupplyAirFlowUI { get; set; }

        /// <summary>
        /// This is not used at the moment, but it's here for future considerations only.
        /// </summary>
        [XmlIgnore]
        public string ExtractAirFlowUI { get; set; }

        [XmlIgnore]
        public bool IsVAVDevice { get; set; }
    }
}
