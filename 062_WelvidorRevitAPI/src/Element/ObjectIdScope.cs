namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Whether an object id names its document's project (to be found across documents) or only the
  /// element in its own document.
  /// </summary>
  public enum ObjectIdScope
  {
    Project,
    LocalDoc
  }
}
