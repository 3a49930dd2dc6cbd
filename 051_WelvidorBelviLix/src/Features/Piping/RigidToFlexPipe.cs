/*
 * Converts the rigid piping that feeds a wet fire-protection sprinkler into a flexible pipe, using
 * a modeless window with a 3D preview. SelectDevices picks the sprinkler into device, and
 * createWindow must come after it because it reads device.element. createWindow runs
 * CalculateRoute to find the splitting network, the first pipe's type and diameter and a flex
 * spline, then fills the view model and shows the window. DrawRoute keeps one transaction open and
 * loops on eventId, which the window and preview handlers set before sending Esc to Revit; it
 * converts the network on request and commits only when OK was pressed. results, network,
 * curveLength and the closeRequested and okRequested flags are shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Views.Utils;
using System.Text;
using System.Linq;
using Welvidor.BelviLix.Interop.Utils;
using System.Reflection;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Features.Piping
{
    public class RigidToFlexPipe : GuiFeatureImplementationBase
    {
        List<CRevProductElement> preSelectedElements;
        /// <summary>
        /// Replaced at the start of each CalculateRoute and then filled by route calculation,
        /// validation and conversion; SetErrorMessage shows its messages in the window.
        /// </summary>
        CRevOperationResult results;
        /// <summary>
        /// Static, so every instance in the process shares this one identifier, used both as
        /// MainVMIdentifier and for the window configuration.
        /// </summary>
        private static readonly string VmId = Guid.NewGuid().ToString();

        CRevPreviewControl previewController;
        CRevProductElement device;
        RigidToFlexPipeWindow wnd;
        CRevRigidToFlexPipeVM vm;
        /// <summary>
        /// Set through the ref argument of getSplitingNetwork; UpdeteToFlexPipes converts it and
        /// GetFittingsConnectToLastPipeOfNetwork reads its last element.
        /// </summary>
        CRevRigidToFlex network;
        Curve spline;
        List<CRevCurveType> flexPipeCurveTypes;
        CRevCurveType pipeCurveType;
        /// <summary>
        /// The next thing the DrawRoute loop must act on; the event handlers write it, and the loop
        /// resets it to None before each pick.
        /// </summary>
        CommandEvents eventId;

        /// <summary>
        /// Length of spline after scaling in createWindow; IsValidFlexPipeType compares it with the
        /// flex pipe length selected in the window.
        /// </summary>
        private double curveLength;
        private double pipe_diameter_mm;

        /// <summary>
        /// Set only by OkBtnClicked and CancelBtnCliked; closeRequested ends the DrawRoute loop and
        /// okRequested decides between commit and rollback.
        /// </summary>
        private bool closeRequested;
        private bool okRequested;

        public RigidToFlexPipe(UIApplication uiApp) : base(uiApp)
        {
            preSelectedElements = new List<CRevProductElement>();
            results = new CRevOperationResult();
            previewController = null;
            // Flex pipe types are read once here; CalculateRoute always builds the spline with the
            // first entry, whatever type the window has selected.
            flexPipeCurveTypes = CRevCurveType.curveTypes(Document, BuiltInCategory.OST_FlexPipeCurves);
        }

        /// <summary>
        /// Common operation to do to duct operations after other operations have been executed.
        /// </summary>
        public void PostOperations()
        {
            if (vm != null && vm.previewVm != null)
            {
                vm.previewVm.ViewChanged -= OnViewChanged;
                vm.confChanged -= OnConfChanged;
            }
        }

        public override string MainVMIdentifier
        {
            get
            {
                return VmId;
            }
        }

        /// <summary>
        /// Reset to false at the start of each DrawRoute and set to true only when that call ends
        /// without OK.
        /// </summary>
        public bool CancelOperation { get; private set; }

        public override bool Do()
        {
            return true;
        }

        /// <summary>
        /// Select device.
        /// </summary>
        public List<CRevProductElement> SelectDevices()
        {
            List<CRevProductElement> ret = new List<CRevProductElement>(); // Should only contain 1 element
            CRevElementFilter filter = new CRevElementFilter();

            CRevCategoryFilterRule category_filter = new CRevCategoryFilterRule(BuiltInCategory.OST_Sprinklers);
            filter.addRule(category_filter);
            CRevConnectorCountFilterRule connector_count_filter = new CRevConnectorCountFilterRule(1, CRevConnectionState.Connected);
            connector_count_filter.matchExactly = false;
            filter.addRule(connector_count_filter);
            CRevSystemClassificationFilterRule system_classification_filter = new CRevSystemClassificationFilterRule(MEPSystemClassification.FireProtectWet);
            filter.addRule(system_classification_filter);

            CRevSelection selection = new CRevSelection(UiDocument);
            selection.filter = filter;
            selection.statusBarTip = CRevString.localStr(74404, "Select sprinkler");

            Element selected_element = selection.selectElement(true, CRevString.localStr(74404, "Select sprinkler"));

            // A cancelled pick goes through CancelBtnCliked, which sets closeRequested with
            // okRequested false, so a later DrawRoute skips its loop and rolls back.
            if (selected_element == null)
            {
                CancelBtnCliked(null);
            }
            else
            {
                device = new CRevProductElement(selected_element);
                if (device != null)
                {
                    ret.Add(device);
                }
            }

            
            return ret;
        }
      

        /// <summary>
        /// The first call builds the window, view model and preview; once both exist, later calls
        /// only rerun CalculateRoute and return true. It returns false only when the view model
        /// offers no flex pipe types, and a warning is shown first.
        /// </summary>
        public bool createWindow()
        {
            if (wnd == null || vm == null)
            {
                wnd = new RigidToFlexPipeWindow();

                string pipe_curve_type_name = null;
                string pipe_diameter = null;
                string pipe_length = null;
                // The three strings stay null when there are no flex types or CalculateRoute
                // fails, and they reach the view model as null.
                if (flexPipeCurveTypes != null && flexPipeCurveTypes.Count > 0 && CalculateRoute())
                {
                    if (pipeCurveType != null)
                    {
                        pipe_curve_type_name = pipeCurveType.typeName;
                    }
                    pipe_diameter = Convert.ToString(pipe_diameter_mm);
                    // The spline length is scaled and rounded to a whole number for display; for
                    // example, a length of 2.0 gives 609.5999990734 and the string "610".
                    curveLength = spline.Length * 304.799999536704;
                    pipe_length = Convert.ToString(Math.Round(curveLength, 0));
                }
                vm = new CRevRigidToFlexPipeVM(flexPipeCurveTypes, pipe_curve_type_name, pipe_diameter, pipe_length);

                // This tests the view model's own list, not flexPipeCurveTypes.
                if (vm.flexPipeTypes == null || vm.flexPipeTypes.Count == 0)
                {
                    MessageBoxWindow.Show(CRevString.localStr(74410, "No suitable flexible pipe series found from project. This tool works with flexible pipe series having equivalent lengths defined. Please add such series to project"), CRevString.localStr(74412, "Warning"));
                    return false;
                }

                // Do BelviLix internal things
                wnd.CancelAction = new Action<Object>(CancelBtnCliked);
                wnd.OkAction = new Action<Object>(OkBtnClicked);

                //Create preview handler
                previewController = new CRevPreviewControl(Document, wnd, vm.previewVm, true);
                previewController.createViewList(ElementIter.ViewInstances(Document, BuiltInCategory.OST_Views, ViewType.ThreeD));
                previewController.sectionBoxElements.Clear();
                previewController.sectionBoxElements.Add(device.element);

                vm.previewVm.ViewChanged += OnViewChanged;
                previewController.delayedPreviewLoaded += OnPreviewLoaded;

                previewController.previewCategories = new List<BuiltInCategory>();
                previewController.previewCategories.Add((BuiltInCategory)device.Category64);
                previewController.previewCategories.Add(BuiltInCategory.OST_FlexPipeCurves);
                previewController.previewCategories.Add(BuiltInCategory.OST_PipeCurves);
                previewController.previewCategories.Add(BuiltInCategory.OST_PipeFitting);

                WindowConfiguration wndConf = WindowConfiguration.Create(vm, VmId);
                // The window is modeless, so this call returns at once; user actions reach this
                // class only through OkAction, CancelAction and the subscribed events.
                WindowManager.Instance.ShowModelessWindow(wnd, wndConf);
                previewController.initViewForConnectionTool();
                vm.confChanged += OnConfChanged;
            }
            else
            {
                //Update values in window
                CalculateRoute();
            }
            return true;
        }

        public void Init()
        {
            CalculateRoute();
        }

        /// <summary>
        /// Calcualtes the splitting network
        /// </summary>
        public bool CalculateRoute()
        {
            using (MTraceFunc t = new MTraceFunc(MethodInfo.GetCurrentMethod()))
            {
                if (device == null)
                {
                    return false;
                }
                results = new CRevOperationResult();
                int iMaxSearchDepth = 20;
                string deviceId = string.Empty;

                using (Transaction transaction = new Transaction(Document, "calculate flexible pipe length"))
                {
                    transaction.Start();
                    try
                    {
                        CRevConnector deviceConnector = null;
                        device.refreshOnDemand();
                        if (device.connectors.size > 0)
                        {
                            deviceConnector = device.connectors.connectorAt(0);
                        }
                        else
                        {
                            string message = CRevString.localStr(-1, "Does not have valid connectors in device. ElementID:");
                            message = message + " " + deviceId;
                            results.addResultMessage(message, -1, CRevResultMessage.ResultType.error, deviceId);
                            transaction.RollBack();
                            return false;
                        }

                        deviceId = deviceConnector.ownerId64.ToString();
                        // When getSplitingNetwork returns false, nothing is recorded or reported
                        // and the transaction still commits, so the method returns true with the
                        // previous pipe type, diameter and spline left as they were.
                        if (CRevRigidToFlex.getSplitingNetwork(deviceConnector, AllowedElement, iMaxSearchDepth, ref network))
                        {
                            CRevCurveElement pipe = GetFirstPipeFromNetwork(network);
                            if (pipe != null)
                            {
                                pipeCurveType = pipe.curveType;
                                pipe_diameter_mm = Math.Round(pipe.diameter_mm, 1);
                                // The spline always uses the first flex type, with the same fixed
                                // arguments 10 and 50.0 that convertToFlex receives.
                                spline = network.calculateFlexCurveForNetwork(flexPipeCurveTypes[0], 10, 50.0);
                            }
                            else
                            {
                                string message = CRevString.localStr(62562, "Does not create flex pipe connection to device. ElementID:");
                                message = message + " " + deviceId;
                                results.addResultMessage(message, -1, CRevResultMessage.ResultType.error, deviceId);
                                transaction.RollBack();
                                return false;
                            }
                        }
                    }
                    catch (System.ArgumentNullException exc)
                    {
                        string message = CRevString.localStr(62562, "Does not create flex pipe connection to device. ElementID:");
                        message = message + " " + deviceId;
                        results.addResultMessage(message, -1, CRevResultMessage.ResultType.error, deviceId);
                        string s = "Assembly date update " + exc.GetType().Namespace + "." + exc.GetType().Name + "\n\r" + exc.Message;

                        Document.Application.WriteJournalComment("BelviLix exception:", true);
                        if (!string.IsNullOrEmpty(s) && s.Length > 0)
                        {
                            Document.Application.WriteJournalComment(s, false);
                        }
                        transaction.RollBack();
                        return false;
                    }
                    transaction.Commit();
                }
                return true;
            }
        }

        /// <summary>
        /// Draws route
        /// </summary>
        public bool DrawRoute(out bool confChanged)
        {
            CancelOperation = false;

            // After a view change, the preview view is set up again before anything is drawn.
            if (eventId == CommandEvents.viewChanged)
            {
                previewController.initViewForConnectionTool();
            }


            // Starting with drawNetwork makes the first pass convert the network before any pick.
            eventId = CommandEvents.drawNetwork;
            confChanged = false;
            // Set by any cancelled pick, including one ended by the Esc that the handlers send; a
            // later pass with no pending event then closes the window and leaves the loop.
            bool escPressedOnce = false;
            
            using (Transaction transaction = new Transaction(Document, "Convert to flex pipe"))
            {
                transaction.Start();
                while (!closeRequested)
                {
                    if (eventId == CommandEvents.zoom)
                    {
                        previewController.ZoomLastSettings();
                        eventId = CommandEvents.None;
                    }
                    else if (eventId == CommandEvents.confChanged || eventId == CommandEvents.viewChanged)
                    {
                        // End of command
                        confChanged = true;
                        // A configuration or view change rolls back everything drawn, saves the
                        // view settings and returns false with confChanged true, so the caller can
                        // draw again; only when the rollback does not report RolledBack is the
                        // window closed and the loop left.
                        previewController.sectionBoxElements.Clear();
                        previewController.saveViewSettings();
                        TransactionStatus status = transaction.RollBack();
                        if (status != TransactionStatus.RolledBack)
                        {
                            wnd.Close();
                            break;
                        }
                        return false;
                    }
                    else if (eventId == CommandEvents.drawNetwork)
                    {
                        // Conversion runs only when CalculateRoute found a pipe type; the errors
                        // in results are shown either way and the section box is refreshed around
                        // the current elements.
                        if (pipeCurveType != null)
                        {
                            UpdeteToFlexPipes();
                        }
                        SetErrorMessage();
                        eventId = CommandEvents.None;
                        previewController.updateSectionBox();
                    }
                    else if (escPressedOnce)
                    {
                        // End of command
                        wnd.Close();
                        break;
                    }

                    try
                    {
                        eventId = CommandEvents.None;

                        // An invalid active view ends the command like Esc; unless OK was pressed,
                        // the work is rolled back below.
                        if (CRevView.isValidView(UiDocument) == false)
                        {
                            wnd.Close();
                            break;
                        }

                        CRevSelection.selectBox(UiDocument, PickBoxStyle.Directional);
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        escPressedOnce = true;
                    }
                }

                // Leaving the loop through OK commits after finishPreview; every other exit rolls
                // back the preview and the transaction and sets CancelOperation.
                if (okRequested)
                {
                    previewController.finishPreview();
                    TransactionStatus status = transaction.Commit();
                    if (status != TransactionStatus.Committed)
                    {
                        return false;
                    }
                }
                else
                {
                    previewController.rollBackPreview();
                    transaction.RollBack();
                    CancelOperation = true;
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Method that handles UI view change when the operation is used in different commands
        /// </summary>
        /// <param name="param"></param>
        /// <param name="args"></param>
        public void OnConfChanged(object param, EventArgs args)
        {
            if (eventId != CommandEvents.confChanged)
            {
                eventId = CommandEvents.confChanged;
                CRevUtil.setFocusToRevit();
                CRevUtil.sendEscToRevit();
            }
        }

        private void OnViewChanged(object param, EventArgs e)
        {
            eventId = CommandEvents.viewChanged;
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// A loaded preview asks the loop to apply ZoomLastSettings on its next pass.
        /// </summary>
        private void OnPreviewLoaded(object param, EventArgs e)
        {
            eventId = CommandEvents.zoom;
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// Confirm operation changes and close command window
        /// </summary>
        /// <param name="param">not used</param>
        private void OkBtnClicked(Object param)
        {
            // closeRequested stops the DrawRoute loop at its next check, and okRequested selects
            // the commit path.
            okRequested = true;
            closeRequested = true;

            //Send Esc to Revit to stop setting focus on view
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
        /// Cancel operation changes and close command window
        /// </summary>
        /// <param name="param">not used</param>
        private void CancelBtnCliked(Object param)
        {
            // Works like OkBtnClicked but leaves okRequested false, so DrawRoute rolls back and
            // sets CancelOperation.
            okRequested = false;
            closeRequested = true;

            //Send Esc to Revit to stop setting focus on view
            CRevUtil.sendEscToRevit();
        }

        /// <summary>
		/// Update to flex pipes
		/// </summary>
		private bool UpdeteToFlexPipes()
		{
            CRevCurveType pipeCurveType = vm.getSelectedFlexPipeType();
            CRevElement fitting = GetFittingsConnectToLastPipeOfNetwork(network);
            if (!IsValidFlexPipeType(pipeCurveType, fitting))
            {
                return false;
            }

            List<CRevDetailedElement> element;
            string deviceId = string.Empty;
            try
            {
                previewController.sectionBoxElements.Clear();
                previewController.sectionBoxElements.Add(device.element);
                if (fitting != null)
                {
                    previewController.sectionBoxElements.Add(fitting.element);
                }
                element = network.convertToFlex(pipeCurveType, 10, 50.0, vm.getSelectedFlexPipeLength(), ref results);
                network.deleteFromDocument();

                foreach (var connector in element)
                {
                    previewController.sectionBoxElements.Add(connector.ApiElement);
                    if (connector.isFlexCurve())
                    {
                        // For each flex curve, a window size above 0 overrides the diameter; a
                        // size of 0 or less keeps what convertToFlex set.
                        double diameter = vm.getSelectedFlexPipeSize();
                        if (diameter > 0)
                        {
                            CRevCurveElement curveElement = connector as CRevCurveElement;
                            if (curveElement != null)
                            {
                                curveElement.diameter_mm = diameter;
                            }
                        }
                        if (connector is CRevCurveElement)
                        {
                            // The selected length is converted from millimetres to feet before it
                            // is stored; 1000 mm gives about 3.2808 ft.
                            double length = Autodesk.Revit.DB.UnitUtils.Convert(vm.getSelectedFlexPipeLength(), UnitTypeId.Millimeters, UnitTypeId.Feet);
                            (connector as CRevCurveElement).Parameters.setValue(CSharedParamId.CostingLenght, length);
                        }
                        else
                        {
                            // A flex element that is not a CRevCurveElement is reported as an
                            // error, but the loop over the remaining elements continues.
                            string message = CRevString.localStr(62562, "Does not create flex pipe connection to device. ElementID:");
                            message = message + " " + deviceId;
                            results.addResultMessage(message, -1, CRevResultMessage.ResultType.error, deviceId);
                        }
                    }
                }
            }
            catch (System.ArgumentNullException exc)
            {
                string message = CRevString.localStr(62562, "Does not create flex pipe connection to device. ElementID:");
                message = message + " " + deviceId;
                results.addResultMessage(message, -1, CRevResultMessage.ResultType.error, deviceId);
                string s = "Assembly date update " + exc.GetType().Namespace + "." + exc.GetType().Name + "\n\r" + exc.Message;

                Document.Application.WriteJournalComment("BelviLix exception:", true);
                if (!string.IsNullOrEmpty(s) && s.Length > 0)
                {
                    Document.Application.WriteJournalComment(s, false);
                }
                return false;
            }
            return true;
        }

        private void SetErrorMessage(string text)
        {
            vm.setErrorMessage(text);
        }

        /// <summary>
        /// When the overall result is Error, every message in results is joined, one per line,
        /// including messages of other types; otherwise the window's error text is cleared.
        /// </summary>
        private void SetErrorMessage()
        {
            if (results.overAllResult == CRevOperationResult.OperationResultCode.Error)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CRevResultMessage message in results)
                {
                    sb.AppendLine(message.message);
                }
                SetErrorMessage(sb.ToString());
            }
            else
            {
                SetErrorMessage(string.Empty);
            }
        }

        /// <summary>
        /// Predicate for the network search: elements with partType 6, 8, 21 or 22 are excluded and
        /// all others are allowed; GetFittingsConnectToLastPipeOfNetwork uses the same test the
        /// other way round.
        /// </summary>
        private bool AllowedElement(Element element)
        {
            CRevDetailedElement revElement = CRevElementFactory.instance.createDetailedElement(element);
            switch (revElement.partType)
            {
                case 6:
                case 8:
                case 21:
                case 22:
                    {
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// device_size_mm is left unchanged for a null connector, so IsValidFlexPipeType keeps its
        /// starting 0.0.
        /// </summary>
        private void GetPipeDiameter(CRevConnector deviceConnector, ref double device_size_mm)
        {
            if (deviceConnector != null)
            {
                device_size_mm = Math.Round(deviceConnector.size.Diameter, 1);
            }
        }

        /// <summary>
        /// Returns the first CRevCurveElement in network order, or null when there is no network or
        /// no curve element in it.
        /// </summary>
        private CRevCurveElement GetFirstPipeFromNetwork(CRevRigidToFlex network)
        {
            if (network == null)
            {
                return null;
            }
            CRevCurveElement curveElement = null;
            foreach (CRevDetailedElement element in network.revElements)
            {
                if (element is CRevCurveElement)
                {
                    curveElement = element as CRevCurveElement;
                    break;
                }
            }
            return curveElement;
        }

        /// <summary>
        /// Checks the end connectors of the network's last element and returns the first
        /// neighbouring pipe fitting whose part type AllowedElement rejects; fittings with other
        /// part types are passed over, and null means none was found.
        /// </summary>
        private CRevElement GetFittingsConnectToLastPipeOfNetwork(CRevRigidToFlex network)
        {
            if (network == null)
            {
                return null;
            }

            if(network.revElements.Count==0)
                return null;

            int lastItem = network.revElements.Count - 1;
            CRevDetailedElement element = network.revElements[lastItem];
            CRevElement fitting = null;
            foreach (CRevConnector connector in element.endConnectors)
            {
                CRevConnector neighbourConnector = connector.neighbour();
                if (neighbourConnector != null)
                {
                    if (neighbourConnector.ownerCategory64 == (long)BuiltInCategory.OST_PipeFitting)
                    {
                        fitting = new CRevElement(neighbourConnector.owner);
                        if (!AllowedElement(fitting.ApiElement))
                        {
                            return fitting;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A null type fails without a message; every other failure adds one to results. For a
        /// fitting with partType 21 or 22, when curveLength is no more than the selected length,
        /// the type must have an active Tee junction.
        /// </summary>
        private bool IsValidFlexPipeType(CRevCurveType flexCurveType, CRevElement pipeFitting)
        {
            if (flexCurveType == null)
            {
                return false;
            }

            if (pipeFitting != null)
            {
                CRevDetailedElement transition = CRevElementFactory.instance.createDetailedElement(pipeFitting.element);
                switch (transition.partType)
                {
                    case 21:
                    case 22:
                        {
                            if (curveLength <= vm.getSelectedFlexPipeLength())
                            {
                                if (flexCurveType.activeJunctionType(PreferredJunctionType.Tee) == null)
                                {
                                    string message = CRevString.localStr(882, "Could not find a matching Junction. Please check the routing preferences of the used type.");
                                    message = message + " (" + flexCurveType.typeName + ")";
                                    results.addResultMessage(message, -1, CRevResultMessage.ResultType.error);
                                    return false;
                                }
                            }
                            break;
                        }
                }
            }

            //Transition error
            double device_size = 0.0;
            // Transition check: with a device diameter of 15.0 and a selected size of 20, the
            // difference of 5 exceeds 1.0, so the type needs an active transition fitting; a
            // device without a wet fire-protection connector leaves device_size at 0.0.
            CRevConnector deviceConnector = device.endConnectors.connectorBySystemClassification((int)MEPSystemClassification.FireProtectWet);
            GetPipeDiameter(deviceConnector, ref device_size);
            if (Math.Abs(device_size - vm.getSelectedFlexPipeSize()) > 1.0 && flexCurveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions) == null)
            {
                string message = CRevString.localStr(880, "Could not find a matching Transition. Please check the routing preferences of the used type.");
                message = message + " (" + flexCurveType.typeName + ")";
                results.addResultMessage(message, -1, CRevResultMessage.ResultType.error);
                return false;
            }

            return true;
        }
    }
}
