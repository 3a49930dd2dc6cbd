/*
 * Runs an interactive rubber-band session for drawing a new MEP curve segment in Revit. PickPoint
 * checks its inputs and stores the start curve, coordinate system, dialog data and toolbar view
 * model. It then builds a sketch plane from the selected axis or arc, an optional angle ruler, one
 * plane per level and three rubber-draw objects, and hands the update and stop handlers to the
 * base-class loop. Each mouse update is normalized unless a typed value has just placed the point,
 * then passed to every draw object, and the document is regenerated. Typed length or angle values
 * either continue the loop through the update handler or stop it with ESC.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class MagiRubberStripMEPSegment : MagiRubberStripBase
    {
        public MagiRubberStripMEPSegment(UIDocument uiDoc) : base(uiDoc)
        {
        }

        public override XYZ PickPoint(MEPCurve currentStartMEPCurve, ThreeDRoutingCoordinateSystem coordinateSystem,
            CRevCurveDialogData mepCurveData, CRevRoutingToolBarVM toolBarVm, ref CRevCurveElement referenceCurveResult)
        {
            // Both a UI document and a coordinate system are required; without either the method
            // throws a plain Exception before any state changes.
            if (RevitUIDoc == null || coordinateSystem == null)
            {
                throw new Exception();
            }

            // There is no MainWindowHandle in WPF, so get from process
            Process p = Process.GetCurrentProcess();
            RevitWindowHandle = p.MainWindowHandle;
            // A zero handle means the process reports no main window, and picking cannot go on.
            if (RevitWindowHandle == IntPtr.Zero)
            {
                throw new Exception();
            }

            Document doc = RevitUIDoc.Document;

            // Initialize
            CurrentStartMEPCurve = currentStartMEPCurve;
            CoordinateSystem = coordinateSystem;
            MEPCurveDialogData = mepCurveData;
            ThreeDRoutingToolBarVm = toolBarVm;
            var curveType = MEPCurveDialogData.selectedCurveType.curveType;
            // The category comes from the selected curve type, so selectedCurveType must be set in
            // the dialog data; it is reused for the ruler and the dimensions.
            CategoryOfMEPCurve = ElemId.GetCategoryValue(curveType.Category.Id);

            // Offset and Apply stay off unless the selected line axis is parallel to Z within 0.1,
            // that is, a vertical segment; an arc selection always leaves them off.
            ThreeDRoutingToolBarVm.isOffsetEnable = false;
            ThreeDRoutingToolBarVm.isApplyButtonVisible = false;
            XYZ direction = null;
            XYZ normal = null;
            // Line axes are looked up first, then arcs; if the id is in neither dictionary,
            // direction and normal both stay null.
            if (CoordinateSystem.LineToDirectionAndNormal.ContainsKey(CoordinateSystem.SelectedAxisOrArcId))
            {
                direction = CoordinateSystem.LineToDirectionAndNormal[CoordinateSystem.SelectedAxisOrArcId].Key;
                normal = CoordinateSystem.LineToDirectionAndNormal[CoordinateSystem.SelectedAxisOrArcId].Value;
                if (CRevGeomUtils.isParallel(direction, XYZ.BasisZ, 0.1)) // if direciton is end along Z, vertical segment
                {
                    ThreeDRoutingToolBarVm.isOffsetEnable = true;
                    ThreeDRoutingToolBarVm.isApplyButtonVisible = true;
                }
            }
            else if (CoordinateSystem.ArcToDirectionAndNormal.ContainsKey(CoordinateSystem.SelectedAxisOrArcId))
            {
                direction = CoordinateSystem.ArcToDirectionAndNormal[CoordinateSystem.SelectedAxisOrArcId].Key;
                normal = CoordinateSystem.ArcToDirectionAndNormal[CoordinateSystem.SelectedAxisOrArcId].Value;
            }

            ReferenceDirection = direction;
            Plane plane = Plane.CreateByNormalAndOrigin(normal, CoordinateSystem.OriginPoint);

            // A sketch plane left by an earlier call is deleted first, so the tool holds only one
            // at a time.
            if (RevitSketchPlane != null && RevitSketchPlane.IsValidObject)
            {
                RevitUIDoc.Document.Delete(RevitSketchPlane.Id);
                RevitSketchPlane = null;
            }

            RevitSketchPlane = SketchPlane.Create(doc, plane);

            #region Create "angle ruler"
            if (!CoordinateSystem.IsAlongAxis)
            {
                // The ruler is built only while the id list is null or empty; later calls reuse
                // the existing ruler elements.
                if (ElementIdsOfAngleRuler == null || ElementIdsOfAngleRuler.Count == 0)
                {
                    ElementIdsOfAngleRuler = MagiRubberStripUtils.CreateAngleRuler(doc, CategoryOfMEPCurve, 
                        CoordinateSystem.OriginPoint, direction, RevitSketchPlane, AngleRulerRadius1, AngleRulerRadius2, AngleRulerRadius3);
                }
            }
            #endregion

            // After a segment made from a typed length or angle, the flag is cleared and the
            // cursor is moved to a default position for the next segment.
            if (IsCreatedByTypingInLengthOrAngleLastTime)
            {
                IsCreatedByTypingInLengthOrAngleLastTime = false;
                SetDefaultMousePositionAfterCreatingNewSegment(direction, normal);
            }

            // Use to normalize
            NormalizePlanes = new List<Plane>();
            var allLevel = MagiRubberStripUtils.GetAllLevel(doc);
            foreach (var level in allLevel)
            {
                // Each level contributes a horizontal plane at its elevation (level.Key as Z),
                // which is collected for NormalizePosition.
                NormalizePlanes.Add(Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, level.Key)));
            }

            // Construction errors are only traced; the loop still starts with whatever draw
            // objects were added before the failure.
            try
            {
                // Create RubberDraw objects (to generate dynamic elements for showing on screen)
                MagiRubberDrawList.Clear();

                MagiRubberDrawDimensions rubberDrawDimensions = new MagiRubberDrawDimensions(doc, 
                    CategoryOfMEPCurve, CoordinateSystem.OriginPoint, direction, CoordinateSystem.IsAlongAxis, RevitSketchPlane);
                // Dimensions get the first ruler radius as their length, and spot dimensions get
                // the second as their range.
                rubberDrawDimensions.SetLengthParameter(AngleRulerRadius1);
                MagiRubberDrawList.Add(rubberDrawDimensions);                

                MagiRubberDrawSpotDimensions rubberDrawSpotDimensions = new MagiRubberDrawSpotDimensions(doc,
                    CategoryOfMEPCurve, CoordinateSystem.OriginPoint, direction, CoordinateSystem.IsAlongAxis, RevitSketchPlane);
                rubberDrawSpotDimensions.SetLengthRange(AngleRulerRadius2);
                MagiRubberDrawList.Add(rubberDrawSpotDimensions);

                MagiRubberDrawMEPSegment rubberDrawMEPCurve = new MagiRubberDrawMEPSegment(doc, MEPCurveDialogData,
                    CoordinateSystem, CoordinateSystem.OriginPoint, ThreeDRoutingToolBarVm.horizontalJustificationSelectedIndex,
                    ThreeDRoutingToolBarVm.verticalJustificationSelectedIndex);
                MagiRubberDrawList.Add(rubberDrawMEPCurve);
            }
            catch (Exception e)
            {
                MTrace.WriteLine(MTrace.Error, "PickPoint failed, exception: %s" + e.Message);
            }

            // Go into main loop
            return SelectNewDirectionOrEndPoint(new RubberUpdatePosition(RubberUpdatePositionHandler),
                new RubberStop(RubberStopHandler), ref referenceCurveResult);
        }
        /// <summary>
        /// Each draw object gets OnRubberStop, then the list is cleared, so a later update pass
        /// iterates over nothing.
        /// </summary>
        public override void RubberStopHandler()
        {
            if(MagiRubberDrawList != null)
            {
                foreach (MagiRubberDrawBase rubberDraw in MagiRubberDrawList)
                {
                    rubberDraw.OnRubberStop();
                }
                MagiRubberDrawList.Clear();
            }
        }

        /// <summary>
        /// User types in length must in UI unit
        /// </summary>
        /// <param name="length">User typed length</param>
        /// <param name="isContinue">True: continue to create new segment; False: stop</param>
        public void ConfirmInputLengthHandler_NoMove(double length, bool isContinue)
        {
            // Ignored while the tool is not running, and lengths of 0.001 UI units or less are
            // dropped.
            if(!IsRubberStripToolStart)
            {
                return;
            }

            if (length <= 0.001)
            {
                return;
            }

            CRevUnit revUnit = new CRevUnit(SpecTypeId.Length);
            revUnit.useOnlySupportedUnit = false;
            // The typed value is converted to millimetres here and then to feet below by dividing
            // by feetToMM; for example, 2 typed with metres as the UI unit becomes 2000 mm, then
            // 2000/feetToMM feet.
            length = UnitUtils.Convert(length, revUnit.uiUnit, UnitTypeId.Millimeters); //  Internal unit is "Foot"

            // Only the length changes: the new point keeps the cursor's current direction from the
            // origin.
            var direction = CurrentModelPoint.Subtract(CoordinateSystem.OriginPoint).Normalize();
            var newPoint = CoordinateSystem.OriginPoint + direction * length / CRevConstants.feetToMM;
            UpdateMousePosition(newPoint, true);

            // This makes the next update pass use the exact computed point instead of snapping it;
            // the update handler sets the flag back to true when it finishes.
            IsNeedNormalize = false;
            IsCreatedByTypingInLengthOrAngleLastTime = true;

            if (isContinue)
            {
                RubberUpdatePositionHandler(newPoint);
            }
            else
            {
                // With isContinue false, no update is sent and the loop is ended through ESC.
                SendESC(ESC_Key_Flag.Stop);
            }
        }
        public void ConfirmInputAngleHandler_NoMove(double angle, bool isContinue)
        {
            if (!IsRubberStripToolStart)
            {
                return;
            }

            // The cursor's distance from the origin is kept, and only the direction is replaced.
            var diff = CurrentModelPoint.Subtract(CoordinateSystem.OriginPoint);
            double length = diff.GetLength();
            var direction = diff.Normalize();
            var normal = RevitSketchPlane.GetPlane().Normal;
            // AngleOnPlaneTo gives a value in [0, 2π), measured around the sketch-plane normal, so
            // comparing it with π tells which side of ReferenceDirection the cursor is on; for
            // example, π/2 with a typed 30 gives realAngle -30.
            var angleBetween = direction.AngleOnPlaneTo(ReferenceDirection, normal);
            double realAngle = angle;
            if (angleBetween < Math.PI)
            {
                realAngle = -angle;
            }
            else
            {
                realAngle = angle;
            }

            // Degrees become radians, so 30 becomes π/6, and ReferenceDirection is rotated about
            // the normal through the origin.
            var transform = Transform.CreateRotationAtPoint(normal, Math.PI * realAngle / 180, CoordinateSystem.OriginPoint);
            var newDirection = transform.OfVector(ReferenceDirection).Normalize();
            var newPoint = CoordinateSystem.OriginPoint + newDirection * length;
            UpdateMousePosition(newPoint, true);

            IsNeedNormalize = false;
            IsCreatedByTypingInLengthOrAngleLastTime = true;
            if (isContinue)
            {
                RubberUpdatePositionHandler(newPoint);
            }
            else
            {
                SendESC(ESC_Key_Flag.Stop);
            }
        }

        private void RubberUpdatePositionHandler(XYZ mousePos)
        {
            // The point starts as a copy of the mouse position and is replaced only when
            // normalization runs.
            XYZ newPoint = new XYZ(mousePos.X, mousePos.Y, mousePos.Z);
            string lengthString = string.Empty;

            // When user input in length by keyboard, need skip normalize (already changed the point exactly input by user)
            if (IsNeedNormalize)
            {
                // NormalizePosition fills lengthString, which is passed on to the draw objects; it
                // stays empty when the pass skips normalization.
                newPoint = NormalizePosition(mousePos, true, true, ref lengthString);
                UpdateMousePosition(newPoint, false); // Force update to mouse
            }

            foreach (MagiRubberDrawBase rubberDraw in MagiRubberDrawList)
            {
                try
                {
                    // A failure in one draw object is traced and does not stop the others from
                    // updating.
                    rubberDraw.OnRubberUpdatePosition(newPoint, lengthString);
                }
                catch (Exception e)
                {
                    MTrace.WriteLine(MTrace.Error, "RubberUpdatePositionHandler failed, exception: %s" + e.Message);
                }
            }

            // Reset so that the next mouse move is normalized again, even after a typed value.
            IsNeedNormalize = true;

            // Important, must regenerate so that next time we will get new element after calling doc.getElement
            RevitUIDoc.Document.Regenerate();
        }
    }
}
