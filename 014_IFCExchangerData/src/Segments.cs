namespace IFCExchangerData
{
    /// <summary>
    /// A straight pipe run of the given outer diameter.
    /// </summary>
    public class PipeSegment : FlowSegment
    {
        public double Diameter { get; set; }
    }

    /// <summary>
    /// A duct run: round (IsCircle, Width is the diameter) or rectangular, with the directions
    /// of its width and height.
    /// </summary>
    public class DuctSegment : FlowSegment
    {
        public bool IsCircle { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Vector3D WidthDir { get; set; }
        public Vector3D HeightDir { get; set; }
    }

    /// <summary>
    /// A cable tray run, with the same section data as a duct.
    /// </summary>
    public class CabletraySegment : DuctSegment
    {
        public CabletraySegment()
        {
        }

        public CabletraySegment(bool isCircle)
        {
            IsCircle = isCircle;
        }
    }

    /// <summary>
    /// Insulation found around a run; the subclass tells which kind of run it wraps.
    /// </summary>
    public class FlowSegmentInsulation
    {
        /// <summary>The insulation's oriented box.</summary>
        public Box3D Box { get; set; } = new Box3D();
    }

    public class PipeInsulation : FlowSegmentInsulation
    {
    }

    public class DuctInsulation : FlowSegmentInsulation
    {
    }
}
