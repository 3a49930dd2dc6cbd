/*
 * Links MEP spaces to a switchboard the user picks. The fetch step lists the panels, warns about
 * duplicate panel names and shows a dialog for choosing the panel and the phases L1–L3. It then
 * asks the user to pick spaces in the model. The dialog's choices are kept in instance fields,
 * because the base class's Do calls FetchElements and then UpdateElements with the picked spaces,
 * and the update step reads those fields. The update step first binds the shared parameters in
 * their own transaction. It then writes the panel name into MC Panel Code and the phase string
 * into MC Phases of each space inside one transaction, adding a result message per space for the
 * report.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Electrical
{
    /// <summary>
    /// Concrete link command that fills in the fetch and update steps the base class calls from Do.
    /// </summary>
    public class LinkSpacesToSwitchboard : LinkSpacesToSwitchboardBase
    {
        /// <summary>
        /// Name of the chosen panel, set from the dialog's selected item in FetchElements and
        /// written to each space in UpdateElements; it stays empty until the dialog is confirmed.
        /// </summary>
        private string panelName = string.Empty;

        /// <summary>
        /// Phase choices copied from the dialog after OK; they are used only to build the phases
        /// string.
        /// </summary>
        private bool isL1PhaseSelected, isL2PhaseSelected, isL3PhaseSelected = false;

        /// <summary>
        /// The localized labels of the checked phases joined with no separator; for example, L1 and
        /// L3 checked gives "L1L3" when the labels are untranslated.
        /// </summary>
        private string phases = string.Empty;

        /// <summary>
        /// Resets the dialog state so a new instance starts with no panel and no phases.
        /// </summary>
        public LinkSpacesToSwitchboard(UIApplication uiApp)
            : base(uiApp)
        {
            panelName = string.Empty;
            isL1PhaseSelected = false;
            isL2PhaseSelected = false;
            isL3PhaseSelected = false;
            phases = string.Empty;
        }

        /// <summary>
        /// Returns the spaces to link and sets result to false when the run should stop: there are
        /// no panels, the user declines the duplicate-name warning, the dialog is not confirmed, or
        /// the space pick returns null. Each early stop returns an empty list with result false, so
        /// Do skips UpdateElements.
        /// </summary>
        protected override List<Element> FetchElements(out bool result)
        {
            using (MTraceFunc testj = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                result = true;
                UIDocument uiDoc = UiApplication.ActiveUIDocument;
                Document document = Document;
                List<Element> spacesList = new List<Element>();
                List<Element> allSelectedElements = new List<Element>();
                // The current selection is read only to choose the dialog's initial check box
                // state; the spaces that are actually linked come from the pick at the end.
                if (uiDoc.Selection.GetElementIds().Count > 0)
                {
                    allSelectedElements = uiDoc.Selection.SelectionElements(document);
                }

                List<Element> onlySpacesSelected = allSelectedElements.Where(e => e.CategoryOf64() == (long)BuiltInCategory.OST_MEPSpaces).ToList();

                List<int> allPartTypes = PartTypes;

                // Panels are looked up with the PartTypes list shared from the base class.
                List<Element> panelElements = CRevElementIter.electricalPanels(document, allPartTypes);

                // With no panels there is nothing to offer in the dialog, so the run ends here.
                if (panelElements.Count < 1)
                {
                    CRevUIUtils.errMsg(67262, "There are not any switchboards or the names of the switchboards are not set.");
                    result = false;
                    return spacesList;
                }

                string tempPanelName = string.Empty;

                List<SimpleItemVM> selectablePanels = new List<SimpleItemVM>();
                List<string> panelNames = new List<string>();
                foreach (Element panel in panelElements)
                {
                    // A panel whose name can't be read is logged and left out of both the dialog
                    // and the duplicate check.
                    if (!panel.tryGetValue(BuiltInParameter.RBS_ELEC_PANEL_NAME, ref tempPanelName))
                    {
                        MTrace.WriteLine(MTrace.Error, string.Format("Panel name cannot be read for switchboard {0}", panel.Id.GetValue()));
                        continue;
                    }

                    // Each dialog item carries the panel name as its text and the panel's element
                    // id.
                    SimpleItemVM panelItem = new SimpleItemVM(tempPanelName, panel.Id.GetValue());
                    selectablePanels.Add(panelItem);
                    panelNames.Add(tempPanelName);
                }

                // Sorts with SimpleItemVM's default comparison.
                selectablePanels.Sort();

                // Duplicate names only produce a warning. If the user continues, same-named panels
                // all stay in the dialog, and because a space stores the name and not the id,
                // spaces linked to either panel get the same value.
                List<string> duplicatedPanelNames = DuplicatedPanelNames(panelNames);
                if (duplicatedPanelNames.Count > 0)
                {
                    string selectionWithDuplicatedNames = DuplicatedNamesToString(duplicatedPanelNames);
                    string warning = CRevString.localStr(67218, "Warning!");  // "Varning!"
                    string duplicatedPanelNamesAreDefined = CRevString.localStr(67220, "The following panel names have been used more than once: ");  // "Följande panelnamn är dubbeldefinierade: "
                    string doYouWantToContinue = CRevString.localStr(67222, "Do you want to continue?");  // "Vill du fortsätta?"
                    // Answering no here stops the run before the dialog opens.
                    if (!CRevUIUtils.yesNoMsg(0,
                        warning + "\n\n" +
                        duplicatedPanelNamesAreDefined + selectionWithDuplicatedNames + "\n\n" +
                        doYouWantToContinue))  // User does not want to continue
                    {
                        result = false;
                        return spacesList;
                    }
                }

                // The mask passed to the dialog depends only on whether any spaces were
                // preselected; how it is read is up to the view model.
                int checkBoxesInitialValueMask;

                if (onlySpacesSelected.Count > 0)
                {
                    // There are spaces elements selected
                    checkBoxesInitialValueMask = 1;
                }
                else
                {
                    // There are no spaces elements selected
                    checkBoxesInitialValueMask = 4;
                }

                LinkSpacesToSwitchboardsVM linkSpacesToSwitchboardsVM = new LinkSpacesToSwitchboardsVM(selectablePanels, checkBoxesInitialValueMask);
                LinkSpacesToSwitchboardsWindow linkSpacesToSwitchboardsWindow = new LinkSpacesToSwitchboardsWindow();
                // A false result from ShowWindow is treated as a cancel and ends the run before
                // any space pick.
                bool okButtonClicked = WindowManager.Instance.ShowWindow(linkSpacesToSwitchboardsWindow, CreateDefaultWindowConfiguration(linkSpacesToSwitchboardsVM));
                if (!okButtonClicked)
                {
                    result = false;
                    return spacesList;
                }

                // Text1 of the chosen item is the panel name the item was built with above, and
                // this is the value that MC Panel Code receives.
                panelName = linkSpacesToSwitchboardsVM.CurrentItem.Text1;
                isL1PhaseSelected = linkSpacesToSwitchboardsVM.IsL1PhaseChecked;
                isL2PhaseSelected = linkSpacesToSwitchboardsVM.IsL2PhaseChecked;
                isL3PhaseSelected = linkSpacesToSwitchboardsVM.IsL3PhaseChecked;
                // Built once here, so every space in this run gets the same phases string.
                phases = PhasesToString(isL1PhaseSelected, isL2PhaseSelected, isL3PhaseSelected);

                List<BuiltInCategory> bics = new List<BuiltInCategory>();
                bics.Add(BuiltInCategory.OST_MEPSpaces);

                // The pick is limited to MEP spaces by a category filter rule.
                CRevSelection sel = new CRevSelection(uiDoc);
                sel.filter.addRule(new CRevCategoryFilterRule(bics));

                spacesList = sel.selectElements(true, CRevString.localStr(60502, "Select space(s)"));  // "Välj rum(met)"
                // Only a null pick stops the run. An empty list keeps result true, so
                // UpdateElements still runs (and still binds the parameters), commits an empty
                // loop, and no report appears because no messages were added.
                if (spacesList == null)
                {
                    result = false;
                }
                return spacesList;
            }
        }

        /// <summary>
        /// Binds the parameters, then writes the panel and phases to each space in one transaction.
        /// It returns false only when the user declines the overwrite warning. Per-space failures
        /// don't stop the loop; they are added to OperationResult as errors.
        /// </summary>
        protected override bool UpdateElements(List<Element> spacesElementList)
        {
            using (MTraceFunc testj = new MTraceFunc(MethodBase.GetCurrentMethod()))
            {
                // Runs in its own committed transaction before the link transaction opens, so the
                // bindings remain even if the link is rolled back below.
                AddSharedProjectParametersToRevitProject();

                using (var ts = new Transaction(Document, CRevString.localStr(67204, "Link spaces to switchboard")))
                {
                    ts.Start();

                    // True while the user has not yet been asked about overwriting; it is cleared
                    // after the first answer, so the prompt appears at most once per run.
                    bool isUserWarnedAboutOverwrite = true;

                    foreach (Element spaces in spacesElementList)
                    {
                        string crtVal = string.Empty;
                        // If MC Panel Code can't be read, the overwrite check is skipped for this
                        // space, but the write below is still attempted.
                        if (!spaces.tryGetValue(CSharedParamId.MCPanelCode, ref crtVal))
                        {
                            MTrace.WriteLine(MTrace.Error, string.Format("MC Panel Code cannot be read for spaces instance {0}", spaces.Id.GetValue()));
                        }
                        else
                        {
                            // Only a non-empty value that differs from the chosen panel name
                            // counts as an overwrite. For example, a current value of "P1" with
                            // "P2" chosen asks the user, while "P2" or an empty value is written
                            // without asking.
                            if ((string.IsNullOrEmpty(crtVal) == false) && (crtVal != panelName))
                            {
                                // Existing value is set to a non-empty value, but not equal to the argument, so it is not a no-op
                                if (isUserWarnedAboutOverwrite)
                                {
                                    string warning = CRevString.localStr(67218, "Warning!");  // "Varning!"
                                    string thereAreSpacesWithNoneEmptyValuesInPanelNames = CRevString.localStr(67224, "There are one or more spaces elements that have got property MC Panel Name already set to a value different from the selected switchboard name.");  // "Det finns ett eller flera rum som har redan fått egenskapen MC panelnamn satt till ett annat värde än valt elskåp."
                                    string doYouWantToContinue = CRevString.localStr(67222, "Do you want to continue?");  // "Vill du fortsätta?"
                                    if (!CRevUIUtils.yesNoMsg(0, warning + "\n\n" + thereAreSpacesWithNoneEmptyValuesInPanelNames + "\n\n" + doYouWantToContinue))
                                    {
                                        // Rolling back discards the writes already made to earlier
                                        // spaces in this loop, so declining leaves the spaces as
                                        // they were.
                                        ts.RollBack();
                                        isUserWarnedAboutOverwrite = false;
                                        // Do receives false and skips ShowResults, so success
                                        // messages already added for earlier spaces are not shown.
                                        return false;
                                    }
                                    else
                                    {
                                        isUserWarnedAboutOverwrite = false;
                                    }
                                }
                            }
                        }

                        try
                        {
                            // A space the user may not edit is reported and skipped; the other
                            // spaces are still processed.
                            if (ElementBase.PermissionToEditElement(Document, spaces.Id))
                            {
                                bool succeded = true;
                                // Both writes are attempted even if the first fails; succeded
                                // stays true only when both return true.
                                bool opResult = spaces.setValue(CSharedParamId.MCPanelCode, panelName);
                                succeded &= opResult;

                                opResult = spaces.setValue(CSharedParamId.MCPhases, phases);  // "MC Phases"
                                succeded &= opResult;

                                if (succeded)
                                {
                                    OperationResult.addResultMessage(CRevString.localStr(67226, "Spaces element linked to switchboard"), 67226, CRevResultMessage.ResultType.Success, spaces); // "Rumselement länkat till elskåp"
                                    MTrace.WriteLine(MTrace.Note, string.Format("Spaces element with id {0} linked to switchboard", spaces.Id.GetValue()));
                                }
                                else
                                {
                                    OperationResult.addResultMessage(CRevString.localStr(67228, "Spaces element not linked to switchboard"), 67228, CRevResultMessage.ResultType.Error, spaces); // "Rumselement ej länkat till elskåp"
                                    MTrace.WriteLine(MTrace.Error, string.Format("Spaces element with id {0} not linked to switchboard", spaces.Id.GetValue()));
                                }
                            }
                            else
                            {
                                OperationResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.Error, spaces); // No permission to update the element
                                MTrace.WriteLine(MTrace.Note, "ID {0}: No permission to update MC Panel Code and MC Phases", spaces.Id.GetValue());
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.ApplicationException e)
                        {
                            // An exception on one space is reported as an internal error and
                            // written to the Revit journal, and the loop moves on to the next
                            // space.
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.Error, spaces); // Internal error
                            string errMsg = CRevString.localStr(67226, "Spaces element linked to switchboard") + " " + e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message; // "Rumselement länkat till elskåp"
                            Application.WriteJournalComment("BelviLix exception:", true);
                            if ((errMsg != null) && (errMsg.Length > 0))
                            {
                                Application.WriteJournalComment(errMsg, false);
                            }
                            MTrace.WriteLine(MTrace.Error, "Link spaces to switchboard: ApplicationException: " + e.Message);
                        }
                        catch (Exception e)
                        {
                            // Any other exception type is handled the same way.
                            OperationResult.addResultMessage(CRevString.localStr(62736, "Internal error"), 62736, CRevResultMessage.ResultType.Error, spaces); // Internal error
                            string errMsg = CRevString.localStr(67226, "Spaces element linked to switchboard") + " " + e.GetType().Namespace + "::" + e.GetType().Name + "\n" + e.Message; // "Rumselement länkat till elskåp"
                            Application.WriteJournalComment("BelviLix exception:", true);
                            if ((errMsg != null) && (errMsg.Length > 0))
                            {
                                Application.WriteJournalComment(errMsg, false);
                            }
                            MTrace.WriteLine(MTrace.Error, "Link spaces to switchboard: Exception: " + e.Message);
                        }
                    }
                    // Commits even when some spaces reported errors, so the successful writes are
                    // kept alongside the error messages.
                    ts.Commit();

                    return true;
                }
            }
        }

        /// <summary>
        /// Appends the localized label of each checked phase in L1, L2, L3 order; with none checked
        /// it returns an empty string, which clears MC Phases when written.
        /// </summary>
        private string PhasesToString(bool l1, bool l2, bool l3)
        {
            string phases = string.Empty;
            if (l1) { phases += LocalizedL1; }
            if (l2) { phases += LocalizedL2; }
            if (l3) { phases += LocalizedL3; }

            return phases;
        }

        /// <summary>
        /// Binds the shared parameters this feature relies on, MC Panel Code and MC Phases to spaces and two hidden
        /// voltage parameters to electrical equipment. It runs on every link run.
        /// </summary>
        private void AddSharedProjectParametersToRevitProject()
        {
            // Opened and committed before the link transaction starts, since Revit doesn't allow a
            // second transaction while one is open on the document.
            using (var ts = new Transaction(Document, CRevString.localStr(67258, "Add shared project parameters to Revit document")))
            {
                ts.Start();

                // "MC Phases"
                CSharedParamDef mcSpacesPhaseParamDef = CParamDefs.instance(Application).definition(CSharedParamId.MCPhases);
                // Binding to spaces gives the later setValue calls on each space a parameter to
                // write.
                mcSpacesPhaseParamDef.bindToCategory(Document, BuiltInCategory.OST_MEPSpaces);

                // "MC Panel Code", the switchboard's name the link writes
                CParamDefs.instance(Application).definition(CSharedParamId.MCPanelCode).bindToCategory(Document, BuiltInCategory.OST_MEPSpaces);

                // "_Voltage"
                CSharedParamDef hiddenSpacesVoltageParamDef = CParamDefs.instance(Application).definition(CSharedParamId.SpacesHidden_1);
                // The two hidden voltage parameters are bound to electrical equipment, not to
                // spaces.
                hiddenSpacesVoltageParamDef.bindToCategory(Document, BuiltInCategory.OST_ElectricalEquipment);

                // "_VoltagePhases"
                CSharedParamDef hiddenSpacesVoltagePhasesParamDef = CParamDefs.instance(Application).definition(CSharedParamId.SpacesHidden_2);
                hiddenSpacesVoltagePhasesParamDef.bindToCategory(Document, BuiltInCategory.OST_ElectricalEquipment);

                ts.Commit();
            }
        }
    }
}
