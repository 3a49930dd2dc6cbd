/*
 * Draws the temporary dimensions shown while a segment is dragged from a fixed start point. There
 * is a linear dimension from the start to the cursor and, unless the segment is held along an
 * axis, an angular dimension between a reference direction and the cursor direction. The
 * constructor prepares scaled, coloured linear and angular dimension types. Each
 * OnRubberUpdatePosition call hands the previous Dimension and its DirectShape reference to
 * MagiRubberStripUtils to update or recreate. OnRubberStop deletes the reference shapes and both
 * dimension types, so it ends this instance's use.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class MagiRubberDrawDimensions : MagiRubberDrawBase
    {
        #region Private members
        /// <summary>
        /// Plane the dimensions are drawn on; its normal is also the axis about which the signed
        /// angle and the arc's middle point are computed.
        /// </summary>
        private SketchPlane revitSketchPlane;

        private XYZ startPt;
        /// <summary>
        /// When true, only the linear dimension is maintained and the angular branch of
        /// OnRubberUpdatePosition is skipped.
        /// </summary>
        private bool isAlongAxis;
        private XYZ referenceDir;

        /// <summary>
        /// DirectShape elements the helper creates for the dimensions to reference; passed by ref
        /// so the helper can replace them, and deleted here when no longer needed.
        /// </summary>
        private DirectShape linearDimensionReference;
        private DirectShape angularDimensionReference;

        private DimensionType linearDimensionType;
        private DimensionType angularDimensionType;

        private BuiltInCategory categoryOfMEPCurve = BuiltInCategory.OST_DuctCurves;
        /// <summary>
        /// Radius of the angle arc in millimetres, before the 700 mm margin is added; changed
        /// through SetLengthParameter.
        /// </summary>
        private double angleRulerRadius = 1500.0; // in mm unit, default value is 1500mm

        #endregion

        #region Constructor & Destructor
        public MagiRubberDrawDimensions(Document doc, BuiltInCategory usingCategoryOfMEPCurve,
                                        XYZ startPt, XYZ referenceDir, bool isAlongDir, SketchPlane sketchPlane)
            : base(doc)
        {
            this.categoryOfMEPCurve = usingCategoryOfMEPCurve;
            revitSketchPlane = sketchPlane;

            isAlongAxis = isAlongDir;
            this.referenceDir = referenceDir;
            this.startPt = startPt;

            LinearDimension = null;
            AngularDimension = null;

            // GetOrCreateDimensionType may return null, hence the null-conditional calls on each
            // type.
            linearDimensionType = doc.GetOrCreateDimensionType(DimensionStyleType.Linear,
                     "LinearDimensionType_3DRoutingTool", "LinearDimensionArrowType_3DRoutingTool");
            linearDimensionType?.Scale(ThreeDRoutingCoordinateSystem.ScaleCoefficient);
            linearDimensionType?.SetColor(12401408);

            angularDimensionType = doc.GetOrCreateDimensionType(DimensionStyleType.Angular,
                     "AngularDimensionType_3DRoutingTool", "AngularDimensionArrowType_3DRoutingTool");
            angularDimensionType?.Scale(ThreeDRoutingCoordinateSystem.ScaleCoefficient);
            angularDimensionType?.SetColor(12401408);
        }
        #endregion
        #region Public properties
        public Dimension LinearDimension { get; set; }
        public Dimension AngularDimension { get; set; }
        #endregion
        #region Public methods
        public override void OnRubberUpdatePosition(XYZ mousePos, string suffixText)
        {
            double angleRulerRadiusMargin = 700; //700mm
            // Arc radius in feet: with the default 1500 mm, 1500 + 700 = 2200 mm is divided by the
            // millimetre-per-foot constant and then multiplied by the scale coefficient.
            double rulerAngelRadius = (angleRulerRadius + angleRulerRadiusMargin) / CRevConstants.feetToMM;
            rulerAngelRadius *= ThreeDRoutingCoordinateSystem.ScaleCoefficient;

            // The existing dimension and reference shape are passed back in so the helper can
            // reuse or replace them; the returned Dimension may be null, which the suffix step
            // guards.
            this.LinearDimension = MagiRubberStripUtils.UpdateAndCreateLinearDimension(RevitDocument, categoryOfMEPCurve,
                startPt, mousePos, revitSketchPlane, linearDimensionType, LinearDimension, ref linearDimensionReference);
            if (LinearDimension != null)
                LinearDimension.Suffix = suffixText;

            if (isAlongAxis == false)
            {
                XYZ dirNewAddMEP = mousePos.Subtract(startPt).Normalize();
                // A cursor direction matching the reference within 1e-6 means a zero angle, so the
                // angular dimension and its reference shape are removed instead of drawn.
                if (dirNewAddMEP.IsAlmostEqualTo(referenceDir, 0.000001))
                {
                    if (angularDimensionReference != null)
                    {
                        RevitDocument.Delete(angularDimensionReference.Id);
                        angularDimensionReference = null;
                    }
                    this.AngularDimension = null;
                }
                else
                {
                    double includedAngle = CalculateAngleByDir(dirNewAddMEP);
                    XYZ normalOfSketchPlane = revitSketchPlane.GetPlane().Normal;
                    // Rotating the reference direction by half the signed angle about the plane
                    // normal gives the bisector; a 90° angle rotates it 45°, and the arc's middle
                    // mark point is placed along it.
                    Transform dirPerpTran = Transform.CreateRotationAtPoint(normalOfSketchPlane, includedAngle / 2, startPt);
                    XYZ dirForArrow = dirPerpTran.OfVector(referenceDir).Normalize();

                    // Both arms and the middle mark lie at the same radius from the start point,
                    // which fixes where the arc is drawn.
                    XYZ length1 = startPt + referenceDir * rulerAngelRadius;
                    XYZ length2 = startPt + dirNewAddMEP * rulerAngelRadius;
                    XYZ middleMarkPt = startPt + dirForArrow * rulerAngelRadius;
                    this.AngularDimension = MagiRubberStripUtils.UpdateAndCreateAngularDim(RevitDocument, categoryOfMEPCurve,
                        startPt, length1, length2, middleMarkPt, revitSketchPlane, angularDimensionType, AngularDimension, ref angularDimensionReference);
                }

            }

        }

        public override void OnRubberStop()
        {
            // Clear all DirectShape which was created for displaying temporary effect
            if (linearDimensionReference != null)
            {
                RevitDocument.Delete(linearDimensionReference.Id);
                linearDimensionReference = null;
            }
            if (angularDimensionReference != null)
            {
                RevitDocument.Delete(angularDimensionReference.Id);
                angularDimensionReference = null;
            }

            // The dimensions are only cleared here, not deleted; the dimension types are then
            // removed from the document and set to null.
            LinearDimension = null;
            AngularDimension = null;

            if (linearDimensionType != null)
            {
                RevitDocument.Delete(linearDimensionType.Id);
                linearDimensionType = null;
            }
            if (angularDimensionType != null)
            {
                RevitDocument.Delete(angularDimensionType.Id);
                angularDimensionType = null;
            }
        }
        /// <summary>
        /// Takes the arc radius in millimetres; it takes effect on the next OnRubberUpdatePosition
        /// call.
        /// </summary>
        public void SetLengthParameter(double angleRulerRadius)
        {
            this.angleRulerRadius = angleRulerRadius;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Returns the signed angle from referenceDir to dir about the plane normal, in (-π, π].
        /// AngleOnPlaneTo gives 0 to 2π, and values above π are mapped to the negative side: 270°
        /// becomes -(360° - 270°) = -90°.
        /// </summary>
        private double CalculateAngleByDir(XYZ dir)
        {
            XYZ normalOfSketchPlane = revitSketchPlane.GetPlane().Normal;

            //Calculates the angle between the current xyz and the argument xyz around the specified normal of the plane.
            double result = referenceDir.AngleOnPlaneTo(dir, normalOfSketchPlane);
            if (result > System.Math.PI)
            {
                result = 2 * System.Math.PI - result;
                result = -result;
            }

            return result;
        }
        #endregion

    }
}
