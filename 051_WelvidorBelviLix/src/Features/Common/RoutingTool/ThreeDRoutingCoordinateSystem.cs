using System;
using System.Collections.Generic;
using Welvidor.RevitAPI.Geometry;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    public class ThreeDRoutingCoordinateSystem
    {
        private enum CoordinateAxisType
        {
            BigArrow,
            SmallArrow,
            HLine
        }

        #region Fields

        /// <summary>
        /// These lengths are model units before multiplication by ScaleCoefficient.
        /// </summary>
        private const double ArcLengthOfCoordinate = 1.9685039370078738;

        private const double BigArrowLengthOfCoordinate = 3.2808398950131235;

        private const double SmallArrowLengthOfCoordinate = 1.4435695538057742;

        private Document revitDBDocument;

        /// <summary>
        /// The scale is static, so it is shared by every instance. It must be set before shapes are
        /// created, because sizes are read at creation time and existing shapes keep theirs.
        /// </summary>
        private static double scaleCoefficient = 1d;

        public static double ScaleCoefficient
        {
            get
            {
                return scaleCoefficient;
            }

            set
            {
                scaleCoefficient = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        ///  Construct coordinate system
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="startType">routing start from type</param>
        /// <param name="origin">origin of coordinate</param>
        /// <param name="basisX">forward axis of coordinate</param>
        /// <param name="basisY">right axis of coordinate</param>
        /// <param name="basisZ">up axis of coordinate</param>
        public ThreeDRoutingCoordinateSystem(Document doc, RoutingStartFrom startType, XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            revitDBDocument = doc;
            this.RoutingPathStartFrom = startType;
            this.OriginPoint = origin;
            this.BasisXDirection = basisX;
            this.BasisYDirection = basisY;
            this.BasisZDirection = basisZ;
            // All collections are allocated here. Create and delete calls rely on them being
            // non-null.
            this.InitAllVariables();
        }

        /// <summary>
        ///  Construct coordinate system
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="startType">routing start from type</param>
        /// <param name="trans">transform of coordinate</param>
        public ThreeDRoutingCoordinateSystem(Document doc, RoutingStartFrom startType, Transform trans)
        {
            revitDBDocument = doc;
            this.RoutingPathStartFrom = startType;
            this.OriginPoint = trans.Origin;
            this.BasisXDirection = trans.BasisX;
            this.BasisYDirection = trans.BasisY;
            this.BasisZDirection = trans.BasisZ;
            this.InitAllVariables();
        }

        #endregion

        #region Properties

        /// <summary>
        /// <para>Routing path start from type</para>
        /// </summary>
        public RoutingStartFrom RoutingPathStartFrom { get; set; }

        /// <summary>
        /// <para>Origin of coordinate</para>
        /// </summary>
        public XYZ OriginPoint { get; set; }

        /// <summary>
        /// <para>Forward axis of coordinate</para>
        /// </summary>
        public XYZ BasisXDirection { get; private set; }

        /// <summary>
        /// <para>Right axis of coordinate</para>
        /// </summary>
        public XYZ BasisYDirection { get; private set; }

        /// <summary>
        /// <para>Up axis of coordinate</para>
        /// </summary>
        public XYZ BasisZDirection { get; private set; }

        /// <summary>
        /// <para>All element id of shapes and text notes in coordinate system</para>
        /// </summary>
        public List<ElementId> AllElementIds { get; set; }

        /// <summary>
        /// <para>Use to store the line instance id (key) with line direction and plane normal (value)</para>
        /// </summary>
        public Dictionary<ElementId, KeyValuePair<XYZ, XYZ>> LineToDirectionAndNormal
        {
            get;
            private set;
        }

        /// <summary>
        /// <para>Use to store the arc instance id (key) with arc sweep direction and plane normal (value)</para>
        /// </summary>
        public Dictionary<ElementId, KeyValuePair<XYZ, XYZ>> ArcToDirectionAndNormal
        {
            get;
            private set;
        }

        /// <summary>
        /// <para>Forward axis direction arrow instance id of local coordinate</para>
        /// </summary>
        public ElementId ForwardAxisIdOfLocalCoordinate { get; private set; }

        /// <summary>
        /// <para>Up axis direction arrow instance id of local coordinate</para>
        /// </summary>
        public ElementId UpAxisIdOfLocalCoordinate { get; private set; }

        /// <summary>
        /// <para>Right axis direction arrow instance id of local coordinate</para>
        /// </summary>
        public ElementId RightAxisIdOfLocalCoordinate { get; private set; }

        /// <summary>
        /// <para>X direction axis of world coordinate</para>
        /// </summary>
        public ElementId XAxisIdOfWorldCoordinate { get; private set; }

        /// <summary>
        /// <para>Y direction axis of world coordinate</para>
        /// </summary>
        public ElementId YAxisIdOfWorldCoordinate { get; private set; }

        /// <summary>
        /// <para>Z direction axis of world coordinate</para>
        /// </summary>
        public ElementId ZAxisIdOfWorldCoordinate { get; private set; }

        /// <summary>
        /// <para>Arc id on xy coordinate plane</para>
        /// </summary>
        public ElementId ArcIdOnXOYCoordinatePlane { get; private set; }

        /// <summary>
        /// <para>Arc id on xz coordinate plane</para>
        /// </summary>
        public ElementId ArcIdOnXOZCoordinatePlane { get; private set; }

        /// <summary>
        /// <para>Arc id on yz coordinate plane</para>
        /// </summary>
        public ElementId ArcIdOnYOZCoordinatePlane { get; private set; }

        /// <summary>
        /// <para>Height aixs id of all axis</para>
        /// </summary>
        public ElementId HeightAixsId { get; private set; }

        /// <summary>
        /// <para>Selected axis or arc id</para>
        /// </summary>
        public ElementId SelectedAxisOrArcId { get; set; }

        /// <summary>
        /// <para>Is selected axis or arc id is line or arc id</para>
        /// </summary>
        public bool IsAlongAxis
        {
            get
            {
                // The line map is checked first, so an id recorded as a line always counts as
                // along-axis even if it also appears in the arc map.
                if (LineToDirectionAndNormal.ContainsKey(SelectedAxisOrArcId))
                {
                    return true;
                }
                if (ArcToDirectionAndNormal.ContainsKey(SelectedAxisOrArcId))
                {
                    return false;
                }

                // Throws when the selected id is in neither map, which includes a null or cleared
                // selection and any call after DeleteAllElements.
                throw new Exception(CRevString.localStr(66966, "Selected Axis Or Arc Id is invalid, or coordinate data is invalid."));
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Update the system coordinate data by indicate transform.
        /// </summary>
        /// <param name="startType">Routing start from type</param>
        /// <param name="otherTrans">The indicate transform for system coordinate</param>
        public void UpdateCoordinateSystemData(RoutingStartFrom startType, Transform otherTrans)
        {
            this.RoutingPathStartFrom = startType;
            this.OriginPoint = otherTrans.Origin;
            this.BasisXDirection = otherTrans.BasisX;
            this.BasisYDirection = otherTrans.BasisY;
            this.BasisZDirection = otherTrans.BasisZ;
        }

        /// <summary>
        /// Update the system coordinate data by indicate coordinate system.
        /// </summary>
        /// <param name="startType">Routing start from type</param>
        /// <param name="origin">Origin of coordinate</param>
        /// <param name="basisX">Forward axis of coordinate</param>
        /// <param name="basisY">Right axis of coordinate</param>
        /// <param name="basisZ">Up axis of coordinate</param>
        public void UpdateCoordinateSystemData(RoutingStartFrom startType, XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            this.RoutingPathStartFrom = startType;
            this.OriginPoint = origin;
            this.BasisXDirection = basisX;
            this.BasisYDirection = basisY;
            this.BasisZDirection = basisZ;
        }

        /// <summary>
        /// Delete all instance elements and memory data
        /// </summary>
        public void DeleteAllElements()
        {
            // Clears the maps before deleting the elements, then re-creates every collection and
            // id. After this call all id properties are null, so IsAlongAxis throws until shapes
            // are created again.
            this.LineToDirectionAndNormal.Clear();
            this.ArcToDirectionAndNormal.Clear();
            // This deletes document elements, so it must run inside an open Revit transaction, as
            // must every create method here.
            this.revitDBDocument.Delete(this.AllElementIds);
            this.AllElementIds.Clear();
            this.InitAllVariables();
        }

        /// <summary>
        /// Create temporary linear dimension for MEPCurve history marks
        /// </summary>
        /// <param name="currentStartMEPCurve">Current start MEPCurve</param>
        public void CreateTemporaryDimensionForMEPCurve(MEPCurve currentStartMEPCurve)
        {
            if (currentStartMEPCurve == null)
            {
                return;
            }

            LocationCurve lc = currentStartMEPCurve.Location as LocationCurve;
            Line ml = lc.Curve as Line;

            // Create model line on view sketch plane for linear dimension alignment
            ModelLine mline = ModelCurveCreator.CreateModelLine(this.revitDBDocument, ml.GetEndPoint(0), ml.GetEndPoint(1));
            ReferenceArray ra = new ReferenceArray();
            ra.Append(mline.GeometryCurve.GetEndPointReference(0));
            ra.Append(mline.GeometryCurve.GetEndPointReference(1));

            // Judge sketch plane normal is perpendicular with view direction
            Plane pln = mline.SketchPlane.GetPlane();
            // A dimension cannot be placed when the line's sketch plane is seen edge-on, so the
            // method exits. The model line has already been created and is not added to
            // AllElementIds on this path.
            if (CRevGeomUtils.isPerpendicular(this.revitDBDocument.ActiveView.ViewDirection, pln.Normal, 1d))
            {
                return;
            }

            // Create Linear dimension
            DimensionType dimT = DimensionTypeUtils.GetOrCreateDimensionType(this.revitDBDocument, DimensionStyleType.Linear, "LinearDimensionType_3DRoutingTool", "LinearDimensionArrowType_3DRoutingTool");
            // The dimension type is shared by name, so scaling and recolouring it affects every
            // dimension of that type.
            if (dimT != null)
            {
                dimT.Scale(ScaleCoefficient);
            }

            if (dimT != null)
            {
                dimT.SetColor(12401408L);
            }

            SketchPlane svSp = this.revitDBDocument.ActiveView.SketchPlane;

            // Update view active sketch plane
            this.revitDBDocument.ActiveView.SketchPlane = mline.SketchPlane;
            Dimension newDim = this.revitDBDocument.Create.NewDimension(this.revitDBDocument.ActiveView, ml, ra, dimT);
            this.revitDBDocument.ActiveView.SketchPlane = svSp; // Restore view active sketch plane
            // Only the helper model line id is tracked for deletion.
            this.AllElementIds.Add(mline.Id);
        }

        /// <summary>
        /// Create cooridnate and axis instance by directshape
        /// </summary>
        /// <param name="category">Element category</param>
        /// <returns>Create successful or not</returns>
        public bool CreateCoordinateByDirectShape(BuiltInCategory category)
        {
            // X axis color red
            OverrideGraphicSettings red = new OverrideGraphicSettings();
            red.SetProjectionLineColor(new Color(255, 0, 0));

            // Y axis color green
            OverrideGraphicSettings green = new OverrideGraphicSettings();
            green.SetProjectionLineColor(new Color(0, 255, 0));

            // Z axis color blue
            OverrideGraphicSettings blue = new OverrideGraphicSettings();
            blue.SetProjectionLineColor(new Color(0, 0, 255));

            // Height axis color black
            OverrideGraphicSettings black = new OverrideGraphicSettings();
            black.SetProjectionLineColor(new Color(0, 0, 0));

            View currentView = this.revitDBDocument.ActiveView;
            XYZ currentViewDirection = currentView.ViewDirection;
            View3D viewIs3D = currentView as View3D;

            // Create coordinate instance by directshape
            bool isX = true;
            {
                XYZ skechNormal = this.BasisZDirection;
                XYZ otherSkechNormal = this.BasisXDirection;
                XYZ axisDirection = this.BasisYDirection;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isX = this.CreateCoordinateAxisByDirectShape(
                                              currentView,
                                              blue,
                                              string.Empty,
                                              category,
                                              this.OriginPoint,
                                              skechNormal,
                                              otherSkechNormal,
                                              axisDirection,
                                              ThreeDRoutingCoordinateSystem.CoordinateAxisType.BigArrow,
                                              false,
                                              ref axisInstanceId);

                // Record forward axis direction arrow id of local coordinate
                if (isX)
                {
                    this.ForwardAxisIdOfLocalCoordinate = axisInstanceId;
                }
            }

            bool isZ = true;
            {
                XYZ skechNormal = this.BasisXDirection;
                XYZ otherSkechNormal = this.BasisZDirection;
                XYZ axisDirection = this.BasisYDirection;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isZ = this.CreateCoordinateAxisByDirectShape(
                                              currentView,
                                              red,
                                              string.Empty,
                                              category,
                                              this.OriginPoint,
                                              skechNormal,
                                              otherSkechNormal,
                                              axisDirection,
                                              ThreeDRoutingCoordinateSystem.CoordinateAxisType.BigArrow,
                                              true,
                                              ref axisInstanceId);

                // Record up axis direction arrow id of local coordinate
                if (isZ)
                {
                    this.UpAxisIdOfLocalCoordinate = axisInstanceId;
                }
            }

            bool isY = true;
            {
                XYZ skechNormal = this.BasisYDirection;
                XYZ otherSkechNormal = this.BasisZDirection;
                XYZ axisDirection = this.BasisXDirection;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isY = this.CreateCoordinateAxisByDirectShape(
                                              currentView,
                                              green,
                                              string.Empty,
                                              category,
                                              this.OriginPoint,
                                              skechNormal,
                                              otherSkechNormal,
                                              axisDirection,
                                              ThreeDRoutingCoordinateSystem.CoordinateAxisType.BigArrow,
                                              true,
                                              ref axisInstanceId);

                // Record right axis direction arrow id of local coordinate
                if (isY)
                {
                    this.RightAxisIdOfLocalCoordinate = axisInstanceId;
                }
            }

            // Base and X change
            // Create arc instance of xy plane by directshape
            if (isY && isZ && ((category != BuiltInCategory.OST_CableTray) || this.RoutingPathStartFrom == RoutingStartFrom.BlankPoint) && ((viewIs3D != null) || !CRevGeomUtils.isPerpendicular(currentViewDirection, this.BasisYDirection.CrossProduct(this.BasisXDirection), 10d)))
            {
                XYZ firstAxisDirection = this.BasisYDirection;
                XYZ secondAxisDirection = this.BasisXDirection;
                this.ArcIdOnXOYCoordinatePlane = this.CreateArcOnCoordinatePlaneByDirectShape(red, category, firstAxisDirection, secondAxisDirection);
            }

            // Base and Z change
            // Create arc instance of yz plane by directshape
            if (isY && isX && ((viewIs3D != null) || !CRevGeomUtils.isPerpendicular(currentViewDirection, this.BasisYDirection.CrossProduct(this.BasisZDirection), 10d)))
            {
                XYZ firstAxisDirection = this.BasisYDirection;
                XYZ secondAxisDirection = this.BasisZDirection;
                this.ArcIdOnYOZCoordinatePlane = this.CreateArcOnCoordinatePlaneByDirectShape(green, category, firstAxisDirection, secondAxisDirection);
            }

            // X and Z change
            // Create arc instance of xz plane by directshape
            if (isZ && isX && ((viewIs3D != null) || !CRevGeomUtils.isPerpendicular(currentViewDirection, this.BasisXDirection.CrossProduct(this.BasisZDirection), 10d)))
            {
                XYZ firstAxisDirection = this.BasisXDirection;
                XYZ secondAxisDirection = this.BasisZDirection;
                this.ArcIdOnXOZCoordinatePlane = this.CreateArcOnCoordinatePlaneByDirectShape(blue, category, firstAxisDirection, secondAxisDirection);
            }

            // Create height axis
            XYZ heightAxisDirection = null;
            bool isHeightAxis = true;
            {
                // Set axis direction
                XYZ skechNormal = null;
                ElementId axisInstanceId = ElementId.InvalidElementId;
                heightAxisDirection = null;

                // When local Z is not parallel to world Z, the height axis runs along the
                // horizontal projection of local Z. For example, basis Z (0.6, 0, 0.8) projects to
                // (0.6, 0, 0) and normalises to (1, 0, 0).
                if (!CRevGeomUtils.isParallel(this.BasisZDirection, XYZ.BasisZ, 1d))
                {// Non vertical case
                    skechNormal = this.BasisXDirection;
                    heightAxisDirection = new XYZ(this.BasisZDirection.X, this.BasisZDirection.Y, 0d);
                    heightAxisDirection = heightAxisDirection.Normalize();

                    // Filp height axis direction with view 
                    if (CRevGeomUtils.isPerpendicular(this.BasisZDirection, XYZ.BasisZ, 1d) && CRevGeomUtils.isParallel(currentViewDirection, heightAxisDirection, 10d))
                    {// change sketch normal
                        if (CRevGeomUtils.isParallel(currentViewDirection, XYZ.BasisY, 10d))
                        {// Z axis direction vertical with screen
                            heightAxisDirection = XYZ.BasisX;
                            skechNormal = XYZ.BasisY;
                        }
                        else {
                            heightAxisDirection = XYZ.BasisY;
                            skechNormal = XYZ.BasisX;
                        }
                    }
                }
                else {
                    // Vertical case
                    if (CRevGeomUtils.isParallel(currentViewDirection, XYZ.BasisY, 10d))
                    {// Y axis direction vertical with screen
                        heightAxisDirection = XYZ.BasisX;
                        skechNormal = XYZ.BasisY;
                    }
                    else {
                        heightAxisDirection = XYZ.BasisY;
                        skechNormal = XYZ.BasisX;
                    }
                }

                // This is the in-screen direction perpendicular to the height axis. Taking the
                // cross product twice gives a sketch normal that is exactly perpendicular to
                // heightAxisDirection, which the chosen normal may not be in the non-vertical
                // case.
                var bigArrowScreenVertical = skechNormal.CrossProduct(heightAxisDirection);

                // Different with big arrow, because originPt and heightAxisDirection
                // is not perpendicular
                // Change skechNormal to make it perpendicular with heightAxisDirection
                skechNormal = heightAxisDirection.CrossProduct(bigArrowScreenVertical);

                isHeightAxis = this.CreateCoordinateAxisByDirectShape(
                                               currentView,
                                               black,
                                               string.Empty,
                                               category,
                                               this.OriginPoint,
                                               heightAxisDirection,
                                               bigArrowScreenVertical,
                                               skechNormal,
                                               ThreeDRoutingCoordinateSystem.CoordinateAxisType.HLine,
                                               true,
                                               ref axisInstanceId);

                // Record height axis id
                if (isHeightAxis)
                {
                    this.HeightAixsId = axisInstanceId;
                }
            }

            // Unsuccess
            if (!isHeightAxis)
            {
                return true;
            }

            // The small world axes sit at the far end of the height line. The offset is the big
            // arrow length times the scale, so with scale 1 the origin moves 3.2808398950131235
            // along heightAxisDirection.
            XYZ originPtForWorldCoordinate = this.OriginPoint + heightAxisDirection * BigArrowLengthOfCoordinate * ScaleCoefficient;

            // Create world coordinate and axis instance by directshape
            // X
            bool isX1;
            {
                XYZ skechNormal = XYZ.BasisX;
                XYZ otherSkechNormal = XYZ.BasisZ;
                XYZ axisDirection = XYZ.BasisY;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isX1 = this.CreateCoordinateAxisByDirectShape(
                                               currentView,
                                               black,
                                               "X",
                                               category,
                                               originPtForWorldCoordinate,
                                               skechNormal,
                                               otherSkechNormal,
                                               axisDirection,
                                               ThreeDRoutingCoordinateSystem.CoordinateAxisType.SmallArrow,
                                               false,
                                               ref axisInstanceId);

                // Record world X axis id
                if (isX1)
                {
                    this.XAxisIdOfWorldCoordinate = axisInstanceId;
                }
            }

            // Y
            bool isY1;
            {
                XYZ skechNormal = XYZ.BasisY;
                XYZ otherSkechNormal = XYZ.BasisZ;
                XYZ axisDirection = XYZ.BasisX;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isY1 = this.CreateCoordinateAxisByDirectShape(
                                               currentView,
                                               black,
                                               "Y",
                                               category,
                                               originPtForWorldCoordinate,
                                               skechNormal,
                                               otherSkechNormal,
                                               axisDirection,
                                               ThreeDRoutingCoordinateSystem.CoordinateAxisType.SmallArrow,
                                               false,
                                               ref axisInstanceId);

                // Record world Y axis id
                if (isY1)
                {
                    this.YAxisIdOfWorldCoordinate = axisInstanceId;
                }
            }

            // Z
            bool isZ1;
            {
                XYZ skechNormal = XYZ.BasisZ;
                XYZ otherSkechNormal = XYZ.BasisX;
                XYZ axisDirection = XYZ.BasisY;
                ElementId axisInstanceId = ElementId.InvalidElementId;

                isZ1 = this.CreateCoordinateAxisByDirectShape(
                                               currentView,
                                               black,
                                               "Z",
                                               category,
                                               originPtForWorldCoordinate,
                                               skechNormal,
                                               otherSkechNormal,
                                               axisDirection,
                                               ThreeDRoutingCoordinateSystem.CoordinateAxisType.SmallArrow,
                                               false,
                                               ref axisInstanceId);

                // Record world Z axis id
                if (isZ1)
                {
                    this.ZAxisIdOfWorldCoordinate = axisInstanceId;
                }
            }

            return true;
        }

        /// <summary>
        /// Create axis arrow instance by directshape
        /// </summary>
        /// <param name="activeView">Revit active view</param>
        /// <param name="ogsColor">Color of arrow</param>
        /// <param name="axisText">Coordinate axis text</param>
        /// <param name="category">Element category setting</param>
        /// <param name="originPt">Origin point to create arrow instance</param>
        /// <param name="axisDirection">Axis direction of arrow</param>
        /// <param name="skechNormal">Sketch plane normal of arrow</param>
        /// <param name="otherSkechNormal">Other sketch plane normal of arrow, use to calculate final skech normal while skech normal is perpendicular with view direction</param>
        /// <param name="axisType">Coordinate axis type</param>
        /// <param name="isUseLB">Is the arrow extended to backward direction</param>
        /// <param name="axisInstanceId">Axis arrow instance id</param>
        /// <returns>Successful or not</returns>
        private bool CreateCoordinateAxisByDirectShape(View activeView, OverrideGraphicSettings ogsColor, string axisText, BuiltInCategory category, XYZ originPt, XYZ axisDirection, XYZ skechNormal, XYZ otherSkechNormal, ThreeDRoutingCoordinateSystem.CoordinateAxisType axisType, bool isUseLB, ref ElementId axisInstanceId)
        {
            XYZ currentViewDirection = activeView.ViewDirection;
            View3D viewIs3D = activeView as View3D;

            // Add success or not
            bool isSuccess = true;
            // In a non-3D view an axis parallel to the view direction points straight at the
            // viewer and would show only as a dot, so it is not created and the caller does not
            // record an id for it.
            if ((viewIs3D == null) && CRevGeomUtils.isParallel(currentViewDirection, axisDirection, 10d))
            {
                isSuccess = false;
            }

            if (isSuccess)
            {
                // Revise sketch plane normal
                if (CRevGeomUtils.isPerpendicular(currentViewDirection, skechNormal, 10d))
                {
                    skechNormal = otherSkechNormal;
                }

                DirectShape ds = null;
                if (axisType == ThreeDRoutingCoordinateSystem.CoordinateAxisType.BigArrow)
                {
                    ds = this.CreateBigArrowShape(ogsColor, category, originPt, axisDirection, skechNormal, isUseLB);
                }
                else if (axisType == ThreeDRoutingCoordinateSystem.CoordinateAxisType.SmallArrow)
                {
                    ds = this.CreateSmallArrowShape(ogsColor, category, originPt, axisDirection, skechNormal, isUseLB);
                }
                else
                {
                    ds = this.CreateCenterLineShape(ogsColor, category, originPt, axisDirection, skechNormal);
                }

                axisInstanceId = ds.Id;
                this.AllElementIds.Add(ds.Id);

                // Record local coordinate axis data
                this.LineToDirectionAndNormal.Add(ds.Id, new KeyValuePair<XYZ, XYZ>(axisDirection, skechNormal));

                if (!string.IsNullOrEmpty(axisText))
                {
                    // The label sits at the tip of a small arrow, at SmallArrowLengthOfCoordinate
                    // times the scale along the axis. Text notes are tracked only for deletion,
                    // not in the line map.
                    XYZ newtxtpoint = originPt + (axisDirection * ScaleCoefficient * SmallArrowLengthOfCoordinate);

                    TextNote txt = MagiRubberStripUtils.CreateTextNote(revitDBDocument, newtxtpoint, axisText);
                    this.AllElementIds.Add(txt.Id);
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Create big arrow shape
        /// </summary>
        /// <param name="ogsColor">Color of arrow</param>
        /// <param name="category">Element category setting</param>
        /// <param name="originPt">Origin point of arrow</param>
        /// <param name="axisDirection">Axis direction of arrow</param>
        /// <param name="skechNormal">Sketch plane normal of arrow</param>
        /// <param name="isUseLB">Is the arrow extended to backward direction</param>
        /// <returns>DirectShape instance</returns>
        private DirectShape CreateBigArrowShape(OverrideGraphicSettings ogsColor, BuiltInCategory category, XYZ originPt, XYZ axisDirection, XYZ skechNormal, bool isUseLB)
        {
            double arrow_L = 2.788713910761155;
            // The head length is the total minus the shaft: 3.2808398950131235 - 2.788713910761155
            // = 0.4921259842519685 before scaling. The tip therefore lands at the full big arrow
            // length.
            double arrow_LA = BigArrowLengthOfCoordinate - arrow_L;
            double arrow_LB = 0.8202099737532809;
            double arrow_R = 0.09842519685039369;
            // The head radius is 1.618 times the shaft radius so the cone is wider than the
            // cylinder. All lengths scale together with ScaleCoefficient.
            double arrow_RO = 1.618 * arrow_R;
            arrow_L *= ScaleCoefficient;
            arrow_LA *= ScaleCoefficient;
            arrow_LB *= ScaleCoefficient;
            arrow_R *= ScaleCoefficient;
            arrow_RO *= ScaleCoefficient;

            return this.CreateArrowShape(ogsColor, category, originPt, axisDirection, skechNormal, arrow_L, arrow_LA, arrow_LB, arrow_R, arrow_RO, isUseLB);
        }

        /// <summary>
        /// Create small arrow shape
        /// </summary>
        /// <param name="ogsColor">Color of arrow</param>
        /// <param name="category">Element category setting</param>
        /// <param name="originPt">Origin point of arrow</param>
        /// <param name="axisDirection">Axis direction of arrow</param>
        /// <param name="skechNormal">Sketch plane normal of arrow</param>
        /// <param name="isUseLB">Is the arrow extended to backward direction</param>
        /// <returns>DirectShape instance</returns>
        private DirectShape CreateSmallArrowShape(OverrideGraphicSettings ogsColor, BuiltInCategory category, XYZ originPt, XYZ axisDirection, XYZ skechNormal, bool isUseLB)
        {
            double arrow_L = 1.1482939632545932;
            // The head is 1.4435695538057742 - 1.1482939632545932 = 0.295275590551181 before
            // scaling. The text label is placed at this full length from the origin.
            double arrow_LA = SmallArrowLengthOfCoordinate - arrow_L;
            // The small arrow has no back portion, so isUseLB has no effect on its length.
            double arrow_LB = 0d;
            double arrow_R = 0.09842519685039369;
            double arrow_RO = 1.618 * arrow_R;
            arrow_L *= ScaleCoefficient;
            arrow_LA *= ScaleCoefficient;
            arrow_LB *= ScaleCoefficient;
            arrow_R *= ScaleCoefficient;
            arrow_RO *= ScaleCoefficient;

            return this.CreateArrowShape(ogsColor, category, originPt, axisDirection, skechNormal, arrow_L, arrow_LA, arrow_LB, arrow_R, arrow_RO, isUseLB);
        }

        /// <summary>
        /// Create arrow shape
        /// </summary>
        /// <param name="ogsColor">Color of arrow</param>
        /// <param name="category">Element category setting</param>
        /// <param name="originPt">Origin point of arrow</param>
        /// <param name="axisDirection">Axis direction of arrow</param>
        /// <param name="skechNormal">Sketch plane normal of arrow</param>
        /// <param name="arrow_L">Front portion of translation factor for arrow</param>
        /// <param name="arrow_LA">Middle portion of arrow</param>
        /// <param name="arrow_LB">Back portion of arrow</param>
        /// <param name="arrow_R">Radus of arrow</param>
        /// <param name="arrow_RO">Radus of arrow head</param>
        /// <param name="isUseLB">Is the arrow extended to backward direction</param>
        /// <returns>DirectShape instance</returns>
        private DirectShape CreateArrowShape(OverrideGraphicSettings ogsColor, BuiltInCategory category, XYZ originPt, XYZ axisDirection, XYZ skechNormal, double arrow_L, double arrow_LA, double arrow_LB, double arrow_R, double arrow_RO, bool isUseLB)
        {
            // Create arrow instance by directshape
            XYZ cylinderStartPoint = originPt;

            // Create cylinder solid
            Cylinder body;
            if (isUseLB)
            {
                cylinderStartPoint = originPt - (arrow_LB * axisDirection);
                body = new Cylinder(cylinderStartPoint, axisDirection, arrow_R, arrow_L + arrow_LB);
            }
            else
            {
                body = new Cylinder(cylinderStartPoint, axisDirection, arrow_R, arrow_L);
            }

            // Create arrow solid
            XYZ targetPt = originPt + (arrow_L * axisDirection);
            XYZ p1 = targetPt.Add(skechNormal.Multiply(arrow_RO));
            XYZ p2 = targetPt.Add(axisDirection.Multiply(arrow_LA));

            List<Curve> curvelst = new List<Curve>();
            curvelst.Add(Line.CreateBound(targetPt, p1));
            curvelst.Add(Line.CreateBound(p1, p2));
            curvelst.Add(Line.CreateBound(p2, targetPt));
            CurveLoop curveSegmentCollection = CurveLoop.Create(curvelst);

            // Create revolve body solid
            XYZ forward = skechNormal.CrossProduct(axisDirection);
            // In this frame the revolve axis (frame Z) is the negated axis direction through
            // targetPt, and the triangle lies in the frame's XZ plane, as revolved geometry
            // requires.
            Frame plane = new Frame(targetPt, skechNormal, forward, axisDirection.Negate());
            Solid barbCylinder = GeometryCreationUtilities.CreateRevolvedGeometry(plane, new List<CurveLoop> { curveSegmentCollection }, 0d, 2 * Math.PI);

            DirectShape ds = DirectShape.CreateElement(this.revitDBDocument, new ElementId(category));
            ds.ApplicationId = "CreateArrow id";
            ds.ApplicationDataId = "CreateArrow method id";
            ds.SetShape(new List<GeometryObject>() { body.CreateSolid(this.revitDBDocument), barbCylinder });
            // The colour comes from a per-view override on the active view, so the shape looks
            // uncoloured in other views.
            this.revitDBDocument.ActiveView.SetElementOverrides(ds.Id, ogsColor);
            return ds;
        }

        /// <summary>
        /// Create center line shape
        /// </summary>
        /// <param name="ogsColor">Color of line</param>
        /// <param name="category">Element category setting</param>
        /// <param name="originPt">Origin point of line</param>
        /// <param name="axisDirection">Axis direction of line</param>
        /// <param name="skechNormal">Sketch plane normal of line</param>
        /// <returns>DirectShape instance</returns>
        private DirectShape CreateCenterLineShape(OverrideGraphicSettings ogsColor, BuiltInCategory category, XYZ originPt, XYZ axisDirection, XYZ skechNormal)
        {
            // The height line has the same length as the big arrow, so its far sphere sits where
            // the world axes' origin is placed.
            double arrow_L = BigArrowLengthOfCoordinate;
            double arrow_R = 0.07874015748031496;
            double sphereRadius = 0.19685039370078738;
            arrow_L *= ScaleCoefficient;
            arrow_R *= ScaleCoefficient;
            sphereRadius *= ScaleCoefficient;

            // Create arrow instance by directshape
            XYZ cylinderStartPoint = originPt;

            // Create cylinder solid
            Cylinder body = new Cylinder(cylinderStartPoint, axisDirection, arrow_R, arrow_L);

            XYZ forward = skechNormal.CrossProduct(axisDirection);

            XYZ centre1 = originPt;
            Solid sphere1 = this.CreateSphereSolid(centre1, sphereRadius);

            XYZ centre2 = originPt + arrow_L * axisDirection;
            Solid sphere2 = this.CreateSphereSolid(centre2, sphereRadius);

            DirectShape ds = DirectShape.CreateElement(this.revitDBDocument, new ElementId(category));
            ds.ApplicationId = "CreateHLine id";
            ds.ApplicationDataId = "CreateHLine method id";
            ds.SetShape(new List<GeometryObject>() { body.CreateSolid(this.revitDBDocument), sphere1, sphere2 });
            this.revitDBDocument.ActiveView.SetElementOverrides(ds.Id, ogsColor);
            return ds;
        }

        /// <summary>
        /// Create sphere solid
        /// </summary>
        /// <param name="centre">Origin point of sphere</param>
        /// <param name="radius">Radius of sphere</param>
        /// <returns>Sphere solid</returns>
        private Solid CreateSphereSolid(XYZ centre, double radius)
                    {
                        Frame plane = new Frame(centre, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
                        // A half circle from the bottom pole to the top pole through +X, closed by
                        // the diameter line, revolved a full turn about Z gives a solid sphere.
                        Arc arc = Arc.Create(centre - (radius * XYZ.BasisZ), centre + (radius * XYZ.BasisZ), centre + (radius * XYZ.BasisX));
                        Line l = Line.CreateBound(arc.GetEndPoint(1), arc.GetEndPoint(0));
                        CurveLoop curves = new CurveLoop();
                        curves.Append(arc);
                        curves.Append(l);
                        List<CurveLoop> curveSegmentLoops = new List<CurveLoop>() { curves };
                        return GeometryCreationUtilities.CreateRevolvedGeometry(plane, curveSegmentLoops, 0d, 2 * Math.PI);
                    }

        /// <summary>
        /// Create an arc on coordinate plane by directshape
        /// </summary>
        /// <param name="ogsColor">Color of arc</param>
        /// <param name="category">Element category setting</param>
        /// <param name="firstAxisDirection">From x axis direction, the first axis upon of the specified coordinate plane</param>
        /// <param name="secondAxisDirection">From y axis direction, the second axis upon of the specified coordinate plane</param>
        /// <returns>Arc DirectShape id</returns>
        private ElementId CreateArcOnCoordinatePlaneByDirectShape(OverrideGraphicSettings ogsColor, BuiltInCategory category, XYZ firstAxisDirection, XYZ secondAxisDirection)
        {
            double arcLength = ArcLengthOfCoordinate;
            double arcRadius = 0.06561679790026247;
            arcLength *= ScaleCoefficient;
            arcRadius *= ScaleCoefficient;

            // Normal of coordinate plane
            XYZ planeNormal = firstAxisDirection.CrossProduct(secondAxisDirection);

            // Create circle solid
            Solid circleSolid = null;
            DirectShape ds = null;
            try
            {
                // Compute arc center on first axis
                XYZ centerOnFirstAxis = this.OriginPoint + arcLength * firstAxisDirection;

                // Create plane
                Plane plane = PlaneExtension.Create(secondAxisDirection, centerOnFirstAxis);

                // The circle is built from two half arcs because a CurveLoop needs connected
                // bounded curves, and a single full-circle arc has coincident end points.
                Arc circle_0_ = Arc.Create(plane, arcRadius, 0d, Math.PI);
                Arc circle_1_ = Arc.Create(plane, arcRadius, Math.PI, 2 * Math.PI);

                // Create arc solid
                CurveLoop circle = CurveLoop.Create(new List<Curve>() { circle_0_, circle_1_ });
                Frame arcPlane = new Frame(this.OriginPoint, firstAxisDirection, secondAxisDirection, planeNormal);
                // Revolving the circle a quarter turn about planeNormal sweeps a tube from the
                // first axis toward the second.
                circleSolid = GeometryCreationUtilities.CreateRevolvedGeometry(arcPlane, new List<CurveLoop>() { circle }, 0d, Math.PI / 2);
            }
            catch (ArgumentException)
            {
                return ElementId.InvalidElementId;
            }

            ds = DirectShape.CreateElement(this.revitDBDocument, new ElementId(category));
            ds.ApplicationId = "CreateArcOnCoordinatePlaneByDirectShape id";
            ds.ApplicationDataId = "CreateArcOnCoordinatePlaneByDirectShape method id";
            ds.SetShape(new List<GeometryObject>() { circleSolid });
            this.revitDBDocument.ActiveView.SetElementOverrides(ds.Id, ogsColor);
            this.AllElementIds.Add(ds.Id);

            // Record local coordinate axis data
            this.ArcToDirectionAndNormal.Add(ds.Id, new KeyValuePair<XYZ, XYZ>(secondAxisDirection, planeNormal));

            return ds.Id;
        }

        /// <summary>
        /// Initialize all variables.
        /// </summary>
        private void InitAllVariables()
        {
            this.AllElementIds = new List<ElementId>();
            this.LineToDirectionAndNormal = new Dictionary<ElementId, KeyValuePair<XYZ, XYZ>>();
            this.ArcToDirectionAndNormal = new Dictionary<ElementId, KeyValuePair<XYZ, XYZ>>();
            this.ForwardAxisIdOfLocalCoordinate = null;
            this.UpAxisIdOfLocalCoordinate = null;
            this.RightAxisIdOfLocalCoordinate = null;
            this.XAxisIdOfWorldCoordinate = null;
            this.YAxisIdOfWorldCoordinate = null;
            this.ZAxisIdOfWorldCoordinate = null;
            this.ArcIdOnXOYCoordinatePlane = null;
            this.ArcIdOnXOZCoordinatePlane = null;
            this.ArcIdOnYOZCoordinatePlane = null;
            this.HeightAixsId = null;
            this.SelectedAxisOrArcId = null;
        }

        #endregion
    }
}
