using System.Windows.Media.Media3D;

namespace BelviLix.Plugins.McRevClient
{
    /// <summary>Where a connection of the product model lies: position (mm), direction and normal.</summary>
    public class BelviLixConnectionStub
    {
        public Point3D Position { get; set; }
    
        public Vector3D Direction { get; set; }
    
        public Vector3D Normal { get; set; }
    }
}
