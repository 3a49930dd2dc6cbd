/*
 * Previews an MEP segment while the user drags its end point away from a fixed start point.
 * Category, section shape and view detail level decide the preview's form. It is either a
 * DirectShape wireframe rebuilt from lines, arcs and ellipses, or a real MEPCurve of the selected
 * type, size and system whose location curve is reset on each move. The constructor resolves the
 * category and section shape and draws an initial segment; OnRubberUpdatePosition stores the new
 * EndPoint and rebuilds or relocates the preview. OnRubberStop deletes whichever element exists,
 * and in both modes the centreline is offset by the selected vertical and horizontal
 * justification.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class MagiRubberDrawMEPSegment : MagiRubberDrawBase
    {
        #region Private members
        /// <summary>
        /// Selected curve type, size and system, read by the shape, size and justification
        /// calculations.
        /// </summary>
        private CRevCurveDialogData mepCurveDialogData;
        private XYZ startPoint;
        /// <summary>
        /// Supplies the axes used when a segment runs within tolerance of vertical, where the cross
        /// product with Z gives no usable horizontal direction.
        /// </summary>
        private ThreeDRoutingCoordinateSystem coordinateSystem;
        /// <summary>
        /// Connector profile resolved once in the constructor; picks the round, rectangular or oval
        /// wireframe and decides whether ducts use the wireframe at all.
        /// </summary>
        private ConnectorProfileType sectionShape;
        private HorizontalJustification horizontalJustification;
        private VerticalJustification verticalJustification;

        private BuiltInCategory categoryOfMEPCurve = BuiltInCategory.OST_DuctCurves;
        #endregion
        #region Constructor & Destructor
        public MagiRubberDrawMEPSegment(Document doc, CRevCurveDialogData mepCurveData, 
            ThreeDRoutingCoordinateSystem coordinateSystem, XYZ startPt, int horizontalJustification, int verticalJustification) : base(doc)
        {
            // With a null document or dialog data the constructor returns early and no preview
            // element is created.
            if (mepCurveData == null || doc == null) return;

            this.mepCurveDialogData = mepCurveData;
            // The category comes from the selected curve type and, together with the section
            // shape, decides the preview mode in IsUseModelCurveCreateTemporarySegment.
            categoryOfMEPCurve = ElemId.GetCategoryValue(mepCurveDialogData.selectedCurveType.curveType.Category.Id);
            this.sectionShape = SectionShape();

            startPoint = startPt;
            this.coordinateSystem = coordinateSystem;
            this.horizontalJustification = (HorizontalJustification)horizontalJustification;
            this.verticalJustification = (VerticalJustification)verticalJustification;

            NewMEPCurve = null;
            NewMEPCurveByDirectShape = null;

            try
            {
                // The initial end point sits one foot along +X in Revit's internal units, so a
                // non-degenerate segment exists before the first mouse move.
                this.EndPoint = this.startPoint + XYZ.BasisX * 1.0;
                if (IsUseModelCurveCreateTemporarySegment())
                {
                    CreateTemporarySegmentByDirectShape(startPoint, EndPoint);
                }
                else
                {
                    //Create new temporary MEP Curve
                    this.NewMEPCurve = CreateMEPSegment(RevitDocument, mepCurveDialogData, this.startPoint, this.EndPoint);

                    if (this.NewMEPCurve != null && this.NewMEPCurve.ConnectorManager != null)
                    {
                        // Applies the justification offset to the new curve right away, since
                        // CreateMEPSegment builds it on the centreline.
                        this.UpdateLocationCurveWhenMouseMove();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are only traced and not rethrown, so the object can end up with no
                // preview element; later updates return early when NewMEPCurve is null.
                MTrace.WriteLine(MTrace.Error, "RubbleDrawMEP.RubbleDrawMEP failed, exception: %s" + ex.Message);
            }
        }
        #endregion

        #region Public properties
        public MEPCurve NewMEPCurve { get; private set; }
        public DirectShape NewMEPCurveByDirectShape { get; private set; }

        public XYZ EndPoint { get; private set; }
        #endregion

        #region Public methods
        public override void OnRubberUpdatePosition(XYZ pos, string suffixText)
        {
            this.EndPoint = pos;
            // In wireframe mode the whole outline is rebuilt from the start point and the new end
            // point on every move.
            if (IsUseModelCurveCreateTemporarySegment())
            {
                CreateTemporarySegmentByDirectShape(startPoint, EndPoint);
                return;
            }

            if (NewMEPCurve == null) return;

            try
            {
                // Reapplies the selected size first and then resets the location; if either step
                // throws, relocation alone is retried once so the preview still follows the
                // cursor.
                UpdateMEPShapeWhenDimensionChanged();
                UpdateLocationCurveWhenMouseMove();
            }
            catch (Exception ex)
            {
                MTrace.WriteLine(MTrace.Error, "OnRubberUpdatePosition failed, exception: %s" + ex.Message);
                try
                {
                    this.UpdateLocationCurveWhenMouseMove();
                }
                catch (Exception relocateEx)
                {
                    MTrace.WriteLine(MTrace.Error, "OnRubberUpdatePosition relocation failed, exception: %s" + relocateEx.Message);
                }
            }
        }

        public override void OnRubberStop()
        {
            // Deletes whichever temporary element exists and clears its reference, so a repeated
            // call finds nothing to delete.
            if (RevitDocument == null) return;

            if (this.NewMEPCurve != null)
            {
                RevitDocument.Delete(this.NewMEPCurve.Id);
                this.NewMEPCurve = null;
            }

            if (this.NewMEPCurveByDirectShape != null)
            {
                RevitDocument.Delete(this.NewMEPCurveByDirectShape.Id);
                this.NewMEPCurveByDirectShape = null;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Runs only when the curve's current dimensions differ from the selected size while the
        /// profile shape is the same. It writes the selected size back and moves the curve by half
        /// the size difference along the justified sides. With a selected height of 400 mm, a
        /// current height of 300 mm and Top justification, the 100 mm difference gives +50 mm along
        /// +Z, converted to feet.
        /// </summary>
        private void UpdateMEPShapeWhenDimensionChanged()
        {
            CRevCurveElement mepCurveElement = new CRevCurveElement(NewMEPCurve);
            if (mepCurveDialogData.selectedSize.Shape == mepCurveElement.dimensions.Shape && mepCurveElement.dimensions.Equals(mepCurveDialogData.selectedSize) == false)
            {
                //创建的时候是按照选择的参数创建 这里主要是处理移动的靠近或者远离原点拉伸长度会影响截面参数
                double height = 0, width = 0;
                if (mepCurveDialogData.selectedSize.Shape == ConnectorProfileType.Round)
                {
                    height = mepCurveDialogData.selectedSize.Diameter - mepCurveElement.diameter_mm;
                    width = mepCurveDialogData.selectedSize.Diameter - mepCurveElement.diameter_mm;
                    mepCurveElement.diameter_mm = mepCurveDialogData.selectedSize.Diameter;
                }
                else
                {
                    height = mepCurveDialogData.selectedSize.Height - mepCurveElement.height_mm;
                    width = mepCurveDialogData.selectedSize.Width - mepCurveElement.width_mm;
                    mepCurveElement.width_mm = mepCurveDialogData.selectedSize.Width;
                    mepCurveElement.height_mm = mepCurveDialogData.selectedSize.Height;
                }

                XYZ dirAlongLength = EndPoint - this.startPoint;
                dirAlongLength = dirAlongLength.Normalize();

                // Top gives +1 and Bottom -1; any other vertical justification leaves the sign at
                // 0, so there is no vertical shift.
                int heightSign = 0;
                if (verticalJustification == VerticalJustification.Top)
                    heightSign = 1;
                else if (verticalJustification == VerticalJustification.Bottom)
                    heightSign = -1;

                height *= heightSign;
                height = height / 2 / CRevConstants.feetToMM;
                var translationOfZ = height * XYZ.BasisZ;

                // Left gives -1 and Right +1 along the horizontal perpendicular; other values give
                // 0.
                int widthSign = 0;
                if (horizontalJustification == HorizontalJustification.Left)
                    widthSign = -1;
                else if (horizontalJustification == HorizontalJustification.Right)
                    widthSign = 1;

                width *= widthSign;
                width = width / 2 / CRevConstants.feetToMM;
                XYZ translationOfX = new XYZ();
                // For a near-vertical segment (within the 0.1 tolerance) Z × direction
                // degenerates, so the axis comes from the routing coordinate system instead;
                // otherwise it is the horizontal perpendicular Z × direction.
                if (CRevGeomUtils.isParallel(dirAlongLength, XYZ.BasisZ, 0.1))
                {
                    XYZ basisBYDirection = coordinateSystem.BasisZDirection;
                    if (CRevGeomUtils.isParallel(dirAlongLength, basisBYDirection, 0.1))
                    {
                        XYZ basisBXDirection = coordinateSystem.BasisXDirection;
                        translationOfX = width * basisBXDirection;
                    }
                    else
                    {
                        var basisXDir = basisBYDirection.CrossProduct(-XYZ.BasisZ);
                        basisXDir = basisXDir.Normalize();
                        translationOfX = width * basisXDir;
                    }
                }
                else
                {
                    var basisXDir = XYZ.BasisZ.CrossProduct(dirAlongLength);
                    basisXDir = basisXDir.Normalize();
                    translationOfX = width * basisXDir;
                }

                this.NewMEPCurve.Location.Move(translationOfZ + translationOfX);
                // Regenerate makes the moved location and the new size visible to later reads in
                // the same transaction.
                RevitDocument.Regenerate();

            }
        }

        /// <summary>
        /// Resets the location curve to the centreline from startPoint to EndPoint and then moves
        /// it by the justification offsets. Because the line is rebuilt from the fixed start point
        /// on each call, the offsets do not accumulate across moves.
        /// </summary>
        private void UpdateLocationCurveWhenMouseMove()
        {
            if (this.NewMEPCurve != null && this.NewMEPCurve.ConnectorManager != null)
            {
                LocationCurve locCurve = this.NewMEPCurve.Location as LocationCurve;
                if (locCurve != null)
                {
                    //1. 更新new MEPCurve 的端点位置
                    Line newLine = Line.CreateBound(startPoint, this.EndPoint);
                    // Line.CreateBound throws when the two points nearly coincide; both callers
                    // catch exceptions from this method.
                    locCurve.Curve = newLine;

                    //2.根据选择的高度和宽度 重设子系统，然后获取垂直对齐 水平对齐偏移值
                    XYZ translationOfZ = GetVerticalTranslationByJustification();
                    XYZ translationOfX = GetHorizontalTranslationByJustification();

                    //3. Update MEP Location
                    this.NewMEPCurve.Location.Move(translationOfZ + translationOfX);
                }
            }
        }
        /// <summary>
        /// Builds a real curve of the selected type between the given points, using
        /// InvalidElementId when no system is selected, then writes the selected diameter, or width
        /// and height, in millimetres.
        /// </summary>
        private MEPCurve CreateMEPSegment(Document doc, CRevCurveDialogData mepCurveData, XYZ startPt, XYZ endPt)
        {
            ElementId systemId = mepCurveData.selectedSystemType == null ? ElementId.InvalidElementId : mepCurveData.selectedSystemType.Id;
            DimensionData size = mepCurveData.selectedSize;

            //创建默认长度的管段 部分管件保存过程中 自动调整对应的管段长度 由于管段长度区别大 这里先创建短管段
            CRevCurveElement mepElement = CRevCurveElement.createNewCurve(mepCurveData.selectedCurveType.curveType, null, systemId, startPt, endPt);

            if (size.Shape == ConnectorProfileType.Round)
            {
                mepElement.diameter_mm = size.Diameter;
            }
            else
            {
                mepElement.width_mm = size.Width;
                mepElement.height_mm = size.Height;
            }

            return mepElement.mepCurve;
        }
        /// <summary>
        /// Shifts both end points by the justification offsets and picks a local frame across the
        /// segment. It then draws the section outline at each end and joins the ends with lines
        /// along the length. Points under 0.0001 ft apart are skipped, because the direction and
        /// line built from them would be degenerate.
        /// </summary>
        private void CreateTemporarySegmentByDirectShape(XYZ startPt, XYZ endPt)
        {
            if (startPt.DistanceTo(endPt) < 0.0001) return;

            XYZ translationOfZ = GetVerticalTranslationByJustification();
            XYZ translationOfX = GetHorizontalTranslationByJustification();
            startPt += translationOfZ + translationOfX;
            endPt += translationOfZ + translationOfX;

            XYZ basisX = null;
            XYZ basisY = null;

            //基于start point和end point确定basisX和basisY
            var dirAlongLength = endPt - startPt;
            dirAlongLength = dirAlongLength.Normalize();

            // For a non-vertical segment, basisX = Z × direction is horizontal and basisY =
            // direction × basisX points upward across the section. For a near-vertical one, the
            // coordinate system's X and Y are used when the segment also lies along its
            // BasisZDirection; otherwise basisX = BasisZDirection × -Z and basisY = -Z × basisX.
            if (CRevGeomUtils.isParallel(XYZ.BasisZ, dirAlongLength, 0.1))
            {
                //选择高程方向
                var basisBYDirection = coordinateSystem.BasisZDirection;
                if (CRevGeomUtils.isParallel(dirAlongLength, basisBYDirection, 0.1))
                {
                    basisX = coordinateSystem.BasisXDirection;
                    basisY = coordinateSystem.BasisYDirection;
                }
                else
                {
                    basisX = basisBYDirection.CrossProduct(-XYZ.BasisZ);
                    basisX = basisX.Normalize();
                    basisY = (-XYZ.BasisZ).CrossProduct(basisX);
                }
            }
            else
            {
                basisX = XYZ.BasisZ.CrossProduct(dirAlongLength);
                basisX = basisX.Normalize();
                basisY = dirAlongLength.CrossProduct(basisX);
            }

            IList<GeometryObject> curveCollection = new List<GeometryObject>();
            var mepCurveSize = mepCurveDialogData.selectedSize;
            if (sectionShape == ConnectorProfileType.Round)
            {
                //绘制中心线
                ViewDetailLevel detailLevel = RevitDocument.ActiveView.DetailLevel;
                // Coarse shows only the centreline for every round category, and Medium does the
                // same for non-duct categories; all other cases, including round ducts at Medium,
                // get the full outline.
                if (detailLevel == ViewDetailLevel.Coarse)
                {
                    curveCollection.Add(Line.CreateBound(startPt, endPt));
                }
                else if (detailLevel == ViewDetailLevel.Medium && categoryOfMEPCurve != BuiltInCategory.OST_DuctCurves)
                {
                    curveCollection.Add(Line.CreateBound(startPt, endPt));
                }
                else
                {
                    // This value is the diameter converted to feet; halving it gives the circle
                    // radius used for the end circles and for the offset of the side lines.
                    double radius = mepCurveSize.Diameter / CRevConstants.feetToMM;
                    var size = radius * 0.5;

                    Plane planeStart = Plane.CreateByNormalAndOrigin(dirAlongLength, startPt);
                    // Each end circle is added as two half arcs, 0 to π and π to 2π, in the plane
                    // normal to the segment.
                    var startArc1 = Arc.Create(planeStart, size, 0, Math.PI);
                    var startArc2 = Arc.Create(planeStart, size, Math.PI, 2 * Math.PI);
                    curveCollection.Add(startArc1);
                    curveCollection.Add(startArc2);

                    Plane planeEnd = Plane.CreateByNormalAndOrigin(dirAlongLength, endPt);
                    var endArc1 = Arc.Create(planeEnd, size, 0, Math.PI);
                    var endArc2 = Arc.Create(planeEnd, size, Math.PI, 2 * Math.PI);
                    curveCollection.Add(endArc1);
                    curveCollection.Add(endArc2);

                    // 连接线
                    var dirPerp = basisX;
                    // The side lines are offset perpendicular to both the view direction and the
                    // segment, so they trace the tube's outline as seen in the active view; if the
                    // view looks along the segment, basisX is used instead.
                    var viewDirection = RevitDocument.ActiveView.ViewDirection;
                    if (!CRevGeomUtils.isParallel(viewDirection, dirAlongLength, 0.1))
                    {
                        dirPerp = viewDirection.CrossProduct(dirAlongLength);
                        dirPerp = dirPerp.Normalize();
                    }

                    var start1 = startPt - dirPerp * size;
                    var start2 = startPt + dirPerp * size;

                    var end1 = endPt - dirPerp * size;
                    var end2 = endPt + dirPerp * size;

                    curveCollection.Add(Line.CreateBound(start1, end1));
                    curveCollection.Add(Line.CreateBound(start2, end2));
                }

            }
            else if (sectionShape == ConnectorProfileType.Rectangular)
            {
                ViewDetailLevel detailLevel = RevitDocument.ActiveView.DetailLevel;
                if (detailLevel == ViewDetailLevel.Coarse)
                {
                    curveCollection.Add(Line.CreateBound(startPt, endPt));
                }
                else
                {
                    double width = mepCurveSize.Width / CRevConstants.feetToMM;
                    double height = mepCurveSize.Height / CRevConstants.feetToMM;

                    // Corners go around the section from (-half width, -half height) in the local
                    // frame. A 2 ft by 1 ft section gives (-1,-0.5), (1,-0.5), (1,0.5) and
                    // (-1,0.5) in basisX/basisY terms; four edges per end plus four lengthwise
                    // edges make 12 lines.
                    var startPts = startPt - basisX * width * 0.5 - basisY * height * 0.5;
                    var startPt2 = startPts + basisX * width;
                    var startPt3 = startPt2 + basisY * height;
                    var startPt4 = startPt3 - basisX * width;

                    var endPts = endPt - basisX * width * 0.5 - basisY * height * 0.5;
                    var endPt2 = endPts + basisX * width;
                    var endPt3 = endPt2 + basisY * height;
                    var endPt4 = endPt3 - basisX * width;

                    curveCollection.Add(Line.CreateBound(startPts, startPt2));
                    curveCollection.Add(Line.CreateBound(startPt2, startPt3));
                    curveCollection.Add(Line.CreateBound(startPt3, startPt4));
                    curveCollection.Add(Line.CreateBound(startPt4, startPts));

                    curveCollection.Add(Line.CreateBound(endPts, endPt2));
                    curveCollection.Add(Line.CreateBound(endPt2, endPt3));
                    curveCollection.Add(Line.CreateBound(endPt3, endPt4));
                    curveCollection.Add(Line.CreateBound(endPt4, endPts));

                    // 连接线
                    curveCollection.Add(Line.CreateBound(startPts, endPts));
                    curveCollection.Add(Line.CreateBound(startPt2, endPt2));
                    curveCollection.Add(Line.CreateBound(startPt3, endPt3));
                    curveCollection.Add(Line.CreateBound(startPt4, endPt4));
                }

            }
            else if (sectionShape == ConnectorProfileType.Oval)
            {
                // 椭圆三段绘制如下：（1）起点椭圆 （2）终点椭圆 （3）长轴平行线段，按照曲线绘制是因为各个段落跨自身视图会导致包围盒消失
                double width = mepCurveSize.Width / CRevConstants.feetToMM;
                double height = mepCurveSize.Height / CRevConstants.feetToMM;
                double sizeX = width * 0.5;
                double sizeY = height * 0.5;

                var startArc1 = Ellipse.CreateCurve(startPt, sizeX, sizeY, basisX, basisY, 0, Math.PI);
                var startArc2 = Ellipse.CreateCurve(startPt, sizeX, sizeY, basisX, basisY, Math.PI, 2 * Math.PI);
                curveCollection.Add(startArc1 as Ellipse);
                curveCollection.Add(startArc2 as Ellipse);

                var endArc1 = Ellipse.CreateCurve(endPt, sizeX, sizeY, basisX, basisY, 0, Math.PI);
                var endArc2 = Ellipse.CreateCurve(endPt, sizeX, sizeY, basisX, basisY, Math.PI, 2 * Math.PI);
                curveCollection.Add(endArc1 as Ellipse);
                curveCollection.Add(endArc2 as Ellipse);

                var dirPerp = basisX;
                var viewDirection = RevitDocument.ActiveView.ViewDirection;
                if (!CRevGeomUtils.isParallel(viewDirection, dirAlongLength, 0.1))
                {
                    dirPerp = viewDirection.CrossProduct(dirAlongLength);
                    dirPerp = dirPerp.Normalize();
                }
                // The side lines sit at the distance from the centre to the ellipse point at angle
                // θ, where θ lies between basisX and the view-based perpendicular. That distance
                // is sqrt((a cos θ)² + (b sin θ)²); θ = 0 gives half the width and θ = 90° gives
                // half the height.
                var angle = basisX.AngleTo(dirPerp);
                var x = sizeX * Math.Cos(angle);
                var y = sizeY * Math.Sin(angle);
                var len = Math.Sqrt(x * x + y * y);

                XYZ pp1 = startPt - dirPerp * len;
                XYZ pp2 = startPt + dirPerp * len;
                XYZ pp3 = endPt - dirPerp * len;
                XYZ pp4 = endPt + dirPerp * len;
                curveCollection.Add(Line.CreateBound(pp1, pp3));
                curveCollection.Add(Line.CreateBound(pp2, pp4));
            }
            // An empty outline, from a profile shape that is not round, rectangular or oval,
            // leaves the preview element unchanged.
            if (curveCollection.Count == 0) return;

            // The DirectShape is created once, under the duct curves category whatever the MEP
            // category, and each later call replaces its geometry through SetShape.
            if (this.NewMEPCurveByDirectShape == null)
            {
                this.NewMEPCurveByDirectShape = DirectShape.CreateElement(RevitDocument, new ElementId(BuiltInCategory.OST_DuctCurves));
                this.NewMEPCurveByDirectShape.ApplicationId = "CreateTemporarySegmentByDirectShape id";
                this.NewMEPCurveByDirectShape.ApplicationDataId = "CreateTemporarySegmentByDirectShape method id";
            }

            this.NewMEPCurveByDirectShape.SetShape(curveCollection);
        }

        /// <summary>
        /// Vertical offset along world Z, computed from the selected size converted from
        /// millimetres to feet and the vertical justification.
        /// </summary>
        private XYZ GetVerticalTranslationByJustification()
        {
            double translationOfZ = DimensionUtils.CalculateOffsetByJustification(mepCurveDialogData.selectedSize.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet), verticalJustification);
            return translationOfZ * XYZ.BasisZ;
        }

        /// <summary>
        /// Horizontal offset for the horizontal justification, along the same axis rule as the size
        /// correction: coordinate-system axes for near-vertical segments, otherwise Z × direction.
        /// It reads EndPoint, so it changes as the segment turns.
        /// </summary>
        private XYZ GetHorizontalTranslationByJustification()
        {
            double translationOfX = DimensionUtils.CalculateOffsetByJustification(mepCurveDialogData.selectedSize.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet), horizontalJustification);
            var dirAlongLength = EndPoint - startPoint;
            dirAlongLength = dirAlongLength.Normalize();
            XYZ basisX = new XYZ();
            if (CRevGeomUtils.isParallel(dirAlongLength, XYZ.BasisZ, 0.1))
            {
                var basisY = coordinateSystem.BasisZDirection;
                if (CRevGeomUtils.isParallel(dirAlongLength, basisY, 0.1))
                {
                    basisX = coordinateSystem.BasisXDirection;
                }
                else
                {
                    basisX = basisY.CrossProduct(-XYZ.BasisZ);
                    basisX = basisX.Normalize();
                }
            }
            else
            {
                basisX = XYZ.BasisZ.CrossProduct(dirAlongLength);
                basisX = basisX.Normalize();
            }

            XYZ translationHorizontal = translationOfX * basisX;
            return translationHorizontal;
        }


        /// <summary>
        /// 新建机电线槽，角度等需要对应的管段形状
        /// </summary>
        /// <returns> 管段形状 </returns>
        private ConnectorProfileType SectionShape()
        {
            var mepType = mepCurveDialogData.selectedCurveType.curveType;
            //从已有的载体获取载体类型
            var element = ElementIter.FirstInstanceOfType(RevitDocument, mepType);
            // An existing instance of the type reports the profile from its first end connector.
            // Otherwise a probe curve is created inside a SubTransaction and rolled back so it
            // does not remain; a SubTransaction needs an open transaction.
            if (element != null)
            {
                CRevElement mepEle = new CRevElement(element);
                return mepEle.endConnectors.connectorAt(0).shape;
            }
            else
            {
                XYZ startPt = new XYZ(0, 0, 0);
                XYZ endPt = new XYZ(10, 0, 0);
                var transaction = new SubTransaction(RevitDocument);
                transaction.Start();
                CRevCurveElement mepEle = CRevCurveElement.createNewCurve(mepType, startPt, endPt);
                var shape = mepEle.endConnectors.connectorAt(0).shape;
                transaction.RollBack();
                return shape;
            }

        }

        /// <summary>
        /// 是否需要通过ModelCurve的方式创建线段
        /// </summary>
        /// <returns>需要创建ModelCurve的线段 返回true 否则false</returns>
        private bool IsUseModelCurveCreateTemporarySegment()
        {
            // && binds tighter than ||, so this is true for non-oval ducts, all pipes, all
            // conduits and cable trays below Fine detail; oval ducts, cable trays at Fine and any
            // other category use a real MEPCurve.
            if (categoryOfMEPCurve == BuiltInCategory.OST_DuctCurves && sectionShape != ConnectorProfileType.Oval
                || categoryOfMEPCurve == BuiltInCategory.OST_PipeCurves
                || categoryOfMEPCurve == BuiltInCategory.OST_Conduit
                || categoryOfMEPCurve == BuiltInCategory.OST_CableTray && RevitDocument.ActiveView.DetailLevel != ViewDetailLevel.Fine)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the wireframe from the real curve instead: it collects every edge of each solid
        /// in NewMEPCurve's geometry for the active view and sets them as the DirectShape's shape,
        /// creating the DirectShape on first use.
        /// </summary>
        private void CreateTemporarySegmentByDirectShape_Backup()
        {
            if (NewMEPCurve == null) return;
            Options options = new Options();
            options.View = RevitDocument.ActiveView;
            options.ComputeReferences = true;
            options.IncludeNonVisibleObjects = true;

            GeometryElement geomElement = NewMEPCurve.get_Geometry(options);
            if (geomElement == null) return;

            IList < GeometryObject> edgeArray = new List<GeometryObject>();
            foreach (GeometryObject geomObj in geomElement)
            {
                Solid solid = geomObj as Solid;
                if (solid != null)
                {
                    var edges = solid.Edges;
                    if (edges != null)
                    {
                        foreach (Edge edge in edges)
                        {
                            edgeArray.Add(edge.AsCurve());
                        }
                    }
                }
            }

            if(edgeArray.Count == 0)
            {
                return;
            }

            if (this.NewMEPCurveByDirectShape == null)
            {
                this.NewMEPCurveByDirectShape = DirectShape.CreateElement(RevitDocument, new ElementId(BuiltInCategory.OST_DuctCurves));
                this.NewMEPCurveByDirectShape.ApplicationId = "CreateTemporarySegmentByDirectShape id";
                this.NewMEPCurveByDirectShape.ApplicationDataId = "CreateTemporarySegmentByDirectShape method id";
            }

            this.NewMEPCurveByDirectShape.SetShape(edgeArray);
        }
        #endregion
    }
}
