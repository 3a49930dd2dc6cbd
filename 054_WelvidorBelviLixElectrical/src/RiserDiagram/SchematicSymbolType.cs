namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
  /// <summary>
  /// Kind of symbol placed for a diagram item; MainPanel is zero.
  /// </summary>
  public enum SchematicSymbolType
  {
    MainPanel = 0,
    SubPanelParent,
    SubPanelChildOnly,
    Device,
    Transformer,
  }
}
