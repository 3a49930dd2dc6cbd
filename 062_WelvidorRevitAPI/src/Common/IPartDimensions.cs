namespace Welvidor.RevitAPI.Common
{
  /// <summary>
  /// The runs and closed ends of a part.
  /// </summary>
  public interface IPartDimensions
  {
    short BranchCount { get; }
    short ClosedEndCount { get; }
    DimensionExtent MainDimension { get; }
    DimensionExtent BranchDimension(short branchIndex);
    DimensionData EndDimension(short endIndex);
  }
}
