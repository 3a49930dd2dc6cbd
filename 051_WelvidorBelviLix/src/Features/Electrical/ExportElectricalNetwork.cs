/*
 * Exports a user-chosen part of the project's electrical panel hierarchy to an XML file. Do
 * collects the main panels that pass the calculation check from the electrical equipment instances
 * and shows a selection window built on them. It then rebuilds each chosen panel's sub-panel list
 * from the checked tree nodes, hands the panels to a network factory and saves the resulting
 * network. GetMainPanels and ExportNetwork report through one CRevOperationResult passed by ref.
 * The last message recorded in that result is shown to the user at the end of Do.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.Electrical;
using Welvidor.BelviLix.Electrical.ElectricalNetwork;
using Welvidor.BelviLix.Electrical.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.Features.Electrical
{
    public class ExportElectricalNetwork : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Initialised once when the class is first used and shared by all instances, so every
        /// ExportElectricalNetwork in the process returns the same view-model identifier.
        /// </summary>
        private static string vmId = Guid.NewGuid().ToString();

        public ExportElectricalNetwork(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override string MainVMIdentifier
        {
            get { return vmId; }
        }

        public override bool Do()
        {
            using (var trace = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                CRevOperationResult result = new CRevOperationResult();

                List<ElectricalPanel> mainPanels = new List<ElectricalPanel>();
                // The export is attempted only when panel collection reports overall success;
                // otherwise control falls through to showing the last recorded message.
                if (GetMainPanels(Document, ref mainPanels, ref result) == true)
                {
                    string exportFilePath = string.Empty;
                    List<ElectricalPanel> selectedPanels = new List<ElectricalPanel>();

                    // When ShowWindow reports false the command ends here, before any message is
                    // shown.
                    if (ShowWindow(mainPanels, ref exportFilePath, ref selectedPanels) == false)
                    {
                        return false;
                    }

                    // The boolean returned here is not used; a failed export shows up only through
                    // the messages it adds to result.
                    ExportNetwork(exportFilePath, selectedPanels, ref result);
                }           

                if (result.isOverallSuccess == true)
                {
                    result.addResultMessage("Selected panels exported succesfully.",
                        (int)ExportMessages.ExportSuccess, CRevResultMessage.ResultType.INFO);
                }

                // Every path that gets here shows the last message. On success that is the message
                // added just above; otherwise it is whatever the failing step recorded last.
                CRevUIUtils.errMsg(result.lastResultMessage.code, result.lastResultMessage.message);
                return result.isOverallSuccess;
            }
        }

        private bool ExportNetwork(string exportFilePath, List<ElectricalPanel> selectedPanels, 
            ref CRevOperationResult result)
        {
            // The factory builds the network from the selected panels, including the SubPanels
            // lists filled in by GetSelectedPanel. A null network and an empty one are both
            // reported as having no valid panels.
            ElecNWElementFactory factory = new ElecNWElementFactory(Document);
            ElecNetwork elecNWNew = factory.CreateNetwork(selectedPanels);

            if (elecNWNew == null || elecNWNew.Panels.Count == 0)
            {
                result.addResultMessage("Project does not contain any valid panels.",
                    (int)ExportMessages.NoValidProjectPanels, CRevResultMessage.ResultType.WARNING);
                return false;
            }

            // The network is saved through its SerializeXmlBase base type, and any status other
            // than OK is reported as an error.
            FileStatus status = ((SerializeXmlBase)elecNWNew).SaveToFile(exportFilePath);
            if (status != FileStatus.OK)
            {
                result.addResultMessage("Could not save the export file.",
                    (int)ExportMessages.SaveFileFailed, CRevResultMessage.ResultType.ERROR);
                return false;
            }

            return true;
        }

        private bool GetMainPanels(Document document, ref List<ElectricalPanel> mainPanels, 
            ref CRevOperationResult result)
        {
            // The caller's list is emptied first, so repeated calls do not accumulate panels.
            mainPanels.Clear();
            List<Element> allPanels = ElementIter.ElementInstances(document, BuiltInCategory.OST_ElectricalEquipment);
            if (allPanels.Count > 0)
            {
                foreach (Element panel in allPanels)
                {
                    if (ElectricalPanel.IsElectricalPanel(panel) == true)
                    {
                        ElectricalPanel newPanel = new ElectricalPanel(panel);
                        // Only panels that are both main panels and valid for calculation are
                        // offered in the window.
                        if (newPanel.IsMainPanel == true && newPanel.IsValidForCalculation() == true)
                        {
                            mainPanels.Add(newPanel);
                        }
                    }
                }
            }

            if (mainPanels.Count == 0)
            {
                result.addResultMessage("Project does not contain any valid panels.",
                    (int)ExportMessages.NoValidProjectPanels, CRevResultMessage.ResultType.WARNING);
            }

            // The return value mirrors the shared result rather than the number of panels found.
            return result.isOverallSuccess;
        }

        private bool ShowWindow(List<ElectricalPanel> mainPanels, ref string exportFilePath, 
            ref List<ElectricalPanel> selectedPanels)
        {
            using (var trace = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                SelectPanelsVM vm = new SelectPanelsVM(mainPanels);
                SelectPanelsWindow window = new SelectPanelsWindow();
                if (WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(vm)) == false)
                {
                    return false;
                }

                // Only the top-level tree items are visited here; GetSelectedPanel recurses into
                // their child nodes.
                foreach (WPFAPI.ViewModels.TreeItemVM item in vm.selectionTree.Items)
                {
                    GetSelectedPanel(item, ref selectedPanels);
                }

                // The export path comes from the text of the window's file-browse field.
                exportFilePath = vm.ExportFileBrowse.TextField;
                return true;
            }
        }

        private void GetSelectedPanel(WPFAPI.ViewModels.TreeItemVM panelVM, ref List<ElectricalPanel> selectedPanels)
        {
            // An unchecked node stops the recursion, so a checked sub-panel under an unchecked
            // parent is never exported.
            if (panelVM.IsChecked == false)
            {
                return;
            }

            // Checked children are gathered into a fresh list that replaces the panel's SubPanels.
            // Example: main panel M is checked, with child A checked and child B unchecked; this
            // gives M.SubPanels = [A], and only M is added to the caller's list.
            List<ElectricalPanel> subPanels = new List<ElectricalPanel>();
            foreach (WPFAPI.ViewModels.TreeItemVM subPanelVM in panelVM.Nodes)
            {
                GetSelectedPanel(subPanelVM, ref subPanels);
            }

            // The ElectricalPanel stored in the node's Tag is modified in place, so its SubPanels
            // holds the selection from the latest walk.
            ElectricalPanel panel = panelVM.Tag as ElectricalPanel;
            panel.SubPanels = subPanels;
            selectedPanels.Add(panel);
        }
    }
}
