namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// Fills the core's 24-byte point and vector layouts (CGmPoint, CGmVector: x, y, z as doubles) in managed code.
    /// </summary>
    internal static unsafe class GeomNative
    {
        public static void InitPoint(CGmPoint* point, double x, double y, double z) => Init((double*)point, x, y, z);

        public static void InitVector(CGmVector* vector, double x, double y, double z) => Init((double*)vector, x, y, z);

        private static void Init(double* xyz, double x, double y, double z)
        {
            xyz[0] = x;
            xyz[1] = y;
            xyz[2] = z;
        }
    }
}
