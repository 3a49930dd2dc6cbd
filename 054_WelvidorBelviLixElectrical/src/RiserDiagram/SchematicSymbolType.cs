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
    // The names the riser diagram command (051) uses: a sub-panel feeding others, a final panel,
    // a device's product symbol.
    SubPanel = SubPanelParent,
    FinalPanel = SubPanelChildOnly,
    Product = Device,
  }
}
