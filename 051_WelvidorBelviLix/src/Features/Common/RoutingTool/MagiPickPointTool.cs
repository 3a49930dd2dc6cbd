/*
 * Picks one point in the active view, switching between picking a point on an allowed element and
 * picking a free point as the mouse moves. PickPoint loops on Revit selection prompts. Meanwhile
 * MouseMoveEventHandler_Hook projects the cursor onto the sketch plane and, in 3D views, casts a
 * ray to see whether an allowed element lies under it. When the needed prompt changes, the hook
 * stores a Continue flag and posts Escape to Revit. That cancels the running prompt, so the loop
 * starts the other one; a cancel still marked Manual is the user's own Escape and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor;
using Welvidor.BelviLix.GUI;
using Point = System.Drawing.Point;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class MagiPickPointTool
    {
        /// <summary>
        /// Init runs here and again at every PickPoint, so no state carries over between picks.
        /// </summary>
        public MagiPickPointTool(UIDocument uiDoc, IntPtr toolbarWindowHandle, List<BuiltInCategory> categories) {
            this.revitUIDoc = uiDoc;
	        this.toolbarWindowHandle = toolbarWindowHandle;
	        this.allowedCategories = categories;
            Init();
        }

        /// <summary>
        /// Returns the picked point and, for element picks, sets pickedElement; a free-point pick
        /// leaves it unchanged. Starts in element-pick mode. A Stop flag ends the loop and returns
        /// null.
        /// </summary>
        public XYZ PickPoint(ref Element pickedElement) {
            if (revitUIDoc == null) {
                throw new Exception();
            }

            Init();

            var process = Process.GetCurrentProcess();
            this.revitWindowHandle = process.MainWindowHandle;
            if (revitWindowHandle == IntPtr.Zero) {
                throw new Exception();
            }
            this.isUsePickObjectCommand = true;

            XYZ pickPt = null;
            string strPickPoint = CRevString.localStr(66924, "Please enter the start point(pick a blank point, a connector of a segment, a point on a segment or a connector of a device)");
            
            try {
                this.isPickPointToolStart = true;
                while (true) {
                    // Reset before every prompt, so only an Escape posted by SendESC during this
                    // prompt counts as Continue or Stop.
                    escKeyFlag = ESC_Key_Flag.Manual;

                    if (this.isUsePickObjectCommand) {
                        try {
                            var reference = revitUIDoc.Selection.PickObject(ObjectType.PointOnElement, new PickPointToolFilter(this.allowedCategories), strPickPoint);
                            // A null reference loops back to a new prompt.
                            if (reference != null) {
                                pickPt = reference.GlobalPoint;
                                pickedElement = revitUIDoc.Document.GetElement(reference.ElementId);
                                break;
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                            if (escKeyFlag == ESC_Key_Flag.Manual) {
                                throw;
                            }

                            if (escKeyFlag == ESC_Key_Flag.Stop) {
                                break;
                            }
                        }
                    }
                    else {
                        try {
                            pickPt = revitUIDoc.Selection.PickPoint(strPickPoint);
                            break;
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                            if (escKeyFlag == ESC_Key_Flag.Manual) {
                                throw;
                            }

                            if (escKeyFlag == ESC_Key_Flag.Stop) {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception) {
                // isPickPointToolStart is cleared on every exit so that the mouse hook goes idle.
                this.isPickPointToolStart = false;
                throw;
            }

            this.isPickPointToolStart = false;
            return pickPt;
        }

        /// <summary>
        /// Returns early when the toolbar has focus, no pick is running, the middle button is down,
        /// or the cursor has not moved since the last event.
        /// </summary>
        public void MouseMoveEventHandler_Hook(object sender, MouseEventArgs e) {
            if (GetFocus() == toolbarWindowHandle) { 
				return; 
			}
			
            if (!this.isPickPointToolStart) { 
                return; 
            }

            if (e.Button == MouseButtons.Middle) {
                return;
            }

            // The cursor position is read in screen coordinates from Cursor.Position, not from the
            // event arguments.
            Point pt = System.Windows.Forms.Cursor.Position;
            if (this.currentScreenPt.Equals(pt)) {
                return;
            }
            this.currentScreenPt = pt;

            var modelPoint = GetProjectPointOnSketchPlane(revitUIDoc, currentScreenPt);
            // Without a sketch plane no point can be projected, and the mode stays as it is.
            if (modelPoint == null) {
                return;
            }

            var activeView = revitUIDoc.Document.ActiveView;
            // Outside 3D views no element hit test is done, so only free-point picking is used
            // there.
            if (activeView is View3D) {
                bool isIntersectedWithElements = IsIntersectedWithElements(modelPoint);
                if (isUsePickObjectCommand != isIntersectedWithElements) {
                    isUsePickObjectCommand = isIntersectedWithElements;
                    this.SendESC(ESC_Key_Flag.Continue);
                }
            }
            else {
                if (isUsePickObjectCommand) {
                    isUsePickObjectCommand = false;
                    this.SendESC(ESC_Key_Flag.Continue);
                }
            }
        }

        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        static extern IntPtr PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		[DllImport("USER32.DLL")]
		private static extern IntPtr GetFocus();

		private void Init() {
            this.revitWindowHandle = IntPtr.Zero;
            this.isPickPointToolStart = false;
            this.isUsePickObjectCommand = false;
            this.currentScreenPt = new Point();
            this.escKeyFlag = ESC_Key_Flag.Manual;
        }

        private bool IsIntersectedWithElements(XYZ modelPoint) {
            var view = revitUIDoc.Document.ActiveView;
            if (!(view is View3D)) {
                return false;
            }

            var dir = view.ViewDirection;
            // 修改射线，是从模型点到模型外部沿view方向透射到视图内部
            var farPoint = modelPoint + dir * 1000;
            var view3D = view as View3D;

            // 优化intersector射线检测的范围
            // collect the specific elements in the scene
            List<BuiltInCategory> checkElements = new List<BuiltInCategory>();
            checkElements.AddRange(allowedCategories);

            // 针对特殊情况，传入的elements参数不包括保温和内衬，此处需要添加，否则外面无法检测出结果
            if (checkElements.Contains(BuiltInCategory.OST_DuctCurves)) {
                checkElements.Add(BuiltInCategory.OST_DuctInsulations);
                checkElements.Add(BuiltInCategory.OST_DuctLinings);
            }
            else if(checkElements.Contains(BuiltInCategory.OST_PipeCurves)) {
                checkElements.Add(BuiltInCategory.OST_PipeInsulations);
            }

            ElementMulticategoryFilter catagoryFilter = new ElementMulticategoryFilter(checkElements);

            // 修改intersector的范围，是从摄像位置（即view.origin）到让模型点从它的节点开始射向view内部
            ReferenceIntersector intersector = new ReferenceIntersector(catagoryFilter, FindReferenceTarget.Element, view3D);
            // Any hit on the ray counts, however far from the model point.
            ReferenceWithContext referenceWithContext = intersector.FindNearest(farPoint, -dir);
            bool returnFlag = false;

            if (referenceWithContext != null) {
                returnFlag = true;
            }
            else {
                returnFlag = false;
            }

            return returnFlag;
        }

        /// <summary>
        /// The flag is written before posting, because the cancelled prompt's catch block reads it;
        /// the Escape key code goes in wParam.
        /// </summary>
        private void SendESC(ESC_Key_Flag flag) {
            this.escKeyFlag = flag;
            var msg = 0x0100;//WM_KEYDOWN
            PostMessage(this.revitWindowHandle, msg, new IntPtr((int)Keys.Escape), IntPtr.Zero);
        }

        /// <summary>
        /// Returns where the line through the cursor's model point, along the view direction, meets
        /// the active view's sketch plane. Returns null when the view has no sketch plane.
        /// </summary>
        private XYZ GetProjectPointOnSketchPlane(UIDocument uidoc, Point screenPt) {
            var view = uidoc.Document.ActiveView;
            var dir = view.ViewDirection;

            // 获取activeView绘制平面的base point和normal
			var sketchPlane = uidoc.Document.ActiveView.SketchPlane;
            if (sketchPlane == null) {
                return null;
            }

            var plane = sketchPlane.GetPlane();
            var baseOrigin = plane.Origin;
            var normal = plane.Normal;

            // 获取屏幕像素的model point
            var crevView = new CRevView(uidoc.Document.ActiveView);
            var modelPoint = crevView.toModelCoordinatesInAllViews(uidoc, screenPt);

            // 创建一条穿过modelPoint point的沿dir方向的无限线
            var unboundLine = Line.CreateUnbound(modelPoint, dir);

            // 获取该无限线与当前sketch plane的交点
            var intersectionPt = CRevGeomUtils.getIntersection(baseOrigin, normal, unboundLine);
            return intersectionPt;
        }
        
        /// <summary>
        /// isPickPointToolStart gates the mouse hook; isUsePickObjectCommand selects the prompt for
        /// the next loop pass.
        /// </summary>
        private bool isPickPointToolStart;
        private bool isUsePickObjectCommand;

        private UIDocument revitUIDoc;
        private IntPtr toolbarWindowHandle;
        private IntPtr revitWindowHandle;

        private List<BuiltInCategory> allowedCategories;
        /// <summary>
        /// Last cursor position seen, so that repeated events at the same spot are skipped.
        /// </summary>
        private Point currentScreenPt;

        /// <summary>
        /// Manual by default; Continue restarts the prompt loop and Stop ends it.
        /// </summary>
        private ESC_Key_Flag escKeyFlag;
    }
}
