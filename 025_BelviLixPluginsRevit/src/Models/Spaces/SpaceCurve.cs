using System.Windows.Media.Media3D;

namespace BelviLix.Plugins.Models.Spaces
{
    /// <summary>One boundary segment of a space, in millimetres.</summary>
    public class SpaceCurve
    {
        public string Type { get; set; }
    
        public Point3D StartPoint { get; set; }
    
        public Point3D EndPoint { get; set; }
    }
}
