/*
 * Describes the device held in a variant's additional_device_data element, reusing the main
 * variant's dimension, curve and sound-point types; AirDeviceVariant writes it only when it is
 * non-null.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Ventilation
{
    public class AdditionalVentilationDevice
    {
        [XmlElement("class")]
        public string Class { get; set; }

        [XmlElement("airflow_ls")]
        public float AirFlow { get; set; }

        [XmlElement("air_device_dim_data")]
        public AirDeviceDimData AirDeviceDimData { get; set; }

        [XmlElement("dp_curve")]
        public DpCurve DpCurve { get; set; }

        /// <summary>
        /// XmlArray wraps every point inside one sound_generation element, while attenuation below
        /// holds one point of the same type.
        /// </summary>
        [XmlArray("sound_generation")]
        [XmlArrayItem(ElementName = "point")]
        public List<QvDpLwPoint> SoundGeneration { get; set; }

        [XmlElement("attenuation")]
        public QvDpLwPoint Dlw { get; set; }
    }
}
