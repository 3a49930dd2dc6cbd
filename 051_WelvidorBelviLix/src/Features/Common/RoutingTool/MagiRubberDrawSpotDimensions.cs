using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Geometry;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Class to show spot dimensions while moving with mouse by Rubber Strip Dimension.
    /// </summary>
    public class MagiRubberDrawSpotDimensions : MagiRubberDrawBase
    {
        private DimensionType   rubberLinearType = null;           // store LinearDimension type for showing the value
        private SketchPlane     spotSketchPlane = null;           // sketch plane used by the spot dimension
        private XYZ             spotPlaneIntersectWithXOY;         // direction of the spot line, perpendicular to the view direction in the horizontal plane

        private BuiltInCategory categoryOfMEPCurve = BuiltInCategory.OST_DuctCurves;         // store MEP curve category for setting spot dimension type
        /// <summary>
        /// Length in millimetres; the default 20 * 60 gives 1200 mm.
        /// </summary>
        private double          spotLineRange = 20 * 60.0;         // spot start and end point distance
        private XYZ             spotStartPt = null;                // spot start point
        private bool            isAlongAxis = false;              // if the MEP curve is parallel to the container axis
        private XYZ             referenceDir = null;               // direction of spot plane

        private SortedList<double, ElementId>   allLevels = null;          // store all the level elevation and element Id
        private SpotDimension                   topSpotDimension = null;          // top spot dimension
        private DirectShape                     topSpotDimensionReference = null;          // reference point as the wall get updated, the spot dimension reference will be removed
        private SpotDimension                   bottomSpotDimension = null;          // bottom spot dimension
        private DirectShape                     bottomSpotDimensionReference = null;          // reference point as the wall get updated, the spot dimension reference will be removed
        private Dimension                       topLinearDimension = null;          // linear dimension for top distance between the clicked point with the top level
        private DirectShape                     topLinearDimensionReference = null;          // reference point as the wall get updated, the linear dimension reference will be removed
        private Dimension                       bottomLinearDimension = null;          // linear dimension for bottom distance between the clicked point with the bottom level
        private DirectShape                     bottomLinearDimensionReference = null;          // reference point as the wall get updated, the linear dimension reference will be removed
        
        /// <summary>
        /// Constructor of MagiRubberDrawSpotDimensions
        /// </summary>
        /// <param name="doc">Document of current project</param>
        /// <param name="usingCategoryOfMEPCurve">enum of BuiltInCategory which represent current MEP curve being drawn</param>
        /// <param name="startPt">Start point of the MEP curve, general the end point of the last drawn segment, or clicked point if don't have any MEP curve</param>
        /// <param name="referenceDir">Flow direction of current using MEP curve, it will be XYZ.Zero if current container is plan view</param>
        /// <param name="isAlongDir">Ture if current MEP curve is going to drawn on the same direction of the container, such the MEP curve and vertical grid for plan view, and equal to FlowDirection for section/elevation view</param>
        /// <param name="sketchPlane">Sketch plane of current active view. For plan view, this represent the view plane, for elevation/section view, the Y-axis represent the view direction</param>
        public MagiRubberDrawSpotDimensions(Document doc, BuiltInCategory usingCategoryOfMEPCurve, XYZ startPt, XYZ referenceDir, bool isAlongDir, SketchPlane sketchPlane) : base(doc)
        {
            categoryOfMEPCurve = usingCategoryOfMEPCurve;
			isAlongAxis = isAlongDir;

			this.referenceDir = referenceDir;
            // Fallback only, since the cross product below always replaces it.
            spotPlaneIntersectWithXOY = XYZ.BasisY;
            XYZ viewDir = doc.ActiveView.ViewDirection;
            // The Z component is dropped when the view looks partly sideways, so the cross product
            // with Z below gives a horizontal direction.
            if ((Math.Abs(viewDir.X) > 0.001) || (Math.Abs(viewDir.Y) > 0.001))
            {
                viewDir = new XYZ(viewDir.X, viewDir.Y, 0.0);
            }
            spotPlaneIntersectWithXOY = viewDir.CrossProduct(XYZ.BasisZ).Normalize();
            // 304.8 mm per foot converts to Revit internal feet, so 1200 mm gives about 3.94 ft.
            double spotLength = spotLineRange / CRevConstants.feetToMM;

            // The markers are shifted two spans sideways from the start point. With the default
            // this is about 7.87 ft (2400 mm), which keeps them beside the drawn curve.
            spotStartPt = startPt - spotPlaneIntersectWithXOY * 2.0 * spotLength;
            // The plane faces the view, so markers drawn on it are seen face-on.
            Plane plane = Plane.CreateByNormalAndOrigin(viewDir, spotStartPt);
            this.spotSketchPlane = SketchPlane.Create(doc, plane);
            XYZ normal = sketchPlane.GetPlane().Normal;
            // Levels are loaded only when the given sketch plane is vertical, as in section or
            // elevation views.
            if ((Math.Abs(normal.X) > 0.001) || (Math.Abs(normal.Y) > 0.001))
            {
                this.allLevels = MagiRubberStripUtils.GetAllLevel(doc);
            }
            rubberLinearType = DimensionTypeUtils.GetOrCreateDimensionType(doc, DimensionStyleType.Linear, "LinearDimensionType_3DRoutingTool", "LinearDimensionArrowType_3DRoutingTool");
            rubberLinearType?.Scale(ThreeDRoutingCoordinateSystem.ScaleCoefficient);
            rubberLinearType?.SetColor(0x00BD3B00);
        }

        /// <summary>
        /// Redraw the spot and linear dimensions, delete some of them while there is no need
        /// </summary>
        /// <param name="mousePos">the position of current mouse hovering</param>
        /// <param name="suffixText">it's no useful, just for override</param>
        public override void OnRubberUpdatePosition(XYZ mousePos, String suffixText)
        {
            // Recomputed on every update, so a value passed to SetLengthRange changes the marker
            // span here but not the spotStartPt offset, which was fixed in the constructor.
            double refLength = spotLineRange / CRevConstants.feetToMM;
            // allLevels stays null for a horizontal sketch plane, so nothing is drawn in that
            // case.
            if (!((allLevels == null) || (allLevels.Count == 0)))
            {
                double topElevation = 0.0;
                double bottomElevation = 0.0;
                ElementId topLevelId = null;
                ElementId bottomLevelId = null;
                // Only the ids show whether a level was found; the elevations keep their previous
                // values when no level exists on that side.
                GetCurrentLevel(mousePos, ref topElevation, ref bottomElevation, ref topLevelId, ref bottomLevelId);

                XYZ p1;
                XYZ p2;
                XYZ pt1;
                XYZ pt2;
                // No level above the cursor, so the top markers are cleared and the next level
                // found above makes them again.
                if (topLevelId == null)
                {
                    if (topSpotDimensionReference != null)
                    {
                        RevitDocument.Delete(topSpotDimensionReference.Id);
                        topSpotDimensionReference = null;
                    }
                    if (topLinearDimensionReference != null)
                    {
                        RevitDocument.Delete(topLinearDimensionReference.Id);
                        topLinearDimensionReference = null;
                    }
                    // Only the references are deleted here; the dimension fields are cleared so
                    // the next update starts from null.
                    topSpotDimension = null;
                    topLinearDimension = null;
                }
                else
                {
                    // The spot marker spans refLength on each side of spotStartPt along the
                    // horizontal line in the view plane.
                    p1 = spotStartPt + spotPlaneIntersectWithXOY * refLength;
                    p2 = spotStartPt - spotPlaneIntersectWithXOY * refLength;
                    MagiRubberStripUtils.UpdateAndCreateSpotDim(RevitDocument, categoryOfMEPCurve, p1, p2, topElevation, spotSketchPlane, ref topSpotDimensionReference, ref topSpotDimension);

                    // Both ends share spotStartPt's X and Y, so the dimension measures only the
                    // vertical gap, ordered from the higher point to the lower.
                    pt1 = new XYZ(spotStartPt.X, spotStartPt.Y, topElevation);
                    pt2 = new XYZ(spotStartPt.X, spotStartPt.Y, mousePos.Z);
                    // A zero-length linear dimension is not drawn; when the cursor sits on the
                    // level, the existing one is removed instead.
                    if (pt1.DistanceTo(pt2) < 1e-06)
                    {
                        if (topLinearDimensionReference != null)
                        {
                            RevitDocument.Delete(topLinearDimensionReference.Id);
                            topLinearDimensionReference = null;
                        }
                        topLinearDimension = null;
                    }
                    else
                    {
                        topLinearDimension = MagiRubberStripUtils.UpdateAndCreateLinearDimension(RevitDocument, categoryOfMEPCurve, pt1, pt2, spotSketchPlane, rubberLinearType, topLinearDimension, ref topLinearDimensionReference);
                    }
                }

                if (bottomLevelId == null)
                {
                    if (bottomSpotDimensionReference != null)
                    {
                        RevitDocument.Delete(bottomSpotDimensionReference.Id);
                        bottomSpotDimensionReference = null;
                    }
                    if (bottomLinearDimensionReference != null)
                    {
                        RevitDocument.Delete(bottomLinearDimensionReference.Id);
                        bottomLinearDimensionReference = null;
                    }
                    bottomSpotDimension = null;
                    bottomLinearDimension = null;
                }
                else
                {
                    p1 = spotStartPt + spotPlaneIntersectWithXOY * refLength;
                    p2 = spotStartPt - spotPlaneIntersectWithXOY * refLength;
                    MagiRubberStripUtils.UpdateAndCreateSpotDim(RevitDocument, categoryOfMEPCurve, p1, p2, bottomElevation, spotSketchPlane, ref bottomSpotDimensionReference, ref bottomSpotDimension);

                    // Ordered from the cursor down to the level, matching the top dimension's
                    // upper-to-lower direction.
                    pt1 = new XYZ(spotStartPt.X, spotStartPt.Y, mousePos.Z);
                    pt2 = new XYZ(spotStartPt.X, spotStartPt.Y, bottomElevation);
                    // Same zero-length rule as the top dimension.
                    if (pt1.DistanceTo(pt2) < 1e-06)
                    {
                        if (bottomLinearDimensionReference != null)
                        {
                            RevitDocument.Delete(bottomLinearDimensionReference.Id);
                            bottomLinearDimensionReference = null;
                        }
                        bottomLinearDimension = null;
                    }
                    else
                    {
                        bottomLinearDimension = MagiRubberStripUtils.UpdateAndCreateLinearDimension(RevitDocument, categoryOfMEPCurve, pt1, pt2, spotSketchPlane, rubberLinearType, bottomLinearDimension, ref bottomLinearDimensionReference);
                    }
                }
            }
        }

        /// <summary>
        /// When command ends properly, delete all of the references and the spot sketch plane
        /// </summary>
        public override void OnRubberStop()
        {
            // Each reference is deleted only if it still exists, so calling this twice does no
            // harm.
            if (topSpotDimensionReference != null)
            {
                RevitDocument.Delete(topSpotDimensionReference.Id);
                topSpotDimensionReference = null;
            }
            if (topLinearDimensionReference != null)
            {
                RevitDocument.Delete(topLinearDimensionReference.Id);
                topLinearDimensionReference = null;
            }
            if (bottomSpotDimensionReference != null)
            {
                RevitDocument.Delete(bottomSpotDimensionReference.Id);
                bottomSpotDimensionReference = null;
            }
            if (bottomLinearDimensionReference != null)
            {
                RevitDocument.Delete(bottomLinearDimensionReference.Id);
                bottomLinearDimensionReference = null;
            }
            topSpotDimension = null;
            topLinearDimension = null;
            bottomSpotDimension = null;
            bottomLinearDimension = null;
            
            // Deleted after the dimension references, since every marker was placed on this sketch
            // plane.
            if (spotSketchPlane != null)
            {
                RevitDocument.Delete(spotSketchPlane.Id);
                spotSketchPlane = null;
            }
        }

        /// <summary>
        /// Set the straight length for the spot dimensions 
        /// </summary>
        /// <param name="lineRange">the straight line length in mm unit</param>
        public void SetLengthRange(double lineRange)
        {
            // The value is in millimetres and is converted to feet at each update.
            spotLineRange = lineRange;
        }

        /// <summary>
        /// Find the lower and higher level position by the current mouse position
        /// </summary>
        private void GetCurrentLevel(XYZ refPoint, ref double topElevation, ref double bottomElevation, ref ElementId topLevelId, ref ElementId bottomLevelId)
        {
            topLevelId = null;
            bottomLevelId = null;
            // Throws if allLevels is null; the caller checks this first.
            foreach (KeyValuePair<double, ElementId> pair in allLevels)
            {
                // allLevels is sorted ascending by elevation, so the last level at or below the
                // cursor wins as bottom. A level within 1e-6 of the cursor counts as bottom, not
                // top. With levels at 0, 10 and 20 and the cursor at Z 10, bottom is 10 and top is
                // 20.
                if ((Math.Abs(refPoint.Z - pair.Key) < 1e-06) || (refPoint.Z > pair.Key))
                {
                    bottomLevelId = pair.Value;
                    bottomElevation = pair.Key;
                }
                else
                {
                    topLevelId = pair.Value;
                    topElevation = pair.Key;
                    // The first level strictly above is the nearest top one, so the loop stops
                    // there.
                    break;
                }
            }
        }
    }
}
