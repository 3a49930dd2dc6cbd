/*
 * Runs a point pick with a live preview: a Revit PickPoint is active while a thread mouse hook
 * calls PickMouseMoveEventHandler on cursor moves. The handler projects the cursor onto the
 * current sketch plane and passes the model point to a preview callback. All state is static and
 * shared: PickPoint stores the window handle, document, sketch plane and callback before picking,
 * and the handler acts only while bInPickReaction is set. SendESC ends a pick from code by posting
 * Escape with a purpose flag, which PickPoint reads to tell a scripted end from a user cancel.
 */
using System;
using DrareRex;
using System.Drawing;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using Point = System.Drawing.Point;

namespace RalreRen
{
    partial class RevitRubberPick
    {
        /// <summary>
        /// True only while PickPoint is inside its pick loop; the mouse handler does nothing
        /// otherwise.
        /// </summary>
        static bool bInPickReaction = false;
        /// <summary>
        /// Cleared through SetGoMouseMoveEvent to pause preview updates without ending the pick.
        /// </summary>
        static bool bGoMouseMoveEventHandler = true;
        /// <summary>
        /// Reset to Manual before each pick attempt; SendESC sets another value just before posting
        /// Escape, so a cancel that still sees Manual came from the user.
        /// </summary>
        static ESCPurpose ESCFlag = ESCPurpose.Manual;
        /// <summary>
        /// Last screen cursor position seen by the handler, also set by UpdateMousePosition.
        /// </summary>
        static System.Drawing.Point MousePt;
        static XYZ MousePtInModel = null;
        static IntPtr RevitHwnd;
        static UIDocument RevitUIDoc = null;
        static Autodesk.Revit.DB.SketchPlane RevitSketchPlane = null;
        static RubberUpdatePosition UpdatePosition = null;

