/*
 * Runs an interactive 3D routing session in Revit for one built-in category: it asks for curve
 * drawing settings, builds a toolbar window, a mouse and keyboard thread hook and a document
 * updater, then hands control to Magi3DRoutingToolImp.StartRouting. Do repeats this while a
 * settings change or an angle-to-horizontal request is pending. The toolbar buttons set those
 * flags and send Esc to Revit, so the running routing returns and the loop starts a new pass.
 * Between passes, the start point, connector, curve and instance are copied out of the routing
 * implementation and handed to the next one, so drawing continues where it stopped. Every pass
 * ends in CleanUp, which undoes what PrepareData built; PrepareData must run before StartRouting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using System.Data;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Application;
using Autodesk.Revit.DB.Structure;
using System.Runtime.InteropServices;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Mechanical;
using MagiQpdSrv;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB.BelviLixCustomApi;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Feature entry point for one category; as an IEnterLeaveHandler it returns keyboard focus to
    /// Revit on leave and does nothing on enter.
    /// </summary>
    public class Magi3DRoutingTool : GuiFeatureImplementationBase, IEnterLeaveHandler
    {
        /// <summary>
        /// Settings from the settings dialog; null means the dialog was cancelled. DoAtoh passes it
        /// by ref to askOptions, which can replace it.
        /// </summary>
        private CRevCurveDialogData curveDrawingData = null;
        private ToolWindow toolWindow = null;
        private CRevRoutingToolBarVM toolBarVm = null;
        /// <summary>
        /// The only category offered to the settings dialog in ShowSettings.
        /// </summary>
        private BuiltInCategory category;

        /// <summary>
        /// PrepareData rebuilds this on every pass and CleanUp sets it to null. The toolbar
        /// handlers read it, so they assume a pass is running.
        /// </summary>
        private Magi3DRoutingToolImp routingImp = null;
        private CRevCurveUpdater curveUpdater = null;
        private MagiThreadHook threadHook = null;
        /// <summary>
        /// Starts true so that the first loop pass in Do shows the settings dialog.
        /// </summary>
        private bool isSettingsChanged = true;
        /// <summary>
        /// Filled through the out parameter of runRoutingTool. GetReferenceLevelId uses it as the
        /// second choice for the level.
        /// </summary>
        private CRevCurveElement referenceCurve = null;
        private CRevReferenceLevelData referenceLevelData = null;

        /// <summary>
        /// Set by the Angle to Horizontal button; Do checks it only when no settings change is
        /// pending.
        /// </summary>
        private bool isAtohRequest = false;

        //used for settings change
        private FamilyInstance selectedInstance = null;
        private MEPCurve selectedMEPCurve = null;
        private Connector selectedConnector = null;
        /// <summary>
        /// Together with the three fields above, this is taken from routingImp by OnSettingsChange
        /// or OnAtohRequest and handed to the next routingImp, so the next segment starts from the
        /// last point.
        /// </summary>
        private XYZ startPoint = null;

        /// <summary>
        /// Non-null only while the help window is open; both close paths reset it and its view
        /// model.
        /// </summary>
        private ThreeDRoutingToolHelpWindow introductionDialogFor3DRouting;
        private ModelessWindowVM introductionDialogVM;

        /// <summary>
        /// Only stores defaults; no window, hook or updater is created until Do runs.
        /// </summary>
        public Magi3DRoutingTool(UIApplication uiApp, BuiltInCategory cat)
            : base(uiApp)
        {
            this.category = cat;
            this.threadHook = null;
            isSettingsChanged = true;
            referenceCurve = null;
            referenceLevelData = null;
            isAtohRequest = false;
            startPoint = null;
            selectedConnector = null;
            selectedMEPCurve = null;
            selectedInstance = null;
        }

        public override string MainVMIdentifier
        {
            get { return null; }
        }

        public override bool Do()
        {
            // Becomes true once any pass's StartRouting returns true, and a later false pass does
            // not reset it.
            bool result = false; //at end it becomes true if routing operation returns true

            //ActiveView.SketchPlane - if null then show error -> "No work plane set in current view!"
            if (this.Document.ActiveView.SketchPlane == null)
            {
                // Routing needs a work plane in the active view, so the tool stops before any
                // dialog opens.
                CRevUIUtils.errMsg(66920, "No work plane set in current view!");
                return result;
            }

            // Each pass is started by a pending flag. After StartRouting returns, the loop repeats
            // only if a button handler set a flag during routing. Example: on pass 1
            // isSettingsChanged is true, so the dialog opens and routing starts; the user clicks
            // Angle to Horizontal, so isAtohRequest becomes true and Esc ends routing; CleanUp
            // runs, and pass 2 runs DoAtoh. If both flags are set, the settings pass runs first
            // and the angle pass follows.
            while (isSettingsChanged || isAtohRequest)
            {
                try
                {
                    if (isSettingsChanged)
                    {
                        // The flag is cleared first, so a cancelled dialog or a normal routing end
                        // leaves the loop.
                        isSettingsChanged = false;

                        // Returning here still runs the finally block, so CleanUp always tears
                        // down the previous pass.
                        if (!ShowSettings())
                        {
                            return result;
                        }

                        //in case of Settings Change, latest drawn point the latest segment is drawn
                        PrepareData();

                        // Restores the snapshot taken by the button handler. On the first pass all
                        // four values are still null.
                        routingImp.StartPoint = startPoint;
                        routingImp.SelectedConnector = selectedConnector;
                        routingImp.SelectedMEPCurve = selectedMEPCurve;
                        routingImp.SelectedInstance = selectedInstance;

                    }
                    else if (isAtohRequest)
                    {
                        isAtohRequest = false;

                        // False means the options were cancelled or the operation failed, and the
                        // tool ends.
                        if (!DoAtoh())
                        {
                            return result;
                        }
                    }

                    bool endResult = routingImp.StartRouting();
                    if (endResult)
                        result = endResult;
                }
                finally
                {
                    // Runs on every pass, on early returns and on exceptions, so the toolbar,
                    // updater and hook never carry over into the next PrepareData.
                    CleanUp();
                }
            }

            return result;
        }

        /// <summary>
        /// Hands keyboard focus back to Revit's view so picking and key presses reach it.
        /// </summary>
        public void OnLeave(object param)
        {
            CRevUtil.setFocusToRevit();
        }

        public void OnEnter(object param)
        {

        }

        /// <summary>
        /// Needs a curve and start point captured from the previous pass. It asks for options,
        /// marks the curve as used while drawing, runs angle-to-horizontal, then prepares a new
        /// pass. It returns false only when the options are cancelled or the operation fails. With
        /// no selection it shows an error and resumes with the old snapshot, returning true.
        /// </summary>
        private bool DoAtoh()
        {
            if (selectedMEPCurve != null && startPoint != null)
            {
                CRevCurveElement curveToBeModified = new CRevCurveElement(Document, selectedMEPCurve.Id);

                double endPipeJustation = 0;

                // The options dialog may replace curveDrawingData, which the following PrepareData
                // then uses.
                if (!CRevAngleToHorizontal.askOptions(UiApplication, curveToBeModified, false, out endPipeJustation, ref curveDrawingData, CRevAngleToHorizontal.lastSettings))
                    return false;

                CRevAngleToHorizontal.setUsageDuringDrawing(ElemId.GetValue(selectedMEPCurve.Id));

                CRevAngleToHorizontal angleToHorizontal = new CRevAngleToHorizontal(this.UiApplication);

                if (!angleToHorizontal.startAngleToHorizontal(curveToBeModified, startPoint))
                    return false;

                // Clears the selection before the toolbar, hook and updater are rebuilt for the
                // next pass.
                this.UiDocument.Selection.ClearSelection();
                // Runs after the operation, so the new routingImp is built from the possibly
                // updated settings. Without the branch below it starts without a snapshot.
                this.PrepareData();

                //We need to modify last segment if user did not cancel atoh            
                if (curveDrawingData.continueDrawing && angleToHorizontal.createdCurve != null && angleToHorizontal.createdCurve.mepCurve != null && angleToHorizontal.createdCurve.mepCurve.IsValidObject)
                {
                    // Drawing continues from the curve that angle-to-horizontal created instead of
                    // the old selection.
                    routingImp.SelectedMEPCurve = angleToHorizontal.createdCurve.mepCurve;

                    //Select copy Origin last connector, it is not conected                        
                    foreach (CRevConnector connector in angleToHorizontal.createdCurve.connectors)
                    {
                        // The first unconnected connector is the free end; its origin becomes the
                        // next start point.
                        if (!connector.connector.IsConnected)
                        {
                            routingImp.SelectedConnector = connector.connector;
                            routingImp.StartPoint = connector.connector.Origin;
                            break;
                        }
                    }
                    routingImp.IsModifyDirectionAfterAtoH = true; // Set true for direction change with Tab + Left or Right arrow
                }
            }
            else
            {
                // Without a segment the operation cannot run, so routing simply resumes where it
                // was.
                CRevUIUtils.errMsg(66922, "First please select a segment, and then do Angle To Horizontal!");
                PrepareData();
                routingImp.StartPoint = startPoint;
                routingImp.SelectedConnector = selectedConnector;
                routingImp.SelectedMEPCurve = selectedMEPCurve;
                routingImp.SelectedInstance = selectedInstance;
            }
            return true;
        }

        /// <summary>
        /// ReleaseThreadHook reads routingImp to detach its handlers, so routingImp must be cleared
        /// only after it.
        /// </summary>
        private void CleanUp()
        {
            HideToolBar();

            if (curveUpdater != null)
                curveUpdater.unRegisterUpdater();
            curveUpdater = null;

            ReleaseThreadHook();

            this.routingImp = null;

            //for new system
            this.referenceCurve = null;
            this.referenceLevelData = null;

        }

        /// <summary>
        /// The order matters here. The level data comes before ShowToolBar because the toolbar view
        /// model takes it. The toolbar comes before the window handle is read. routingImp is built
        /// before the hook, which subscribes its handlers, and the updater is created before it is
        /// registered.
        /// </summary>
        private void PrepareData()
        {
            //detemine level for new system
            this.referenceLevelData = new CRevReferenceLevelData(GetReferenceLevelId());

            ShowToolBar();

            // The toolbar window's handle is given to the routing implementation.
            System.IntPtr attachWindow = new WindowInteropHelper(this.toolWindow).Handle;

            routingImp = new Magi3DRoutingToolImp(UiDocument, curveDrawingData, referenceLevelData, toolBarVm, attachWindow);

            CreateThreadHook();
            CreateUpdater(curveDrawingData);
            // Registered on each pass and unregistered in CleanUp.
            curveUpdater.registerUpdater(this.Document);

            CRevUtil.setFocusToRevit();
        }

        //asks for settings
        private bool ShowSettings()
        {
            List<BuiltInCategory> categories = new List<BuiltInCategory>();

            categories.Add(category);

            // The drawing dialog is limited to the single category given to the constructor.
            CRevCurveDrawingBase pCreator = CRevCurveDrawingBase.create(this.UiApplication, categories);

            pCreator.isIncludeFlexCurves = false;

            pCreator.isAbsoluteHeightLevelsAllowed = true;

            // Returns null on cancel. It also sets referenceCurve through the out parameter.
            this.curveDrawingData = pCreator.runRoutingTool(out referenceCurve);

            // Runs even after a cancel, but does nothing when curveDrawingData is null.
            StoreJunctionPreference();

            return this.curveDrawingData != null;
        }

        private void ShowToolBar()
        {
            // A new toolbar is created on every pass, owned by the add-in window, and placed at
            // the top-left corner of the active view's rectangle.
            this.toolWindow = new ToolWindow(RALBERENInteropModule.activeAddIn.WindowHandle);

            var activeViewRect = CRevView.activeView(this.Document).uiView(this.UiDocument).GetWindowRectangle();

            this.toolWindow.Top = activeViewRect.Top;
            this.toolWindow.Left = activeViewRect.Left;

            // The toolbar view model shares the drawing settings and the reference level with
            // routingImp.
            this.toolBarVm = new CRevRoutingToolBarVM(CRevString.localStr(49518, "Tools"), "RoutingToolTemplate", this.curveDrawingData, referenceLevelData);

            // Each button is bound to a handler of this class through a RelayCommand; the button
            // ids come from CRevGlobals.ButtonId.
            RelayCommand cmd = new RelayCommand(this.OnUserClose);
            this.toolBarVm.CloseButton = new CRevToolBarButtonVM((int)CRevGlobals.ButtonId.CLOSE, cmd);

            RelayCommand cmd2 = new RelayCommand(this.OnClickHelpButton);
            this.toolBarVm.HelpButton = new CRevToolBarButtonVM((int)CRevGlobals.ButtonId.HELP, cmd2);

            RelayCommand cmd3 = new RelayCommand(this.OnSettingsChange);
            CRevToolBarButtonVM btnChangeSettings = new CRevToolBarButtonVM((int)CRevGlobals.ButtonId.SETTINGS, CRevString.localStr(21458, "Settings"), cmd3);
            this.toolBarVm.AddButton(btnChangeSettings);

            RelayCommand cmd4 = new RelayCommand(this.OnAtohRequest);
            CRevToolBarButtonVM btnAtoH = new CRevToolBarButtonVM((int)CRevGlobals.ButtonId.BUTTON1, CRevString.localStr(49520, "Angle to Horizontal"), cmd4);
            this.toolBarVm.AddButton(btnAtoH);

            //87927: Automatically set current Offset value to next drawing segment
            RelayCommand cmd5 = new RelayCommand(this.OnApplyCurrentOffset);
            CRevToolBarButtonVM btnApplyButton = new CRevToolBarButtonVM((int)CRevGlobals.ButtonId.BUTTON2, CRevString.localStr(66936, "Apply Current Offset"), cmd5);
            this.toolBarVm.AddButton(btnApplyButton);

            WindowManager.Instance.ShowModelessWindow(this.toolWindow, this.toolBarVm);
        }

        //get level object if not entered eleion in property grid
        private Int64 GetReferenceLevelId()
        {
            //if we are drawing in active view with level - then we take active view's level
            if (Document.ActiveView != null && Document.ActiveView.GenLevel != null)
                return ElemId.GetValue(Document.ActiveView.GenLevel.Id);

            //if user select other curve, then we prefer this as a reference
            if (referenceCurve != null)
                return referenceCurve.levelID64;

            //otherwise stored reference level, or first created level
            FilteredElementCollector levelCollector = new FilteredElementCollector(Document);
            // Restricts the collector to Level elements.
            levelCollector.OfClass(typeof(Autodesk.Revit.DB.Level));

            // A stored id of -1 means no level is stored. A stored id is used only if it still
            // names a Level in this document; otherwise the search falls through to the first
            // level.
            if (CRevReferenceLevelData.m_referenceLevelId != -1)
            {
                ICollection<ElementId> elIds = levelCollector.ToElementIds();
                foreach (ElementId id in elIds)
                {
                    if (CRevReferenceLevelData.m_referenceLevelId == ElemId.GetValue(id))
                        return CRevReferenceLevelData.m_referenceLevelId;
                }
            }

            //no special action, return first valid object as reference
            levelCollector.OfClass(typeof(Autodesk.Revit.DB.Level));
            // The repeated OfClass applies the same Level filter, so this is the first Level the
            // collector returns.
            ElementId elemId = levelCollector.FirstElementId();

            if (elemId != null && elemId != ElementId.InvalidElementId)
                return ElemId.GetValue(elemId);

            // -1 is returned when the document has no level and is passed on to
            // CRevReferenceLevelData.
            return -1;
        }

        private void HideToolBar()
        {
            //close tool window
            if (this.toolWindow != null)
            {
                // Clears the DataContext and both references, so the next ShowToolBar builds a
                // fresh window and view model.
                this.toolWindow.Close();
                this.toolWindow.DataContext = null;
                this.toolWindow = null;
                this.toolBarVm = null;
            }

            //Close introduction window
            if (introductionDialogFor3DRouting != null)
            {
                // Also closes the help window, so it does not outlive the pass that opened it.
                introductionDialogFor3DRouting.Close();
                introductionDialogFor3DRouting = null;
                introductionDialogVM = null;
            }
        }

        /// <summary>
        /// Two mouse-move handlers and one keyboard handler of routingImp are subscribed, so
        /// routingImp must already exist.
        /// </summary>
        private void CreateThreadHook()
        {
            threadHook = new MagiThreadHook();
            threadHook.OnMouseMove += routingImp.RubberStripSegment.MouseMoveEventHandler_Hook;
            threadHook.OnMouseMove += routingImp.PickPointTool.MouseMoveEventHandler_Hook;
            threadHook.KeyPressDownMC += routingImp.RoutingToolInteractionHelper.KeyboardEventHandler;
            threadHook.Start();
        }

        /// <summary>
        /// Unsubscribes exactly the handlers CreateThreadHook added before stopping the hook.
        /// </summary>
        private void ReleaseThreadHook()
        {
            if (threadHook != null)
            {
                threadHook.OnMouseMove -= routingImp.RubberStripSegment.MouseMoveEventHandler_Hook;
                threadHook.OnMouseMove -= routingImp.PickPointTool.MouseMoveEventHandler_Hook;
                threadHook.KeyPressDownMC -= routingImp.RoutingToolInteractionHelper.KeyboardEventHandler;
                threadHook.Stop();
                threadHook = null;
            }
        }

        private void OnUserClose(object param)
        {
            // Two Esc presses are sent and no flag is set, so once StartRouting returns, Do's loop
            // ends unless a flag was already pending.
            CRevUtil.sendEscToRevit();
            CRevUtil.sendEscToRevit();
        }

        private void OnClickHelpButton(object param)
        {
            // Only one help window is opened at a time; a second click while it is open does
            // nothing.
            if (introductionDialogFor3DRouting == null)
            {
                introductionDialogFor3DRouting = new ThreeDRoutingToolHelpWindow(this);
                //Attached to IntroductionDialogClosedHandler to close Introduction Dialog when Close link is clicked.
                introductionDialogFor3DRouting.Closed += OnIntroductionDialogClosed;
                introductionDialogVM = new ModelessWindowVM();
                // The owner handle is set to the add-in window before the modeless window is
                // shown.
                WindowManager.Instance.OwnerHandle = RALBERENInteropModule.activeAddIn.WindowHandle;
                WindowManager.Instance.ShowModelessWindow(introductionDialogFor3DRouting, introductionDialogVM);
                CRevUtil.setFocusToRevit();
            }
        }

        private void OnIntroductionDialogClosed(object sender, EventArgs e)
        {
            if (introductionDialogFor3DRouting != null)
            {
                // Unsubscribes before calling Close, so closing here does not raise this handler
                // again.
                introductionDialogFor3DRouting.Closed -= OnIntroductionDialogClosed;
                introductionDialogFor3DRouting.Close();
                introductionDialogFor3DRouting.DataContext = null;
                introductionDialogFor3DRouting = null;
                introductionDialogVM = null;
            }
        }

        private void OnSettingsChange(object param)
        {
            // Snapshot of the current routing state, restored into the next routingImp by Do.
            this.startPoint = routingImp.StartPoint;
            this.selectedConnector = routingImp.SelectedConnector;
            this.selectedMEPCurve = routingImp.SelectedMEPCurve;
            this.selectedInstance = routingImp.SelectedInstance;

            // In the first step one Esc is sent. In the second step Esc is sent, focus is set,
            // then Esc is sent again, as the comments below describe.
            if (routingImp.DrawingStep == RoutingProcessStep.RPS_FirstStep)
            {
                //no point is selected
                CRevUtil.sendEscToRevit();

                CRevUtil.setFocusToRevit();
            }
            else if (routingImp.DrawingStep == RoutingProcessStep.RPS_SecondStep)
            {
                //last point is fixed, and we are drawing from last fixed point
                //send Esc just to clean up click, which is used to change setting
                CRevUtil.sendEscToRevit();

                CRevUtil.setFocusToRevit();

                //Finish routing and continue routing
                CRevUtil.sendEscToRevit();
            }

            // Read by Do after StartRouting returns, which makes the loop show the settings dialog
            // again.
            isSettingsChanged = true;
        }

        private void OnAtohRequest(object param)
        {
            // Same snapshot and Esc sequence as OnSettingsChange, but it sets the
            // angle-to-horizontal flag instead.
            this.startPoint = routingImp.StartPoint;
            this.selectedConnector = routingImp.SelectedConnector;
            this.selectedMEPCurve = routingImp.SelectedMEPCurve;
            this.selectedInstance = routingImp.SelectedInstance;

            if (routingImp.DrawingStep == RoutingProcessStep.RPS_FirstStep)
            {
                //no point is selected
                CRevUtil.sendEscToRevit();

                CRevUtil.setFocusToRevit();
            }
            else if (routingImp.DrawingStep == RoutingProcessStep.RPS_SecondStep)
            {
                //last point is fixed, and we are drawing from last fixed point
                //send Esc just to clean up click, which is used to change setting
                CRevUtil.sendEscToRevit();

                CRevUtil.setFocusToRevit();

                //Finish routing and continue routing
                CRevUtil.sendEscToRevit();
            }

            isAtohRequest = true;
        }

        //87927: Automatically set current Offset value to next drawing segment
        private void OnApplyCurrentOffset(object param)
        {
            // Forwards only while the toolbar exists with offset enabled and the apply button
            // visible; otherwise the click does nothing.
            if (this.toolBarVm != null && this.toolBarVm.isOffsetEnable && this.toolBarVm.isApplyButtonVisible)
            {
                routingImp.OnApplyCurrentOffset();
            }
        }

        private void CreateUpdater(CRevCurveDialogData data)
        {

            // Create a new updater
            UpdaterId id = new UpdaterId(this.UiApplication.ActiveAddInId, Guid.NewGuid());
            // A new GUID on every pass gives each registered updater its own id. Its category
            // comes from the selected curve type.
            this.curveUpdater = new CRevCurveUpdater(data.selectedCurveType.category, id, true);

            // Pipe data copies insulation, size locks, sizing method, installation and status
            // codes onto the updater.
            CRevPvCurveDialogData pipeData = data as CRevPvCurveDialogData;

            if (pipeData != null)
            {
                curveUpdater.insulationSerie = pipeData.selectedInsulation;
                curveUpdater.diameterLockSize = pipeData.isDiameterSizeLock;
                curveUpdater.widthLockSize = pipeData.isWidthSizeLock;
                curveUpdater.heightLockSize = pipeData.isHeightSizeLock;
                curveUpdater.sizingMethod = pipeData.selectedSizingMethod;

                curveUpdater.installationCode = pipeData.selectedInstallationCode;
                curveUpdater.installationDescriptionCode = pipeData.selectedInstallationCodeDescription;

                curveUpdater.statusCode = pipeData.selectedStatusCode;
                curveUpdater.statusDescriptionCode = pipeData.selectedStatusCodeDescription;
            }

            CRevElectricalCurveDialogData electricalData = data as CRevElectricalCurveDialogData;

            if (electricalData != null)
            {
                // The dash entry in the dialog becomes an empty system code, and likewise below
                // for the system name.
                if (electricalData.selectedSystemCode.CompareTo("-") == 0)
                {
                    curveUpdater.systemCode = String.Empty;
                }
                else
                {
                    curveUpdater.systemCode = electricalData.selectedSystemCode;
                }

                if (electricalData.selectedSystem.CompareTo("-") == 0)
                {
                    curveUpdater.systemName = String.Empty;
                }
                else
                {
                    curveUpdater.systemName = electricalData.selectedSystem;
                }

                curveUpdater.installationCode = electricalData.selectedInstallationCode;
                curveUpdater.installationDescriptionCode = electricalData.selectedInstallationCodeDescription;

                curveUpdater.statusCode = electricalData.selectedStatusCode;
                curveUpdater.statusDescriptionCode = electricalData.selectedStatusCodeDescription;

                // The updater also reads electrical system classification values from the document
                // and the dialog data.
                curveUpdater.getElecSystemClassificationValues(Document, electricalData);
            }
        }



        /// <summary>
        /// Acts only for curve types with a routing preference manager. It writes to the model only
        /// when the preferred junction type differs from the selected one, or when a selected
        /// branch fitting differs from the active junction fitting. Example: preferred Tee and
        /// selected Tap, so a transaction sets Tap.
        /// </summary>
        private void StoreJunctionPreference()
        {
            if ((null != curveDrawingData) && (null != curveDrawingData.selectedCurveType.curveType.RoutingPreferenceManager))
            {
                var activeFittingType = this.curveDrawingData.selectedCurveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions);
                //Set preferred junction type if necessary.
                if ((curveDrawingData.selectedCurveType.curveType.RoutingPreferenceManager.PreferredJunctionType != curveDrawingData.selectedJunctionType) ||
                    ((null != activeFittingType) && (null != curveDrawingData.selectedBranchType) && (curveDrawingData.selectedBranchType.Id != activeFittingType.Id)))

                {
                    // Both the junction type and the optional rule are committed in one named
                    // transaction.
                    using (Transaction t = new Transaction(Document, CRevString.localStr(66930, "Store curve junction preferences")))
                    {
                        t.Start();
                        curveDrawingData.selectedCurveType.curveType.RoutingPreferenceManager.PreferredJunctionType = curveDrawingData.selectedJunctionType;
                        if ((null != activeFittingType) && (null != curveDrawingData.selectedBranchType) && (curveDrawingData.selectedBranchType.Id != activeFittingType.Id))
                        {
                            // The selected branch fitting is added as a junction routing rule
                            // covering all primary sizes.
                            CRevDetailedElement fittingType = new CRevDetailedElement(curveDrawingData.selectedBranchType);
                            //Added the size rule
                            curveDrawingData.selectedCurveType.addRoutingPreferenceRule(fittingType, RoutingPreferenceRuleGroupType.Junctions, PrimarySizeCriterion.All(), true);
                        }
                        t.Commit();
                    }
                }
            }
        }

    }
}
