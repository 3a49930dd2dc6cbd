namespace ConfigurationFileManager.Utils
{
  /// <summary>
  /// Values of CModalDlgVM.DialogResult.
  /// </summary>
  public static class EditDialogResult
  {
    public const int None = 0;
    public const int Yes = 1;
    public const int No = 2;
  }
}
