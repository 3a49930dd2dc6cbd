namespace Welvidor.RevitAPI.View
{
  /// <summary>
  /// How the user narrowed the views to search: a set of views, or one chosen view.
  /// </summary>
  public enum ViewSelectionType
  {
    OpenViews,
    SelectedView
  }
}
