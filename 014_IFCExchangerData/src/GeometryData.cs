namespace IFCExchangerData
{
    /// <summary>
    /// A point of the exchange model, in the host's length unit.
    /// </summary>
    public class Point3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3D()
        {
        }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// A direction of the exchange model.
    /// </summary>
    public class Vector3D
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3D()
        {
        }

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// A box turned in space: its centre, its three axes, and its size along each axis
    /// (Length along AxisX, Width along AxisY, Height along AxisZ).
    /// </summary>
    public class Box3D
    {
        public Point3D CenterPoint { get; set; } = new Point3D();
        public Vector3D AxisX { get; set; } = new Vector3D(1, 0, 0);
        public Vector3D AxisY { get; set; } = new Vector3D(0, 1, 0);
        public Vector3D AxisZ { get; set; } = new Vector3D(0, 0, 1);
        public double Length { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>
    /// The storey a segment stands on.
    /// </summary>
    public class StoreyLevel
    {
        public string Name { get; set; }
        public double Elevation { get; set; }
    }

    /// <summary>
    /// The MEP system a segment belongs to.
    /// </summary>
    public class MepSystemType
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The type of an MEP run (pipe, duct or cable tray type).
    /// </summary>
    public class MepCurveType
    {
        public string Name { get; set; }
    }

    public class PipeType : MepCurveType
    {
    }
}
