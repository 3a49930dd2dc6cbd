/*
 * Clears the switchboard link from spaces the user picks. FetchElements asks for a space selection
 * and one confirmation, and UpdateElements sets MC Panel Code and MC Phases to empty strings on
 * each space inside one transaction. The base class's Do calls the two steps in order, runs the
 * update only if fetch reported success with a list, and then shows the per-space report. Unlike
 * linking, this command binds no parameters and asks nothing per space. A space that can't be
 * edited or written gets an error message while the rest are still processed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class UnlinkSpacesFromSwitchboard : LinkSpacesToSwitchboardBase
    {
        public UnlinkSpacesFromSwitchboard(UIApplication uiApp)
            : base(uiApp)
        {
        }

        /// <summary>
        /// Returns null with result false when the pick is cancelled or empty. When the user
        /// declines the warning, the list is still returned but result is false, and Do then skips
        /// the update.
        /// </summary>
        protected override List<Element> FetchElements(out bool result)
        {
            using (MTraceFunc testj = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                result = true;
                UIDocument uiDoc = UiApplication.ActiveUIDocument;
                List<Element> spacesList = new List<Element>();

                List<BuiltInCategory> bics = new List<BuiltInCategory>();
                bics.Add(BuiltInCategory.OST_MEPSpaces);

                CRevSelection sel = new CRevSelection(uiDoc);
                sel.filter.addRule(new CRevCategoryFilterRule(bics));

                // The pick is limited to MEP spaces by the category filter.
                spacesList = sel.selectElements(true, CRevString.localStr(60502, "Select space(s)"));  // "Välj rum(met)"
                if (spacesList == null)
                {
                    result = false;
                    return null;
                }

                // An empty pick ends the run without showing the warning.
                if (spacesList.Count == 0)
                {
                    result = false;
                    return null;
                }

                string warning = CRevString.localStr(67218, "Warning!");  // "Varning!"
                string youAreAboutToUnlinkSpacesFromAssignedSwitchboards = CRevString.localStr(67236, "You are about to unlink spaces elements from their assigned switchboards.");  // "Du är på väg att koppla loss rumselementen från sina tilldelade elskåp."
                string doYouWantToContinue = CRevString.localStr(67222, "Do you want to continue?");  // "Vill du fortsätta?"
                // The warning is shown once for the whole selection, not once per space.
                if (!CRevUIUtils.yesNoMsg(0, warning + "\n\n" + youAreAboutToUnlinkSpacesFromAssignedSwitchboards + "\n\n" + doYouWantToContinue))  // User does not want to continue
                {
                    result = false;
                }

                return spacesList;
            }
        }

        /// <summary>
        /// Unlike linking, nothing here ends the run with false. Each per-space problem is
        /// recorded, the loop continues, and the transaction is committed, so the report is shown
        /// afterwards.
        /// </summary>
        protected override bool UpdateElements(List<Element> spacesElementList)
        {
            using (MTraceFunc testj = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                using (var ts = new Transaction(Document, CRevString.localStr(67212, "Unlink spaces from switchboards")))
                {
                    ts.Start();

                    foreach (Element spaces in spacesElementList)
                    {
                        try
                        {
                            // A space the user may not edit is reported and skipped.
                            if (ElementBase.PermissionToEditElement(Document, spaces.Id))
                            {
                                bool succeded = true;
                                // Empty strings clear both values; both writes are attempted, and
                                // succeded stays true only if both return true.
                                bool opResult = spaces.setValue(CSharedParamId.MCPanelCode, string.Empty);
                                succeded &= opResult;

                                opResult = spaces.setValue(CSharedParamId.MCPhases, string.Empty);  // "MC Phases"
                                succeded &= opResult;

                                if (succeded)
                                {
                                    OperationResult.addResultMessage(CRevString.localStr(67238, "Spaces element unlinked from switchboard"), 67238, CRevResultMessage.ResultType.Success, spaces);
                                    MTrace.WriteLine(MTrace.Note, string.Format("Spaces element with id {0} unlinked from switchboard", spaces.Id.GetValue()));
                                }
                                else
                                {
                                    OperationResult.addResultMessage(CRevString.localStr(67240, "Spaces element not unlinked from switchboard"), 67240, CRevResultMessage.ResultType.Error, spaces);
                                    MTrace.WriteLine(MTrace.Error, string.Format("Spaces element with id {0} not unlinked from switchboard", spaces.Id.GetValue()));
                                }
                            }
                            else
                            {
                                OperationResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.Error, spaces); // No permission to update the element
                                MTrace.WriteLine(MTrace.Note, string.Format("ID {0}: No permission to clear MC Panel Code and MC Phases", spaces.Id.GetValue()));
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.ApplicationException e)
                        {
                            // An exception on one space is reported as an internal error and
                            // written to the Revit journal, and the loop continues with the next
                            // space.
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.Error, spaces); // Internal error
                            string errMsg = CRevString.localStr(67238, "Spaces element unlinked from switchboard") + " " + e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                            Application.WriteJournalComment("BelviLix exception:", true);
                            if ((errMsg != null) && (errMsg.Length > 0))
                            {
                                Application.WriteJournalComment(errMsg, false);
                            }
                            MTrace.WriteLine(MTrace.Error, "Unlink spaces from switchboard: ApplicationException: " + e.Message);
                        }
                        catch (Exception e)
                        {
                            // Any other exception type is handled the same way.
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.Error, spaces); // Internal error
                            string errMsg = CRevString.localStr(67238, "Spaces element unlinked from switchboard") + " " + e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message;
                            Application.WriteJournalComment("BelviLix exception:", true);
                            if ((errMsg != null) && (errMsg.Length > 0))
                            {
                                Application.WriteJournalComment(errMsg, false);
                            }
                            MTrace.WriteLine(MTrace.Error, "Unlink spaces from switchboard: Exception: " + e.Message);
                        }
                    }
                    // Commits whatever writes succeeded, even if some spaces reported errors.
                    ts.Commit();
                    return true;
                }
            }
        }
    }
}
