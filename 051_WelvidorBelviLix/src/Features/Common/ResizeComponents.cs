/*
 * Resizes duct or pipe accessories to match the ducts or pipes they sit on. Do gathers elements
 * from the preselection or, failing that, from an options dialog and an ElementSelector limited to
 * the discipline's accessory category. Resize then loads product data for the accessories, screens
 * each one in AddForResizing and hands the accepted ones to a pipe or a duct ComponentResizer.
 * Screening, lock handling and resizing run inside one transaction group and one custom
 * transaction, which are committed only when the resizers report success. Both resizers share one
 * result collection and one progress bar, and most rejections add a user message to that
 * collection, which is shown at the end if it is not empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MagiQpdSrv;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Interop.MCCheckTool;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.Features.Common
{
    public class ResizeComponents : GuiFeatureImplementationBase
    {
        /// <summary>
        /// Generated once per type load, so every instance in the process reports the same
        /// view-model identifier.
        /// </summary>
        private static readonly String VmId = Guid.NewGuid().ToString();

        /// <summary>
        /// Both resizers receive the same results and progressBar instances in the constructor, so
        /// messages and progress from both end up in one place.
        /// </summary>
        private ComponentResizer ductResizer = null;
        private ComponentResizer pipeResizer = null;
        private CRevOperationResult results = null;
        private CRevComponentSizeSolver sizeSolver = null;
        /// <summary>
        /// Replaced by SRSelection in Do and by the dialog's choice in GetUserOptions.
        /// </summary>
        private RangeType range = RangeType.DLNone;
        /// <summary>
        /// Only set from the options dialog. It stays false when a preselection skips the dialog,
        /// so locked components are then rejected.
        /// </summary>
        private bool automaticUnlocking = false;
        private disciplineId discipline = disciplineId.DTDUCT;
        private List<BuiltInCategory> categories = null;
        /// <summary>
        /// Part classes for the selector's inversed special filter; it is filled only for piping,
        /// with flanges and gaskets.
        /// </summary>
        private List<int> ignoredPartClasses = null;
        private CRevThreadedProgressBar progressBar = null;

        public ResizeComponents(bool isPiping, UIApplication uiApp) : base(uiApp)
        {
            // results and progressBar must exist before the resizers are built, since they are
            // passed to them.
            results = new CRevOperationResult();
            sizeSolver = new CRevComponentSizeSolver(Document);
            categories = new List<BuiltInCategory>();
            ignoredPartClasses = new List<int>();
            progressBar = new CRevThreadedProgressBar();

            ductResizer = new DuctComponentResizer(Document, results, progressBar);
            pipeResizer = new PipeComponentResizer(Document, results, progressBar);
            discipline = isPiping ? disciplineId.DTPIPE : disciplineId.DTDUCT;

            UpdateCategoriesAndPartClasses();
        }

        public override string MainVMIdentifier { get { return VmId; } }

        public override bool Do()
        {
            range = RangeType.SRSelection;
            // The selector is built with this feature's accessory categories, and OneBranchEnough
            // is passed on to network building for the branch and network ranges.
            ElementSelector selector = new ElementSelector(UiApplication, categories, RangeType.SRSelection);
            selector.OneBranchEnough = true;

            if (ignoredPartClasses.Count > 0)
            {
                // Inversed, so the rule works against the listed part classes; for ducts the list
                // is empty and no special filter is set.
                selector.SpecialFilter = new CRevPartClassFilterRule(ignoredPartClasses);
                selector.SpecialFilter.inversed = true;
            }

            List<Element> selectedElements = new List<Element>();
            // A non-empty preselection is resized directly without showing the options dialog.
            selector.CheckPreselection(selectedElements);
            if (selectedElements.Count == 0)
            {
                // Cancelling the dialog ends the command with false. Accepting re-runs selection
                // with the chosen range, and a failed selection leaves the list empty so nothing
                // is resized.
                if (GetUserOptions())
                {
                    if (selector.SelectElements(discipline, categories, range))
                    {
                        selectedElements = selector.Elements;
                    }
                }
                else
                {
                    return false;
                }
            }

            bool resizingSucceed = false;
            if (selectedElements != null && selectedElements.Count > 0)
            {
                resizingSucceed = Resize(selectedElements);
            }
            return resizingSucceed;
        }

        /// <summary>
        /// Returns true only when at least one component was queued, the resizers reported success
        /// and the transaction group was assimilated. Elements that are not accessories are dropped
        /// before any transaction starts.
        /// </summary>
        public bool Resize(List<Element> elems)
        {
            bool result = false;

            List<CRevProductElement> components = new List<CRevProductElement>();
            elems.ForEach(item => { GetComponentData(components, item); });

            if (components.Count > 0)
            {
                String transName = CRevString.localStr(75602, "Resize Components");
                CRevResolveError revErrorResolver = new CRevResolveError();
                TransactionStatus groupStatus = TransactionStatus.Uninitialized;
                // The group is started before the custom transaction and assimilated only after a
                // successful commit; otherwise it is disposed without being assimilated, which
                // rolls it back in the Revit API.
                using (TransactionGroup transGroup = new TransactionGroup(Document, transName))
                {
                    transGroup.Start();
                    using (CRevCustomTransaction customTrans = new CRevCustomTransaction(revErrorResolver, Document, transName))
                    {
                        try
                        {
                            customTrans.silentMode = true;
                            customTrans.Start();
                            // Screening runs inside the transaction because HandleLocks may clear
                            // a size lock, which changes the element.
                            components.ForEach(item => { AddForResizing(item); });

                            if (Resize())
                            {
                                customTrans.Commit();
                                groupStatus = transGroup.Assimilate();
                            }

                            // When no component was accepted, only the messages AddForResizing
                            // already added are reported, and the group status is not checked.
                            if (pipeResizer.Count > 0 || ductResizer.Count > 0)
                            {
                                if (groupStatus != TransactionStatus.Committed)
                                {
                                    results.Clear(); //remove all earlier messages
                                    results.addResultMessage(CRevString.localStr(75620, "Sizing failed."), 75620, CRevResultMessage.ResultType.ERROR);
                                    MTrace.WriteLine(MTrace.Note, "ResizeComponents/Resize: Commit failed");
                                }
                                else
                                {
                                    result = true;
                                    // Each resizer checks its own results only after the group was
                                    // committed.
                                    pipeResizer.CheckResults();
                                    ductResizer.CheckResults();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            results.Clear(); //remove all earlier messages
                            results.addResultMessage(CRevString.localStr(75625, "Sizing failed. Internal error"), 75625, CRevResultMessage.ResultType.ERROR);
                            MTrace.WriteLine(MTrace.Note, "ResizeComponents/Resize: Exception: " + ex.Message);
                        }
                    }
                }

                //Result message
                if (results.Count > 0)
                {
                    // The report also appears when only informational messages such as "No
                    // resizing needed." were added.
                    CRevResultReportView.show(UiApplication, results);
                }
            }

            return result;
        }

        // Data is checked before adding to the elements to resize list.
        private bool AddForResizing(CRevProductElement elem)
        {
            // Each failed check ends the chain. The element is queued in exactly one resizer only
            // when every check passes. It must be dimension driven or an accepted access panel and
            // support MC sizing. It must have two connectors on the same system type, which access
            // panels skip, and be editable together with its neighbours. It must also sit on a
            // reference curve, get a new size that changes the product, and be unlocked or allowed
            // to be unlocked.
            if (elem != null)
            {
                int partClass = (int)elem.product.classification.partClassId;
                bool acceptedAccessPanel = false;
                if (IsDimensionDriven(partClass, elem, out acceptedAccessPanel))
                {
                    var compn = elem.product as CRevComponent;
                    if (compn != null && sizeSolver.supportsMCSizing(elem))
                    {
                        if (acceptedAccessPanel || HasTwoSameConnectors(elem))
                        {
                            if (HasPermission(elem) == true)
                            {
                                bool inlineComponent = false;
                                // inlineComponent is set by the solver, and it decides below
                                // whether rectangular duct dimensions are swapped.
                                CRevDetailedElement refCurve = sizeSolver.resolveReferenceCurve(elem, ref inlineComponent);

                                if (refCurve != null)
                                {
                                    // Butterfly valves are flagged to the size solver separately
                                    // from other part classes.
                                    DimensionData newSize = sizeSolver.resolveSize(refCurve, (partClass == (int)acPartClassId.ACT_BUTTERFLY_VALVE));

                                    if (newSize != null)
                                    {
                                        CRevCurveElement curve = refCurve as CRevCurveElement;
                                        // The swap applies only to inline components on
                                        // rectangular ducts; round ducts and pipes keep the
                                        // resolved size as is.
                                        if (curve != null && curve.isDuct() && curve.isRectangular())
                                        {
                                            if (inlineComponent)
                                            {
                                                newSize.Swap();
                                            }
                                        }

                                        // The product comparison below reads calculationData after
                                        // this update.
                                        sizeSolver.updateComponentSizeData(elem, partClass, elem.product.productFamilyId, newSize);
                                        CRevDetailedElement elem2 = elem as CRevDetailedElement;
                                        // A match on either the product id or the product code
                                        // counts as unchanged. An element that is not a
                                        // CRevDetailedElement skips this comparison and goes
                                        // straight to lock handling.
                                        if (elem2 != null && (elem2.productId == elem2.calculationData.newProductId ||
                                                                elem2.productCode == elem2.calculationData.newProductCode))
                                        {
                                            results.addResultMessage(CRevString.localStr(75605, "No resizing needed."), 75605, CRevResultMessage.ResultType.INFO, elem.element);
                                            MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: The product is the same as earlier. No resizing needed", elem.Id64));
                                        }
                                        else
                                        {
                                            // Pipe parts go to the pipe resizer and every other
                                            // accepted element goes to the duct resizer.
                                            if (HandleLocks(elem) == true)
                                            {
                                                if (elem.isPipePart())
                                                { 
                                                    pipeResizer.Add(elem);
                                                }
                                                else
                                                {
                                                    ductResizer.Add(elem);
                                                }
                                                return true;
                                            }
                                            else
                                            {
                                                results.addResultMessage(CRevString.localStr(75606, "The component is locked. Unlock the component before resizing."), 75606, CRevResultMessage.ResultType.ERROR, elem.element);
                                                MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: The component is locked. No resizing done", elem.Id64));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        results.addResultMessage(CRevString.localStr(75608, "New size could not be determined"), 75608, CRevResultMessage.ResultType.ERROR, elem.element);
                                        MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: New size could not be determined", elem.Id64));
                                    }
                                }
                                else
                                {
                                    // An element that is not connected to curves is only logged;
                                    // no message is added to the report.
                                    MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: The component is not connected to curves. No resizing needed", elem.Id64));
                                }
                            }
                        } //doesn't have 2 connectors allow sizing
                        else
                        {
                            MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: Does not have connectors that have the same system type", elem.Id64));
                        }
                    } //doesn't support mc sizing
                    else
                    {
                        MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: Does not support MC sizing", elem.Id64));
                    }
                } //not dimension driven part
                else
                {
                    MTrace.WriteLine(MTrace.Note, string.Format("ResizeComponents: Elem {0}: Is not dimension driven part, no sizing", elem?.Id64));
                }
            }
            return false;
        }

        private bool IsDimensionDriven(int partClass, CRevProductElement elem, out bool acceptedAccessPanel)
        {
            // acceptedAccessPanel is both the out value and the result for access panels, whose
            // own dimension-driven flag is not consulted.
            acceptedAccessPanel = false;
            if (partClass == (int)acPartClassId.ACT_ACCESS_PANEL)
            {
                CRevDuctAccessPanel accessPanel = new CRevDuctAccessPanel();
                accessPanel.initInstanceData(elem);
                acceptedAccessPanel = (accessPanel.isInline || accessPanel.isEndOfDuctAllowed);
                return acceptedAccessPanel;
            }
            return elem.product.isDimensionDrivenComponent;
        }

        private bool HasTwoSameConnectors(CRevProductElement elem)
        {
            HashSet<ElementId> systemTypeIds = new HashSet<ElementId>();
            // Duct accessories are checked in the HVAC domain and everything else in the piping
            // domain.
            Domain domain = (elem.Category64 == (long)BuiltInCategory.OST_DuctAccessory) ? Domain.DomainHvac : Domain.DomainPiping;
            CRevConnectorSet hvacConnectors = elem.endConnectors.connectorsByDomain(domain);

            // Returns true at the first system type seen a second time, for example a valve whose
            // two ends both lie on systems of the same type. Unconnected connectors have no system
            // and are skipped, so a component with one open end gives false.
            foreach (CRevConnector cntr in hvacConnectors)
            {
                MEPSystem system = cntr.connector?.MEPSystem;

                if (system != null)
                {
                    CRevSystem system2 = CRevSystem.create(system);
                    MEPSystemType mEPSystemType = system2.mepSystemType;
                    if (systemTypeIds.Contains(mEPSystemType.Id))
                    {
                        return true;
                    }
                    systemTypeIds.Add(mEPSystemType.Id);
                }
            }

            return false;
        }

        private bool Resize()
        {
            bool result = false;
            // The progress bar spans the total count of queued pipe and duct components.
            int numberOfComponents = pipeResizer.Count + ductResizer.Count;
            if (numberOfComponents > 0)
            {
                string senderTitle = CRevString.localStr(75616, "Component sizing");
                String infoText = CRevString.localStr(22210, "Updating the project, please wait... ");
                try
                {
                    progressBar.start(0, numberOfComponents, 1, senderTitle, infoText, false);


                    result = pipeResizer.ResizeComponents();
                    // The |= operator still runs the duct resizer after a successful pipe run, and
                    // the result is true if either resizer reports success.
                    result |= ductResizer.ResizeComponents();

                    progressBar.stop();
                }
                finally
                {
                    // If a resizer throws, the stop call above is skipped, so the bar is stopped
                    // here before the exception reaches the catch in Resize(List).
                    if (progressBar?.isStarted() ?? false)
                    {
                        progressBar.stop();
                    }
                }
            }
            return result;
        }

        private void GetComponentData(List<CRevProductElement> productList, Element elem)
        {
            // Only accessories are kept, and their calculation data is fetched now so it is
            // available to the later size and product checks.
            CRevProductElement newElem = new CRevProductElement(elem);
            if (newElem.isAccessory())
            {
                newElem.product.fetchCalculationData(newElem);
                productList.Add(newElem);
            }
        }

        private bool HandleLocks(CRevProductElement elem)
        {
            // A size-locked element is unlocked only when the dialog enabled automatic unlocking;
            // otherwise it is rejected and AddForResizing reports it as locked.
            if (elem.sizeLock > 0)
            {
                if (automaticUnlocking)
                {
                    elem.sizeLock = 0;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private bool GetUserOptions()
        {
            ComponentSizingWindow view = new ComponentSizingWindow();
            CRevComponentSizingVM viewModel = new CRevComponentSizingVM();

            // Only an accepted dialog changes automaticUnlocking and range; cancelling keeps the
            // current values.
            bool userSelectedOk = WindowManager.Instance.ShowWindow(view, CreateDefaultWindowConfiguration(viewModel));
            if (userSelectedOk)
            {
                automaticUnlocking = viewModel.AutomaticUnlock;
                range = viewModel.RangeVm.Range;
            }

            return userSelectedOk;
        }

        private void UpdateCategoriesAndPartClasses()
        {
            // Ducts add only the duct accessory category. Pipes add the pipe accessory category
            // and list flanges and gaskets for the inversed part class filter.
            if (discipline == disciplineId.DTDUCT)
            {
                categories.Add(BuiltInCategory.OST_DuctAccessory);
            }
            else if (discipline == disciplineId.DTPIPE)
            {
                categories.Add(BuiltInCategory.OST_PipeAccessory);
                ignoredPartClasses.Add((int)acPartClassId.ACT_FLANGE);
                ignoredPartClasses.Add((int)acPartClassId.ACT_GASKET);
            }
        }

        private bool HasPermission(CRevProductElement elem)
        {
            // A null element returns false without a message, while a denied element or neighbour
            // adds an error message.
            bool hasPermission = false;
            if (elem != null)
            {
                if (elem.PermissionToEdit == true)
                {
                    CRevConnectorSet connectors = elem.endConnectorsMechanical;

                    // Check also neighbour elements (if they are defined) has permission to edit.
                    CRevDetailedElement neighbour = null;
                    // Stops at the first non-editable element found between an end connector and
                    // the next curve, so once one is found the remaining connectors are not
                    // examined.
                    for (int i = 0; i < connectors.size && neighbour == null; ++i)
                    {
                        CRevConnector conn = connectors.connectorAt(i);
                        CRevNetWorkBuilderNew networkBuilder = new CRevNetWorkBuilderNew();
                        CRevNetworkNew network = networkBuilder.buildNetworkToNextCurve(conn);
                        neighbour = network.revElements.FirstOrDefault(nElem => { return nElem.PermissionToEdit == false; });
                    }

                    hasPermission = neighbour == null;
                    if (!hasPermission)
                    {
                        results.addResultMessage(CRevString.localStr(75626, "Not updated. No permission to modify some neighbour element(s)."), 75626, CRevResultMessage.ResultType.ERROR, elem.element);
                        MTrace.WriteLine(MTrace.Note, $"ResizeComponents: Elem {elem.Id64}: No permission to modify some neighbor element ({neighbour.Id64})");
                    }
                }
                else
                {
                    results.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.ERROR, elem.element);
                    MTrace.WriteLine(MTrace.Note, $"ResizeComponents: Elem {elem.Id64}: No permission to update the element");
                }
            }

            return hasPermission;
        }
    }
}
