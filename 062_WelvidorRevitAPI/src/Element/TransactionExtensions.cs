using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Transaction helpers.
  /// </summary>
  public static class TransactionExtensions
  {
    /// <summary>
    /// Lets the transaction delete warnings and roll back on errors without showing Revit's dialogs.
    /// </summary>
    public static void SetErrorFailureHandling(this Transaction transaction)
    {
      FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
      options.SetFailuresPreprocessor(new SilentFailuresPreprocessor());
      options.SetClearAfterRollback(true);
      transaction.SetFailureHandlingOptions(options);
    }
  }
}