        public static void PickMouseMoveEventHandler(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bInPickReaction && bGoMouseMoveEventHandler)
            {
                Point cp = System.Windows.Forms.Cursor.Position;
                // Moves that report the same screen position as last time are skipped, so no
                // repeated projection or preview call happens for them.
                if (!MousePt.Equals(cp))
                {
                    MousePt = cp;
                    IntPtr foreWindow = User32.GetForegroundWindow();
                    // Only reacts while Revit's main window is in the foreground; moves while
                    // another window is in front leave the preview untouched.
                    if (foreWindow.ToInt32() == RevitHwnd.ToInt32())
                    {
                        MousePtInModel = GetProjectPointOnSketchPlane(RevitUIDoc, RevitSketchPlane, MousePt);
                        // Exceptions from the preview callback are swallowed so they never
                        // propagate out of the hook callback.
                        try
                        {
                            if (UpdatePosition != null)
                            {
                                UpdatePosition(MousePtInModel);
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                }
            }
        }

        public static XYZ GetModelPosFromWindowPos(UIDocument uidoc, System.Drawing.Point wp)
        {
            UIView pickedUIView = Utils.getPickedUIView(uidoc);
            Autodesk.Revit.DB.Rectangle wndRect = pickedUIView.GetWindowRectangle();

            IList<XYZ> coners = pickedUIView.GetZoomCorners();

            // GetZoomCorners gives the view's bottom-left and top-right corners in model
            // coordinates, so cornerVectLength is the length of the visible area's diagonal.
            XYZ bottomLeft = coners[0];
            double cornerVectLength = coners[1].Subtract(bottomLeft).GetLength();

            XYZ normal = uidoc.Document.ActiveView.ViewDirection;
            XYZ rightVector = uidoc.Document.ActiveView.RightDirection;
            XYZ upVector = uidoc.Document.ActiveView.UpDirection;

            // Apply rotation to R
            double distFromLB = Math.Sqrt(Math.Pow(wp.X - wndRect.Left, 2) + Math.Pow(wp.Y - wndRect.Bottom, 2));
            // theta is the angle, from horizontal, of the line from the window's bottom-left
            // corner to the cursor; if the cursor sits exactly on that corner distFromLB is 0 and
            // theta is NaN.
            double theta = Math.Acos(Math.Abs(wp.X - wndRect.Left) / distFromLB);

            Transform tr = Transform.CreateRotationAtPoint(normal, theta, bottomLeft);
            // The view's right direction rotated by theta about the view direction is taken as the
            // direction from the bottom-left zoom corner toward the model point.
            XYZ adjR = tr.OfVector(rightVector).Normalize();

            // Find intersected point
            double wndDeltaX = Math.Abs(wp.X - wndRect.Left);
            // p and q are the cursor's fractions of the window width and height, measured from the
            // left and bottom edges.
            double p = wndDeltaX / (Math.Abs(wndRect.Right - wndRect.Left));

            double wndDeltaY = Math.Abs(wp.Y - wndRect.Bottom);
            double q = wndDeltaY / Math.Abs(wndRect.Top - wndRect.Bottom);

            double zL = Math.Abs(wndRect.Top - wndRect.Bottom);

            // rL and dL split the zoom diagonal into width and height in the window's aspect
            // ratio. For a 1000×500 px window theta_2 = atan(0.5), so rL ≈ 0.894·L and dL ≈
            // 0.447·L. At the window centre p = q = 0.5, giving cornerDistance = 0.5·L.
            double theta_2 = Math.Atan(zL / Math.Abs(wndRect.Right - wndRect.Left));
            double rL = Math.Abs(Math.Cos(theta_2) * cornerVectLength);
            double dL = Math.Abs(Math.Sin(theta_2) * cornerVectLength);

            double cornerDistance = Math.Sqrt(Math.Pow(dL * q, 2) + Math.Pow(rL * p, 2));

            XYZ position = bottomLeft + (adjR * cornerDistance);

            return position;
        }

        /// <summary>
        /// Maps a model point to a screen point with the same rL and dL split. The distance along
        /// the right direction divided by rL gives the fraction of the width. The distance along
        /// the up direction divided by dL gives yDist, which scales the signed height Top − Bottom
        /// and is added to Bottom. Both distances are absolute values.
        /// </summary>
        public static Point GetWindowPosFromModelPos(UIDocument uidoc, XYZ modelPos)
        {
            UIView pickedUIView = Utils.getPickedUIView(uidoc);
            Autodesk.Revit.DB.Rectangle wndRect = pickedUIView.GetWindowRectangle();

            IList<XYZ> coners = pickedUIView.GetZoomCorners();

            XYZ bottomLeft = coners[0];
            double cornerVectLength = coners[1].Subtract(bottomLeft).GetLength();

            XYZ normal = uidoc.Document.ActiveView.ViewDirection;
            XYZ rightVector = uidoc.Document.ActiveView.RightDirection;
            XYZ upVector = uidoc.Document.ActiveView.UpDirection;

            // Find intersected point
            double zL = Math.Abs(wndRect.Top - wndRect.Bottom);
            double theta_2 = Math.Atan(zL / Math.Abs(wndRect.Right - wndRect.Left));
            double rL = Math.Abs(Math.Cos(theta_2) * cornerVectLength);
            double dL = Math.Abs(Math.Sin(theta_2) * cornerVectLength);

            // Check x value
            XYZ bottomLeftToModelPos = modelPos.Subtract(bottomLeft);
            double xDist = Math.Abs(rightVector.DotProduct(bottomLeftToModelPos));
            XYZ modelPosToBottomLeft = modelPos.Subtract(bottomLeft);
            double yDist = Math.Abs((upVector.DotProduct(modelPosToBottomLeft)) / dL);

            double p = (wndRect.Right - wndRect.Left) * (xDist / rL);
            // The casts to int truncate toward zero.
            int left = (int)(wndRect.Left + p);

            double q = (wndRect.Top - wndRect.Bottom) * yDist;
            int bottom = (int)(wndRect.Bottom + q);

            Point wndPos = new Point(left, bottom);

            return wndPos;
        }

        /// <summary>
        /// PostMessage returns before Revit handles the key, so the flag is set first; PickPoint's
        /// cancel handler reads it when the posted Escape cancels the pick.
        /// </summary>
        public static void SendESC(ESCPurpose flag)
        {
            ESCFlag = flag;
            IntPtr ptrWparam = new IntPtr(SHRevitCommon.ESCKEY);
            User32.PostMessage(RevitHwnd, User32.WM_KEYDOWN, ptrWparam, System.IntPtr.Zero);
        }

        /// <summary>
        /// Throws a plain Exception when there is no UIDocument or no main window handle. Otherwise
        /// it swaps the given sketch plane into the active view and restores the previous one on
        /// every exit. On a pick, it returns the projected point. On a cancel, a user Escape is
        /// rethrown, while Stop or Undo returns the last point stored by the mouse handler, which
        /// is null if the handler never stored one. _stop runs on every exit.
        /// </summary>
        protected static XYZ PickPoint(UIDocument _uidoc, string statusPrompt, Autodesk.Revit.DB.SketchPlane _sketchPlane, RubberUpdatePosition _updatePosition, RubberStop _stop)
        {
            XYZ resultPt = null;
            Exception exp = null;
            Autodesk.Revit.DB.SketchPlane tmpPlane;

            if (_uidoc == null)
                throw new Exception();

            RevitHwnd = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (RevitHwnd == IntPtr.Zero)
                throw new Exception();

            MousePtInModel = null;
            RevitUIDoc = _uidoc;
            RevitSketchPlane = _sketchPlane;
            UpdatePosition = _updatePosition;

            Document doc = _uidoc.Document;
            View av = _uidoc.Document.ActiveView;

            tmpPlane = av.SketchPlane;
            // Setting the active view's sketch plane changes the model, so the caller needs an
            // open transaction, as MagiRubberRectangle provides.
            _uidoc.Document.ActiveView.SketchPlane = _sketchPlane;

            try
            {
                bInPickReaction = true;
                bGoMouseMoveEventHandler = true;
                while (true)
                {
                    ESCFlag = ESCPurpose.Manual;

                    // Turns the handler back on for each new attempt once a model point exists,
                    // undoing a pause set through SetGoMouseMoveEvent.
                    if (MousePtInModel != null)
                    {
                        bGoMouseMoveEventHandler = true;
                    }

                    try
                    {
                        resultPt = _uidoc.Selection.PickPoint(ObjectSnapTypes.Endpoints | ObjectSnapTypes.Midpoints | ObjectSnapTypes.Intersections | ObjectSnapTypes.Nearest | ObjectSnapTypes.WorkPlaneGrid, statusPrompt);
                        // The picked point goes through GetProjectPointOnSketchPlane, and that
                        // result, not resultPt, is what the method returns.
                        MousePtInModel = GetProjectPointOnSketchPlane(RevitUIDoc, RevitSketchPlane, resultPt);
                        break;
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Manual means no SendESC preceded this cancel, so it is a user Escape and
                        // ends the pick with the exception.
                        if (ESCFlag == ESCPurpose.Manual)
                        {
                            throw;
                        }
                        else if (ESCFlag == ESCPurpose.Stop)
                        {
                            break;
                        }
                        else if (ESCFlag == ESCPurpose.Undo)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception tmpExp)
            {
                exp = tmpExp;
                bInPickReaction = false;
                if (_stop != null)
                {
                    _stop();
                }
                // Same cleanup as the normal exit, then the exception is passed on to the caller.
                _uidoc.Document.ActiveView.SketchPlane = tmpPlane;
                throw exp;
            }

            bInPickReaction = false;
            if (_stop != null)
            {
                _stop();
            }
            _uidoc.Document.ActiveView.SketchPlane = tmpPlane;
            return MousePtInModel;
        }

        protected static bool IsInPickReaction()
        {
            return bInPickReaction;
        }

        protected static void UpdateMousePosition(XYZ position, bool moveMouse)
        {
            MousePtInModel = position;
            // The stored screen position becomes the new cursor position, so a later move event
            // reporting that position is skipped by the handler.
            MousePt = GetWindowPosFromModelPos(RevitUIDoc, position);
            User32.SetCursorPos(MousePt.X, MousePt.Y);
        }

        protected static XYZ GetMousePtInModel()
        {
            return MousePtInModel;
        }

        protected static void SetGoMouseMoveEvent(bool b)
        {
            bGoMouseMoveEventHandler = b;
        }
    }
}
