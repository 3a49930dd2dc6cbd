/*
 * Drives an interactive rubber-band pick in Revit that places the end point of a new MEP segment
 * relative to the origin of a routing coordinate system. SelectNewDirectionOrEndPoint loops over
 * Revit PickPoint or PickObject prompts. Meanwhile MouseMoveEventHandler_Hook projects each cursor
 * move onto the current sketch plane, passes the point to the update callback, snaps it with
 * NormalizePosition and refreshes the toolbar offset. When the cursor starts or stops hovering
 * over an element, the hook posts an ESC key message that cancels the running prompt, so the loop
 * can reopen it as the other prompt type. Picking another axis or arc rebuilds the sketch plane
 * and angle ruler and re-enters the derived PickPoint, while picking an MEP curve, its insulation
 * or lining, or a wall snaps the end point to that element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Derived classes supply PickPoint, which SelectNewDirectionOrEndPoint re-enters after a new
    /// axis or arc is chosen, and RubberStopHandler, which ReleaseResource calls whenever resources
    /// are released.
    /// </summary>
    public abstract class MagiRubberStripBase
    {
        #region BelviLix Rubber Strip Tool

        /// <summary>
        /// Last cursor position acted on by the mouse hook; UpdateMousePosition also writes it so
        /// that a programmatic cursor move is not processed again as a new mouse move.
        /// </summary>
        private System.Drawing.Point screenPoint;
        /// <summary>
        /// Point replayed once to the update callback at the start of the next
        /// SelectNewDirectionOrEndPoint call, then cleared; it is set after a keyboard axis change
        /// or a scale request so the preview starts from a known position.
        /// </summary>
        private XYZ defaultModelPoint;
        /// <summary>
        /// Records why the last ESC was posted: the cancel handler in SelectNewDirectionOrEndPoint
        /// rethrows for System, leaves the loop for Stop, and prompts again for Manual or Continue.
        /// It is reset to Manual before every prompt, so an ESC pressed by the user reads as
        /// Manual.
        /// </summary>
        private ESC_Key_Flag escKeyFlag;
        /// <summary>
        /// Hover state from the previous mouse move; only a change of this value posts an ESC, and
        /// while it is true the selection loop opens PickObject instead of PickPoint.
        /// </summary>
        private bool isIntersectWithCoordinateByMouseMove;
        /// <summary>
        /// Callback handed to SelectNewDirectionOrEndPoint; the mouse hook calls it with each
        /// projected point to redraw the rubber preview.
        /// </summary>
        private RubberUpdatePosition rubberUpdatePositionHandler;

        /// <summary>
        /// Holds the origin, the line and arc lookups and the selected axis; the hook, the
        /// selection loop and NormalizePosition dereference it without a null check, so it has to
        /// be set before the tool starts. Init sets it to null.
        /// </summary>
        public ThreeDRoutingCoordinateSystem CoordinateSystem { get; set; }
        /// <summary>
        /// Preview drawings whose MEP segments and dimensions GetTemporaryElementIds excludes from
        /// hover hit tests and picking.
        /// </summary>
        public List<MagiRubberDrawBase> MagiRubberDrawList { get; set; }
        public ElementId SelectedAxisOrArcIdByKeyboard { get; set; } // the selected axis, arc or reference segment by keyboard
        public ElementId ScaleAxisOrArcIdByKeyboard { get; set; } // scale axis, arc or reference segment by keyboard

        /// <summary>
        /// Init runs ReleaseResource, which calls the abstract RubberStopHandler, so a derived
        /// override runs here before the derived constructor body has executed.
        /// </summary>
        public MagiRubberStripBase(UIDocument uiDoc) // constructor
        {
            RevitUIDoc = uiDoc;
            Init();
            IsCreatedByTypingInLengthOrAngleLastTime = false;

        }

        /// <summary>
        /// Called from ReleaseResource each time resources are released, which includes the calls
        /// made from Init and the constructor.
        /// </summary>
        public abstract void RubberStopHandler();
        /// <summary>
        /// Re-entered by SelectNewDirectionOrEndPoint after a new axis or arc is chosen; its return
        /// value becomes the result of that call.
        /// </summary>
        public abstract XYZ PickPoint(MEPCurve currentStartMEPCurve, ThreeDRoutingCoordinateSystem coordinateSystem, CRevCurveDialogData mepCurveData, CRevRoutingToolBarVM toolBarVm, ref CRevCurveElement referenceCurveResult);

        /// <summary>
        /// Compared with the Revit main window handle, so the hook ignores cursor moves while
        /// another window is in front.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Posts a key-down message without waiting for it to be handled; SendESC uses it to cancel
        /// the prompt Revit is running.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern IntPtr PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// Moves the real cursor when UpdateMousePosition places the pointer at a computed model
        /// point.
        /// </summary>
        [DllImport("USER32.DLL")]
        private static extern bool SetCursorPos(int x, int y);
        /// <summary>
        /// Gate checked by the mouse hook; Init sets it to true, and so does
        /// SelectNewDirectionOrEndPoint each time it starts, or repeats with a known point.
        /// </summary>
        private bool isMouseMoveEventHandlerStart = true;
        
        /// <summary>
        /// Handles global mouse moves. It projects the cursor onto the sketch plane and updates the
        /// preview and toolbar, then tests whether the cursor sits over a pickable element. When
        /// that state changes, it cancels the current prompt so the selection loop can switch
        /// prompt type.
        /// </summary>
        public void MouseMoveEventHandler_Hook(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Ignores moves while no selection loop is running; SelectNewDirectionOrEndPoint sets
            // this flag and ReleaseResource clears it.
            if (!IsRubberStripToolStart)
            {
                return;
            }
            // Moves made while the middle button is held are skipped entirely, including the hover
            // test.
            if (e.Button == MouseButtons.Middle)
            {
                return;
            }
            if (isMouseMoveEventHandlerStart)
            {
                System.Drawing.Point screenPt = System.Windows.Forms.Cursor.Position;
                // Skips repeated events at the same screen position. This also swallows the event
                // produced by SetCursorPos in UpdateMousePosition, because that method records the
                // target position first.
                if (!screenPoint.Equals(screenPt))
                {
                    screenPoint = screenPt;
                    IntPtr ptr = MagiRubberStripBase.GetForegroundWindow();
                    // Handles are compared as 64-bit values; the Revit handle is captured from the
                    // process main window when the selection loop starts.
                    if (ptr.ToInt64() == RevitWindowHandle.ToInt64())
                    {
                        // Yields null when no sketch plane is active or the view line misses the
                        // plane; in that case neither the preview nor the hover test runs.
                        CurrentModelPoint = GetProjectPointOnSketchPlane(RevitUIDoc, RevitSketchPlane, screenPoint);
                        if (CurrentModelPoint == null)
                        {
                            return;
                        }
                        try
                        {
                            // The callback receives the raw projected point; the snapped point is
                            // computed only afterwards, inside UpdateOffsetValueInToolbar.
                            if (rubberUpdatePositionHandler != null)
                            {
                                rubberUpdatePositionHandler(CurrentModelPoint);
                            }
                            // When IsNeedNormalize is set this replaces CurrentModelPoint with the
                            // snapped position; it then writes the elevation offset to the
                            // toolbar.
                            UpdateOffsetValueInToolbar();
                        }
                        catch (Exception ex)
                        {
                            MTrace.WriteLine(MTrace.Error, "this.PickMouseMoveEventHandler failed, exception: %s" + ex.Message);
                        }
                        // intersect with other elements(i.e. MEPCurve, wall, floor, etc.)
                        List<ElementId> temporaryElementIds = GetTemporaryElementIds(); // elements which shouldn't be intersect
                        Autodesk.Revit.DB.View curView = RevitUIDoc.Document.ActiveView;
                        XYZ curViewDirection = curView.ViewDirection;
                        CRevView revView = new CRevView(curView);
                        XYZ modelPoint = revView.toModelCoordinatesInAllViews(RevitUIDoc, screenPoint);
                        // The offset is 1000 feet in Revit internal units, and the search below
                        // runs along the opposite direction, so the ray starts outside the visible
                        // model and sweeps back through it.
                        modelPoint += curViewDirection * 1000; // set a point above the view, for the case of 3D View
                        bool isIntersect = false;
                        ElementCategoryFilter currentCategoryFilter = new ElementCategoryFilter(CategoryOfMEPCurve);
                        List<BuiltInCategory> categories = new List<BuiltInCategory>();
                        categories.Add(CategoryOfMEPCurve);
                        categories.Add(BuiltInCategory.OST_Walls);
                        // Insulation and lining categories are added for the routed category, so
                        // hovering over the outer layer of a duct or pipe also counts as a hit.
                        if (CategoryOfMEPCurve == BuiltInCategory.OST_DuctCurves)
                        {
                            categories.Add(BuiltInCategory.OST_DuctInsulations);
                            categories.Add(BuiltInCategory.OST_DuctLinings);
                        }
                        else if (CategoryOfMEPCurve == BuiltInCategory.OST_PipeCurves)
                        {
                            categories.Add(BuiltInCategory.OST_PipeInsulations);
                        }
                        //category filter
                        ElementMulticategoryFilter wallFloorFilter = new ElementMulticategoryFilter(categories);
                        //temporary element exclusion filter
                        ExclusionFilter exclusionFilter = new ExclusionFilter(temporaryElementIds);
                        //filter combination: category & temporary elements exclusion
                        LogicalAndFilter localAndFilter = new LogicalAndFilter(wallFloorFilter, exclusionFilter);

                        // ReferenceIntersector needs a View3D, so other view types test a
                        // cylinder-shaped solid around the cursor line instead.
                        if(curView.ViewType == ViewType.ThreeD)
                        {
                            View3D view3D = curView as View3D;
                            ReferenceIntersector refIntersector = new ReferenceIntersector(localAndFilter, FindReferenceTarget.Element, view3D);
                            // Finds the nearest element hit along the ray that passes the category
                            // and exclusion filters; the hit id is still checked against the
                            // temporary ids below.
                            ReferenceWithContext nearestReference = refIntersector.FindNearest(modelPoint, -curViewDirection);
                            if (nearestReference != null)
                            {
                                Reference reference = nearestReference.GetReference();
                                if (reference != null)
                                {
                                    if (reference.ElementId != null && reference.ElementId != ElementId.InvalidElementId && !temporaryElementIds.Contains(reference.ElementId))
                                    {
                                        isIntersect = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 20 mm converted to feet gives the pick tolerance around the cursor
                            // line.
                            double cylinderRadius = 20 / CRevConstants.feetToMM;
                            Cylinder cylinder = new Cylinder(modelPoint, -curViewDirection, cylinderRadius, 10_000);
                            Outline cylinderOutline = cylinder.CreateOutline(RevitUIDoc.Document);
                            BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(cylinderOutline);
                            ElementIntersectsSolidFilter solidFilter = new ElementIntersectsSolidFilter(cylinder.CreateSolid(RevitUIDoc.Document));
                            FilteredElementCollector collector = new FilteredElementCollector(RevitUIDoc.Document);
                            // Filters apply in order: category plus exclusion first, then the
                            // outline test, then the exact solid intersection test.
                            collector.WherePasses(localAndFilter).WherePasses(bbFilter).WherePasses(solidFilter);
                            ICollection<ElementId> intersectElementIds = collector.ToElementIds();
                            //判断是否有允许Snap交叉的原有路由中的MEP
                            if (intersectElementIds != null && intersectElementIds.Count > 0)
                            {
                                // Any hit counts, unless one of the temporary elements is among
                                // the hits; in that case the hover is treated as no hit.
                                isIntersect = true;
                                foreach (ElementId tempEleId in temporaryElementIds)
                                {
                                    if (intersectElementIds.Contains(tempEleId))
                                    {
                                        isIntersect = false;
                                        break;
                                    }
                                }
                            }
                        }
                        // Only a change of hover state cancels the prompt; posting ESC on every
                        // move would restart the prompt continuously.
                        if (isIntersect != isIntersectWithCoordinateByMouseMove)
                        {
                            isIntersectWithCoordinateByMouseMove = isIntersect;
                            // Continue makes the cancel handler loop back, where the new hover
                            // state selects PickObject or PickPoint.
                            SendESC(ESC_Key_Flag.Continue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stores the reason first, then posts Escape to the add-in's message window; the
        /// OperationCanceledException raised by the running prompt is then read using that reason.
        /// </summary>
        public void SendESC(ESC_Key_Flag flag)
        {
            escKeyFlag = flag;
            const int K_WM_KEYDOWN = 0x100;
            IntPtr zeroPtr = IntPtr.Zero;
            // 0x1B is the Windows virtual-key code for Escape, and 0x100 is the key-down message;
            // the flag is written before posting because the cancel handler reads it.
            PostMessage(MCREVInteropModule.activeAddIn.MsgWindowHandle, K_WM_KEYDOWN, new IntPtr(0x1B), zeroPtr);
        }

        #endregion

        #region Properties and Fileds

        /// <summary>
        /// Main window handle of the Revit process; SelectNewDirectionOrEndPoint captures it, and
        /// the mouse hook compares it with the foreground window.
        /// </summary>
        protected IntPtr RevitWindowHandle { get; set; }
        protected UIDocument RevitUIDoc { get; set; }
        protected MEPCurve CurrentStartMEPCurve { get; set; } // first MEPCurve selected by user at beginning
        /// <summary>
        /// Work plane that mouse positions are projected onto; it is created for the selected axis
        /// or arc and deleted by ReleaseResource.
        /// </summary>
        protected SketchPlane RevitSketchPlane { get; set; }

        protected CRevCurveDialogData MEPCurveDialogData { get; set; }
        protected CRevRoutingToolBarVM ThreeDRoutingToolBarVm { get; set; }

        /// <summary>
        /// Routed category; it decides which elements count as hover hits and which insulation or
        /// lining categories join the filter. Init defaults it to duct curves.
        /// </summary>
        protected BuiltInCategory CategoryOfMEPCurve { get; set; }
        protected XYZ CurrentModelPoint { get; set; }

        // = null if or (among dimensions of 2D View (eliminate a dimension)
        protected List<Plane> NormalizePlanes { get; set; }

        // reference direction (the direction of start segment or first line of the new generated V diameter)
        protected XYZ ReferenceDirection { get; set; }

        /// <summary>
        /// When true, UpdateOffsetValueInToolbar snaps each mouse point before the offset is
        /// computed.
        /// </summary>
        protected bool IsNeedNormalize { get; set; }
        /// <summary>
        /// These three radii are passed to MagiRubberStripUtils.CreateAngleRuler when an angle
        /// ruler is drawn; Init sets them to 1500, 1200 and 300.
        /// </summary>
        protected double AngleRulerRadius1 { get; set; }
        protected double AngleRulerRadius2 { get; set; }
        protected double AngleRulerRadius3 { get; set; }
        /// <summary>
        /// Set while a selection loop runs; the mouse hook does nothing while it is false.
        /// </summary>
        protected bool IsRubberStripToolStart { get; set; }

        /// <summary>
        /// Ruler elements created for the current axis; DeleteAllElementIdsOfAngleRuler deletes
        /// them and sets this to null.
        /// </summary>
        protected List<ElementId> ElementIdsOfAngleRuler { get; set; }

        protected bool IsCreatedByTypingInLengthOrAngleLastTime { get; set; } //用户上次是否通过输入长度或角度的方式修改过长度或角度

        #endregion

        #region Help Methods Executed in Show Method (start --> end)

        /// <summary>
        /// Resets the tool to its start state. ReleaseResource runs first, so ruler elements and a
        /// sketch plane created earlier are deleted before their references are cleared.
        /// </summary>
        public void Init()
        {
            ReleaseResource();
            CoordinateSystem = null;
            MagiRubberDrawList = new List<MagiRubberDrawBase>();
            SelectedAxisOrArcIdByKeyboard = null;
            ScaleAxisOrArcIdByKeyboard = null;

            RevitWindowHandle = IntPtr.Zero;
            CurrentStartMEPCurve = null;
            RevitSketchPlane = null;
            MEPCurveDialogData = null;
            ThreeDRoutingToolBarVm = null;
            CategoryOfMEPCurve = BuiltInCategory.OST_DuctCurves;
            CurrentModelPoint = null;
            NormalizePlanes = null;
            ReferenceDirection = null;
            IsNeedNormalize = true;
            AngleRulerRadius1 = 1500;
            AngleRulerRadius2 = 1200;
            AngleRulerRadius3 = 300;

            IsRubberStripToolStart = false;
            ElementIdsOfAngleRuler = null;
            screenPoint = new System.Drawing.Point();
            defaultModelPoint = null;
            isMouseMoveEventHandlerStart = true;
            escKeyFlag = ESC_Key_Flag.Manual;
            isIntersectWithCoordinateByMouseMove = false;
            rubberUpdatePositionHandler = null;
        }

        /// <summary>
        /// Stops the hook, deletes the angle ruler, lets the derived class stop its preview, and
        /// deletes the sketch plane while it is still a live element. Document.Delete requires an
        /// open transaction in the Revit API whenever there is something to delete.
        /// </summary>
        public void ReleaseResource()
        {
            IsRubberStripToolStart = false;
            DeleteAllElementIdsOfAngleRuler();
            RubberStopHandler();
            // IsValidObject guards against deleting a sketch plane that has already been removed
            // from the document.
            if (RevitSketchPlane != null && RevitSketchPlane.IsValidObject)
            {
                RevitUIDoc.Document.Delete(RevitSketchPlane.Id);
                RevitSketchPlane = null;
            }
        }

        /// <summary>
        /// Runs the prompt loop for one end point or direction change. It returns a picked and
        /// snapped point, a point aligned to a picked element, or the result of a nested PickPoint
        /// after an axis change. After a Stop cancel it returns whatever CurrentModelPoint holds at
        /// that moment.
        /// </summary>
        protected XYZ SelectNewDirectionOrEndPoint(RubberUpdatePosition updatePositionHandler, RubberStop rubberStop, ref CRevCurveElement referenceCurveResult)
        {
            //prepare resource
            if (RevitUIDoc == null)
            {
                throw new System.Exception();
            }
            // Without a document or a main window handle the call throws before any state is
            // changed.
            Process CurrentProcess = Process.GetCurrentProcess();
            RevitWindowHandle = CurrentProcess.MainWindowHandle;
            if (RevitWindowHandle == IntPtr.Zero)
            {
                throw new System.Exception();
            }
            CurrentModelPoint = null;
            Document curDoc = RevitUIDoc.Document;
            // The previous sketch plane is remembered so that both the axis-change path and the
            // finally block can restore it.
            SketchPlane oldSketchPlane = curDoc.ActiveView.SketchPlane;
            curDoc.ActiveView.SketchPlane = RevitSketchPlane;

            rubberUpdatePositionHandler = updatePositionHandler;
            // Replays the stored default point once, so the preview appears at the default
            // position before the user moves the mouse.
            if (rubberUpdatePositionHandler != null && defaultModelPoint != null)
            {
                rubberUpdatePositionHandler.Invoke(defaultModelPoint); //this operation will forcely recreate all Dimensions(i.e. LinearDimension and AngularDimension etc.) and MEPSegment, may cost much resource
                defaultModelPoint = null;
            }

            try // prepare for: PickObject | PickPoint
            {
                // Enabling the flag before the first prompt lets the mouse hook drive the preview
                // while Revit waits for input.
                IsRubberStripToolStart = true;
                isMouseMoveEventHandlerStart = true;
                while (true)
                {
                    // Reset before every prompt, so a cancel with no posted message, such as the
                    // user's own ESC, is read as Manual.
                    escKeyFlag = ESC_Key_Flag.Manual;
                    if (CurrentModelPoint != null)
                    {
                        isMouseMoveEventHandlerStart = true;
                    }
                    try //for ESC cancel PickObject or PickPoint
                    {
                        // prepare selection filter
                        List<ElementId> allowedSelectedAxisIds = GetAllowedSelectedAxisIds();
                        // temporary elements which should be excluded (MEPCurveStar, MagiRubberDrawMEPSegment etc.)
                        List<ElementId> temporaryElementIds = GetTemporaryElementIds();

                        // prepare default axis
                        bool isAlongAxisLastTime = false;
                        XYZ axisDirectionLastTime = null;
                        // Notes whether the current selection is a straight axis and keeps its
                        // direction; the pick filter uses both, and alignment to a picked element
                        // projects along that direction.
                        if (CoordinateSystem.LineToDirectionAndNormal.ContainsKey(CoordinateSystem.SelectedAxisOrArcId))
                        {
                            isAlongAxisLastTime = true;
                            axisDirectionLastTime = CoordinateSystem.LineToDirectionAndNormal[CoordinateSystem.SelectedAxisOrArcId].Key;
                        }

                        // Switches to axis handling when the keyboard chose a different axis, when
                        // the cursor hovers over an element, or when a scale request is pending;
                        // the branches below test them in that priority order.
                        if ((SelectedAxisOrArcIdByKeyboard != null && SelectedAxisOrArcIdByKeyboard != CoordinateSystem.SelectedAxisOrArcId) 
                            || isIntersectWithCoordinateByMouseMove 
                            || ScaleAxisOrArcIdByKeyboard != null)
                        {
                            // show the cooridinate plane and axis by keyboard
                            ElementId selectAxisOrReferenceSegmentCurveId = null;
                            if (SelectedAxisOrArcIdByKeyboard != null)
                            {
                                selectAxisOrReferenceSegmentCurveId = SelectedAxisOrArcIdByKeyboard;
                            }
                            // intersect with other elements by mouse move
                            else if (isIntersectWithCoordinateByMouseMove)
                            {
                                // select an axis, arc or reference segment by pick
                                Reference pickedObjectRef = RevitUIDoc.Selection.PickObject(ObjectType.Element,
                                    new CoordinateAxisSelectionFilter(curDoc, allowedSelectedAxisIds, temporaryElementIds, CategoryOfMEPCurve, isAlongAxisLastTime, axisDirectionLastTime), CRevString.localStr(66928, "Please pick an axis, arc or reference segment"));
                                // PickObject throws OperationCanceledException on ESC, and the
                                // handler below turns that into another pass of the loop.
                                selectAxisOrReferenceSegmentCurveId = pickedObjectRef.ElementId;
                            }
                            else if (ScaleAxisOrArcIdByKeyboard != null)
                            {
                                // The scale request is consumed here, and the current point is
                                // kept so the next selection round replays it through the update
                                // callback.
                                selectAxisOrReferenceSegmentCurveId = ScaleAxisOrArcIdByKeyboard;
                                ScaleAxisOrArcIdByKeyboard = null;
                                defaultModelPoint = CurrentModelPoint;
                            }

                            // close the cooridinate plane and axis
                            curDoc.ActiveView.SketchPlane = oldSketchPlane;
                            ReleaseResource();

                            // align to an existing segment
                            if (!allowedSelectedAxisIds.Contains(selectAxisOrReferenceSegmentCurveId))
                            {
                                bool IsAligned = AlignEndPointToReferenceElement(selectAxisOrReferenceSegmentCurveId, axisDirectionLastTime, ref referenceCurveResult);
                                if (IsAligned)
                                {
                                    break;
                                }
                                else
                                {
                                    // pick a segment, but occur error or no intersection, if doesn't pick a new check(i.e. "if (pickedElementId != coordinateSystem.SelectedAxisOrArcId)") but exit directly, sometimes will cause updatePosition callback endless loop
                                    selectAxisOrReferenceSegmentCurveId = CoordinateSystem.SelectedAxisOrArcId;
                                }
                            }

                            // new coordinate and plane
                            XYZ directionOfAxis = null;
                            XYZ normalOfPlane = null;
                            // Line axes are looked up before arcs; in each entry the key is the
                            // axis direction and the value is the normal of the plane to work in.
                            if (CoordinateSystem.LineToDirectionAndNormal.ContainsKey(selectAxisOrReferenceSegmentCurveId))
                            {
                                directionOfAxis = CoordinateSystem.LineToDirectionAndNormal[selectAxisOrReferenceSegmentCurveId].Key;
                                normalOfPlane = CoordinateSystem.LineToDirectionAndNormal[selectAxisOrReferenceSegmentCurveId].Value;
                            }
                            else if (CoordinateSystem.ArcToDirectionAndNormal.ContainsKey(selectAxisOrReferenceSegmentCurveId))
                            {
                                directionOfAxis = CoordinateSystem.ArcToDirectionAndNormal[selectAxisOrReferenceSegmentCurveId].Key;
                                normalOfPlane = CoordinateSystem.ArcToDirectionAndNormal[selectAxisOrReferenceSegmentCurveId].Value;
                            }
                            CoordinateSystem.SelectedAxisOrArcId = selectAxisOrReferenceSegmentCurveId;
                            // The new sketch plane passes through the coordinate origin with the
                            // chosen normal, so later mouse projections land in that plane.
                            Plane sketchPlane = Plane.CreateByNormalAndOrigin(normalOfPlane, CoordinateSystem.OriginPoint);
                            RevitSketchPlane = SketchPlane.Create(curDoc, sketchPlane);

                            // new ruler
                            if (!CoordinateSystem.IsAlongAxis) // if not along axis mode, show angle ruler
                            {
                                // Rulers are drawn only outside along-axis mode; their ids are
                                // kept so ReleaseResource can delete them.
                                ElementIdsOfAngleRuler = MagiRubberStripUtils.CreateAngleRuler(curDoc, CategoryOfMEPCurve, CoordinateSystem.OriginPoint, directionOfAxis, RevitSketchPlane, AngleRulerRadius1, AngleRulerRadius2, AngleRulerRadius3);
                            }

                            // Only a keyboard axis change moves the cursor to a default point; a
                            // hover pick leaves the cursor where the user put it.
                            if (SelectedAxisOrArcIdByKeyboard != null)
                            {
                                SelectedAxisOrArcIdByKeyboard = null;
                                SetDefaultMousePositionAfterCreatingNewSegment(directionOfAxis, normalOfPlane);
                            }

                            // Re-enters the derived PickPoint with the new plane; the finally
                            // block below still runs after that nested call returns.
                            return PickPoint(CurrentStartMEPCurve, CoordinateSystem, MEPCurveDialogData, ThreeDRoutingToolBarVm, ref referenceCurveResult);
                        }
                        else // pick a blank point, align to an existing segment or a new axis from an existing segment
                        {
                            // Reaching this branch with a keyboard choice means it equals the axis
                            // already selected, so it is cleared and not reconsidered on the next
                            // pass.
                            SelectedAxisOrArcIdByKeyboard = null;
                            //select a blank point or axis by PickPoint
                            String label = CRevString.localStr(66926, "Please pick the end point to create a new MEP segment(pick a blank point, type in length and angle, align to an existing segment), or pick an axis to change direction");
                            // A change of hover state cancels this prompt through SendESC, so the
                            // loop can reopen it as PickObject.
                            XYZ pickedPointXYZ = RevitUIDoc.Selection.PickPoint(label);

                            bool isNormalizeAngle = false;
                            Autodesk.Revit.DB.View activeView = RevitUIDoc.Document.ActiveView;
                            // Angle snapping is always requested for a picked point, while the
                            // flag set here goes into the length-snap argument of
                            // NormalizePosition, so length snapping applies only in a 3D view.
                            if (activeView != null && activeView is View3D)
                            {
                                isNormalizeAngle = true;
                            }
                            String suffixText = string.Empty;

                            XYZ pickedPoint = NormalizePosition(pickedPointXYZ, true, isNormalizeAngle, ref suffixText); //break out PickObject --> PickPoint
                            CurrentModelPoint = pickedPoint; // directly modify CurrentModelPoint when PickPoint, because if select at another view before finish will return null when call end()
                            break; //finish try-catch, continue finally(below), return CurrentModelPoint(below)
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // System rethrows to the caller, and Stop leaves the loop and returns the
                        // current point; Manual or Continue start another pass.
                        if(escKeyFlag == ESC_Key_Flag.System)
                        {
                            throw;
                        }
                        else if(escKeyFlag == ESC_Key_Flag.Stop)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception) //prepare fail
            {
                throw;
            }
            finally //release resource
            {
                // Runs on every exit, including the return from a nested PickPoint, so the ruler,
                // the sketch plane and the hook state do not outlive this call.
                ReleaseResource();
                curDoc.ActiveView.SketchPlane = oldSketchPlane;
                CurrentStartMEPCurve = null; //prevent exception from PickPoint later(i.e. when mouse move)
            }
            return CurrentModelPoint;
        }

        /// <summary>
        /// Places the cursor 2000 mm from the origin after a keyboard axis change. In along-axis
        /// mode it goes straight along the axis; otherwise it goes at 45 degrees to the axis within
        /// the chosen plane.
        /// </summary>
        protected void SetDefaultMousePositionAfterCreatingNewSegment(XYZ pickedRefenceDir, XYZ pickedCoordinatePlaneNormal)
        {
            double defaultLength = 2.0 * 1000 / CRevConstants.feetToMM;
            XYZ defaultMousePoint;
            if (CoordinateSystem.IsAlongAxis)
            {
                defaultMousePoint = CoordinateSystem.OriginPoint + pickedRefenceDir * defaultLength;
            }
            else
            {
                double angle = 45;
                // The rotation is about the plane normal through the origin; for example, with
                // axis +X and normal +Z, the point lands at (cos 45, sin 45, 0) times the default
                // length from the origin.
                Transform rotTrans = Transform.CreateRotationAtPoint(pickedCoordinatePlaneNormal, (Math.PI * angle / 180), CoordinateSystem.OriginPoint);
                XYZ vector = rotTrans.OfVector(pickedRefenceDir).Normalize();
                defaultMousePoint = CoordinateSystem.OriginPoint + vector * defaultLength;
            }
            UpdateMousePosition(defaultMousePoint, true);
            // Stored for the next SelectNewDirectionOrEndPoint call, which replays it through the
            // update callback.
            defaultModelPoint = defaultMousePoint;
        }
        /// <summary>
        /// Sets CurrentModelPoint and, when asked, moves the real cursor to the matching screen
        /// position.
        /// </summary>
        protected void UpdateMousePosition(XYZ newPosition, bool moveMouse)
        {
            CurrentModelPoint = newPosition;
            if (moveMouse)
            {
                CRevView curView = new CRevView(RevitUIDoc.Document.ActiveView);
                System.Drawing.Point screenPt = curView.toPhysicalCoordinatesInAllViews(RevitUIDoc, newPosition);
                UIView uiView = curView.uiView(RevitUIDoc);
                Autodesk.Revit.DB.Rectangle rect = uiView.GetWindowRectangle();
                // The cursor moves only when the point maps inside the active view's window
                // rectangle; otherwise only CurrentModelPoint changes.
                if (screenPt.X >= rect.Left && screenPt.X <= rect.Right && screenPt.Y >= rect.Top && screenPt.Y <= rect.Bottom)
                {
                    // screenPoint is written before SetCursorPos, so the mouse hook sees an
                    // unchanged position and skips the move this causes.
                    screenPoint = screenPt;
                    SetCursorPos(screenPoint.X, screenPoint.Y);
                }
            }
        }
        /// <summary>
        /// Snaps a model point relative to the coordinate origin. It first snaps to the nearest
        /// candidate direction in the sketch plane, then to a plane in NormalizePlanes within half
        /// a length step, or else down to a whole length step. suffixText receives the label of the
        /// chosen direction, such as (X), (Y), (Z) or (H), only when angle snapping picks one.
        /// </summary>
        protected XYZ NormalizePosition(XYZ mousePos, bool isNormalizeAngle, bool isNormalizeLength, ref String suffixText)
        {
            double EPSILON = 0.0001;
            double ANGLE_NORMALIZE_UNIT = 0;
            // Length step of 50 mm; a point within 25 mm of a plane in NormalizePlanes snaps to
            // that plane instead of to a multiple of the step.
            double LENGTH_NORMALIZE_UNIT = 50; // mm

            XYZ originPoint = CoordinateSystem.OriginPoint;
            XYZ referenceDirection = ReferenceDirection;
            XYZ newMousePos = mousePos;

            SketchPlane sketchPlane = RevitSketchPlane;
            XYZ planeNormal = sketchPlane.GetPlane().Normal;

            // Unit direction from the origin to the raw mouse point; it decides which candidate
            // direction is nearest.
            XYZ mousePosDirection = mousePos.Subtract(originPoint).Normalize();
            Dictionary<XYZ, string> specialAngleDirs = new Dictionary<XYZ, string>();
            // In along-axis mode the only candidates are the reference direction and its reverse,
            // so angle snapping puts the point on the axis line.
            if (CoordinateSystem.IsAlongAxis)
            {
                ANGLE_NORMALIZE_UNIT = Math.PI;
                specialAngleDirs.Add(referenceDirection, string.Empty);
                specialAngleDirs.Add(referenceDirection.Negate(), string.Empty);

                double angleToBasisZ = referenceDirection.AngleTo(CoordinateSystem.BasisZDirection);
                double negativeAngleToBasisZ = referenceDirection.Negate().AngleTo(CoordinateSystem.BasisZDirection);
                // Both angles staying under 90 degrees means the reference direction is
                // perpendicular to BasisZDirection; the parallel test with tolerance 0.1 covers
                // the other case handled here.
                if ((angleToBasisZ < Math.PI / 2 + 1e-6 && negativeAngleToBasisZ < Math.PI / 2 + 1e-6)
                    || CRevGeomUtils.isParallel(CoordinateSystem.BasisZDirection, referenceDirection, 0.1))
                {
                    // When routing starts from a device connector, a mouse direction pointing more
                    // than 90 degrees away from BasisZDirection is reversed.
                    if (CoordinateSystem.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice)
                    {
                        double angleToBasisZByMouse = mousePosDirection.AngleTo(CoordinateSystem.BasisZDirection);
                        if (angleToBasisZByMouse > Math.PI / 2 + 1e-6)
                        {
                            mousePosDirection = mousePosDirection.Negate();
                        }
                    }
                }
                else //不平行于Z轴：ving的倾斜轨迹(水平夹角不为0或180)，应根据视线方向修正
                {
                    //限制angle<90° ： 与视线(方向垂直纸面向里)夹角在0~90°之间，看起来两者为左右关系
                    //视线方向和水平基准线都反向（反转180°）后得到的角度依然为倾斜角度（与视线方向或与水平轨迹方向内外夹角相等）
                    double angleToMouse = mousePosDirection.AngleTo(referenceDirection);
                    if (angleToBasisZ < Math.PI / 2 + 1e-6) //referenceDirection在视线左侧
                    {
                        if (angleToMouse > Math.PI / 2 + 1e-6) //方向不对，而且此时视线方向是顺时针
                        {
                            mousePosDirection = mousePosDirection.Negate();
                        }
                    }
                    else if (negativeAngleToBasisZ < Math.PI / 2 + 1e-6 && angleToMouse < Math.PI / 2 + 1e-6) //referenceDirection在视线右侧, 方向不对，而且此时视线方向是逆时针
                    {
                        mousePosDirection = mousePosDirection.Negate();
                    }
                }
            }
            else
            {
                //注意倾斜方向（涉及水平转向等），需要考虑平行轨迹（垂直方向等）上下行及左右行的角度增加和减少。
                ANGLE_NORMALIZE_UNIT = Math.PI / 36; // 5 degree
                // A zero-length cross product with a world axis means the reference is parallel to
                // that axis in either sense, which sets its label.
                if (referenceDirection.CrossProduct(XYZ.BasisX).IsZeroLength())
                {
                    specialAngleDirs.Add(referenceDirection, "(X)");
                }
                else if (referenceDirection.CrossProduct(XYZ.BasisY).IsZeroLength())
                {
                    specialAngleDirs.Add(referenceDirection, "(Y)");
                }
                else if (referenceDirection.CrossProduct(XYZ.BasisZ).IsZeroLength())
                {
                    specialAngleDirs.Add(referenceDirection, "(Z)");
                }
                else
                {
                    specialAngleDirs.Add(referenceDirection, string.Empty);
                }

                // The in-plane direction perpendicular to the reference is added as a candidate
                // and labelled the same way.
                XYZ dirBesidesReferenceDir = referenceDirection.CrossProduct(planeNormal);
                if (dirBesidesReferenceDir.CrossProduct(XYZ.BasisX).IsZeroLength())
                {
                    specialAngleDirs.Add(dirBesidesReferenceDir, "(X)");
                }
                else if (dirBesidesReferenceDir.CrossProduct(XYZ.BasisY).IsZeroLength())
                {
                    specialAngleDirs.Add(dirBesidesReferenceDir, "(Y)");
                }
                else if (dirBesidesReferenceDir.CrossProduct(XYZ.BasisZ).IsZeroLength())
                {
                    specialAngleDirs.Add(dirBesidesReferenceDir, "(Z)");
                }
                else
                {
                    specialAngleDirs.Add(dirBesidesReferenceDir, string.Empty);
                }

                // The world axes are added as candidates unless already present; candidates that
                // do not lie in the sketch plane are dropped later by the dot-product test.
                if (!specialAngleDirs.ContainsKey(XYZ.BasisX))
                {
                    specialAngleDirs.Add(XYZ.BasisX, "(X)");
                }
                if (!specialAngleDirs.ContainsKey(XYZ.BasisY))
                {
                    specialAngleDirs.Add(XYZ.BasisY, "(Y)");
                }
                if (!specialAngleDirs.ContainsKey(XYZ.BasisZ))
                {
                    specialAngleDirs.Add(XYZ.BasisZ, "(Z)");
                }

                // For a sketch plane that is not horizontal, the horizontal direction lying within
                // it is added as a candidate labelled (H).
                if (!planeNormal.CrossProduct(XYZ.BasisZ).IsZeroLength())
                {
                    XYZ specialHorizontalLineDir = planeNormal.CrossProduct(XYZ.BasisZ).Normalize();
                    if (!specialAngleDirs.ContainsKey(specialHorizontalLineDir))
                    {
                        specialAngleDirs.Add(specialHorizontalLineDir, "(H)");
                    }
                }

                //处理向量方向(关系到角度的正负和大小)
                if (CoordinateSystem.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice || CoordinateSystem.RoutingPathStartFrom == RoutingStartFrom.BasisOrigin)
                {
                    // Applies when routing starts from a device connector or the base origin, in a
                    // plane not perpendicular to BasisZDirection. A mouse direction more than 90
                    // degrees from the reference is then replaced by the reference turned plus or
                    // minus 90 degrees, whichever is within 90 degrees of the mouse. In the
                    // base-origin case this happens only when the mouse is not parallel to the
                    // reference.
                    if (!CRevGeomUtils.isParallel(CoordinateSystem.BasisZDirection, planeNormal, 0.1) && mousePosDirection.AngleTo(referenceDirection) > Math.PI / 2)
                    {
                        //处理向量方向(水平垂直且鼠标方向相反) --> 水平向量旋转 正负90度
                        if (CoordinateSystem.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice || !CRevGeomUtils.isParallel(mousePosDirection, referenceDirection, 1.0))
                        {
                            Transform trans1 = Transform.CreateRotationAtPoint(planeNormal, -Math.PI / 2, originPoint);
                            XYZ vector1 = trans1.OfVector(referenceDirection).Normalize();

                            Transform transB = Transform.CreateRotationAtPoint(planeNormal, Math.PI / 2, originPoint);
                            XYZ vectorB = transB.OfVector(referenceDirection).Normalize();

                            if (mousePosDirection.AngleTo(vector1) < (Math.PI / 2))
                            {
                                mousePosDirection = vector1;
                            }
                            else
                            {
                                mousePosDirection = vectorB;
                            }
                        }
                    }
                }

                //处理角度偏移步长
                double angle = mousePosDirection.AngleOnPlaneTo(referenceDirection, planeNormal);
                // Adds candidates at the 5-degree steps around the mouse angle: with the mouse 47
                // degrees from the reference, n1 is 9, and the steps at 45, 50 and 40 degrees are
                // added. Rotating by the negative angle undoes AngleOnPlaneTo, which measures from
                // the mouse direction to the reference.
                int n1 = (int)(angle / ANGLE_NORMALIZE_UNIT);
                // n2 counts the whole steps in half a turn; the upper candidate wraps to the
                // reference itself when n1 equals n2, and the lower candidate wraps to n2 - 1
                // steps when n1 is 0.
                int n2 = (int)(Math.PI / ANGLE_NORMALIZE_UNIT);
                double angle1 = n1 * ANGLE_NORMALIZE_UNIT;

                Transform trans = Transform.CreateRotationAtPoint(planeNormal, -angle1, originPoint);
                XYZ vector = trans.OfVector(referenceDirection).Normalize();
                if (!specialAngleDirs.ContainsKey(vector))
                {
                    specialAngleDirs.Add(vector, string.Empty);
                }

                double angle2 = (n1 + 1) * ANGLE_NORMALIZE_UNIT;
                if (n1 == n2)
                {
                    angle2 = 0;
                }
                Transform trans2 = Transform.CreateRotationAtPoint(planeNormal, -angle2, originPoint);
                XYZ vector2 = trans2.OfVector(referenceDirection).Normalize();
                if (!specialAngleDirs.ContainsKey(vector2))
                {
                    specialAngleDirs.Add(vector2, string.Empty);
                }

                double angle3 = (n1 - 1) * ANGLE_NORMALIZE_UNIT;
                if (n1 == 0)
                {
                    angle3 = ((n2 - 1) * ANGLE_NORMALIZE_UNIT);
                }
                Transform trans3 = Transform.CreateRotationAtPoint(planeNormal, -angle3, originPoint);
                XYZ vector3 = trans3.OfVector(referenceDirection).Normalize();
                if (!specialAngleDirs.ContainsKey(vector3))
                {
                    specialAngleDirs.Add(vector3, string.Empty);
                }
            }
            // Among candidates lying in the sketch plane, the one at the smallest angle to the
            // mouse direction wins, with angles above 180 degrees folded back, so 350 degrees
            // counts as 10.
            if (isNormalizeAngle)
            {
                double minDeltaAngle = double.MaxValue;
                foreach (KeyValuePair<XYZ, string> keyValue in specialAngleDirs)
                {
                    if (Math.Abs(planeNormal.DotProduct(keyValue.Key)) < EPSILON)
                    {
                        double angleDeltaValue = mousePosDirection.AngleOnPlaneTo(keyValue.Key, planeNormal);
                        double finalDeltaValue = angleDeltaValue;
                        if (angleDeltaValue > Math.PI)
                        {
                            finalDeltaValue = 2 * Math.PI - angleDeltaValue;
                        }
                        if (finalDeltaValue < minDeltaAngle)
                        {
                            minDeltaAngle = finalDeltaValue;
                            // The raw mouse point is projected onto the unbound line through the
                            // origin, so its distance along that direction is kept and only the
                            // sideways offset is removed.
                            Line specialLine = Line.CreateUnbound(originPoint, keyValue.Key);
                            newMousePos = specialLine.Project(mousePos).XYZPoint;
                            suffixText = keyValue.Value;
                        }
                    }
                }
            }
            if (isNormalizeLength)
            {
                bool wasProjectedToPlane = false; //the mouse may move out of the plane, but the point is kept in the same plane

                XYZ mousePosDirection1 = newMousePos.Subtract(originPoint).Normalize();
                // Plane snapping needs NormalizePlanes and a point away from the origin; when no
                // plane is close enough, the length is rounded instead.
                if (NormalizePlanes != null && !mousePosDirection1.IsZeroLength())
                {
                    Line mouseLine = Line.CreateUnbound(newMousePos, mousePosDirection1);
                    foreach (Plane plane in NormalizePlanes)
                    {
                        double distance = CRevGeomUtils.signedDistanceTo(plane, newMousePos); //distance from newMousePos to plane
                        double absDistance = Math.Abs(distance);
                        // Planes farther away than half a step (25 mm) are skipped, and the first
                        // plane within range wins.
                        if (absDistance * CRevConstants.feetToMM > LENGTH_NORMALIZE_UNIT / 2.0)
                        {
                            continue;
                        }

                        // The point moves along its own line from the origin until it meets the
                        // plane, so its direction from the origin is kept.
                        XYZ projectedPointOnPlane = CRevGeomUtils.getIntersection(plane.Origin, plane.Normal, mouseLine);
                        if (projectedPointOnPlane != null)
                        {
                            newMousePos = projectedPointOnPlane;
                            wasProjectedToPlane = true;
                            break;
                        }
                    }
                }

                // Rounds the distance from the origin down to a whole 50 mm step: 1234 mm gives 24
                // steps, so 1200 mm. A distance under 50 mm yields the origin itself.
                if (!wasProjectedToPlane)
                {
                    double lengthPatch = newMousePos.DistanceTo(originPoint) * CRevConstants.feetToMM; //unit: ft ---> mm
                    double a = (int)(lengthPatch / LENGTH_NORMALIZE_UNIT);
                    double combineLength = 1 * a * LENGTH_NORMALIZE_UNIT / CRevConstants.feetToMM; //mm --> ft
                    newMousePos = originPoint + mousePosDirection1 * combineLength;
                }
            }
            return newMousePos; // return postion after normalize
        }
        /// <summary>
        /// Resolves a hover-picked element to an alignment target: insulation or lining resolves to
        /// its host curve, and MEP curves and walls are handled. Anything else returns false, so
        /// the loop falls back to the current axis.
        /// </summary>
        private bool AlignEndPointToReferenceElement(ElementId pickedElementId, XYZ axisDirection, ref CRevCurveElement referenceCurveResult)
        {
            //MEP Element
            Element pickedElement = RevitUIDoc.Document.GetElement(pickedElementId);
            InsulationLiningBase pickedInsulation = pickedElement as InsulationLiningBase;
            MEPCurve refMEPCurve = (pickedInsulation != null ? RevitUIDoc.Document.GetElement(pickedInsulation.HostElementId) : pickedElement) as MEPCurve;
            if (refMEPCurve != null)
            {
                return AlignEndPointToMEPCurve(refMEPCurve, axisDirection, ref referenceCurveResult);
            }
            //Wall
            Wall refWall = RevitUIDoc.Document.GetElement(pickedElementId) as Wall;
            if (refWall != null)
            {
                return AlignEndPointToSideFaceOfWall(refWall, axisDirection);
            }
            return false;
        }
        /// <summary>
        /// Moves the end point along the current axis to line up with a reference MEP curve. This
        /// works only when the axis is vertical or horizontal within a sine tolerance of 0.1, and
        /// the curve is perpendicular or parallel to the axis.
        /// </summary>
        private bool AlignEndPointToMEPCurve(MEPCurve refMEPCurve, XYZ axisDirection, ref CRevCurveElement referenceCurveResult)
        {
            if (refMEPCurve == null)
            {
                return false;
            }

            InsulationLiningBase insulationLiningBase = (Element)refMEPCurve as InsulationLiningBase;
            if (insulationLiningBase != null)
            {
                refMEPCurve = RevitUIDoc.Document.GetElement(insulationLiningBase.HostElementId) as MEPCurve;
            }

            if (refMEPCurve != null)
            {
                XYZ originPoint = CoordinateSystem.OriginPoint;
                double sinAngle = 0.1;

                CRevCurveElement revitMEPCurve = new CRevCurveElement(refMEPCurve);
                XYZ upallelDirection = XYZ.BasisZ;

                if (CRevGeomUtils.isParallel(axisDirection, upallelDirection, sinAngle) // 限制必须平行或垂直(即视图和轨迹中必有一个和自定义轨迹法线方向同向，即可对齐管路)
                    || CRevGeomUtils.isPerpendicular(axisDirection, upallelDirection, sinAngle))
                {
                    XYZ startPoint = revitMEPCurve.startPoint;
                    XYZ endPoint = revitMEPCurve.endPoint;
                    XYZ projectPoint = null;

                    // Perpendicular case: the curve's start point is projected onto the axis
                    // through the origin, so origin (0,0,0), axis (1,0,0) and start (5,3,0) give
                    // (5,0,0); this relies on axisDirection having unit length.
                    if (CRevGeomUtils.isPerpendicular(axisDirection, revitMEPCurve.direction, sinAngle))
                    {
                        // project 选中管路的端点 取此端点与坐标原点的共同的垂直方向或平行方向上 最近的点作为新管路的端点
                        double value = axisDirection.DotProduct(startPoint.Subtract(originPoint));
                        projectPoint = originPoint + value * axisDirection;
                    }
                    else if (CRevGeomUtils.isParallel(axisDirection, revitMEPCurve.direction, sinAngle))
                    {
                        // Parallel case: both curve end points are projected onto the line from
                        // the origin to the current mouse point, and one projection becomes the
                        // new end point. Line.CreateBound throws when the two points are closer
                        // than Revit's short-curve tolerance.
                        Line line1 = Line.CreateBound(originPoint, CurrentModelPoint);
                        var line1Dir = line1.Direction;
                        bool isSuccess = false;
                        var srcPoint1 = CRevGeomUtils.projectOf(line1, startPoint, ref isSuccess);
                        var srcPoint2 = CRevGeomUtils.projectOf(line1, endPoint, ref isSuccess);
                        double distance1 = originPoint.DistanceTo(srcPoint1);
                        double distance2 = originPoint.DistanceTo(srcPoint2);
                        XYZ dirA = srcPoint1.Subtract(originPoint);
                        dirA = dirA.Normalize();
                        XYZ dirB = srcPoint2.Subtract(originPoint);
                        dirB = dirB.Normalize();
                        // When the curve starts or ends within 1 mm of the origin, the far end is
                        // used, so a curve touching the origin aligns to its other end.
                        if (distance1 < 1 / CRevConstants.feetToMM && distance1 < distance2) //<1mm
                        {
                            projectPoint = srcPoint2;
                        }
                        else if (distance2 < 1 / CRevConstants.feetToMM && distance2 < distance1)
                        {
                            projectPoint = srcPoint1;
                        }
                        else if (dirA.IsAlmostEqualTo(dirB))
                        {
                            // When both projections lie on the same side of the origin, the nearer
                            // one is used.
                            if (distance1 < distance2)
                            {
                                projectPoint = srcPoint1;
                            }
                            else
                            {
                                projectPoint = srcPoint2;
                            }
                        }
                        else
                        {
                            // When the projections lie on opposite sides, the one in the mouse's
                            // direction from the origin is used; if neither matches, no point is
                            // set and the method returns false.
                            if (line1Dir.IsAlmostEqualTo(dirA))
                            {
                                projectPoint = srcPoint1;
                            }
                            else if (line1Dir.IsAlmostEqualTo(dirB))
                            {
                                projectPoint = srcPoint2;
                            }
                        }
                    }

                    if (projectPoint != null)
                    {
                        // The toolbar alignment value is added before the 3 mm minimum-length
                        // check, so the offset itself can make the segment too short.
                        UpdateEndPointByAlignmentValue(ref projectPoint);

                        double newLength = originPoint.DistanceTo(projectPoint);
                        double minLength = 3 / CRevConstants.feetToMM; //3mm
                        if (newLength <= minLength)
                        {
                            CRevUIUtils.errMsg(66940, "The length of the new segment is too short.");
                            return false;
                        }
                        else
                        {
                            CurrentModelPoint = projectPoint;
                            // The reference curve is passed back to the caller only when alignment
                            // succeeds.
                            referenceCurveResult = revitMEPCurve;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Aligns the end point to the nearest interior or exterior side face of the wall whose
        /// normal is parallel to the axis, measured as signed distance along the axis from the
        /// origin; the reference curve result is left untouched.
        /// </summary>
        private bool AlignEndPointToSideFaceOfWall(Wall referenceWall, XYZ axisDirection)
        {
            if (referenceWall != null)
            {
                XYZ originPoint = CoordinateSystem.OriginPoint;
                XYZ projectPoint = null;
                double minValue = double.MaxValue;

                var insideFaceRefences = HostObjectUtils.GetSideFaces(referenceWall, ShellLayerType.Interior);
                foreach (Reference reference in insideFaceRefences)
                {
                    var planarFace = referenceWall.GetGeometryObjectFromReference(reference) as PlanarFace;
                    if (planarFace != null && CRevGeomUtils.isParallel(axisDirection, planarFace.FaceNormal, 0.1))
                    {
                        // Signed distance along the axis from the origin to the face origin: a
                        // face 2 ft ahead gives 2, and a face 2 ft behind gives -2.
                        double value = axisDirection.DotProduct(planarFace.Origin.Subtract(originPoint));
                        projectPoint = originPoint + value * axisDirection;
                        // Keeps the signed value with the smallest magnitude, so the nearest face
                        // wins whichever side it lies on.
                        if (Math.Abs(value) < Math.Abs(minValue))
                        {
                            minValue = value;
                        }
                    }
                }
                var outsideFaceRefences = HostObjectUtils.GetSideFaces(referenceWall, ShellLayerType.Exterior);
                foreach (Reference reference in outsideFaceRefences)
                {
                    var planarFace = referenceWall.GetGeometryObjectFromReference(reference) as PlanarFace;
                    if (planarFace != null && CRevGeomUtils.isParallel(axisDirection, planarFace.FaceNormal, 0.1))
                    {
                        double value = axisDirection.DotProduct(planarFace.Origin.Subtract(originPoint));
                        projectPoint = originPoint + value * axisDirection;
                        if (Math.Abs(value) < Math.Abs(minValue))
                        {
                            minValue = value;
                        }
                    }
                }

                // projectPoint only marks that a parallel face was found; the point is rebuilt
                // from minValue.
                if (projectPoint != null)
                {
                    projectPoint = originPoint + minValue * axisDirection;
                    UpdateEndPointByAlignmentValue(ref projectPoint);
                    double newLength = originPoint.DistanceTo(projectPoint);
                    double minLength = 3 / CRevConstants.feetToMM; //3mm
                    if (newLength <= minLength)
                    {
                        CRevUIUtils.errMsg(66940, "The length of the new segment is too short.");
                        return false;
                    }
                    else
                    {
                        CurrentModelPoint = projectPoint;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Adds the toolbar alignment value, in mm, to the segment length along its own direction:
        /// a 3000 mm segment with a value of 100 becomes 3100 mm.
        /// </summary>
        private void UpdateEndPointByAlignmentValue(ref XYZ endPoint)
        {
            if (endPoint != null)
            {
                var axisDirection = endPoint.Subtract(CoordinateSystem.OriginPoint);
                axisDirection = axisDirection.Normalize();
                double lenghth = endPoint.DistanceTo(CoordinateSystem.OriginPoint);
                endPoint = CoordinateSystem.OriginPoint + axisDirection * (lenghth + ThreeDRoutingToolBarVm.alignmentValue.Value / CRevConstants.feetToMM);
            }
        }

        /// <summary>
        /// Maps a screen pixel to the sketch plane by casting a line along the view direction
        /// through the matching model point and intersecting it with the plane.
        /// </summary>
        private XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, SketchPlane sketchPlane, System.Drawing.Point screenPt)
        {
            Autodesk.Revit.DB.View curView = uidoc.Document.ActiveView;
            XYZ viewDirection = curView.ViewDirection; // look from screen to model

            if (sketchPlane == null)
            {
                return null;
            }
            Plane plane = sketchPlane.GetPlane();
            XYZ planeOrigin = plane.Origin;
            XYZ planeNormal = plane.Normal;
            CRevView revView = new CRevView(uidoc.Document.ActiveView);
            XYZ modelPoint = revView.toModelCoordinatesInAllViews(uidoc, screenPt);


            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateUnbound(modelPoint, viewDirection);
            // Returns whatever getIntersection gives; the mouse hook treats null as no point.
            XYZ pointResult = CRevGeomUtils.getIntersection(planeOrigin, planeNormal, line);
            return pointResult;
        }

        /// <summary>
        /// Collects ids of the tool's own elements: the selected axis, the start curve, and each
        /// preview segment (including its DirectShape form) and dimension. The list serves both as
        /// the hover exclusion list and as input to the pick filter.
        /// </summary>
        private List<ElementId> GetTemporaryElementIds()
        {
            List<ElementId> temporaryElementIds = new List<ElementId>();
            temporaryElementIds.Add(CoordinateSystem.SelectedAxisOrArcId);
            if (CurrentStartMEPCurve != null)
            {
                temporaryElementIds.Add(CurrentStartMEPCurve.Id);
            }
            foreach (MagiRubberDrawBase rubberDrawBase in MagiRubberDrawList)
            {
                MagiRubberDrawMEPSegment rubberDrawMEPSegment = rubberDrawBase as MagiRubberDrawMEPSegment;
                if (rubberDrawMEPSegment != null)
                {
                    if (rubberDrawMEPSegment.NewMEPCurve != null)
                    {
                        temporaryElementIds.Add(rubberDrawMEPSegment.NewMEPCurve.Id);
                    }
                    if (rubberDrawMEPSegment.NewMEPCurveByDirectShape != null)
                    {
                        temporaryElementIds.Add(rubberDrawMEPSegment.NewMEPCurveByDirectShape.Id);
                    }
                }
                MagiRubberDrawDimensions rubberDrawDimensions = rubberDrawBase as MagiRubberDrawDimensions;
                if (rubberDrawDimensions != null)
                {
                    if (rubberDrawDimensions.LinearDimension != null)
                    {
                        temporaryElementIds.Add(rubberDrawDimensions.LinearDimension.Id);
                    }
                    if (rubberDrawDimensions.AngularDimension != null)
                    {
                        temporaryElementIds.Add(rubberDrawDimensions.AngularDimension.Id);
                    }
                }
            }
            return temporaryElementIds;
        }

        /// <summary>
        /// Ids of every line axis and arc of the coordinate system except the one already selected;
        /// they are passed to the pick filter and used to tell an axis pick from an element pick.
        /// </summary>
        private List<ElementId> GetAllowedSelectedAxisIds()
        {
            List<ElementId> selAxisIds = new List<ElementId>();
            foreach (ElementId id in CoordinateSystem.LineToDirectionAndNormal.Keys)
            {
                if (id != CoordinateSystem.SelectedAxisOrArcId)
                {
                    selAxisIds.Add(id);
                }
            }
            foreach (ElementId id in CoordinateSystem.ArcToDirectionAndNormal.Keys)
            {
                if (id != CoordinateSystem.SelectedAxisOrArcId)
                {
                    selAxisIds.Add(id);
                }
            }
            return selAxisIds;
        }

        /// <summary>
        /// Deletes the ruler elements in one call and drops the list, so a second call does
        /// nothing.
        /// </summary>
        private void DeleteAllElementIdsOfAngleRuler()
        {
            if (ElementIdsOfAngleRuler != null)
            {
                RevitUIDoc.Document.Delete(ElementIdsOfAngleRuler);
                ElementIdsOfAngleRuler.Clear();
                ElementIdsOfAngleRuler = null;
            }
        }

        /// <summary>
        /// Snaps the current point when IsNeedNormalize is set, stores it through
        /// UpdateMousePosition without moving the cursor, and shows its height above the selected
        /// level in the toolbar.
        /// </summary>
        private void UpdateOffsetValueInToolbar()
        {
            double refDatumLevelValue = 0.0;
            // Without a selected level, the offset is measured from elevation zero.
            Autodesk.Revit.DB.Level level = ThreeDRoutingToolBarVm.currentSelectedLevel();
            if(level != null)
            {
                refDatumLevelValue = level.Elevation;
            }
            XYZ newModelPoint = new XYZ(CurrentModelPoint.X, CurrentModelPoint.Y, CurrentModelPoint.Z);
            String angleSuffixNotUsed = string.Empty;
            
            if (IsNeedNormalize)
            {
                newModelPoint = NormalizePosition(CurrentModelPoint, true, true, ref angleSuffixNotUsed); //only calculate offset of new position(normalized position) but not modify CurrentModelPoint(GUI position).
                // Passing false writes the snapped point into CurrentModelPoint and leaves the
                // cursor where it is.
                UpdateMousePosition(newModelPoint, false);
            }
            
            // Height in feet converted to mm and rounded to 0.1 mm; for example, a point at 10 ft
            // over a level at 7 ft reports 3 ft expressed in mm.
            ThreeDRoutingToolBarVm.offsetValue.ValueRelativeToOffset = Math.Round((newModelPoint.Z - refDatumLevelValue) * CRevConstants.feetToMM, 1);
        }

        #endregion Help Methods Executed in Pick Method (start --> end)
    }
}
