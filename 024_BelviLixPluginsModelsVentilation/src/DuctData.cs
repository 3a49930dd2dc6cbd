using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to store duct data specific for calculation
	/// </summary>
    [XmlRoot("duct_data")]
    public class DuctData
    {
        /// <summary>
        ///  duct width in mm
        /// </summary>
        [XmlIgnore]
        public double WidthMm { get; set; }

        /// <summary>
        /// duct height in mm 
        /// </summary>
        [XmlIgnore]
        public double HeightMm { get; set; }

        /// <summary>
        /// duct diameter
        /// </summary>
        [XmlIgnore]
        public double DiameterMm { get; set; }

        /// <summary>
        /// direction
        /// </summary>
        [XmlElement("direction")]
        public string Direction { get; set; } = string.Empty;

        /// <summary>
        /// airflow in l/s
        /// </summary>
        [XmlElement("airflow")]
        public double AirFlowLs { get; set; }

        /// <summary>
        /// duct shape
        /// </summary>
        [XmlElement("type")]
        public string Type
        {
            // DuctType 1 and 2 map to "S", 3 and above to "B"; the setter discards input, so
            // reading XML never changes the shape.
            get { return DuctType > 2 ? "B" : "S"; }
            set { return; }
        }

        /// <summary>
        /// duct size
        /// </summary>
        [XmlElement("size")]
        public string Size
        {
            get
            {
                // Types 1 and 4 write the diameter alone; others write "width;height", e.g. 400 x
                // 200 gives "400;200". The number format follows the current culture.
                if (DuctType == 1 || DuctType == 4)
                    return DiameterMm.ToString();
                else
                    return string.Format("{0};{1}", WidthMm, HeightMm);
            }

            // The value read from XML is dropped; Size always comes from the mm fields.
            set { return; }
        }

        /// <summary>
        /// calculation decibel direction
        /// </summary>
        [XmlElement("sound")]
        public string SoundsDb { get; set; }

        /// <summary>
        /// calculation system type
        /// </summary>
        [XmlElement("system_type")]
        public string SystemType { get; set; }

        /// <summary>
        /// duct type (round, rectangular)
        /// </summary>
        [XmlIgnore]
        public int DuctType { get; set; }

        /// <summary>
        /// elbow uniqueId
        /// </summary>
        [XmlIgnore]
        public string ElbowDuctUniqueId { get; set; }
    }
}
