// Stand-in for WPF (PresentationCore, not in Mono): System.Windows.Media.Media3D.Vector3D, the members the plug-ins call.
namespace System.Windows.Media.Media3D
{
    [Serializable]
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public override string ToString() => X + "," + Y + "," + Z;
    }
}
