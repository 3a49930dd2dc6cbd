namespace Welvidor.BelviLix.Features.Piping
{
  /// <summary>
  /// Contains used string keys in ConnectionSymbolSettings's Specific Settings.
  /// </summary>
  public enum BSDialogSettings
  {
    /// <summary>
    /// Members take values 0 to 5 in the order listed.
    /// </summary>
    LineStyleUId,
    LineWeight,
    IsPinSymbol,
    SymbolDiameter,
    SelectedViews,
    UpdateSettings
  }
}
