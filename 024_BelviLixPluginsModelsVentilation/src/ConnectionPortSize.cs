using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
	/// klass to store connection port size element from database
	/// </summary>
    public class ConnectionPortSize
    {
        /// <summary>
        /// connection port id
        /// </summary>
        [XmlElement("id")]
        public short Id { get; set; }

        /// <summary>
        /// connection shape
        /// </summary>
        [XmlElement("shape")]
        public short Shape { get; set; }

        /// <summary>
        /// width
        /// </summary>
        [XmlElement("b")]
        public float B { get; set; }

        /// <summary>
        /// height or diameter
        /// </summary>
        [XmlElement("h")]
        public float H { get; set; }

        /// <summary>
        /// reserve 1
        /// </summary>
        [XmlElement("reserve1")]
        public short Reserve1 { get; set; }

        /// <summary>
        /// reserve 2
        /// </summary>
        [XmlElement("reserve2")]
        public int Reserve2 { get; set; }

        /// <summary>
        /// reserve 3
        /// </summary>
        [XmlElement("reserve3")]
        public float Reserve3 { get; set; }
    }
}
