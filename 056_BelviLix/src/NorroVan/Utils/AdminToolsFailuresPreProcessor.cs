/*
 * Decides how a Revit transaction handles failures raised at commit: two specific warnings are
 * deleted, any other warning is left in place, and any failure that is not a warning rolls the
 * whole transaction back. FailureMessage and HasError are plain settable state that
 * PreprocessFailures never reads or writes.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace NorroVan.Utils
{
    public class AdminToolsFailuresPreProcessor : IFailuresPreprocessor
    {
        private string _failureMessage = null;
        private bool _hasError = false;

        public string FailureMessage
        {
            get
            {
                return this._failureMessage;
            }
            set
            {
                this._failureMessage = value;
            }
        }

        public bool HasError
        {
            get
            {
                return this._hasError;
            }
            set
            {
                this._hasError = value;
            }
        }

        /// <summary>
        /// Messages are scanned in order, and the first non-warning returns ProceedWithRollBack at
        /// once, so warnings after it are never examined. With no failures the loop is skipped and
        /// Continue is returned.
        /// </summary>
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();
            foreach (FailureMessageAccessor f in failures)
            {
                FailureDefinitionId failureId = f.GetFailureDefinitionId();
                if (f.GetSeverity() == FailureSeverity.Warning)
                {
                    if (BuiltInFailures.CopyPasteFailures.ElementRenamedOnPaste == failureId
                        || BuiltInFailures.GeneralFailures.DuplicateValue == failureId)
                    {
                        failuresAccessor.DeleteWarning(f);
                    }
                }
                else
                {
                    return FailureProcessingResult.ProceedWithRollBack;
                }
            }
            return FailureProcessingResult.Continue;
        }
    }
}
