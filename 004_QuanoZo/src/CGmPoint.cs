using System.Runtime.InteropServices;

/// <summary>Native layout of the kernel's point (three doubles), as this module's STL vector of points holds it.</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmPoint
{
    public double x, y, z;

    public CGmPoint(double x, double y, double z)
    {
        this.x = x; this.y = y; this.z = z;
    }
}

/// <summary>Native layout of the kernel's vector (three doubles).</summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmVector
{
    public double x, y, z;

    public CGmVector(double x, double y, double z)
    {
        this.x = x; this.y = y; this.z = z;
    }
}
