/*
 * One connection in a roof inlet's exhaust or outdoor list. Only the system type, width, height
 * and type are serialized; direction, normal and position are 3D values that are never written and
 * must be set in code.
 */
using System.Windows.Media.Media3D;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Models.Ventilation
{
    public class NConnection
    {
        public MagiDefines.EWA_SystemType SystemType { get; set; }

        [XmlIgnore]
        public Vector3D Direction { get; set; }

        [XmlIgnore]
        public Vector3D Normal { get; set; }

        [XmlIgnore]
        public Point3D Position { get; set; }
        
        [XmlElement("Width")]
        public int Width { get; set; }
        
        [XmlElement("Height")]
        public int Height { get; set; }

        [XmlElement("type")]
        public int ConnectionType { get; set; }
    }
}
