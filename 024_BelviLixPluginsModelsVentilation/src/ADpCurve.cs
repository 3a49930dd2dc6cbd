/*
 * One adp_curves list entry: a float from element a with one reference flow and pressure-drop
 * pair.
 */
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    public class ADpCurve
    {
        [XmlElement("a")]
        public float Adjustment { get; set; }

        [XmlElement("flow_ref_ls")]
        public float FlowRef { get; set; }

        [XmlElement("dp_ref_pa")]
        public float DpRef { get; set; }
    }
}
