/*
 * Installs a failures preprocessor on a transaction that deletes warnings and decides for each
 * error whether to continue or roll back. SetErrorFailureHandling must be called on the
 * transaction before it commits; FailureHandler then runs when Revit processes that transaction's
 * failures. While doing so it records each visited failure's definition id in two static fields
 * that other code can read afterwards.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PrivoVio
{
    public class RevitTransactionInteraction
    {
        /// <summary>
        /// Overwritten for each failure message the handler visits, so after processing it holds
        /// the last one seen; nothing here resets either field.
        /// </summary>
        public static FailureDefinitionId g_curFailureDefinitionId = null; // 当前 FailureDefinitionId
        public static bool g_canUseFailureDefinitionId = false; // 是否应该使用触发的FailureDefinitionId（不为null）

        public static void SetErrorFailureHandling(Transaction t)
        {
            FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new FailureHandler());
            // Failures are cleared after a rollback rather than kept for later reporting.
            failOpt.SetClearAfterRollback(true);
            t.SetFailureHandlingOptions(failOpt);
        }
    }

    public class FailureHandler : IFailuresPreprocessor
    {
        public virtual FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            FailureDefinitionId curFailsId = null;

            // 获取FailureMessage集合
            // 遍历此集合，并处理，可处理多条警告
            foreach (FailureMessageAccessor failMess in failuresAccessor.GetFailureMessages())
            {
                curFailsId = failMess.GetFailureDefinitionId();
                RevitTransactionInteraction.g_curFailureDefinitionId = curFailsId;
                RevitTransactionInteraction.g_canUseFailureDefinitionId = true;
                // Any exception while handling one message is swallowed so the loop moves on to
                // the next message.
                try
                {
                    // Warnings are deleted one by one and the loop goes on; the first error other
                    // than SpotElevationMissesReference ends processing with a rollback, while
                    // that one error returns Continue at once, leaving any later messages
                    // unvisited.
                    if (FailureSeverity.Warning == failMess.GetSeverity())
                    {
                        if (Autodesk.Revit.DB.BuiltInFailures.OverlapFailures.DuplicateInstances == curFailsId)
                        {
                            failMess.GetDefaultResolutionCaption();
                        }
                        failuresAccessor.DeleteWarning(failMess); // 直接删除此warning 
                    }
                    else
                    {
                        if (Autodesk.Revit.DB.BuiltInFailures.DimensionFailures.SpotElevationMissesReference == curFailsId)
                        {
                            return FailureProcessingResult.Continue;
                        }
                        else
                        {
                            return FailureProcessingResult.ProceedWithRollBack; // 有错误，直接rollback 
                        }
                    }
                }
                catch
                {
                }
            }
            // Reached when every message was a warning, the list was empty, or handling an error
            // threw, so the transaction proceeds.
            return FailureProcessingResult.Continue;
        }

    }
}
