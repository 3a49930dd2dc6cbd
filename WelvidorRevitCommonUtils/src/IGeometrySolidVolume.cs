namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// A part that knows the volume of its solids.
    /// </summary>
    public interface IGeometrySolidVolume
    {
        /// <summary>Total volume of the part's solids in cubic millimetres, 0 when not known.</summary>
        long TotalSolidVolumeCMM();
    }
}
