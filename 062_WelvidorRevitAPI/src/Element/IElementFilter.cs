namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Decides which elements pass.
  /// </summary>
  public interface IElementFilter
  {
    bool AllowsElement(Autodesk.Revit.DB.Element element);
  }
}
