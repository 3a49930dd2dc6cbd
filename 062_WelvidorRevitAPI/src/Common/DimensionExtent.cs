/*
 * Holds a cross-section and a length, both set only by a constructor. The parameterless
 * constructor uses a new DimensionData and a length of 0.
 */
namespace Welvidor.RevitAPI.Common
{
  /* *********************************************************************************** */
  /// <summary>
  /// A run of a part: its cross-section and length.
  /// </summary>
  public class DimensionExtent
  {
    public DimensionExtent()
      : this(new DimensionData(), 0)
    {
    }

    public DimensionExtent(DimensionData dimensions, double length)
    {
      Dimensions = dimensions;
      Length = length;
    }

    public DimensionData Dimensions { get; private set; }

    public double Length { get; private set; }
  }
  /* *********************************************************************************** */
}
