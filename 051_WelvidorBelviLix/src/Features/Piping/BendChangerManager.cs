/*
 * Runs the drainage bend conversion command. It loads the pipe length settings from document
 * storage and shows a modeless toolbar whose toggle buttons choose the selection mode and one of
 * five replacement scenarios. It then hands the chosen bends, through BendChangerUtils.SolvePairs
 * or ChangedBendData, to BendChanger.Replace. If elements were already selected when the command
 * starts, it makes one pass over them and stops; otherwise it keeps asking for picks until a pick
 * comes back null or Replace reports ignoreAll. Toolbar callbacks reach the Do loop only through
 * the selectionModeChange, scenarioChange and closeExecuted flags, sending Escape to Revit so that
 * a pending pick returns and the loop can read them. Static fields carry the last selection mode
 * and pipe lengths over to the next launch in the same session.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Utils;
using Welvidor.BelviLix.ViewModels;
using System;
using System.Collections.Generic;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;
using System.Windows;

namespace Welvidor.BelviLix.Features.Piping
{
    public class BendChangerManager : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Static, so the selection mode chosen in a launch without preselection is restored by
        /// InitToolBarAccordingToElements on the next launch; it is written in the finally block of
        /// Do.
        /// </summary>
        private static bool isLastSingleSelectionMode = true;
        /// <summary>
        /// Last valid pipe length used by a replacement; 0 means none yet, and ShowToolbar then
        /// falls back to the stored setting.
        /// </summary>
        private static int oldPipeLength = 0;
        /// <summary>
        /// Last valid threshold used by a replacement, with the same 0 fallback rule as
        /// oldPipeLength.
        /// </summary>
        private static int oldPipeLengthThreshold = 0;
        /// <summary>
        /// Static but reassigned by every constructor, so every instance reports the id of the most
        /// recently created manager.
        /// </summary>
        private static string vmId;
        /// <summary>
        /// True when Do found a preselection; Do then makes a single pass over those elements
        /// instead of looping over picks, and the toolbar hides the selection-mode buttons.
        /// </summary>
        private bool isPreSelection = false;
        /// <summary>
        /// Set by toolbar callbacks and cleared at the top of each pass in Do, which then restarts
        /// the pick with the new mode or scenario.
        /// </summary>
        private bool selectionModeChange = false;
        private bool scenarioChange = false;
        /// <summary>
        /// Set only by OnUserClose; Do checks it only in the preselection branch, to stop once the
        /// toolbar has been closed.
        /// </summary>
        private bool closeExecuted = false;
        private BendChangerSetting bendSettings;
        private ToolWindow toolWnd;
        private CRevBendChangerToolBarVM toolVm;

        public BendChangerManager(UIApplication uiApp) : base(uiApp) { vmId = Guid.NewGuid().ToString(); }


        public override string MainVMIdentifier
        {
             get { return vmId; }
        }

        ///	@brief	Launches the feature.
        ///	@return	Returns true if launch ended successfully.
        public override bool Do()
        {
            // When no settings are stored yet, 200 is used for both the pipe length and the
            // threshold; these become the toolbar defaults unless a previous launch left values in
            // the static fields.
            bendSettings = BendChangerUtils.ReadSettings(Document, DataStorageNames.BendChangerSettings);
            if (bendSettings == null)
            {
                bendSettings = new BendChangerSetting();
                bendSettings.PipeLength = 200;
                bendSettings.PipeLengthThreshold = 200;
            }

            // Filters for scenario none are set only to check what was already selected;
            // SelectElements builds its own selection object with the scenario's filters for each
            // pick.
            CRevSelection sel = new CRevSelection(UiDocument);
            BendChangerUtils.SetSelectionFilters(sel, ReplacementScenario.none);

            List<Autodesk.Revit.DB.Element> preSelection = new List<Autodesk.Revit.DB.Element>();
            // The list is passed in to be filled; an empty list after the call selects the
            // interactive pick loop.
            sel.checkPreSelection(preSelection);
            if (preSelection != null && preSelection.Count > 0)
            {
                isPreSelection = true;
            }
            else
            {
                isPreSelection = false;
            }
            // The toolbar must exist before the loop because Scenario(), the selection-mode button
            // and both length values are read from toolVm.
            ShowToolbar(preSelection, out toolWnd, out toolVm);

            try
            {
                // Each pass yields one list of bend groups and at most one replacement; the flags
                // are reset first so a callback from the previous pass does not restart this one.
                while (true)
                {
                    CRevOperationResult result = new CRevOperationResult();
                    selectionModeChange = false;
                    scenarioChange = false;
                    List<ChangedBendData> replaceData = null;
                    if (isPreSelection)
                    {
                        // In preselection mode nothing is picked; the preselected elements are
                        // grouped using the scenario and threshold read once waitForWindow returns
                        // true.
                        if (CRevUtil.waitForWindow(toolWnd))
                        {
                            replaceData = BendChangerUtils.SolvePairs(preSelection, Scenario(), toolVm.PipeLengthThreshold.Value, result);
                        }
                        // A toolbar close during the wait ends the command before any replacement.
                        if (closeExecuted)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // The single-selection toggle decides between picking one group of bends
                        // and a multi-element pick that SolvePairs groups.
                        replaceData = SelectElements(UiDocument, toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode).StaticState ? true : false, toolVm.PipeLengthThreshold.Value, result);
                    }
                    // A mode or scenario change cancels the pending pick through Escape, so
                    // whatever SelectElements returned is discarded and the pick restarts with the
                    // new toolbar state.
                    if (selectionModeChange)
                    {
                        continue;
                    }
                    else if (scenarioChange)
                    {
                        continue;
                    }
                    else if (replaceData == null)
                    {
                        // A null list means a pick was cancelled without a toolbar change, which
                        // ends the command.
                        break;
                    }
                    else if (replaceData.Count == 0)
                    {
                        // Messages in result mean the picked bends were rejected with reasons,
                        // shown in the report while the toolbar is disabled; an empty list without
                        // messages gets the generic error.
                        if (result.Count > 0)
                        {
                            if (toolWnd != null) toolWnd.IsEnabled = false;
                            CRevResultReportView.show(UiApplication, result);
                            if (toolWnd != null) toolWnd.IsEnabled = true;
                        }
                        else
                        {
                            CRevUIUtils.errMsg(75826, "The selected elbows cannot be replaced with current scenario.");
                        }
                        // Preselected elements are tried once, so a failure ends the command; in
                        // pick mode the user may pick again.
                        if (isPreSelection)
                        {
                            break;
                        }
                        continue;
                    }

                    // Only the length that matters to the scenario is validated: the pipe length
                    // for replace90To2x45AndPipe and the threshold for replace2x45To90; other
                    // scenarios go ahead whatever the inputs hold.
                    ReplacementScenario scenario = Scenario();
                    if (scenario == ReplacementScenario.replace90To2x45AndPipe)
                    {
                        if (!toolVm.PipeLength.IsValueValid)
                        {
                            CRevUIUtils.errMsg(75828, "Pipe length is out of range.");
                            if (isPreSelection)
                            {
                                break;
                            }
                            continue;
                        }
                    }
                    else if (scenario == ReplacementScenario.replace2x45To90)
                    {
                        if (!toolVm.PipeLengthThreshold.IsValueValid)
                        {
                            CRevUIUtils.errMsg(75830, "Threshold for pipe length is out of range.");
                            if (isPreSelection)
                            {
                                break;
                            }
                            continue;
                        }
                    }


                    BendChanger chg = new BendChanger(Document);
                    bool ignoreAll = false;
                    // Both lengths are passed whatever the scenario. When ignoreAll is set, Do
                    // returns false at once, and the finally block still records the mode and
                    // closes the toolbar.
                    CRevOperationResult replaceResults = chg.Replace(scenario, replaceData, toolVm.PipeLength.Value, toolVm.PipeLengthThreshold.Value, out ignoreAll);
                    if (ignoreAll)
                    {
                        return false;
                    }
                    // Only valid values are remembered, so a bad entry leaves the earlier value as
                    // the next default.
                    if (toolVm.PipeLength.IsValueValid)
                    {
                        oldPipeLength = toolVm.PipeLength.Value;
                    }
                    if (toolVm.PipeLengthThreshold.IsValueValid)
                    {
                        oldPipeLengthThreshold = toolVm.PipeLengthThreshold.Value;
                    }
                    UiDocument.Selection.ClearSelection();
                    // Pick-phase messages in result are merged into the replacement results so one
                    // report shows both.
                    if (result.Count > 0)
                    {
                        replaceResults.append(result);
                    }
                    CRevResultReportView.show(UiApplication, replaceResults);

                    // Preselection mode ends after one replacement; pick mode goes back for
                    // another pick.
                    if (isPreSelection)
                    {
                        break;
                    }
                }
            }
            finally
            {
                // The mode is recorded only for pick launches, because in preselection mode the
                // mode buttons are hidden and never set.
                if (!isPreSelection)
                {
                    if (toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode).StaticState)
                    {
                        isLastSingleSelectionMode = true;
                    }
                    else
                    {
                        isLastSingleSelectionMode = false;
                    }
                }

                // toolWnd is null when a callback has already closed the window.
                if (toolWnd != null)
                {
                    toolWnd.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when any pick is cancelled. It returns an empty list when a picked bend
        /// fails IsBendAllowed or the group is not valid; otherwise it returns the bend groups to
        /// replace. Rejection messages go into result.
        /// </summary>
        private List<ChangedBendData> SelectElements(UIDocument uiDoc, bool useSingleSelection, double pipeLengthThreshold, CRevOperationResult result)
        {
            List<ChangedBendData> replaceData = new List<ChangedBendData>();
            CRevSelection sel = new CRevSelection(uiDoc);
            ReplacementScenario scenario = Scenario();
            BendChangerUtils.SetSelectionFilters(sel, scenario);
            if (useSingleSelection)
            {
                // select one pair of elements
                Element e = sel.selectElement();
                if (e == null)
                {
                    return null;
                }
                CRevProductElement bend1 = new CRevProductElement(e);
                CRevProductElement bend2 = null;
                CRevProductElement bend3 = null;
                // The two-to-one scenarios need a second bend. An inverted id rule keeps the bend
                // already picked out of the next pick, and for replace3x30To90 both rules stay on
                // the filter, so the third pick excludes the first two bends.
                if (scenario == ReplacementScenario.replace2x45To90 || scenario == ReplacementScenario.replace3x30To90)
                {
                    CRevElementIdFilterRule idFilter = new CRevElementIdFilterRule(bend1.ElemID);
                    idFilter.inversed = true;
                    sel.filter.addRule(idFilter);

                    Element e2 = sel.selectElement();
                    if (e2 == null)
                    {
                        return null;
                    }
                    bend2 = new CRevProductElement(e2);
                }
                if (scenario == ReplacementScenario.replace3x30To90)
                {
                    CRevElementIdFilterRule idFilter = new CRevElementIdFilterRule(bend2.ElemID);
                    idFilter.inversed = true;
                    sel.filter.addRule(idFilter);

                    Element e3 = sel.selectElement();
                    if (e3 == null)
                    {
                        return null;
                    }
                    bend3 = new CRevProductElement(e3);
                }

                // bend1 is never null here; the checks run only after every pick, so a cancel
                // anywhere returns null first.
                if (bend1 != null && !BendChangerUtils.IsBendAllowed(bend1, scenario))
                {
                    return new List<ChangedBendData>();
                }
                if (bend2 != null && !BendChangerUtils.IsBendAllowed(bend2, scenario))
                {
                    return new List<ChangedBendData>();
                }
                if (bend3 != null && !BendChangerUtils.IsBendAllowed(bend3, scenario))
                {
                    return new List<ChangedBendData>();
                }

                // Unused slots stay null, so a 90-degree scenario builds the data from bend1
                // alone.
                ChangedBendData data = new ChangedBendData(bend1, bend2, bend3);
                if (data.IsValid())
                {
                    replaceData.Add(data);
                }
                else if (data.result.Count > 0)
                {
                    // An invalid group with no messages is dropped silently, leaving the list
                    // empty so that Do shows the generic error.
                    result.append(data.result);
                }

            }
            else
            {
                // select multiple pairs of elements
                List<Element> elementList = sel.selectElements();
                if (elementList == null)
                {
                    return null;
                }
                // Grouping of a multiple pick is left to SolvePairs, which gets the threshold the
                // same way as the preselection path in Do.
                replaceData = BendChangerUtils.SolvePairs(elementList, scenario, pipeLengthThreshold, result);
            }

            return replaceData;
        }

        /// <summary>
        /// Checks the scenario toggles in a fixed order and returns the first one that is set; when
        /// none of the first four is set, replace3x30To90 is returned.
        /// </summary>
        private ReplacementScenario Scenario()
        {
            if (toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45And200mm).StaticState)
            {
                return ReplacementScenario.replace90To2x45AndPipe;
            }
            else if (toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45).StaticState)
            {
                return ReplacementScenario.replace90To2x45;
            }
            else if (toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to3x30).StaticState)
            {
                return ReplacementScenario.replace90To3x30;
            }
            else if (toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace2x45to90).StaticState)
            {
                return ReplacementScenario.replace2x45To90;
            }
            else
            {
                return ReplacementScenario.replace3x30To90;
            }
        }

        /// <summary>
        /// Places the toolbar at the top-left corner of the active view's window and seeds its
        /// length fields. A nonzero static value from an earlier launch wins, otherwise the stored
        /// setting is used; for example, oldPipeLength 0 and a stored 200 give 200.
        /// </summary>
        private void ShowToolbar(List<Element> preselectedElements, out ToolWindow toolWnd, out CRevBendChangerToolBarVM toolVm)
        {
            toolWnd = new ToolWindow(RALBERENInteropModule.activeAddIn.WindowHandle);
            Autodesk.Revit.UI.UIView revitView = CRevView.activeView(UiDocument.Document).uiView(UiDocument);
            Autodesk.Revit.DB.Rectangle rect = revitView.GetWindowRectangle();
            toolWnd.Top = rect.Top;
            toolWnd.Left = rect.Left;

            int defPiLen = oldPipeLength != 0 ? oldPipeLength : bendSettings.PipeLength;
            int defThresholdLen = oldPipeLengthThreshold != 0 ? oldPipeLengthThreshold : bendSettings.PipeLengthThreshold;
            toolVm = new CRevBendChangerToolBarVM(CRevString.localStr(75824, "Drainage Bend Converter"), "BendChangerTemplate", defPiLen, defThresholdLen, CRevString.localStr(41112, "Invalid format"));
            // Each command only sets a flag or closes the window; the Do loop does the actual work
            // after the pending pick returns.
            RelayCommand scenarioChangeCmd = new RelayCommand(param => OnScenarioChange());
            RelayCommand selectionModeCmd = new RelayCommand(param => OnSelectionModeChange());
            RelayCommand settingsCmd = new RelayCommand(param => OnSettingsClicked());
            RelayCommand closeCmd = new RelayCommand(param => OnUserClose());
            RelayCommand cancelCmd = new RelayCommand(param => OnCancel());

            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode, selectionModeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_MultipleSelectingMode, selectionModeCmd));


            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45And200mm, scenarioChangeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45, scenarioChangeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_Replace90to3x30, scenarioChangeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_Replace2x45to90, scenarioChangeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_ChangeBend_Replace3x30to90, scenarioChangeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_miscCmds_Close, closeCmd));
            toolVm.AddButton(new CRevToolBarButtonVM(ToolBarCatalog.sid_map_miscCmds_difftypes, settingsCmd));

            // The window's own close button runs the same command as the Close button, so both set
            // closeExecuted.
            toolVm.CloseButton = new CRevToolBarButtonVM(ToolBarCatalog.sid_map_miscCmds_Cancel, closeCmd);
            
            // The buttons must be added before this call, which looks them up by id to set their
            // state and visibility.
            InitToolBarAccordingToElements(preselectedElements, toolVm);

            // Shown modeless, so Do goes on into its loop while the toolbar stays open.
            WindowManager.Instance.ShowModelessWindow(toolWnd, toolVm);
        }

        /// <summary>
        /// Without preselection, restores the last selection mode, selects the pipe-adding
        /// 90-degree scenario, shows the mode buttons and hides Close. With preselection, hides the
        /// mode buttons, shows Close and enables only the scenarios whose input bend angle occurs
        /// in the selection.
        /// </summary>
        private void InitToolBarAccordingToElements(List<Element> preselectedElements, CRevBendChangerToolBarVM toolVm)
        {
            if (preselectedElements == null || preselectedElements.Count == 0)
            {
                if (isLastSingleSelectionMode)
                {
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode).StaticState = true;
                }
                else
                {
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_MultipleSelectingMode).StaticState = true;
                }
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45And200mm).StaticState = true;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode).IsVisible = true;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_MultipleSelectingMode).IsVisible = true;
                toolVm.ButtonById(ToolBarCatalog.sid_miscCmds_Close).IsVisible = false;
            }
            else
            {
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_SingleSelectingMode).IsVisible = false;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_MultipleSelectingMode).IsVisible = false;
                toolVm.ButtonById(ToolBarCatalog.sid_miscCmds_Close).IsVisible = true;
                bool bendFoundFor90 = false;
                bool bendFoundFor45 = false;
                bool bendFoundFor30 = false;
                foreach (Element e in preselectedElements)
                {
                    // Find if valid scenarios available
                    CRevProductElement elem = new CRevProductElement(e);
                    // Each element counts for at most one angle, tested as 90, then 45, then 30;
                    // other elements enable nothing.
                    if (BendChangerUtils.Is90DegreeBend(elem))
                    {
                        bendFoundFor90 = true;
                    }
                    else if (BendChangerUtils.Is45DegreeBend(elem))
                    {
                        bendFoundFor45 = true;
                    }
                    else if (BendChangerUtils.Is30DegreeBend(elem))
                    {
                        bendFoundFor30 = true;
                    }
                }
                // All scenarios start disabled, so a preselection with no recognised bend leaves
                // every scenario button off.
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45And200mm).IsEnabled = false;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45).IsEnabled = false;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to3x30).IsEnabled = false;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace2x45to90).IsEnabled = false;
                toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace3x30to90).IsEnabled = false;

                if (bendFoundFor90)
                {
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45And200mm).IsEnabled = true;
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to2x45).IsEnabled = true;
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace90to3x30).IsEnabled = true;
                }
                if (bendFoundFor45)
                {
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace2x45to90).IsEnabled = true;
                }
                if (bendFoundFor30)
                {
                    toolVm.ButtonById(ToolBarCatalog.sid_map_ChangeBend_Replace3x30to90).IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Opens the settings dialog with the stored lengths rather than the last-used ones; on OK
        /// the values go to the toolbar fields and are written back to document storage.
        /// </summary>
        private void OnSettingsClicked()
        {
            toolVm.SettingsDlg = new CRevBendChangerSettingToolBarVM(bendSettings.PipeLength, bendSettings.PipeLengthThreshold, CRevString.localStr(41112, "Invalid format"));
            toolVm.SettingsDlg.Tittle = CRevString.localStr(75806, "Scenario settings");
            toolVm.SettingsDlg.IsOpen = true;
            if (toolVm.SettingsDlg.DialogResult == ModalDlgResults.OK)
            {
                toolVm.PipeLength.Value = toolVm.SettingsDlg.PipeLength.Value;
                toolVm.PipeLengthThreshold.Value = toolVm.SettingsDlg.PipeLengthThreshold.Value;
                bendSettings.PipeLength = toolVm.SettingsDlg.PipeLength.Value;
                bendSettings.PipeLengthThreshold = toolVm.SettingsDlg.PipeLengthThreshold.Value;
                BendChangerUtils.SaveSettings(Document, DataStorageNames.BendChangerSettings, bendSettings);
            }
            // In pick mode Revit is waiting for a pick, so focus goes back to it; in preselection
            // mode there is no pending pick.
            if (!isPreSelection)
            {
                CRevUtil.setFocusToRevit();
            }
        }

        private void OnSelectionModeChange()
        {
            // Escape ends the pending pick so that the loop in Do sees the flag and restarts the
            // pick with the new mode.
            CRevUtil.sendEscToRevit();
            selectionModeChange = true;
        }
        private void OnScenarioChange()
        {
            // In preselection mode there is no pick to cancel, so closing the window is the signal
            // instead; toolWnd is set to null so that later code does not close it again.
            if (isPreSelection)
            {
                toolWnd.Close();
                toolWnd = null;
                return;
            }
            
            CRevUtil.sendEscToRevit();
            scenarioChange = true;
        }
        private void OnUserClose()
        {
            // Escape ends a pending pick in pick mode; closeExecuted is what stops the
            // preselection branch of Do.
            CRevUtil.sendEscToRevit();
            if (toolWnd != null)
            {
                toolWnd.Close();
                toolWnd = null;
            }
            closeExecuted = true;
        }

         private void OnCancel()
        {
            toolWnd.Close();
        }
    }
}
