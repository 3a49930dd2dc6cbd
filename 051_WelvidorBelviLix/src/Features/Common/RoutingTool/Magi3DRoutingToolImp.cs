using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common.RoutingTool;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Holds the state of one routing session for a single UIDocument. The dialog, level and
    /// toolbar data passed to the constructor are read on every pick, so changes made in the UI
    /// during a session take effect on the next step.
    /// </summary>
    public class Magi3DRoutingToolImp
    {
        #region Public member
        /// <summary>
        /// Interaction helper that runs the end-point pick; it shares RubberStripSegment with this
        /// class, and DrawingProcess sets its coordinate system, category and open transaction
        /// before each pick.
        /// </summary>
        public Magi3DRoutingToolInteractionHelper  RoutingToolInteractionHelper { get; private set; }

        public MagiPickPointTool                    PickPointTool { get; private set; }
        
        /// <summary>
        /// Rubber-band preview segment; DrawingProcess releases its resources after every end-point
        /// pick, before segments are created.
        /// </summary>
        public MagiRubberStripMEPSegment            RubberStripSegment { get; set; }
        
        /// <summary>
        /// Drives the loop in InternalStartRouting: RPS_FirstStep means a start must be chosen,
        /// RPS_SecondStep means drawing from it, and RPS_NotStart ends the session.
        /// </summary>
        public RoutingProcessStep                   DrawingStep { get; set; }

        public bool                                 IsUsingTransparentDisplay { get; set; }

        public FamilyInstance                       SelectedInstance { get; set; }

        public MEPCurve                             SelectedMEPCurve { get; set; }

        /// <summary>
        /// Connector of the current start, set by DrawingProcess except for point-on-curve starts,
        /// and read back by GotoFirstStep when StartPoint is already set.
        /// </summary>
        public Connector                            SelectedConnector { get; set; }

        /// <summary>
        /// Origin of the routing step in progress; OnApplyCurrentOffset needs it to be non-null,
        /// and GotoFirstStep skips picking when it already holds a value.
        /// </summary>
        public XYZ                                  StartPoint { get; set; }

        /// <summary>
        /// When true, ChooseDefaultAxis resets it and aligns the default axis with the start
        /// curve's horizontal direction, for device-connector and point-on-curve starts only.
        /// </summary>
        public bool                                 IsModifyDirectionAfterAtoH { get; set; }
        #endregion

        #region Private member
        /// <summary>
        /// Name used to find the transparency filter again on a view, both to reuse it and to
        /// remove it.
        /// </summary>
        private const string                        TransparentViewFilterName = "3D Routing Transparent View Filter";
        private CRevCurveDialogData                 mepCurveDialogData = null;
        private CRevReferenceLevelData              referenceLevelData = null;
        private CRevRoutingToolBarVM                toolBarVm = null;
        private UIDocument                          uiDocument = null;
        private Document                            document = null;
        /// <summary>
        /// View that received the transparency filter; removal goes through this view rather than
        /// the active view, which may have changed since.
        /// </summary>
        private View                                viewAddedFilter = null;
        /// <summary>
        /// Set by OnApplyCurrentOffset just before it sends Esc, and cleared at the start of each
        /// DrawingProcess, so only a cancel caused by that method draws to the offset.
        /// </summary>
        private bool                                isApplyCurrentOffset = false;
        #endregion

        #region Public member functions

        /// <summary>
        /// Builds the pick tool with the category list of the dialog's current curve type, so
        /// mepCurveDialogData must already hold a selected curve type here.
        /// </summary>
        public        Magi3DRoutingToolImp(
                                                UIDocument uiDoc, CRevCurveDialogData curveData, 
                                                CRevReferenceLevelData refLevelData, CRevRoutingToolBarVM toolBarVm, 
                                                IntPtr toolWindowHandle
                                            )
        {
            uiDocument = uiDoc;
            document = uiDoc.Document;
            mepCurveDialogData = curveData;
            referenceLevelData = refLevelData;
            this.toolBarVm = toolBarVm;

            // The pick tool is limited to the discipline's categories; a later change of curve
            // type in the dialog does not update this list.
            PickPointTool = new MagiPickPointTool(uiDocument, toolWindowHandle, GetCategoriesOfDiscipline());
            RubberStripSegment = new MagiRubberStripMEPSegment(uiDocument);
            RoutingToolInteractionHelper = new Magi3DRoutingToolInteractionHelper(uiDocument);
            RoutingToolInteractionHelper.ToolWindowHandle = toolWindowHandle;
            // The helper and this class share one rubber strip instance, so releasing it in
            // DrawingProcess affects the helper's preview too.
            RoutingToolInteractionHelper.RubberStripSegment = RubberStripSegment;
            viewAddedFilter = null;
            isApplyCurrentOffset = false;
            
            DrawingStep = RoutingProcessStep.RPS_NotStart;
            IsUsingTransparentDisplay = false;

            SelectedInstance = null;
            SelectedMEPCurve = null;
            SelectedConnector = null;
            StartPoint = null;
            IsModifyDirectionAfterAtoH = false;
        }

        /// <summary>
        /// Called from the UI while an end-point pick is pending; it ends that pick so the segment
        /// is drawn straight to the reference level plus the toolbar offset. It does nothing when
        /// there is no start yet or the dialog data is missing.
        /// </summary>
        public void                    OnApplyCurrentOffset()
        {
            if ((null == StartPoint) ||
                (null == referenceLevelData) ||
                (null == mepCurveDialogData))
            {
                return;
            }

            // The target elevation is the level found through the static
            // CRevReferenceLevelData.m_referenceLevelId, plus the dialog offset divided by
            // CRevConstants.feetToMM so it can be added to the level elevation.
            double targetZ = StartPoint.Z;
            Level referLevel = document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Level;
            double offsetZ = referLevel.Elevation +  mepCurveDialogData.selectedOffset / CRevConstants.feetToMM;
            // The gap is scaled back by CRevConstants.feetToMM and compared with 3: a scaled gap
            // of 2 shows the warning and leaves the pick running, while a scaled gap of 10 goes on
            // to cancel it.
            if (Math.Abs(offsetZ - targetZ) * CRevConstants.feetToMM < 3)
            {
                MessageBoxWindow.Show(
                    CRevString.localStr(66938, $"The difference between start offset and end offset is too small, and line is too short."),
                    CRevString.localStr(62126, "Warning"),
                    MessageBoxImage.None
                );
                CRevUtil.setFocusToRevit();
                return;
            }

            // The flag must be set before Esc is sent, because the Esc cancels the pick pending in
            // DrawingProcess and its cancel handler checks this flag to draw to the offset instead
            // of abandoning.
            isApplyCurrentOffset = true;
            CRevUtil.sendEscToRevit();
            CRevUtil.setFocusToRevit();
        }
        
        /// <summary>
        /// Sets the first step before looping; the loop ends on RPS_NotStart, which is the value
        /// the constructor leaves.
        /// </summary>
        public bool                    StartRouting()
        {
            DrawingStep = RoutingProcessStep.RPS_FirstStep;
            return InternalStartRouting();
        }

        #endregion

        #region Private member functions
        /// <summary>
        /// Returns true if at least one pass drew successfully; later failures do not reset it.
        /// </summary>
        private bool                   InternalStartRouting()
        {
            bool ret = false;
            // Each pass is one pick-and-draw cycle. GotoSecondStep puts DrawingStep back to
            // RPS_FirstStep in its finally block, so the loop ends only when GotoFirstStep sets
            // RPS_NotStart after a pick that returns no point while the active view is unchanged.
            while (DrawingStep != RoutingProcessStep.RPS_NotStart)
            {
                XYZ pickedPoint = null;
                Connector selectedConnector = null;
                MEPCurve selectedMEPCurve = null;
                FamilyInstance selectedInstance = null;
                
                bool isOkGotoFirstStep = GotoFirstStep(ref pickedPoint, ref selectedConnector, ref selectedMEPCurve, ref selectedInstance);
                if (isOkGotoFirstStep)
                {
                    bool isOkGotoSecondStep = GotoSecondStep(pickedPoint, selectedConnector, selectedMEPCurve, selectedInstance);
                    if (isOkGotoSecondStep)
                    {
                        ret = isOkGotoSecondStep;
                    }
                }
            }
            
            return ret;
        } 

        /// <summary>
        /// Produces the start of a routing pass through its ref arguments: a point and, depending
        /// on what was hit, an MEP curve, a family instance and an unconnected connector. It
        /// returns false with no point when the pick is cancelled or empty.
        /// </summary>
        private bool                   GotoFirstStep(ref XYZ pickedPoint, ref Connector selectedConnector,
                                                       ref MEPCurve selectedMEPCurve, ref FamilyInstance selectedInstance)
        {
            if (DrawingStep != RoutingProcessStep.RPS_FirstStep)
            {
                return false;
            }

            // Offset and justification stay editable while the start is being chosen;
            // GotoSecondStep locks them again.
            toolBarVm.isOffsetEnable = true;
            toolBarVm.isJustificationEnable = true;

            // A start point stored in the properties is reused instead of asking the user to pick.
            if (null == StartPoint)
            {
                ElementId activeViewId = document.ActiveView.Id;
                Element selectedElement = null;
                SelectStartPoint(ref selectedElement, ref pickedPoint);
                if (null == pickedPoint)
                {
                    // Stop routing, unless the active view has been switched
                    if (activeViewId == document.ActiveView.Id)
                    {
                        DrawingStep = RoutingProcessStep.RPS_NotStart;
                    }
                    return false;
                }

                // An element that is neither an MEP curve nor a family instance leaves both
                // outputs null, so GotoSecondStep treats the point as a blank point.
                selectedMEPCurve = selectedElement as MEPCurve;
                if (null != selectedMEPCurve)
                {
                    // When an insulation or lining is picked, its host element is used instead; if
                    // the host is not an MEP curve, selectedMEPCurve becomes null.
                    InsulationLiningBase insulation = (selectedMEPCurve as Element) as InsulationLiningBase;
                    if (null != insulation)
                    {
                        selectedMEPCurve = document.GetElement(insulation.HostElementId) as MEPCurve;
                    }

                    if (null != selectedMEPCurve)
                    {
                        // This call also snaps pickedPoint onto the curve's location line; a
                        // connector is set only when that point is near a free end.
                        GetPickedConnector(selectedMEPCurve, ref pickedPoint, ref selectedConnector);
                    }
                }

                // Both casts run on the same element, but an element is either an MEP curve or a
                // family instance, so at most one of the two branches finds a connector.
                selectedInstance = selectedElement as FamilyInstance;
                if (null != selectedInstance)
                {
                    GetPickedConnector(selectedInstance, pickedPoint, ref selectedConnector);
                }
            }
            else
            {
                pickedPoint = StartPoint;
                selectedConnector = SelectedConnector;
                selectedMEPCurve = SelectedMEPCurve;
                selectedInstance = SelectedInstance;
            }

            // Advancing to RPS_SecondStep is what lets GotoSecondStep pass its step check.
            DrawingStep = RoutingProcessStep.RPS_SecondStep;
            return true;
        }

        /// <summary>
        /// Chooses how to draw from the start found in the first step, and always clears the shared
        /// selection and returns to RPS_FirstStep afterwards, even on success or exception.
        /// </summary>
        private bool                   GotoSecondStep(XYZ pickedPoint, Connector selectedConnector,
                                                        MEPCurve selectedMEPCurve, FamilyInstance selectedInstance)
        {
            if (DrawingStep != RoutingProcessStep.RPS_SecondStep)
            {
                return false;
            }

            // The toolbar offset and justification are locked while drawing, since DrawingProcess
            // reads them during the pick.
            toolBarVm.isOffsetEnable = false;
            toolBarVm.isJustificationEnable = false;

            try
            {
                // The toolbar level is switched to the start element's level when one can be
                // found; a blank start leaves the current level selected.
                string levelName = string.Empty;
                if (null != selectedMEPCurve)
                {
                    levelName = selectedMEPCurve.ReferenceLevel.Name;
                }
                else if (null != selectedInstance)
                {
                    Level instanceLevel = document.GetElement(selectedInstance.LevelId) as Level;
                    if (null != instanceLevel)
                    {
                        levelName = instanceLevel.Name;
                    }
                }

                if (!string.IsNullOrEmpty(levelName))
                {
                    toolBarVm.selectedLevel = levelName;
                }

                // Branch order matters: a free connector on a curve continues that curve directly,
                // and the other three cases draw a first segment and then continue from it.
                bool ret = false;
                if ((null != selectedMEPCurve) && (null != selectedConnector))
                {
                    ret = DrawingFromConnectorOfMEPCurve(selectedMEPCurve, selectedConnector);
                    return ret;
                }

                // A curve without a free connector near the pick means the route starts from a
                // point along the curve.
                if ((null != selectedMEPCurve) && (null == selectedConnector))
                {
                    ret = DrawingFromPointOnMEPCurve(ref selectedMEPCurve, ref selectedConnector, pickedPoint);
                }
                else if ((null != selectedInstance) && (null != selectedConnector))
                {
                    // SelectedInstance is set before drawing so it is in place during the device
                    // start; it is cleared again before the continuation.
                    SelectedInstance = selectedInstance;
                    ret = DrawingFromConnectorOfDevice(ref selectedMEPCurve, ref selectedConnector, selectedInstance);
                }
                else
                {
                    ret = DrawingFromBlankPoint(ref selectedMEPCurve, ref selectedConnector, pickedPoint);
                }

                if (ret)
                {
                    // Continue routing from the end of the created MEP curve
                    SelectedInstance = null;
                    // The continuation result is ignored: the first segment already exists, so the
                    // pass counts as successful even if continuing stops at once.
                    DrawingFromConnectorOfMEPCurve(selectedMEPCurve, selectedConnector);
                    return ret;
                }
            }
            catch (Exception exception)
            {
                // Any failure is only logged; the finally block still returns the tool to the
                // first step.
                MTrace.WriteLine(MTrace.Error, $"Magi3DRoutingToolImp.Do() failed, exception: {exception.Message}");
            }
            finally
            {
                // Clearing StartPoint makes the next GotoFirstStep ask for a new pick instead of
                // reusing this start.
                SelectedInstance = null;
                SelectedMEPCurve = null;
                SelectedConnector = null;
                StartPoint = null;
                DrawingStep = RoutingProcessStep.RPS_FirstStep;
            }

            return false;
        }

        /// <summary>
        /// Asks the user for a start and resolves it to an element and a point. When nothing is
        /// hit, it searches along the view direction for the nearest element of the discipline's
        /// categories. It leaves pickedPoint null when the view has no usable work plane or the
        /// pick is cancelled.
        /// </summary>
        private void                   SelectStartPoint(ref Element selectedElement, ref XYZ pickedPoint)
        {
            // The pick needs a work plane, and the plane's normal is also used for the
            // perpendicular check below.
            if (null == document.ActiveView.SketchPlane)
            {
                CRevUIUtils.errMsg(66920, "No work plane set in current view!");
                return;
            }
             
            Plane plane = document.ActiveView.SketchPlane.GetPlane();
            XYZ workPlaneNormal = plane.Normal;
            XYZ viewDirection = document.ActiveView.ViewDirection;
            
            // A work plane seen nearly edge-on (within the tolerance of 5 passed here) gives no
            // usable pick, so the start is refused.
            if (CRevGeomUtils.isPerpendicular(viewDirection, workPlaneNormal, 5))
            {
                CRevUIUtils.errMsg(66934, "Can't draw because Work Plane is at a very sharp angle in this view. Rotate the view or Go to another view or redefine the Work Plane.");
                return;
            }           
            
            selectedElement = null;
            pickedPoint = null;

            // This loop only repeats when PickPoint returns no point; every other path reaches the
            // final break after one attempt.
            while (true)
            {
                try
                {
                    uiDocument.Selection.ClearSelection();
                    // PickPoint fills selectedElement by reference when the click hits an element
                    // of the discipline's categories.
                    pickedPoint = PickPointTool.PickPoint(ref selectedElement);
                    if (null == pickedPoint)
                    {
                        // 可能点击了空白区域, 重复操作
                        continue;
                    }
                    if ((null != selectedElement) && (null != pickedPoint))
                    {
                        // 选中某个元素, 获取元素点击的点, 退出
                        break;
                    }

                    // 没有选中元素, 可能是点击了空白区域, 获取唯一的修改值
                    View activeView = uiDocument.Document.ActiveView;
                    // The point was picked without an element; the search below uses the view
                    // direction to look for one behind it.
                    XYZ viewDir = activeView.ViewDirection;

                    // 如果是三维视图, 而且选中的点不含有元素
                    // 1. 收集方向上的所有元素, 
                    if (activeView.ViewType == ViewType.ThreeD)
                    {
                        // In 3D, the picked point is first moved along the view direction onto the
                        // horizontal plane at the level elevation plus offset.
                        Level referLevel = document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Level;
                        double elevation = referLevel.Elevation +  mepCurveDialogData.selectedOffset / CRevConstants.feetToMM;
                        // Traced: pickedPoint Z 0, elevation 10, viewDir (0.5, 0, -0.5) gives
                        // deltaX = 10 / -0.5 * 0.5 = -10 and deltaY 0, so the point moves 10 in -X
                        // to reach Z 10 on the view line.
                        double deltaY = (elevation - pickedPoint.Z) / viewDir.Z * viewDir.Y;
                        double deltaX = (elevation - pickedPoint.Z) / viewDir.Z * viewDir.X;
                        pickedPoint = new XYZ(pickedPoint.X + deltaX, pickedPoint.Y + deltaY, elevation);

                        ElementMulticategoryFilter filter = new ElementMulticategoryFilter(GetCategoriesOfDiscipline());
                        ReferenceIntersector referenceIntersectorWithPoint = 
                            new ReferenceIntersector(filter, FindReferenceTarget.Element, activeView as View3D);
                        
                        // The ray starts 1000 units back along the view direction and is cast in
                        // the opposite direction, so elements in front of the picked point can be
                        // found.
                        XYZ castingPoint = pickedPoint + (viewDir * 1000);

                        // If anything is hit, the hit element and its exact global point replace
                        // the projected point; otherwise the projected point stays, with no
                        // element, as a blank start.
                        ReferenceWithContext referenceHasContext = referenceIntersectorWithPoint.FindNearest(castingPoint, -viewDir);

                        if (null != referenceHasContext)
                        {
                            Reference refer = referenceHasContext.GetReference();
                            selectedElement = uiDocument.Document.GetElement(refer.ElementId);
                            pickedPoint = refer.GlobalPoint;
                        }
                    }
                    else
                    {
                        // In non-3D views no ReferenceIntersector is used; a thin search cylinder
                        // around the reverse view ray collects candidate elements first.
                        XYZ castingPoint = pickedPoint + (viewDir * 1000);
                        // 根据射线, 找到与视线同方向的最近元素位置
                        Cylinder cylinderSearchArea = new Cylinder(castingPoint, -viewDir, 0.06561679790026247, 10000);
                        List<Element> elementList = ElementIter.ElementInstancesInSearchCircle(uiDocument.Document, 
                            uiDocument.Document.ActiveView, cylinderSearchArea, GetCategoriesOfDiscipline());
                        if ((null != elementList)&&(elementList.Count > 0))
                        {
                            // 获取反向raylLine 光线
                            Line rayLine = Line.CreateBound(castingPoint, castingPoint + (-viewDir) * 10000);
                            
                            try
                            {
                                // Face intersection picks the element hit closest to the casting
                                // point; if it throws, the error is only logged and the point
                                // stays a blank start.
                                GetNearestElementAndIntersectPt(elementList, rayLine, ref selectedElement, ref pickedPoint);
                            }
                            catch (Exception e)
                            {
                                MTrace.WriteLine(MTrace.Error, $"GetNearestElementAndIntersectPt failed, exception: {e.Message}");
                            }
                        }
                    }      
                }
                catch (global::Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // 用户取消选择第一个点
                }
                catch (global::Autodesk.Revit.Exceptions.InvalidOperationException exception)
                {
                    MTrace.WriteLine(MTrace.Error, $"PickPoint failed, exception: {exception.Message}");
                    CRevUIUtils.errMsg(66920, "No work plane set in current view!");
                }
                catch (Exception exception)
                {
                    MTrace.WriteLine(MTrace.Error, $"PickPoint failed, exception: {exception.Message}");
                }

                // Cancel and error paths also end here, with pickedPoint possibly still null;
                // GotoFirstStep then stops routing unless the view changed.
                break;
            }
        }

        /// <summary>
        /// Snaps pickedPoint onto the curve and returns the first unconnected end connector within
        /// range, or null when none is close enough, meaning the route starts from a point on the
        /// curve.
        /// </summary>
        private void                    GetPickedConnector(MEPCurve selectedMEPCurve, ref XYZ pickedPoint, ref Connector selectedConnector)
        {
            selectedConnector = null;
            
            // Use case: when the work plane is not the same as MEP curve, the picked point is not on curve.
            LocationCurve locCurve = selectedMEPCurve.Location as LocationCurve;
            // The projection gives the nearest point on the location curve, which also corrects
            // picks made on a work plane away from the curve.
            IntersectionResult ir = locCurve.Curve.Project(pickedPoint);
            pickedPoint = ir.XYZPoint;
            
            CRevCurveElement curveElement = new CRevCurveElement(selectedMEPCurve);
            // The range grows with the larger of the picked curve's section and the section set in
            // the dialog, so wide ducts still snap to their ends.
            double maximumSize = GetMaximumSizeOfSelectedMEPCurveAndUsingMEPCurve(curveElement);
            // The first unconnected end within range wins, in endConnectors order, not the nearest
            // one.
            foreach (var connector in curveElement.endConnectors)
            {
                if (connector.connector.IsConnected == false)
                {
                    XYZ connectorOrigin = connector.connector.Origin;
                    double dist = connectorOrigin.DistanceTo(pickedPoint);
                    // For a largest section of 200, a connector counts as picked within 200 /
                    // CRevConstants.feetToMM of the point, or within the fixed distance when that
                    // is larger; when the size is 0 only the fixed distance applies.
                    if ((dist < maximumSize / CRevConstants.feetToMM) ||
                       (dist < 0.32808398950131235))
                    {
                        selectedConnector = connector.connector;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Chooses the nearest unconnected connector of the device in the current discipline's
        /// domain, at any distance; it stays null when every matching connector is connected.
        /// </summary>
        private void                    GetPickedConnector(FamilyInstance selectedInstance, XYZ pickedPoint, ref Connector selectedConnector)
        {
            selectedConnector = null;

            CRevProductElement instElement = new CRevProductElement(selectedInstance);
            // Only connectors of the current curve type's domain are considered; cable tray and
            // conduit share one domain.
            CRevConnectorSet instConnectors = instElement.endConnectors.connectorsByDomain(GetDomainOfDiscipline());
            
            double distance = double.MaxValue;
            foreach (var connector in instConnectors)
            {
                if (connector.connector.IsConnected == false)
                {
                    var connectorOrigin = connector.connector.Origin;
                    double dist = connectorOrigin.DistanceTo(pickedPoint);
                    if (dist < distance)
                    {
                        distance = dist;
                        selectedConnector = connector.connector;
                    }
                }
            }
        }
        
        /// <summary>
        /// Starts a route from empty space. It accepts only a point with no curve or connector, and
        /// orients the coordinate system along the active view's work plane axes.
        /// </summary>
        private bool                    DrawingFromBlankPoint(ref MEPCurve selectedMEPCurve,
                                                                ref Connector selectedConnector, XYZ freePoint)
        {
            if ((null != selectedMEPCurve) ||
                (null != selectedConnector) ||
                (null == freePoint))
            {
                // freePoint 是空白的建模空间
                // 给overrundistance 传参进来是 MEPCurve 或 Connector, 说明是从元素选择开始作图
                return false;
            }

            // Without a work plane there are no axes to build the coordinate system from, so
            // nothing is drawn.
            SketchPlane sketchPlane = uiDocument.ActiveView.SketchPlane;
            if (null == sketchPlane)
            {
                return false;
            }

            if (null != document.ActiveView)
            {
                // Plan-like views (with a GenLevel) and 3D views replace the picked Z by the
                // reference level elevation plus offset; other views keep the Z of the pick.
                if (null != document.ActiveView.GenLevel || document.ActiveView.ViewType == ViewType.ThreeD)
                {
                    // Place the point at the elevation of the reference level and offset
                    Level referLevel = document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Level;
                    double offsetZ = referLevel.Elevation +  mepCurveDialogData.selectedOffset / CRevConstants.feetToMM;
                    freePoint = new XYZ(freePoint.X, freePoint.Y, offsetZ);

                }
            }

            // The start system uses the work plane's X, Y and normal vectors as its axes, while
            // the origin is the adjusted point.
            Plane plane = sketchPlane.GetPlane();
            ThreeDRoutingCoordinateSystem coordinateSystem = new ThreeDRoutingCoordinateSystem(
                document, RoutingStartFrom.BlankPoint, freePoint, plane.XVec, plane.YVec, plane.Normal
            );

            // Outputs are cleared so the values written back by DrawingProcess describe only the
            // newly created curve end.
            selectedMEPCurve = null;
            selectedConnector = null;
            bool ret = DrawingProcess(coordinateSystem, ref selectedMEPCurve, ref selectedConnector);

            return ret;
        }

        /// <summary>
        /// Keeps drawing segments from a curve end: each DrawingProcess returns the next curve and
        /// connector to continue from, and the loop repeats until both are null. It returns false
        /// only when the very first step fails.
        /// </summary>
        private bool                    DrawingFromConnectorOfMEPCurve(MEPCurve selectedMEPCurve, Connector selectedConnector)
        {
            if ((null == selectedMEPCurve) || (null == selectedConnector))
            {
                return false;
            }

            Connector currentStartConnector = selectedConnector;
            MEPCurve currentStartMEPCurve = selectedMEPCurve;
            bool ret = false;

            // Each pass starts from the connector left by the previous pass, so the user keeps
            // routing until they cancel or the calculation leaves nothing to continue from.
            do
            {
                // The start point is the connector origin shifted so the new run follows the
                // toolbar justification relative to the current curve.
                XYZ currentPoint = currentStartConnector.CoordinateSystem.Origin;
                
                double verticalOffset = 0, horizontalOffset = 0;
                // The vertical shift is always along world Z, whatever the connector orientation.
                verticalOffset = CalculateVerticalOffsetByJustification(currentStartMEPCurve, CRevReferenceLevelData.m_verticalJustification);
                currentPoint += XYZ.BasisZ * verticalOffset;
                horizontalOffset = CalculateHorizontalOffsetByJustification(currentStartMEPCurve, CRevReferenceLevelData.m_horizontalJustification);
                
                // Horizontal shifts smaller than this fixed tolerance are skipped, so centred
                // justification does not move the point.
                if (Math.Abs(horizontalOffset) > 0.00032808398950131233)
                {
                    // For a vertical connector the shift follows its own X axis, because the
                    // world-Z cross product below would be near zero.
                    if (CRevGeomUtils.isParallel(XYZ.BasisZ, currentStartConnector.CoordinateSystem.BasisZ, 0.1))
                    {
                        XYZ connectorBasisX = currentStartConnector.CoordinateSystem.BasisX;
                        currentPoint += connectorBasisX * horizontalOffset;
                    }
                    else
                    {
                        // For a non-vertical connector the shift is horizontal and perpendicular
                        // to the run: Z × (1, 0, 0) = (0, 1, 0) for a connector facing +X.
                        XYZ crossVector = XYZ.BasisZ.CrossProduct(currentStartConnector.CoordinateSystem.BasisZ);
                        crossVector = crossVector.Normalize();
                        currentPoint += crossVector * horizontalOffset;
                    }
                }
                
                ThreeDRoutingCoordinateSystem coordinateSystem = new ThreeDRoutingCoordinateSystem(
                    document, RoutingStartFrom.ConnectorOfMEPCurve, currentPoint,  
                    currentStartConnector.CoordinateSystem.BasisX,
                    currentStartConnector.CoordinateSystem.BasisY,
                    currentStartConnector.CoordinateSystem.BasisZ
                );

                // DrawingProcess replaces the current curve and connector by reference with the
                // ends of what it created.
                bool rt = DrawingProcess(coordinateSystem, ref currentStartMEPCurve, ref currentStartConnector);
                if (false == rt)
                {
                    // A failure after at least one success returns true, because ret was set by
                    // the earlier pass.
                    return ret;
                }
                ret = rt;
            } // at least one result, but end if both result are empty.
            // Routing continues while either reference is set; both null ends the session with
            // true.
            while((null != currentStartMEPCurve) ||
                  (null != currentStartConnector));

            return true;
        }

        /// <summary>
        /// Starts a route from a point along a curve that has no free connector near the pick. It
        /// uses the nearest end connector only for its axes and writes the created curve end back
        /// to the caller.
        /// </summary>
        private bool                    DrawingFromPointOnMEPCurve(ref MEPCurve selectedMEPCurve, ref Connector selectedConnector, XYZ pointOnMEPCurve)
        {
            if ((null == selectedMEPCurve) || (null != selectedConnector) || (null == pointOnMEPCurve))
            {
                return false;
            }

            var currentStartMEPCurve = selectedMEPCurve;
            CRevCurveElement curve = new CRevCurveElement(currentStartMEPCurve);
            // The nearest end connector supplies the orientation; the route still starts at the
            // picked point, not at this connector.
            Connector currentStartConnector = curve.endConnectors.nearestConnector(pointOnMEPCurve).connector;
            if (null == currentStartConnector)
            {
                return false;
            }

            // The same justification shifts as for a curve end are applied around the picked
            // point.
            double verticalOffset = 0, horizontalOffset = 0;
            verticalOffset = CalculateVerticalOffsetByJustification(currentStartMEPCurve, CRevReferenceLevelData.m_verticalJustification);
            pointOnMEPCurve += XYZ.BasisZ * verticalOffset;
            horizontalOffset = CalculateHorizontalOffsetByJustification(currentStartMEPCurve, CRevReferenceLevelData.m_horizontalJustification);
            if (Math.Abs(horizontalOffset) > 0.00032808398950131233)
            {
                if (CRevGeomUtils.isParallel(XYZ.BasisZ, currentStartConnector.CoordinateSystem.BasisZ, 0.1))
                {
                    var connectorBasisX = currentStartConnector.CoordinateSystem.BasisX;
                    pointOnMEPCurve += connectorBasisX * horizontalOffset;
                }
                else
                {
                    XYZ crossVector = XYZ.BasisZ.CrossProduct(currentStartConnector.CoordinateSystem.BasisZ);
                    crossVector = crossVector.Normalize();
                    pointOnMEPCurve += crossVector * horizontalOffset;
                }
            }
            
            // The PointOnMEPCurve start type also keeps DrawingProcess from storing this connector
            // in SelectedConnector, and it makes ChooseDefaultAxis prefer the up axis.
            ThreeDRoutingCoordinateSystem coordinateSystem = new ThreeDRoutingCoordinateSystem(
                document, RoutingStartFrom.PointOnMEPCurve, pointOnMEPCurve,
                currentStartConnector.CoordinateSystem.BasisX,
                currentStartConnector.CoordinateSystem.BasisY,
                currentStartConnector.CoordinateSystem.BasisZ
            );

            // The caller's references are updated only on success, so a failed pick leaves the
            // original curve for the caller to inspect.
            bool isOK = DrawingProcess(coordinateSystem, ref currentStartMEPCurve, ref currentStartConnector);
            if (isOK)
            {
                selectedMEPCurve = currentStartMEPCurve;
                selectedConnector = currentStartConnector;
            }
            return isOK;
        }

        /// <summary>
        /// Starts from a device connector. The connector's own coordinate system is used unchanged,
        /// with no justification shift, since there is no curve to justify against.
        /// </summary>
        private bool                    DrawingFromConnectorOfDevice(ref MEPCurve selectedMEPCurve, ref Connector selectedConnector, FamilyInstance selectedInstance)
        {
            if ((null != selectedMEPCurve) || (null == selectedConnector) ||
                (null == selectedInstance))
            {
                return false;
            }
            
            var currentCoordSystem = new ThreeDRoutingCoordinateSystem(
                document, RoutingStartFrom.ConnectorOfDevice, selectedConnector.CoordinateSystem);

            bool isOK = DrawingProcess(currentCoordSystem, ref selectedMEPCurve, ref selectedConnector);
            return isOK;
        }

        /// <summary>
        /// Returns the vertical shift for the chosen justification, negated, with the curve's
        /// section converted from millimetres to feet; without a curve it returns 0.
        /// </summary>
        private double                  CalculateVerticalOffsetByJustification(MEPCurve currentStartMEPCurve, VerticalJustification verticalJustification)
        {
            double offsetByJustification = 0;
            if (null != currentStartMEPCurve)
            {
                var curveElement = new CRevCurveElement(currentStartMEPCurve);
                // The dimensions are converted so the result is in feet, the unit of the points it
                // is added to.
                var dims = curveElement.dimensions.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);
                // The result is negated, so the route start moves opposite to the offset
                // DimensionUtils reports for this justification.
                offsetByJustification = -DimensionUtils.CalculateOffsetByJustification(dims, verticalJustification);
            }
            return offsetByJustification;
        }

        /// <summary>
        /// Same as the vertical case, for the horizontal justification; callers apply the result
        /// along a horizontal direction across the run.
        /// </summary>
        private double                  CalculateHorizontalOffsetByJustification(MEPCurve currentStartMEPCurve, HorizontalJustification horizontalJustification)
        {
            double offsetByJustification = 0;
            if (null != currentStartMEPCurve)
            {
                var curveElement = new CRevCurveElement(currentStartMEPCurve);
                var dims = curveElement.dimensions.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);
                offsetByJustification = -DimensionUtils.CalculateOffsetByJustification(dims, horizontalJustification);
            }
            return offsetByJustification;
        }
        /// <summary>
        /// Runs one interactive draw step from a prepared coordinate system. It returns true when
        /// segments were created and committed, and then updates the two references to where
        /// drawing should continue. Cancel, fitting failures and other errors return false, with
        /// all changes rolled back.
        /// </summary>
        private bool                    DrawingProcess(ThreeDRoutingCoordinateSystem coordinateSystem, 
                                                        ref MEPCurve currentStartMEPCurve, ref Connector currentStartConnector)
        {
            // These properties record the start while the pick is pending, so OnApplyCurrentOffset
            // and ChooseDefaultAxis can read them.
            SelectedMEPCurve = currentStartMEPCurve;
            if (coordinateSystem.RoutingPathStartFrom != RoutingStartFrom.PointOnMEPCurve)
            {
                SelectedConnector = currentStartConnector;
            }
            StartPoint = coordinateSystem.OriginPoint;
            // Cleared here so only an Esc sent by OnApplyCurrentOffset during this step changes
            // the cancel handling.
            isApplyCurrentOffset = false;
            
            Autodesk.Revit.UI.Selection.Selection selection = uiDocument.Selection;
            // The group holds the coordinate shape, the draw transaction and the cable tray
            // restore. On success it is assimilated into one undo entry, and if it is disposed
            // without that, everything is rolled back, the preview shapes included.
            using (TransactionGroup transGroup = new TransactionGroup(document))
            {
                try
                {
                    // 将第一步拆分为两个操作, 第一步生成快照模型, 显示tooltips, 第二步进入Transaction, hook键盘操作
                    string tGroupName = CRevString.localStr(22172, "Use 3D Routing Tool to Draw MEP Curve");
                    transGroup.Start(tGroupName);

                    // The coordinate shapes are committed in their own transaction inside the
                    // group, so they exist in the model while the user picks.
                    CreateCoordinateShape(coordinateSystem);

                    RoutingToolInteractionHelper.RoutingCoordinateSystem = coordinateSystem;
                    RoutingToolInteractionHelper.CurrentCategoryInRouting = mepCurveDialogData.selectedCurveType.category;

                    // The default axis depends on the shapes created just before, since it is
                    // chosen by their element ids.
                    ChooseDefaultAxis(coordinateSystem);

                    // This transaction stays open across the interactive pick and is handed to the
                    // helper, so the helper's changes belong to it and are dropped if it is not
                    // committed.
                    using (Transaction transDraw = new Transaction(document))
                    {
                        transDraw.Start("Create a new MEP Curve");
                        RoutingToolInteractionHelper.CurrentOpenTransaction = transDraw;
                        try
                        {
                            XYZ pickedPoint = null;
                            CRevCurveElement referenceCurve = null;
                            pickedPoint = RoutingToolInteractionHelper.PickPoint(
                                currentStartMEPCurve, currentStartConnector,    // From the connector of device to draw MEP Curve, extract the branch information from device connector.
                                coordinateSystem, mepCurveDialogData, toolBarVm, ref referenceCurve);
                            // Keeps the reference curve only when the pick lies exactly on a
                            // horizontal or vertical reference line.
                            PostDealWithPickedPoint(coordinateSystem, ref pickedPoint, ref referenceCurve);
                            
                            // The preview shapes and rubber strip are removed before the segments
                            // are created, so neither ends up in the committed result.
                            coordinateSystem.DeleteAllElements();
                            RubberStripSegment.ReleaseResource();
                            
                            return CreateSegmentsAndFittings(coordinateSystem, pickedPoint, referenceCurve, 
                                transGroup, transDraw, ref currentStartMEPCurve, ref currentStartConnector);
                        }
                        catch (global::Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // Clear the routing system without saving any changes.

                            coordinateSystem.DeleteAllElements();
                            // An Esc sent by OnApplyCurrentOffset leads here with the flag set,
                            // and the segment is drawn instead of being abandoned.
                            if (isApplyCurrentOffset)
                            {
                                // 应用当前的标高偏移, 画线
                                Level referLevel = document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Level;
                                double offsetZ = referLevel.Elevation +  mepCurveDialogData.selectedOffset / CRevConstants.feetToMM;
                                // Traced: StartPoint (5, 3, 10) with level elevation 0 and a
                                // scaled offset of 4 gives the end point (5, 3, 4), a vertical run
                                // with no reference curve.
                                XYZ pickedPoint = new XYZ(StartPoint.X, StartPoint.Y, offsetZ);
                                return CreateSegmentsAndFittings(coordinateSystem, pickedPoint, null,
                                    transGroup, transDraw, ref currentStartMEPCurve, ref currentStartConnector);
                            }
                            
                            // A user cancel is rethrown to the outer handler, which logs it and
                            // returns false; GotoSecondStep then goes back to picking a new start.
                            throw;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
                // 非法计算的异常(不需要原路返回第一步重来)
                catch (ERevFittingNotAvailableException exception)
                {
                    // A fitting failure is shown to the user and ends this step with false instead
                    // of propagating.
                    CRevUIUtils.errMsg(0, exception.Message);
                    return false;
                }
                catch (Exception exception)
                {
                    // Other errors, user cancel included, are only logged; disposing the group
                    // rolls back everything done in this step.
                    MTrace.WriteLine(MTrace.Error, $"DrawingProcess failed, exception: {exception.Message}");
                    return false;
                }
            }
        }

        /// <summary>
        /// Keeps the reference curve only if the picked point lies on it.
        /// </summary>
        /// <param name="coordinateSystem">Coordinate system to be used on routing.</param>
        /// <param name="pickedPoint">Picked point to be checked.</param>
        /// <param name="referenceCurve">Reference curve, cleared when the picked point is not on it.</param>
        private void                        PostDealWithPickedPoint(ThreeDRoutingCoordinateSystem coordinateSystem, 
                                                                    ref XYZ pickedPoint, ref CRevCurveElement referenceCurve)
        {
            // The reference curve survives only when it is horizontal or vertical and the pick
            // projects onto it within 0.0001, that is, it lies on the line itself.
            bool shouldSetReferenceElement = false;

            if (null != referenceCurve)
            {
                if (referenceCurve.isHorizontal() || referenceCurve.isVertical())
                {
                    bool onLine = false;
                    XYZ nearestPoint = CRevGeomUtils.projectOf(referenceCurve.line, pickedPoint, ref onLine);
                    if (onLine && nearestPoint.DistanceTo(pickedPoint) < 0.0001)
                    {
                        shouldSetReferenceElement = true;
                    }
                }
            }

            if (! shouldSetReferenceElement)
            {
                referenceCurve = null;
            }
        }

        /// <summary>
        /// Chooses the path calculation for the curve type's category. On success it commits the
        /// draw transaction and merges the group; if the calculation fails it throws
        /// ERevFittingNotAvailableException.
        /// </summary>
        private bool                        CreateSegmentsAndFittings(ThreeDRoutingCoordinateSystem coordinateSystem, 
                                                                        XYZ pickedPoint, CRevCurveElement referenceCurve,
                                                                        TransactionGroup transGroup, Transaction transDraw,
                                                                        ref MEPCurve currentStartMEPCurve, ref Connector currentStartConnector)
        {
            // The default of 1 is never used, because it is read only in the cable tray branches,
            // which overwrite it first.
            double originalBendRadiusMultiplier = 1;

            ThreeDRoutingPathCalculationBase pathCalculation = null;
            // The four category checks exclude each other, so at most one calculator is built; any
            // other category leaves it null.
            if (mepCurveDialogData.selectedCurveType.category == BuiltInCategory.OST_DuctCurves)
            {
                pathCalculation = new ThreeDRoutingPathCalculationOfDuct(
                           coordinateSystem,
                           pickedPoint,
                           mepCurveDialogData,
                           ElemId.Create(CRevReferenceLevelData.m_referenceLevelId),
                           currentStartMEPCurve,
                           currentStartConnector,
                           referenceCurve);
            }
            if (mepCurveDialogData.selectedCurveType.category == BuiltInCategory.OST_PipeCurves)
            {
                pathCalculation = new ThreeDRoutingPathCalculationOfPipe(
                           coordinateSystem,
                           pickedPoint,
                           mepCurveDialogData,
                           ElemId.Create(CRevReferenceLevelData.m_referenceLevelId),
                           currentStartMEPCurve,
                           currentStartConnector,
                           referenceCurve);
            }
            if (mepCurveDialogData.selectedCurveType.category == BuiltInCategory.OST_Conduit)
            {
                pathCalculation = new ThreeDRoutingPathCalculationOfConduit(
                           coordinateSystem,
                           pickedPoint,
                           mepCurveDialogData,
                           ElemId.Create(CRevReferenceLevelData.m_referenceLevelId),
                           currentStartMEPCurve,
                           currentStartConnector,
                           referenceCurve);
            }

            if (mepCurveDialogData.selectedCurveType.category == BuiltInCategory.OST_CableTray)
            {
                // Should consider the cable tray size during drawing process
                Parameter bendRadiusMultiplier = mepCurveDialogData.selectedCurveType.curveType.get_Parameter(ReferenceValues.FittingData.FabricationPartDuctFittingBendRadiusMultiplierId);
                // The type's current value is saved before it is changed, so it can be put back
                // once the route is committed.
                originalBendRadiusMultiplier = bendRadiusMultiplier.AsDouble(); // Cancel / Undo 3D Routing Tool changes the Bend Radius Multiplier value

                // The multiplier makes the bend radius match the level data: a bend radius of 300
                // and a width of 150 set it to 2. The change is made inside the open draw
                // transaction.
                double newBendRadiusMultiplier = referenceLevelData.m_bendRadiusOfCableTray / mepCurveDialogData.selectedSize.Width;
                bendRadiusMultiplier.Set(newBendRadiusMultiplier);

                pathCalculation = new ThreeDRoutingPathCalculationOfCableTray(
                           coordinateSystem,
                           pickedPoint,
                           mepCurveDialogData,
                           ElemId.Create(CRevReferenceLevelData.m_referenceLevelId),
                           currentStartMEPCurve,
                           currentStartConnector,
                           referenceCurve);
            }

            if (null != pathCalculation)
            {
                pathCalculation.HorizontalJustification = CRevReferenceLevelData.m_horizontalJustification;
                pathCalculation.VerticalJustification = CRevReferenceLevelData.m_verticalJustification;
                // The calculator writes back, through the references, the curve and connector to
                // continue from; both null ends the continuation loop.
                bool ret = pathCalculation.CalculateRoutingPath(ref currentStartMEPCurve, ref currentStartConnector);
                if (ret == true)
                {
                    // The coordinate shapes are removed once more right before the commit, so none
                    // of them are saved.
                    coordinateSystem.DeleteAllElements();
                    var status = transDraw.Commit();
                    // Success needs a committed transaction and a continuation curve and connector
                    // that are still valid after the commit; otherwise the whole group is rolled
                    // back and false is returned.
                    if (status == TransactionStatus.Committed &&
                        (null == currentStartMEPCurve || currentStartMEPCurve.IsValidObject) &&
                        (null == currentStartConnector || currentStartConnector.IsValidObject))
                    {
                        // The restore runs in its own transaction inside the group, after the draw
                        // commit, so the merged undo entry contains both the route and the
                        // restored type value.
                        if (mepCurveDialogData.selectedCurveType.category == BuiltInCategory.OST_CableTray)
                        {
                            // The Bend Radius Multiplier value changed for the routing is set back to the saved value
                            using (var trans = new Transaction(document))
                            {
                                trans.Start($"Resume Bend Radius Multiplier to default value");

                                Parameter bendRadiusMultiplier = mepCurveDialogData.selectedCurveType.curveType.get_Parameter(ReferenceValues.FittingData.FabricationPartDuctFittingBendRadiusMultiplierId);
                                bendRadiusMultiplier.Set(originalBendRadiusMultiplier);

                                trans.Commit();
                            }
                        }

                        // Assimilate merges every transaction of this step into one undo entry;
                        // its status is not checked.
                        var assimilateStatus = transGroup.Assimilate();
                        //Show warning if the created element is not visible on current view. 
                        if (null != currentStartMEPCurve)
                        {
                            // Only the category's visibility in the active view is checked, not
                            // filters or hidden elements.
                            var visibility = currentStartMEPCurve.Category.get_Visible(document.ActiveView);
                            if (!visibility)
                            {
                                CRevUIUtils.errMsg(66964, @"The created elements are not visible in current view, please check the visibility settings!");
                            }
                        }
                        return true;
                    }
                    // A commit that did not succeed, or routing elements no longer valid, discard
                    // the whole step, the coordinate shapes included.
                    transGroup.RollBack();
                    return false;
                }
                else
                {
                    // The failure is turned into an exception that DrawingProcess shows to the
                    // user; the draw transaction is then disposed uncommitted, which also reverts
                    // a changed bend radius multiplier.
                    string errorMessage = CRevString.localStr(66932, $"Error occurs when creating fittings and segments, because the section size of segment is too large or the length of segment is too short.");
                    throw new ERevFittingNotAvailableException(errorMessage);
                }
            }
            // Reached only for categories with no calculator; nothing is committed, and the group
            // is rolled back when DrawingProcess disposes it.
            return false;
        }

        /// <summary>
        /// Adds to the active view, or reuses, a filter that draws the whitelisted categories light
        /// grey and 80 percent transparent, and returns its id.
        /// </summary>
        private ElementId               AddTransparentViewFilterFor3DRouting()
        {
            // A filter is found again by its fixed name among the active view's filters, so
            // repeated calls do not create a second one.
            var filters = document.ActiveView?.GetFilters()?.Select(id => document.GetElement(id));
            var existingFilters = filters?.Where(f => string.Equals(f.Name, TransparentViewFilterName));
            if (existingFilters.Any())
                return existingFilters.First()?.Id;

            // A new filter is created, added and overridden in one committed transaction.
            using (Transaction tran = new Transaction(document))
            {
                tran.Start($"Add Transparent View Filter for 3D Routing");

                // Not all the elements are model elements, like space, space tag
                var categoryIds = GetCategoryIds();

                // Given only categories, the filter applies to every element of those categories.
                var transFilter = ParameterFilterElement.Create(document, TransparentViewFilterName, categoryIds);

                document.ActiveView?.AddFilter(transFilter.Id);

                OverrideGraphicSettings ogs = new OverrideGraphicSettings();

                // Projection lines become light grey (216, 216, 216) and surfaces 80 percent
                // transparent for the filtered categories.
                Color lineColor = new Color(216, 216, 216);
                ogs.SetProjectionLineColor(lineColor);
                ogs.SetSurfaceTransparency(80);
                document.ActiveView?.SetFilterOverrides(transFilter.Id, ogs);

                // The view is remembered so the filter can be removed from it after the active
                // view has changed.
                viewAddedFilter = document.ActiveView;

                tran.Commit();

                return transFilter.Id;
            }
        }

        /// <summary>
        /// Removes every filter with the fixed name from the view that received it, and deletes the
        /// filter elements; it does nothing when no view has been recorded.
        /// </summary>
        private void                    RemoveTransparentViewFilter3DRouting()
        {
            var filters = viewAddedFilter?.GetFilters()?.Select(id => document.GetElement(id));
            var existingFilters = filters?.Where(e => string.Equals(e.Name, TransparentViewFilterName));

            // Each matching filter is removed in its own transaction: first taken off the view,
            // then deleted from the document.
            existingFilters?.ToList().ForEach(filter => 
            {
                using (Transaction tran = new Transaction(document))
                {
                    tran.Start($"Remove Transparent View Filter for 3D Routing");

                    var filterGraphicSettings = viewAddedFilter?.GetFilterOverrides(filter.Id);

                    viewAddedFilter?.RemoveFilter(filter.Id);

                    document.Delete(filter.Id);

                    tran.Commit();
                }
            });
        }

        /// <summary>
        /// Wraps every built-in category returned by CRevCategory.modelCategories as an ElementId.
        /// </summary>
        private IList<ElementId>        GetModelCategoryIds()
        {
            IList<ElementId> categroyIds = new List<ElementId>();
            var categories = CRevCategory.modelCategories();
            foreach (var c in categories)
            {
                categroyIds.Add(new ElementId(c));
            }

            return categroyIds;
        }

        /// <summary>
        /// Fixed list of categories covered by the transparency filter: MEP elements together with
        /// common architectural, structural and site categories.
        /// </summary>
        private IList<ElementId>        GetCategoryIds()
        {
            IList<ElementId> categoryIds = new List<ElementId>();

            // 如果增加类型请依次增加白名单过滤器
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FabricationHangers));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_MechanicalEquipment));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_GenericModel));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_PipeCurves));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_PipeAccessory));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_PipeFitting));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_PipeInsulations));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FlexPipeCurves));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Sprinklers));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_PlumbingFixtures));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FabricationPipework));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DuctCurves));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DuctAccessory));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DuctFitting));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DuctInsulations));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FlexDuctCurves));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DuctTerminal));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FabricationDuctwork));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_CableTray));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_CableTrayFitting));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Conduit));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_ConduitFitting));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_ElectricalEquipment));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_ElectricalFixtures));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_LightingDevices));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_LightingFixtures));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_SecurityDevices));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_FireAlarmDevices));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_DataDevices));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_CommunicationDevices));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Ceilings));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Columns));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Floors));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Roofs));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Stairs));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_StairsRailing));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Walls));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Windows));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Doors));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Furniture));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Ramps));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Parking));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_StructuralColumns));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_StructuralFraming));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_StructuralFoundation));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_StructConnections));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_SpecialityEquipment));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Site));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Areas));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_RoofSoffit));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_EdgeSlab));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Fascia));
            categoryIds.Add(new ElementId(BuiltInCategory.OST_Gutter));
            return categoryIds;
        }

        /// <summary>
        /// Categories that count as hits when picking and searching for the current curve type.
        /// Duct and pipe also include equipment and terminals, tray and conduit only their own
        /// fittings, and any other type gets an empty list.
        /// </summary>
        private List<BuiltInCategory>   GetCategoriesOfDiscipline()
        {
            List<BuiltInCategory> categoryList = new List<BuiltInCategory>();
            var discipline = mepCurveDialogData.selectedCurveType.category;
            if (discipline == BuiltInCategory.OST_DuctCurves)
            {
                categoryList.Add(BuiltInCategory.OST_DuctCurves);
                categoryList.Add(BuiltInCategory.OST_DuctAccessory);
                categoryList.Add(BuiltInCategory.OST_DuctFitting);
                categoryList.Add(BuiltInCategory.OST_DuctTerminal);
                categoryList.Add(BuiltInCategory.OST_MechanicalEquipment);
            }
            else if (discipline == BuiltInCategory.OST_PipeCurves)
            {
                categoryList.Add(BuiltInCategory.OST_PipeCurves);
                categoryList.Add(BuiltInCategory.OST_PipeAccessory);
                categoryList.Add(BuiltInCategory.OST_PipeFitting);
                categoryList.Add(BuiltInCategory.OST_MechanicalEquipment);
                categoryList.Add(BuiltInCategory.OST_PlumbingFixtures);
                categoryList.Add(BuiltInCategory.OST_Sprinklers);
            }
            else if (discipline == BuiltInCategory.OST_CableTray)
            {
                categoryList.Add(BuiltInCategory.OST_CableTray);
                categoryList.Add(BuiltInCategory.OST_CableTrayFitting);
            }
            else if (discipline == BuiltInCategory.OST_Conduit)
            {
                categoryList.Add(BuiltInCategory.OST_Conduit);
                categoryList.Add(BuiltInCategory.OST_ConduitFitting);
            }

            return categoryList;
        }

        /// <summary>
        /// Connector domain matching the current curve type, used to keep device connectors of
        /// other systems out of the start pick.
        /// </summary>
        private Autodesk.Revit.DB.Domain GetDomainOfDiscipline()
        {
            var discipline = mepCurveDialogData.selectedCurveType.category;
            if (discipline == BuiltInCategory.OST_DuctCurves)
            {
                return Domain.DomainHvac;
            }
            else if (discipline == BuiltInCategory.OST_PipeCurves)
            {
                return Domain.DomainPiping;
            }
            else if (discipline == BuiltInCategory.OST_CableTray)
            {
                // Cable tray and conduit both map to the shared cable tray and conduit domain.
                return Domain.DomainCableTrayConduit;
            }
            else if (discipline == BuiltInCategory.OST_Conduit)
            {
                return Domain.DomainCableTrayConduit;
            }
            else
            {
                return Autodesk.Revit.DB.Domain.DomainUndefined;
            }
        }

        /// <summary>
        /// The coordinate shapes are committed in a transaction of their own inside the open group,
        /// so they are visible before the pick begins.
        /// </summary>
        private void                    CreateCoordinateShape(ThreeDRoutingCoordinateSystem coordinateSystem)
        {
            using (var transDraw = new Transaction(document))
            {
                transDraw.Start("Draw Coordinate");
                coordinateSystem.CreateCoordinateByDirectShape(mepCurveDialogData.selectedCurveType.category);
                transDraw.Commit();
            }
        }

        /// <summary>
        /// Sets the axis or arc selected at the start of the pick. In 2D views it prefers the arc
        /// whose normal faces the viewer, otherwise an axis depending on the start type, and it
        /// optionally realigns with the start curve.
        /// </summary>
        private void                    ChooseDefaultAxis(ThreeDRoutingCoordinateSystem coordinateSystem)
        {
            ElementId selectedAxisId = null;

            View activeView = document.ActiveView;
            View3D activeView3D = activeView as View3D;
            // In non-3D views an arc lying in the view plane is preferred, because its normal is
            // parallel (tolerance 1) to the view direction.
            if (null == activeView3D)
            {
                XYZ viewDirection = activeView.ViewDirection;

                foreach (var arc in coordinateSystem.ArcToDirectionAndNormal)
                {
                    XYZ normal = arc.Value.Value;
                    if (CRevGeomUtils.isParallel(viewDirection, normal, 1))
                    {
                        selectedAxisId = arc.Key;
                        break;
                    }
                }
            }

            // Without a view-plane arc, the forward axis is used, or the up axis when no forward
            // axis exists.
            if (selectedAxisId == null)
            {
                selectedAxisId = coordinateSystem.ForwardAxisIdOfLocalCoordinate;
                if ((selectedAxisId == null) || (selectedAxisId == ElementId.InvalidElementId))
                {
                    selectedAxisId = coordinateSystem.UpAxisIdOfLocalCoordinate;
                }

                // Point-on-curve and blank starts override this with the up axis, or the right
                // axis when no up axis exists.
                if ((coordinateSystem.RoutingPathStartFrom == RoutingStartFrom.PointOnMEPCurve
                    || coordinateSystem.RoutingPathStartFrom == RoutingStartFrom.BlankPoint))
                {
                    selectedAxisId = coordinateSystem.UpAxisIdOfLocalCoordinate;
                    if ((selectedAxisId == null) || (selectedAxisId == ElementId.InvalidElementId))
                    {
                        selectedAxisId = coordinateSystem.RightAxisIdOfLocalCoordinate;
                    }
                }
            }
            
            // The realignment applies once: the flag is reset as soon as a device or
            // point-on-curve start uses it.
            if (IsModifyDirectionAfterAtoH)
            {
                if (coordinateSystem.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice ||
                    coordinateSystem.RoutingPathStartFrom == RoutingStartFrom.PointOnMEPCurve)
                {
                    IsModifyDirectionAfterAtoH = false;
                    // Without a start curve there is nothing to align with, so the axis chosen
                    // above is kept.
                    if (null == SelectedMEPCurve)
                    {
                        coordinateSystem.SelectedAxisOrArcId = selectedAxisId;
                        return;
                    }

                    // The default direction is taken from the start curve, also after a Pipe is converted to Conduit.
                    CRevCurveElement startCurve = new CRevCurveElement(SelectedMEPCurve);
                    // Z × normal followed by × Z gives the horizontal part of the curve's normal
                    // as a unit vector: a normal of (0, 1, 0) becomes (-1, 0, 0), then (0, 1, 0).
                    XYZ newStartCurveDirection = XYZ.BasisZ.CrossProduct(startCurve.normal);
                    newStartCurveDirection = newStartCurveDirection.Normalize();

                    // The line axis parallel to this horizontal direction (tolerance 0.1) becomes
                    // the selection; if none matches, the earlier choice stays.
                    XYZ newDirection = newStartCurveDirection.CrossProduct(XYZ.BasisZ);     // Only get the axis aligned with the level
                    foreach (var line in coordinateSystem.LineToDirectionAndNormal)
                    {
                        if (CRevGeomUtils.isParallel(line.Value.Key, newDirection, 0.1))
                        {
                            selectedAxisId = line.Key;
                            break;
                        }
                    }
                }
            }

            coordinateSystem.SelectedAxisOrArcId = selectedAxisId;
        }

        /// <summary>
        /// Intersects the ray with every face of every candidate and keeps the hit closest to the
        /// ray's start. Both references are left unchanged when nothing is hit.
        /// </summary>
        private void                    GetNearestElementAndIntersectPt(List<Element> elementList, Line rayLine, ref Element nearestElement, ref XYZ intersectPoint)
        {
            double dist = double.MaxValue;
            // Distances are measured from the casting point, so the kept hit is the first surface
            // met along the ray.
            XYZ castingPtOfReals = rayLine.GetEndPoint(0);
            foreach (var element in elementList)
            {
                CRevElement revElem = new CRevElement(element);
                CRevElementGeometry revGeometry = revElem.geometry;
                List<Face> revFaceList = revGeometry.faces;
                // Elements with no faces are skipped and can never be chosen.
                if ((null == revFaceList) || (revFaceList.Count == 0))
                {
                    continue;
                }
                
                foreach (var face in revFaceList)
                {
                    // Each face gives at most its own hit closest to the casting point; a
                    // comparison across all faces of all elements then finds the overall nearest.
                    XYZ intersectOfFaceAndRayLine = CRevGeomUtils.intersectLineWithFaceNearest(rayLine, face, castingPtOfReals);
                    if (intersectOfFaceAndRayLine != null)
                    {
                        double distToCastingPtOfReals = castingPtOfReals.DistanceTo(intersectOfFaceAndRayLine);
                        if (distToCastingPtOfReals < dist)
                        {
                            dist = distToCastingPtOfReals;
                            nearestElement = element;
                            intersectPoint = intersectOfFaceAndRayLine;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest section size, diameter or width or height, across the picked curve's
        /// first end connector and the size set in the dialog. It returns 0 when either has no
        /// valid shape.
        /// </summary>
        private double                  GetMaximumSizeOfSelectedMEPCurveAndUsingMEPCurve(CRevCurveElement selectedRevCurveElement)
        {
            // Starting at MinValue lets the first dimension read always become the running
            // maximum.
            double ret = double.MinValue;
            
            // The first end connector's dimensions stand for the picked curve's section.
            var selectedMEPCurveDimensions = selectedRevCurveElement.endConnectors.connectorAt(0).Dimensions;
            if ((null == selectedMEPCurveDimensions) ||
                (ConnectorProfileType.Invalid == selectedMEPCurveDimensions.Shape))
            {
                return 0;
            }
            // A round section counts only its diameter, and any other shape the larger of width
            // and height.
            if (selectedMEPCurveDimensions.Shape == ConnectorProfileType.Round)
            {
                if (selectedMEPCurveDimensions.Diameter > ret)
                {
                    ret = selectedMEPCurveDimensions.Diameter;
                }
            }
            else
            {
                if (selectedMEPCurveDimensions.Width > ret)
                {
                    ret = selectedMEPCurveDimensions.Width;
                }

                if (selectedMEPCurveDimensions.Height > ret)
                {
                    ret = selectedMEPCurveDimensions.Height;
                }
            }

            // Traced: a picked round curve of diameter 100 and a dialog size of 200 × 150 give
            // 100, then 200, then stay 200, so the result is 200.
            var usingMEPCurveDimensions = mepCurveDialogData.selectedSize;
            if ((null == usingMEPCurveDimensions) ||
                (ConnectorProfileType.Invalid == usingMEPCurveDimensions.Shape))
            {
                return 0;
            }
            if (usingMEPCurveDimensions.Shape == ConnectorProfileType.Round)
            {
                if (usingMEPCurveDimensions.Diameter > ret)
                {
                    ret = usingMEPCurveDimensions.Diameter;
                }
            }
            else
            {
                if (usingMEPCurveDimensions.Width > ret)
                {
                    ret = usingMEPCurveDimensions.Width;
                }

                if (usingMEPCurveDimensions.Height > ret)
                {
                    ret = usingMEPCurveDimensions.Height;
                }
            }

            // GetPickedConnector divides this value by CRevConstants.feetToMM before comparing it
            // with distances, so a 0 result leaves only its fixed minimum distance.
            return ret;
        }
        #endregion

    }
}
