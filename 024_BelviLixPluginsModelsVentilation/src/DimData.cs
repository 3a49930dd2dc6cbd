using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    /// <summary>
    /// pressure drop curve of a variant
    /// </summary>
    public class DpCurve
    {
    }

    /// <summary>
    /// airflow and pressure drop point (in qv dp table)
    /// </summary>
    public class QvDpPoint
    {
        [XmlElement("flow_ls")]
        public float Flow { get; set; }

        [XmlElement("dp_pa")]
        public float Dp { get; set; }
    }

    /// <summary>
    /// electrical connection data of a device
    /// </summary>
    public class ElectConnDimData
    {
        [XmlElement("conn_id")]
        public int ConnId { get; set; }

        [XmlElement("voltage_v")]
        public float Voltage { get; set; }

        [XmlElement("phases")]
        public short Phases { get; set; }

        [XmlElement("power_w")]
        public float Power { get; set; }

        [XmlElement("current_a")]
        public float Current { get; set; }

        [XmlElement("cos_phi")]
        public float CosPhi { get; set; }
    }

    /// <summary>
    /// heating or cooling dimensioning data of a device
    /// </summary>
    public class HeatingCoolingDimData
    {
    }
}
