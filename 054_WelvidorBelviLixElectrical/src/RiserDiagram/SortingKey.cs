namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  /// <summary>Diagram item sorting keys</summary>
  public enum SortingKey
  {
    /// <summary>Sorting key of panel by feeder panel name</summary>
    ByFeederPanelName = 1,

    /// <summary>Sorting key of panel by level of panel</summary>
    ByLevel = 2,

    /// <summary>Sorting key of panel by name</summary>
    ByPanelName = 3,

    /// <summary>Sorting key of panel by left most bounding box location</summary>
    ByLeftMostBoundingBox = 4,

    /// <summary>Sorting key of panel by top most bounding box location</summary>
    ByTopMostBoundingBox = 5,
  }
}
