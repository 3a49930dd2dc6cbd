namespace ConfigurationFileManager.Utils
{
  /// <summary>
  /// A view model that is asked before its window closes with OK or Cancel.
  /// </summary>
  public interface IConfirmOnExit
  {
    bool ConfirmOnOK();

    bool ConfirmOnCancel();
  }
}
