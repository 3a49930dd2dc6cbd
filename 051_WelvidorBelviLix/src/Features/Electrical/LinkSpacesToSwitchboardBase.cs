/*
 * Gives the link and unlink commands a shared run sequence. Do creates a fresh result collection,
 * calls FetchElements, and calls UpdateElements only when fetching reported success with a
 * non-null list. It shows the report only when the update returned true. Subclasses override the
 * two steps and add messages through OperationResult; they also share the duplicate-name helpers,
 * the phase labels and the panel part types.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class LinkSpacesToSwitchboardBase : GuiFeatureImplementationBase
    {
        private CRevOperationResult operationResult;

        public LinkSpacesToSwitchboardBase(UIApplication uiApp)
            : base(uiApp)
        {
        }

        /// <summary>
        /// vmId is static and set once to a new GUID, so every instance of this class and its
        /// subclasses returns the same identifier.
        /// </summary>
        public override string MainVMIdentifier => vmId;

        protected CRevOperationResult OperationResult { get => operationResult; set => operationResult = value; }

        protected string LocalizedL1
        {
            get { return CRevString.localStr(67230, "L1"); }  // "L1"
        }

        protected string LocalizedL2
        {
            get { return CRevString.localStr(67232, "L2"); }  // "L2"
        }

        protected string LocalizedL3
        {
            get { return CRevString.localStr(67234, "L3"); }  // "L3"
        }

        public override bool Do()
        {
            using (MTraceFunc testj = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // A new collection for each run, so messages from an earlier run are not shown
                // again.
                operationResult = new CRevOperationResult();

                bool result;
                List<Element> spacesElementList = FetchElements(out result);
                if (result && spacesElementList != null)
                {
                    bool ok = UpdateElements(spacesElementList);
                    if (ok)
                    {
                        ShowResults();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The default fetch stops the run: result is false and no list is returned.
        /// </summary>
        protected virtual List<Element> FetchElements(out bool result)
        {
            result = false;
            return null;
        }

        protected virtual bool UpdateElements(List<Element> spacesElementList)
        {
            return true;
        }

        protected virtual void ShowResults()
        {
            // When no messages were added, no report window opens.
            if (operationResult.Count > 0)
            {
                CRevResultReportView.show(UiApplication, operationResult, true);
            }
        }

        protected List<string> DuplicatedPanelNames(List<string> panelNames)
        {
            // Groups by exact string and keeps each name that occurs more than once, listed only
            // once; for example, A, B, A, A gives [A].
            List<string> duplicatedPanelNames = panelNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            return duplicatedPanelNames;
        }

        protected string DuplicatedNamesToString(List<string> duplicatedPanelNames)
        {
            // Joins the names with ", " and ends with a period, so [A, B] gives "A, B." and an
            // empty list gives ".".
            StringBuilder sb = new StringBuilder();
            string duplicatedPanelNamesGrouppList = string.Empty;

            foreach (string s in duplicatedPanelNames)
            {
                sb.Append(duplicatedPanelNamesGrouppList);
                sb.Append(s);
                duplicatedPanelNamesGrouppList = ", ";
            }

            sb.Append(".");

            return sb.ToString();
        }

        static string vmId = System.Guid.NewGuid().ToString();

        /// <summary>
        /// Passed to the panel lookup in the link command.
        /// </summary>
        protected static readonly List<int> PartTypes = new List<int>() { 14, 16, 15 };
    }
}
