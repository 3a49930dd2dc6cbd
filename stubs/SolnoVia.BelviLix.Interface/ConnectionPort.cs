// Stand-in for the product geometry model reader (SolnoVia.BelviLix.Interface, not served): a connection port of the model.
using System.Windows.Media.Media3D;

namespace SolnoVia.BelviLix.Interface
{
    public class ConnectionPort
    {
        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>Position in the model, mm.</summary>
        public Point3D Position { get; set; }

        public Vector3D Direction { get; set; }

        public Vector3D Normal { get; set; }
    }
}
