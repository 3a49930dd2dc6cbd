// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Media3D.Point3D, the members the plug-ins call.
namespace System.Windows.Media.Media3D
{
    [Serializable]
    public struct Point3D
    {
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public static bool operator ==(Point3D a, Point3D b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3D a, Point3D b) => !(a == b);
        public override bool Equals(object o) => o is Point3D p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        /// <summary>
        /// Commas always separate the parts here, whereas WPF uses a semicolon in cultures whose
        /// decimal separator is a comma.
        /// </summary>
        public override string ToString() => X + "," + Y + "," + Z;
    }
}
