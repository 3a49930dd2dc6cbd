using Autodesk.Revit.DB;

namespace Welvidor.RevitAPI.Element
{
  /// <summary>
  /// Deletes warnings and rolls back on errors, so that no failure dialog is shown.
  /// </summary>
  public class SilentFailuresPreprocessor : IFailuresPreprocessor
  {
    public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
    {
      foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages())
      {
        if (failure.GetSeverity() != FailureSeverity.Warning)
        {
          return FailureProcessingResult.ProceedWithRollBack;
        }
        failuresAccessor.DeleteWarning(failure);
      }
      return FailureProcessingResult.Continue;
    }
  }
}
