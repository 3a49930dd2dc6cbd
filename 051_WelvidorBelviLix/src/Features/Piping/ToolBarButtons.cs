namespace Welvidor.BelviLix.Features.Piping
{
  /// <summary>
  /// A list of available buttons in the toolbar
  /// NOTE! Don't change the values since the update logic is dependent of them
  /// </summary>
  public enum ToolBarButtons
  {
    /// <summary>
    /// Explicit values 1 to 10; an unset value 0 matches no button.
    /// </summary>
    SelectObject = 1,
    SelectObjects = 2,
    Replace90To2x45AndPipe = 3,
    Replace90To2x45 = 4,
    Replace90To3x30 = 5,
    Replace2x45To90 = 6,
    Replace3x30To90 = 7,
    Close = 8,
    Cancel = 9,
    Settings = 10
  }
}
