/*
 * Builds a routed MEP segment (pipe, duct, cable tray or conduit) in a Revit document. It starts
 * from the origin of a routing coordinate system and runs toward a target point, adding tee, tap,
 * lateral-tee, elbow or transition fittings along the way. CalculateRoutingPath picks a strategy
 * from where routing starts. Each strategy creates straight curves through CreateNewMEPCurve and
 * joins them with fittings. Multi-leg routes change shared state between legs:
 * CoordinateSystemOfRouting, EndPointOfNewMEPCurve, CurrentMEPCurve and CurrentConnector are
 * rewritten so that each leg starts where the previous one ended. Fitting spaces are summed in
 * millimetres and converted before points are placed. Once a route succeeds, its last curve may be
 * attached to a reference curve by a join, elbow, tee, tap or transition.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using Welvidor.BelviLix.Interop.Utils;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using System.Text.RegularExpressions;

namespace Welvidor.BelviLix.Features.Common.RoutingTool
{
    /// <summary>
    /// Abstract routing calculator. Derived classes implement the connector-of-curve case, which
    /// this class also calls to finish device-start routes after it has rewritten the shared state.
    /// </summary>
    public abstract class ThreeDRoutingPathCalculationBase
    {
        /// <summary>
        /// Window in degrees that FindBigSpecificAngle allows around each listed fitting angle, so
        /// an angle within 0.01 degrees of a listed value is treated as that value.
        /// </summary>
        protected const double AngleDegreeTolerance = 0.01;// 0.01 degree tolerance
        /// <summary>
        /// Threshold below which a direction cosine of the unit target direction counts as zero,
        /// which routes drawing onto a single working plane instead of the general any-direction
        /// path.
        /// </summary>
        protected const double ZeroTolerance = 1e-09;// 1E-09

        /// <summary>
        /// Existing curve that the finished segment is tied to once routing succeeds; when null,
        /// ConnectNewSegmentToReferenceSegment returns false immediately.
        /// </summary>
        private CRevCurveElement referenceMEPCurve;

        #region Properties
        /// <summary>
        /// Origin and basis axes of routing. The origin is the start point of every curve
        /// CreateNewMEPCurve builds, and the multi-leg draw methods replace the whole system after
        /// each leg.
        /// </summary>
        public ThreeDRoutingCoordinateSystem CoordinateSystemOfRouting { get; set; }

        /// <summary>
        /// Target end of the next curve. Multi-leg routes overwrite it with intermediate points and
        /// restore the final target before the last leg, so callers read it back only after routing
        /// finishes.
        /// </summary>
        public XYZ EndPointOfNewMEPCurve { get; set; }

        /// <summary>
        /// Dialog data supplying curve type, size, system type, junction preference and document.
        /// Only the constructor tolerates null here; the routing methods dereference it directly.
        /// </summary>
        public CRevCurveDialogData NewMEPCurveDataStruct { get; private set; }

        public ElementId ReferenceLevelId { get; set; }

        /// <summary>
        /// Which of CurrentMEPCurve, CurrentMEPDevice and CurrentConnector are null decides whether
        /// CalculateRoutingPath runs a strategy at all. The draw methods replace the curve and
        /// connector with each newly created leg.
        /// </summary>
        public MEPCurve CurrentMEPCurve { get; set; }

        /// <summary>
        /// Not set by the constructor, so it stays null unless a caller assigns it. The
        /// connector-of-curve, point-on-curve and blank-point start modes all require it to be
        /// null.
        /// </summary>
        public FamilyInstance CurrentMEPDevice { get; set; }

        public Connector CurrentConnector { get; set; }

        /// <summary>
        /// Defaults to vertical fittings. Any other value sends the elbow legs through the
        /// big-specific-angle methods, which snap to SpecificFittingAngles.
        /// </summary>
        public FittingAngleUsage FittingAngleUsageType { get; set; }

        public HorizontalJustification HorizontalJustification { get; set; }

        public VerticalJustification VerticalJustification { get; set; }

        /// <summary>
        /// Assigned only when the dialog data is non-null. It is used for Regenerate,
        /// sub-transactions and element lookups.
        /// </summary>
        protected Document RevitDocument { get; set; }

        /// <summary>
        /// Fitting angles in degrees, expected in ascending order by the snapping helpers. It must
        /// be populated before any specific-angle path runs; an empty list leaves the measured
        /// angle unchanged.
        /// </summary>
        protected IList<double> SpecificFittingAngles { get; set; }
        #endregion

        /// <summary>
        /// Stores the routing inputs and sets defaults: vertical fittings, centre horizontal and
        /// bottom vertical justification.
        /// </summary>
        protected ThreeDRoutingPathCalculationBase(ThreeDRoutingCoordinateSystem coordinateSystem, XYZ endPoint, CRevCurveDialogData newMEPCurveData, ElementId refLevelId, MEPCurve currentMEPCurve, Connector currentConnector, CRevCurveElement refRevCurve)
        {
            this.CoordinateSystemOfRouting = coordinateSystem;
            this.EndPointOfNewMEPCurve = endPoint;
            this.NewMEPCurveDataStruct = newMEPCurveData;
            this.ReferenceLevelId = refLevelId;
            this.CurrentMEPCurve = currentMEPCurve;
            this.CurrentConnector = currentConnector;
            referenceMEPCurve = refRevCurve;

            this.FittingAngleUsageType = FittingAngleUsage.UseVerticalFitting;
            this.HorizontalJustification = HorizontalJustification.Center;
            this.VerticalJustification = VerticalJustification.Bottom;

            // The document comes from the dialog data. A null dialog leaves RevitDocument unset.
            if (newMEPCurveData != null)
            {
                this.RevitDocument = newMEPCurveData.document;
            }
        }

        #region Override the method for calculating the path of routing
        /// <summary>
        /// Seeds both outputs with the current curve and connector. If the start mode's
        /// preconditions fail, or the chosen strategy returns false, the caller gets the starting
        /// pair back.
        /// </summary>
        public virtual bool CalculateRoutingPath(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            newMEPCurve = CurrentMEPCurve;
            newConnector = CurrentConnector;

            bool result = false;
            // Calculate the path of new segment with pre-set starting point
            if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfMEPCurve)
            {
                // Start from a curve's end connector: needs a curve and a connector, and no
                // device.
                if (CurrentMEPCurve != null && CurrentMEPDevice == null && CurrentConnector != null)
                    result = CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref newMEPCurve, ref newConnector);

            }
            else if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.PointOnMEPCurve)
            {
                // Start from a point on a curve: needs a curve and no device; the connector is not
                // checked here.
                if (CurrentMEPCurve != null && CurrentMEPDevice == null)
                    result = CalculateRoutingPathForStartingFromPointOnMEPCurve(ref newMEPCurve, ref newConnector);
            }
            else if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.BlankPoint)
            {
                // Start from empty space: nothing may be selected.
                if (CurrentMEPCurve == null && CurrentMEPDevice == null && CurrentConnector == null)
                    result = CalculateRoutingPathForStartingFromFreePoint(ref newMEPCurve, ref newConnector);

            }
            else if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice)
            {
                // Start from a device connector: needs a connector and no curve; CurrentMEPDevice
                // is not tested in this branch.
                if (CurrentMEPCurve == null && CurrentConnector != null)
                    result = CalculateRoutingPathForStartingFromConnectorOfDevice(ref newMEPCurve, ref newConnector);
            }

            // On success the returned curve is wrapped and offered to the reference curve, so a
            // route can end by attaching to existing work.
            if (result)
            {
                if (newMEPCurve != null)
                {
                    CRevCurveElement newRevCurveElement = new CRevCurveElement(newMEPCurve);
                    if (newRevCurveElement != null)
                    {
                        // Uses the final EndPointOfNewMEPCurve and referenceMEPCurve. A false
                        // result only means no attachment; the routing result itself still stands.
                        bool connectSegmentResult = ConnectNewSegmentToReferenceSegment(newRevCurveElement); // Connect the new curve to the reference curve
                        if (connectSegmentResult)
                        {
                            // Connected successfully. Thus, the returned Curve and Connector should be set to null
                            newMEPCurve = null;
                            newConnector = null;
                            return connectSegmentResult;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Implemented by derived classes. It is also the final step of the device-start path after
        /// the state has been moved to a stub curve.
        /// </summary>
        public abstract bool CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref MEPCurve newMEPCurve, ref Connector newConnector);

        /// <summary>
        /// Classifies the unit direction from origin to target against the routing axes. It either
        /// moves the connector, tries a lateral tee, or draws on a single working plane or along an
        /// arbitrary direction.
        /// </summary>
        public bool CalculateRoutingPathForStartingFromPointOnMEPCurve(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            XYZ directionOfEndPointOfNewMEPCurve = EndPointOfNewMEPCurve - CoordinateSystemOfRouting.OriginPoint; ;
            directionOfEndPointOfNewMEPCurve = directionOfEndPointOfNewMEPCurve.Normalize();

            // A target along BasisZ (tolerance 0.1 as passed to isParallel) creates nothing. Only
            // the current connector is moved to the target, and the result is true.
            if (CRevGeomUtils.isParallel(CoordinateSystemOfRouting.BasisZDirection, directionOfEndPointOfNewMEPCurve, 0.1))
            {
                CurrentConnector.Origin = EndPointOfNewMEPCurve;
                return true;
            }

            ConnectorProfileType shapeOfStartingPoint = CurrentConnector.Shape;
            ConnectorProfileType shapeOfInputValue = NewMEPCurveDataStruct.selectedSize.Shape;
            // The lateral-tee attempt applies only to round pipe from a round start with Tee
            // junctions, and only when the target is not perpendicular to the host. newMEPCurve
            // still equals CurrentMEPCurve here, as seeded by CalculateRoutingPath.
            if (NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_PipeCurves &&
                shapeOfStartingPoint == ConnectorProfileType.Round && shapeOfInputValue == ConnectorProfileType.Round &&
                NewMEPCurveDataStruct.selectedJunctionType == PreferredJunctionType.Tee &&
                !CRevGeomUtils.isPerpendicular(new CRevCurveElement(newMEPCurve).direction, directionOfEndPointOfNewMEPCurve, 0.1))  // The two Ducts don't overlap
            {
                // The inputs are saved because the lateral-tee helper overwrites the ref outputs
                // before it may roll back its sub-transaction.
                MEPCurve hisMEPCurve = newMEPCurve;
                Connector hisConnector = newConnector;
                bool result = CreateMEPCurveAndLateralTeeFitting(ref newMEPCurve, ref newConnector);

                if (result)
                    return result;

                // Restore the original pipe
                newMEPCurve = hisMEPCurve;
                // After a rollback the pipe end nearest the origin is re-read and made current, so
                // the tee/tap paths below work from the restored pipe.
                CRevCurveElement curveElement = new CRevCurveElement(hisMEPCurve);
                newConnector = curveElement.endConnectors.nearestConnector(CoordinateSystemOfRouting.OriginPoint).connector;
                CurrentConnector = newConnector;
            }

            // The direction is a unit vector, so these dot products are its cosines to the routing
            // axes. Example: direction (0, 0.6, 0.8) in routing axes gives an X cosine of 0 and
            // takes the YOZ path.
            double projectionOnXDirection = directionOfEndPointOfNewMEPCurve.DotProduct(CoordinateSystemOfRouting.BasisXDirection);
            double projectionOnYDirection = directionOfEndPointOfNewMEPCurve.DotProduct(CoordinateSystemOfRouting.BasisYDirection);
            double projectionOnZDirection = directionOfEndPointOfNewMEPCurve.DotProduct(CoordinateSystemOfRouting.BasisZDirection);
            if (Math.Abs(projectionOnXDirection) < ZeroTolerance)
            {// The angle of EndPointOfNewMEPCurve relative to the projection onto YOZ plane is zero (Paralleled with y/z-axis)
                return DrawMEPCurveOnYOZWorkingPlane(ref newMEPCurve, ref newConnector);
            }

            if (Math.Abs(projectionOnYDirection) < ZeroTolerance)
            {// The angle of EndPointOfNewMEPCurve relative to the projection onto XOZ plane is zero (Paralleled x/z-axis)
                return DrawMEPCurveOnXOZWorkingPlane(ref newMEPCurve, ref newConnector);
            }

            if (Math.Abs(projectionOnZDirection) < ZeroTolerance)
            { //The angle of EndPoint of NewMEPCurve relative to the projection onto XOY plane is zero (Paralleled x/y-axis)
                return DrawMEPCurveOnXOYWorkingPlane(ref newMEPCurve, ref newConnector);
            }

            // With the tolerance at 1e-9, only targets lying exactly in one of the three planes
            // avoid this general multi-leg path.
            return DrawMEPCurveAlongAnyDirection(ref newMEPCurve, ref newConnector);
        }

        /// <summary>
        /// A free-point start builds one straight curve in the selected size from origin to target,
        /// with no fittings, and returns that curve and its far connector.
        /// </summary>
        public bool CalculateRoutingPathForStartingFromFreePoint(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            CRevCurveElement newRevCurveElement = null;
            CRevConnector newStartRevConnector = null;
            CRevConnector newEndRevConnector = null;
            bool result = CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true);
            if (result)
            {
                newMEPCurve = newRevCurveElement.mepCurve;
                newConnector = newEndRevConnector.connector;
            }
            return result;
        }

        /// <summary>
        /// A device start draws straight out of the connector when the target lies on its axis.
        /// Otherwise it builds a stub along the axis and hands over to the connector-of-curve
        /// logic.
        /// </summary>
        public bool CalculateRoutingPathForStartingFromConnectorOfDevice(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            XYZ directionOfEndPointOfNewMEPCurve = EndPointOfNewMEPCurve - CoordinateSystemOfRouting.OriginPoint;
            directionOfEndPointOfNewMEPCurve = directionOfEndPointOfNewMEPCurve.Normalize();
            // On-axis case: a single curve in the selected size, connected directly or through a
            // transition.
            if (CRevGeomUtils.isParallel(CoordinateSystemOfRouting.BasisZDirection, directionOfEndPointOfNewMEPCurve, 0.1))
            {
                CRevCurveElement newRevCurveElement = null;
                CRevConnector newStartRevConnector = null;
                CRevConnector newEndRevConnector = null;
                bool result = CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true);
                if (result)
                {
                    newMEPCurve = newRevCurveElement.mepCurve;
                    newConnector = newEndRevConnector.connector;

                    CRevConnector currentRevConnector = new CRevConnector(CurrentConnector);
                    // The cross-section is rotated to match the device connector only when both
                    // profiles are non-round.
                    if (currentRevConnector.shape != ConnectorProfileType.Round && newStartRevConnector.shape != ConnectorProfileType.Round)
                        newRevCurveElement.rotateNormal(currentRevConnector);

                    // Equal dimensions connect directly. Otherwise a transition is required, and a
                    // missing one throws instead of returning false, leaving the new curve in
                    // place.
                    if (currentRevConnector.Dimensions.Equals(newStartRevConnector.Dimensions))
                    {
                        newStartRevConnector.connector.ConnectTo(CurrentConnector);
                    }
                    else
                    {
                        CRevProductElement transitionFitting = CRevCurveElement.connectWithTransition(newStartRevConnector, currentRevConnector);
                        if (transitionFitting == null)
                        {
                            // No Transition found? Shouldn't happen.
                            string msgCode = CRevString.localStr(880, @"Could not find a matching Transition. Please check the routing preferences of the used type.");
                            msgCode += " (" + newRevCurveElement.curveType.curveType.Name + ")";
                            throw new ERevFittingNotAvailableException(msgCode);
                        }
                    }
                }

                return result;
            }
            else
            {
                /* Draw new MEPCurve, updated "CoordinateSystemOfRouting" and "EndPointOfNewMEPCurve" */
                CRevConnector currentRevConnector = new CRevConnector(CurrentConnector);
                // maxElbowSpace is scaled by 1000 to millimetres and then divided by
                // Utility.knFeetToMM into coordinate units. Example: 0.15 becomes 150 mm.
                double maxElbowSpace = NewMEPCurveDataStruct.selectedCurveType.maxElbowSpace(currentRevConnector.Dimensions);
                maxElbowSpace = maxElbowSpace * 1000 / Utility.knFeetToMM;

                // Half the diameter, or half the smaller side of a rectangle or oval, with a 3 mm
                // floor. Example: a 200 x 100 connector adds 50 mm; a 4 mm round adds 3 mm, not 2.
                double halfDiameterOrHeightOrWidth = 0.0;
                if (currentRevConnector.Dimensions.Shape == ConnectorProfileType.Round)
                {
                    halfDiameterOrHeightOrWidth = currentRevConnector.Dimensions.Diameter / 2;
                }
                else if (currentRevConnector.Dimensions.Shape == ConnectorProfileType.Rectangular || currentRevConnector.Dimensions.Shape == ConnectorProfileType.Oval)
                {
                    halfDiameterOrHeightOrWidth = Math.Min(currentRevConnector.Dimensions.Width, currentRevConnector.Dimensions.Height) / 2;
                }
                halfDiameterOrHeightOrWidth = Math.Max(halfDiameterOrHeightOrWidth, 3); // Set the minimum insulation thickness = 3mm
                maxElbowSpace += halfDiameterOrHeightOrWidth / Utility.knFeetToMM;

                // Signed distance of the target along the connector axis from the origin. It is
                // negative when the target lies behind the connector face.
                double projectionLengthOfNewPointOnBasisZ = CoordinateSystemOfRouting.BasisZDirection.DotProduct(EndPointOfNewMEPCurve.Subtract(CoordinateSystemOfRouting.OriginPoint));
                XYZ hisStartPointOfNewMEPCurve = CoordinateSystemOfRouting.OriginPoint;
                XYZ hisEndPointOfNewMEPCurve = EndPointOfNewMEPCurve;
                XYZ newStartPointOfNewMEPCurve = hisStartPointOfNewMEPCurve + CoordinateSystemOfRouting.BasisZDirection * maxElbowSpace;
                // When the target sits short of the stub end along the axis, the final target is
                // pushed out along Z by the shortfall. Example: stub 0.8, projection 0.5 shifts
                // the target 0.3 along Z, so the elbow leg never turns back.
                if (projectionLengthOfNewPointOnBasisZ < maxElbowSpace)
                    hisEndPointOfNewMEPCurve += CoordinateSystemOfRouting.BasisZDirection * (maxElbowSpace - projectionLengthOfNewPointOnBasisZ);

                // The stub is built toward its own end point. The real target is held in
                // hisEndPointOfNewMEPCurve until the stub exists.
                EndPointOfNewMEPCurve = newStartPointOfNewMEPCurve;
                CRevCurveElement newRevCurveElement = null;
                CRevConnector newStartRevConnector = null;
                CRevConnector newEndRevConnector = null;
                // Passing false copies the device connector's size, so the stub connects without a
                // transition.
                bool result = CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, false);
                if (result)
                {
                    newMEPCurve = newRevCurveElement.mepCurve;
                    newConnector = newEndRevConnector.connector;

                    if (currentRevConnector.shape != ConnectorProfileType.Round && newStartRevConnector.shape != ConnectorProfileType.Round) // Both non-circular
                        newRevCurveElement.rotateNormal(currentRevConnector);

                    // The stub is joined straight to the device connector with no fitting, which
                    // relies on the sizes matching from the false flag above.
                    newStartRevConnector.connector.ConnectTo(CurrentConnector);

                    /* Update the Coordinate System */
                    CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, newStartPointOfNewMEPCurve, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);

                    /* Draw a new MEPCurve with Elbow */
                    CurrentMEPCurve = newMEPCurve;
                    // The stub becomes the current curve and the routing system was reset to the
                    // stub end as a connector-of-curve start. Together with the restored target,
                    // the derived-class method then adds the elbow leg.
                    CurrentConnector = newConnector;
                    EndPointOfNewMEPCurve = hisEndPointOfNewMEPCurve;
                    return CalculateRoutingPathForStartingFromConnectorOfMEPCurve(ref newMEPCurve, ref newConnector);
                }
            }
            // Reached only when stub creation fails.
            return false;
        }
        #endregion

        #region The method of drawing MEPCurve into the angular area of the different Traversing Coordinate System
        /// <summary>
        /// Adds a curve in the selected size from the origin and joins it to CurrentMEPCurve with a
        /// transition, without rotating the new cross-section. The outputs are set before the
        /// fitting is placed, so a thrown exception leaves them pointing at the new curve.
        /// </summary>
        public bool CreateMEPCurveAndTransitionFittingWithoutRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            // Don't rotate
            CRevCurveElement newRevCurveElement = null;
            CRevConnector newStartRevConnector = null;
            CRevConnector newEndRevConnector = null;
            // Draw new MEPCurve
            if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                return false;

            newMEPCurve = newRevCurveElement.mepCurve;
            newConnector = newEndRevConnector.connector;

            // Connect with Transition
            CRevCurveElement curveElement = new CRevCurveElement(CurrentMEPCurve);
            CRevProductElement transitionFitting = curveElement.connectWithTransition(newRevCurveElement);
            if (transitionFitting == null)
            {
                // No Transition found? Shouldn't happen.
                string msgCode = CRevString.localStr(880, @"Could not find a matching Transition. Please check the routing preferences of the used type.");
                msgCode += " (" + curveElement.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
            return true;
        }

        /// <summary>
        /// Same as the transition variant but joins CurrentMEPCurve and the new curve with an
        /// elbow. A missing elbow throws ERevFittingNotAvailableException with the curve type name
        /// appended.
        /// </summary>
        public bool CreateMEPCurveAndElbowFittingWithoutRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            // Don't rotate
            CRevCurveElement newRevCurveElement = null;
            CRevConnector newStartRevConnector = null;
            CRevConnector newEndRevConnector = null;

            // Draw new MEPCurve
            if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                return false;

            newMEPCurve = newRevCurveElement.mepCurve;
            newConnector = newEndRevConnector.connector;

            // Connect with Elbow
            CRevCurveElement curveElement = new CRevCurveElement(CurrentMEPCurve);
            CRevProductElement elbowFitting = curveElement.connectWithElbow(newRevCurveElement);
            if (elbowFitting == null)
            {// No Elbow found? Shouldn't happen.
                string msgCode = CRevString.localStr(878, @"Could not find a matching Elbow. Please check the routing preferences of the used type.");
                msgCode += " (" + curveElement.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
            return true;
        }

        /// <summary>
        /// Moves the origin and the current connector so that the remaining leg meets BasisZ at a
        /// listed fitting angle, then draws it with an unrotated elbow. It returns false when the
        /// target lies outside the accepted angle window.
        /// </summary>
        public bool CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            double angleDegree = 0;
            XYZ newStartPtForCoordinate = new XYZ(0, 0, 0);
            XYZ newStartPtForCurrentConnector = new XYZ(0, 0, 0);
            bool result = AdjustNewMEPCurveWithBigSpecificAngle(ref angleDegree, ref newStartPtForCoordinate, ref newStartPtForCurrentConnector);
            if (!result)
                return false;

            // A near-zero angle means the target is on the axis. The start is only slid along Z
            // and no curve is created, yet the result is still true.
            if (angleDegree <= 0.001)
            {
                CurrentConnector.Origin = newStartPtForCurrentConnector;
                CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
                return true;
            }

            CurrentConnector.Origin = newStartPtForCurrentConnector;
            CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
            return CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
        }

        /// <summary>
        /// Adds a curve and transition to CurrentMEPCurve. The new cross-section is rotated to
        /// match only when both the current connector and the selected size are non-round.
        /// </summary>
        public bool CreateMEPCurveAndTransitionFittingWithRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            CRevCurveElement newRevCurveElement = null;
            CRevConnector newStartRevConnector = null;
            CRevConnector newEndRevConnector = null;
            // Draw new MEPCurve
            if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                return false;

            CRevCurveElement curveElement = new CRevCurveElement(CurrentMEPCurve);

            ConnectorProfileType shapeOfStartingPoint = CurrentConnector.Shape;
            ConnectorProfileType shapeOfInputValue = NewMEPCurveDataStruct.selectedSize.Shape;
            if (shapeOfStartingPoint != ConnectorProfileType.Round && shapeOfInputValue != ConnectorProfileType.Round)
                newRevCurveElement.rotateNormal(curveElement); // Rotated only when both are non-round

            newMEPCurve = newRevCurveElement.mepCurve;
            newConnector = newEndRevConnector.connector;

            // Connect with Transition
            CRevProductElement transitionFitting = curveElement.connectWithTransition(newRevCurveElement);
            if (transitionFitting == null)
            {
                // No Transition found? Shouldn't happen.
                string msgCode = CRevString.localStr(880, @"Could not find a matching Transition. Please check the routing preferences of the used type.");
                msgCode += " (" + curveElement.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
            return true;
        }

        /// <summary>
        /// Adds a curve and elbow to CurrentMEPCurve. Unlike the transition variant, it rotates
        /// whenever either profile is non-round and skips rotation only when both are round.
        /// </summary>
        public bool CreateMEPCurveAndElbowFittingWithRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            CRevCurveElement newRevCurveElement = null;
            CRevConnector newStartRevConnector = null;
            CRevConnector newEndRevConnector = null;
            // Draw new MEPCurve
            if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                return false;

            CRevCurveElement curveElement = new CRevCurveElement(CurrentMEPCurve);

            ConnectorProfileType shapeOfStartingPoint = CurrentConnector.Shape;
            ConnectorProfileType shapeOfInputValue = NewMEPCurveDataStruct.selectedSize.Shape;
            if (shapeOfStartingPoint != ConnectorProfileType.Round || shapeOfInputValue != ConnectorProfileType.Round)
                newRevCurveElement.rotateNormal(curveElement); // Except for both round, other poses are rotated

            newMEPCurve = newRevCurveElement.mepCurve;
            newConnector = newEndRevConnector.connector;

            // Connect with Elbow
            CRevProductElement elbowFitting = curveElement.connectWithElbow(newRevCurveElement);
            if (elbowFitting == null)
            {
                // No Elbow found? Shouldn't happen.
                string msgCode = CRevString.localStr(878, @"Could not find a matching Elbow. Please check the routing preferences of the used type.");
                msgCode += " (" + curveElement.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
            return true;
        }

        /// <summary>
        /// Rotating counterpart of the big-specific-angle elbow. It shifts the start the same way
        /// and then calls the rotating elbow builder.
        /// </summary>
        public bool CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            double angleDegree = 0;
            XYZ newStartPtForCoordinate = new XYZ(0, 0, 0);
            XYZ newStartPtForCurrentConnector = new XYZ(0, 0, 0);
            bool result = AdjustNewMEPCurveWithBigSpecificAngle(ref angleDegree, ref newStartPtForCoordinate, ref newStartPtForCurrentConnector);
            if (!result)
                return false;

            if (angleDegree <= 0.001)
            {
                CurrentConnector.Origin = newStartPtForCurrentConnector;
                CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
                return true;
            }
            CurrentConnector.Origin = newStartPtForCurrentConnector;
            CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
            return CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
        }

        /// <summary>
        /// Measures the angle between the origin-to-target direction and BasisZ, snaps it up to a
        /// listed fitting angle, and computes a new start on the Z line through the origin from
        /// which the target is reached at exactly that angle. It also computes the matching point
        /// for the current connector.
        /// </summary>
        protected bool AdjustNewMEPCurveWithBigSpecificAngle(ref double angleDegree, ref XYZ newStartPtForCoordinate, ref XYZ newStartPtForCurrentConnector)
        {
            XYZ directionOfOriginPtOfCoordinate = CoordinateSystemOfRouting.OriginPoint;
            XYZ directionOfNewEndPtForCoordinate = EndPointOfNewMEPCurve;
            XYZ directionBasisZ = CoordinateSystemOfRouting.BasisZDirection;
            XYZ directionNewMEPCurveWithEndPoint = (directionOfNewEndPtForCoordinate - directionOfOriginPtOfCoordinate).Normalize();
            XYZ crossProductDir = directionNewMEPCurveWithEndPoint.CrossProduct(directionBasisZ);
            crossProductDir = crossProductDir.Normalize();
            // AngleOnPlaneTo gives radians measured about the cross product of the two directions.
            double angleRadian = directionNewMEPCurveWithEndPoint.AngleOnPlaneTo(directionBasisZ, crossProductDir);
            angleDegree = (angleRadian * 180) / Math.PI;
            // Angles above 90.01 degrees are reduced by 360. Values in (90.01, 269.99) then fall
            // outside the window below and yield false; values above 269.99 become small negatives
            // and are accepted as their absolute value.
            if (angleDegree > 90.01)
                angleDegree = angleDegree - 360;
            if (angleDegree >= -90.01 && angleDegree <= 90.01)
            {
                // Projects the target onto the infinite Z line through the origin. This gives the
                // foot point and the perpendicular distance from the target to that line.
                Line lineWithZDirection = Line.CreateUnbound(directionOfOriginPtOfCoordinate, directionBasisZ);
                IntersectionResult intersectionResult = lineWithZDirection.Project(directionOfNewEndPtForCoordinate);
                XYZ projectionToZDirection = intersectionResult.XYZPoint;
                double distanceOfOriginPtToProjection = intersectionResult.Distance;
                angleDegree = Math.Abs(angleDegree);
                // With a zero angle the target is already on the line, so the new start is the
                // foot point itself.
                if (angleDegree <= 0.001)
                {
                    newStartPtForCoordinate = projectionToZDirection;
                }
                else
                {
                    // The snapped angle a sets how far back along Z the start goes: distance /
                    // tan(a). Example: distance 2 at 45 degrees steps back 2; at 60 degrees it
                    // steps back about 1.155, so the leg from the new start to the target meets Z
                    // at a.
                    double specificAngleDegree = FindBigSpecificAngle(SpecificFittingAngles, angleDegree);
                    double cosRadian = Math.Tan(specificAngleDegree * Math.PI / 180);
                    newStartPtForCoordinate = projectionToZDirection - directionBasisZ * distanceOfOriginPtToProjection / cosRadian;
                }
                // The current connector is moved along its own Z line, not to the coordinate
                // point. Projecting the new start onto that line keeps the connector on its axis;
                // if the projection is null, the coordinate point is used.
                Line treaverseLine = Line.CreateUnbound(CurrentConnector.Origin, directionBasisZ);
                intersectionResult = treaverseLine.Project(newStartPtForCoordinate);
                newStartPtForCurrentConnector = newStartPtForCoordinate;
                if (intersectionResult != null)
                {
                    newStartPtForCurrentConnector = intersectionResult.XYZPoint;
                }
                return true;
            }
            // Targets outside the ±90.01 degree window are rejected and nothing is moved.
            return false;
        }

        // Draw new MEPCurve
        protected bool CreateNewMEPCurve(ref CRevCurveElement newRevCurveElement, ref CRevConnector newStartConnector, ref CRevConnector newEndConnector, bool isUseSelectedSize)
        {
            // Builds one straight curve from the routing origin to EndPointOfNewMEPCurve, sizes
            // it, applies justification and returns its two end connectors. The caller must have
            // set both points beforehand.
            XYZ startPoint = CoordinateSystemOfRouting.OriginPoint;
            XYZ endPoint = EndPointOfNewMEPCurve;
            // A length under 3 mm, converted with Utility.knFeetToMM, throws rather than returning
            // false. The exception propagates through every drawing method to the caller.
            if (startPoint.DistanceTo(endPoint) < (3 / Utility.knFeetToMM))
            {
                string msg = CRevString.localStr(66940, @"The length of the new segment is too short.");
                throw new ERevFittingNotAvailableException(msg);
            }
            // The system type is taken from the start element where possible, so the new curve
            // joins the same system.
            ElementId systemTypeId = GetSystemTypeId();
            newRevCurveElement = CRevCurveElement.createNewCurve(NewMEPCurveDataStruct.selectedCurveType.curveType, ReferenceLevelId, systemTypeId, startPoint, endPoint);
            if (newRevCurveElement == null)
                return false;

            double usedSize = 0.0;
            // True uses the dialog size. False copies the current connector's dimensions, which
            // the device stub uses. usedSize holds the diameter, or for rectangles and ovals the
            // width, for the size check below.
            if (isUseSelectedSize)
            {
                if (NewMEPCurveDataStruct.selectedSize.Shape == ConnectorProfileType.Round)
                {
                    newRevCurveElement.diameter_mm = NewMEPCurveDataStruct.selectedSize.Diameter;
                    usedSize = newRevCurveElement.diameter_mm;
                }
                else
                {
                    newRevCurveElement.width_mm = NewMEPCurveDataStruct.selectedSize.Width;
                    newRevCurveElement.height_mm = NewMEPCurveDataStruct.selectedSize.Height;
                    usedSize = newRevCurveElement.width_mm;
                }
            }
            else
            {
                CRevConnector currentRevConnector = new CRevConnector(CurrentConnector);
                if (currentRevConnector.shape == ConnectorProfileType.Round)
                {
                    newRevCurveElement.diameter_mm = currentRevConnector.Dimensions.Diameter;
                    usedSize = newRevCurveElement.diameter_mm;
                }
                else
                {
                    newRevCurveElement.width_mm = currentRevConnector.Dimensions.Width;
                    newRevCurveElement.height_mm = currentRevConnector.Dimensions.Height;
                    usedSize = newRevCurveElement.width_mm;
                }
            }

            // Order matters: the size check regenerates before the justification move, and the
            // ends are then looked up nearest to the unmoved start and end points.
            DealWithPipeCreate_RevitAPIBug(newRevCurveElement, usedSize);
            TranslateCurveByJustification(newRevCurveElement);

            newStartConnector = newRevCurveElement.endConnectors.nearestConnector(startPoint);
            newEndConnector = newRevCurveElement.endConnectors.nearestConnector(endPoint);
            // If either end connector cannot be resolved, the curve stays in the document but the
            // result is false.
            if (newStartConnector == null || newEndConnector == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Snaps upward to the next listed angle, with the list assumed ascending. With {22.5, 45,
        /// 60, 90}: 30 gives 45, 44.995 gives 45, 10 gives 22.5 and 95 gives 90. An empty list
        /// returns the input unchanged.
        /// </summary>
        protected double FindBigSpecificAngle(IList<double> specificFittingAngles, double anyAngleValue)
        {
            int fittingCount = specificFittingAngles.Count;
            if (fittingCount == 0)
                return anyAngleValue;

            if (anyAngleValue <= specificFittingAngles[0] + AngleDegreeTolerance)
                return specificFittingAngles[0];

            if (anyAngleValue >= specificFittingAngles[fittingCount - 1] - AngleDegreeTolerance)
                return specificFittingAngles[fittingCount - 1];

            for (int i = 0; i < fittingCount - 1; i++)
            {
                // The tolerance widens both bounds, so an angle just past a listed value still
                // matches the interval that ends at that value before the next interval is tried.
                if (anyAngleValue >= specificFittingAngles[i] - AngleDegreeTolerance && anyAngleValue <= specificFittingAngles[i + 1] + AngleDegreeTolerance)
                {
                    return specificFittingAngles[i + 1];
                }
            }
            return anyAngleValue;
        }

        /// <summary>
        /// Snaps to the nearest listed angle in an ascending list, without tolerance. Example with
        /// {22.5, 45}: 30 gives 22.5 and 40 gives 45; the exact midpoint 33.75 returns the lower
        /// value because only a strictly larger front distance chooses the upper.
        /// </summary>
        protected double FindSpecificAngle(IList<double> specificFittingAngles, double anyAngleValue)
        {
            int fittingCount = specificFittingAngles.Count;
            if (fittingCount == 0)
                return anyAngleValue;

            if (anyAngleValue <= specificFittingAngles[0])
                return specificFittingAngles[0];

            if (anyAngleValue >= specificFittingAngles[fittingCount - 1])
                return specificFittingAngles[fittingCount - 1];

            for (int i = 0; i < fittingCount - 1; i++)
            {
                if (anyAngleValue >= specificFittingAngles[i] && anyAngleValue <= specificFittingAngles[i + 1])
                {
                    double frontDistance = anyAngleValue - specificFittingAngles[i];
                    double backDistance = specificFittingAngles[i + 1] - anyAngleValue;
                    if (frontDistance > backDistance)
                        return specificFittingAngles[i + 1];
                    else
                        return specificFittingAngles[i];
                }
            }
            return anyAngleValue;
        }

		//IN: directionOfAssistantLine: For calculate Elbow space: Start PointOfNewMEPCurve to EndPointOfNewMEPCurve / For calculate Tee space: Start PointOfNewMEPCurve to the intersection of that and axis (XOY working plane, perpendicular to Y basis axis(Yfreecad))
		//IN: axisDirection: For calculate Elbow space: Useless / For calculate Tee space: The direction of Y basis axis
        protected double CalculateElbowSpace(XYZ directionOfAssistantLine, XYZ axisDirection)
        {
            // Sums, in millimetres, the elbow space for the current curve, the reducer space if
            // sizes differ, the elbow space for the new size, and half the new section (at least 3
            // mm). Any exception yields 1000 and a trace entry.
            double elbowSpace = 0.0;
            try
            {
                CRevCurveElement currentRevCurve = new CRevCurveElement(CurrentMEPCurve);
                DimensionData currentDimension = currentRevCurve.dimensions;
                // For a non-round current curve a square dimension is used: its height when the
                // assistant line is parallel to the axis, otherwise its width. This picks the side
                // the elbow turns across.
                if (currentRevCurve.dimensions.Shape != ConnectorProfileType.Round)
                {
                    if (CRevGeomUtils.isParallel(directionOfAssistantLine, axisDirection, 0.1))
                    {
                        currentDimension = new DimensionData(currentRevCurve.dimensions.Height, currentRevCurve.dimensions.Height);
                    }
                    else
                    {
                        currentDimension = new DimensionData(currentRevCurve.dimensions.Width, currentRevCurve.dimensions.Width);
                    }
                }

                double maxElbowSpace = currentRevCurve.curveType.maxElbowSpace(currentDimension);
                maxElbowSpace *= 1000;

                double maxReducerSpace = 0.0;
                // Reducer space is added only when the current curve's dimensions differ from the
                // selected size.
                if (!currentRevCurve.dimensions.Equals(NewMEPCurveDataStruct.selectedSize))
                {
                    maxReducerSpace = currentRevCurve.curveType.maxReducerSpace(currentRevCurve.dimensions, NewMEPCurveDataStruct.selectedSize);
                    maxReducerSpace *= 1000;
                }

                double maxElbowSpaceOfBigSize = NewMEPCurveDataStruct.selectedCurveType.maxElbowSpace(NewMEPCurveDataStruct.selectedSize);
                maxElbowSpaceOfBigSize *= 1000;
                // For cable tray, a type parameter factor gives isolationSize = (factor + 0.5) *
                // selected width. It can raise the new-size term or the current-size term,
                // depending on the assistant line direction.
                if (NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_CableTray)
                {
                    Parameter parameter = NewMEPCurveDataStruct.selectedCurveType.curveType.get_Parameter((BuiltInParameter)(-1140119));
                    double factor = parameter.AsDouble();
                    double isolationSize = (factor + 0.5) * NewMEPCurveDataStruct.selectedSize.Width;
                    if (CRevGeomUtils.isParallel(directionOfAssistantLine, axisDirection, 0.1))
                    {
                        if (isolationSize > maxElbowSpaceOfBigSize)
                            maxElbowSpaceOfBigSize = isolationSize;
                    }
                    else
                    {
                        if (isolationSize > maxElbowSpace)
                            maxElbowSpace = isolationSize;
                    }
                }

                double halfDiameterOrHeightOrWidth = 0.0;
                if (NewMEPCurveDataStruct.selectedSize.Shape == ConnectorProfileType.Round)
                {
                    halfDiameterOrHeightOrWidth = NewMEPCurveDataStruct.selectedSize.Diameter / 2;
                }
                else
                {
                    halfDiameterOrHeightOrWidth = Math.Min(NewMEPCurveDataStruct.selectedSize.Width, NewMEPCurveDataStruct.selectedSize.Height) / 2;
                }
                halfDiameterOrHeightOrWidth = Math.Max(halfDiameterOrHeightOrWidth, 3); // Set the minimum insulation thickness = 3mm

                // Example: current elbow 150, reducer 0, new elbow 150, round 100 gives 150 + 0 +
                // 150 + 50 = 350 mm.
                elbowSpace = maxElbowSpace + maxReducerSpace + maxElbowSpaceOfBigSize + halfDiameterOrHeightOrWidth;
            }
            catch (Exception ex)
            {
                elbowSpace = 1000; // 1000 if any errors
                MTrace.WriteLine(MTrace.Error, "CalculateElbowSpace failed, exception: " + ex.Message);
            }
            return elbowSpace;
        }

        //IN: directionOfAssistantLine: For calculate Tee space: Start PointOfNewMEPCurve to the intersection of that and axis (XOY working plane, perpendicular to Y basis axis(Yfreecad)) / For calculate Lateral-Tee space: Useless
        //IN: axisDirection: For calculate Tee space: The direction of Y basis axis / For calculate Lateral-Tee space: Useless
        protected double CalculateTeeSpace(XYZ directionOfAssistantLine, XYZ axisDirection)
        {
            // Returns, in millimetres, the branch length needed for a tee or tap before an elbow
            // can follow. It is the branch fitting space plus the new-size elbow space plus half
            // the new section (at least 3 mm). Any exception yields 1000.
            double teeSpace = 0.0;
            try
            {
                CRevCurveElement currentRevCurve = new CRevCurveElement(CurrentMEPCurve);

                DimensionData inputDimension = NewMEPCurveDataStruct.selectedSize;
                // For a non-round host with the branch parallel to the axis, the selected width
                // and height are swapped. This passes the branch section in the orientation it
                // meets the host.
                if (currentRevCurve.dimensions.Shape != ConnectorProfileType.Round && CRevGeomUtils.isParallel(directionOfAssistantLine, axisDirection, 0.1))
                {
                    inputDimension = new DimensionData(NewMEPCurveDataStruct.selectedSize.Height, NewMEPCurveDataStruct.selectedSize.Width);
                }

                bool result = false;
                double globalOffset = 0.0;
                double minSpace = 0.0;
                // The dialog junction preference decides whether tee or tap space is queried. Both
                // return their figure in minSpace, which is scaled by 1000 below.
                if (NewMEPCurveDataStruct.selectedJunctionType == PreferredJunctionType.Tee)
                {
                    result = NewMEPCurveDataStruct.selectedCurveType.maxTeeSpace(currentRevCurve, inputDimension, ref globalOffset, ref minSpace);
                }
                else
                {
                    result = NewMEPCurveDataStruct.selectedCurveType.maxTapSpace(currentRevCurve, inputDimension, ref globalOffset, ref minSpace);
                }
                double maxSpaceOfBranch = minSpace;
                maxSpaceOfBranch *= 1000;

                double maxElbowSpace = NewMEPCurveDataStruct.selectedCurveType.maxElbowSpace(NewMEPCurveDataStruct.selectedSize);
                maxElbowSpace *= 1000;
                double halfDiameterOrHeightOrWidth = 0.0;
                if (NewMEPCurveDataStruct.selectedSize.Shape == ConnectorProfileType.Round)
                {
                    halfDiameterOrHeightOrWidth = NewMEPCurveDataStruct.selectedSize.Diameter / 2;
                }
                else
                {
                    halfDiameterOrHeightOrWidth = Math.Min(NewMEPCurveDataStruct.selectedSize.Width, NewMEPCurveDataStruct.selectedSize.Height) / 2;
                }
                halfDiameterOrHeightOrWidth = Math.Max(halfDiameterOrHeightOrWidth, 3); // Set the minimum insulation thickness = 3mm

                // Example: minSpace 0.1, elbow 0.15, round 100 gives 100 + 150 + 50 = 300 mm.
                teeSpace = maxSpaceOfBranch + maxElbowSpace + halfDiameterOrHeightOrWidth;
            }
            catch (Exception ex)
            {
                teeSpace = 1000; // 1000 if any errors
                MTrace.WriteLine(MTrace.Error, "CalculateTeeSpace failed, exception: " + ex.Message);
            }
            return teeSpace;
        }
        #endregion

        /// <summary>
        /// Starts from the dialog system type, or InvalidElementId when none is chosen. A
        /// blank-point start keeps that value; other starts replace it with the system type found
        /// on the start element.
        /// </summary>
        private ElementId GetSystemTypeId()
        {
            ElementId systemTypeId = NewMEPCurveDataStruct.selectedSystemType == null ? ElementId.InvalidElementId : NewMEPCurveDataStruct.selectedSystemType.Id;
            if (CoordinateSystemOfRouting.RoutingPathStartFrom != RoutingStartFrom.BlankPoint)
            {
                if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfMEPCurve || CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.PointOnMEPCurve)
                {
                    // Curve-based starts use the current curve's system type when it belongs to a
                    // system.
                    if (CurrentMEPCurve != null)
                    {
                        if (CurrentMEPCurve.MEPSystem != null)
                            systemTypeId = CurrentMEPCurve.MEPSystem.GetTypeId();
                    }
                }
                else if (CoordinateSystemOfRouting.RoutingPathStartFrom == RoutingStartFrom.ConnectorOfDevice)
                {
                    if (CurrentConnector != null)
                    {
                        // A device connector already in a system supplies that system's type
                        // directly.
                        if (CurrentConnector.MEPSystem != null)
                        {
                            systemTypeId = CurrentConnector.MEPSystem.GetTypeId();
                        }
                        else
                        {
                            BuiltInCategory categoryOfNewCurve = NewMEPCurveDataStruct.selectedCurveType.category;
                            // An unassigned HVAC connector drawn with duct picks the first
                            // mechanical system type whose classification matches the connector's
                            // duct system type. The pipe branch does the same for piping system
                            // types.
                            if (categoryOfNewCurve == BuiltInCategory.OST_DuctCurves && CurrentConnector.Domain == Domain.DomainHvac && CurrentConnector.DuctSystemType != Autodesk.Revit.DB.Mechanical.DuctSystemType.UndefinedSystemType)
                            {
                                List<MechanicalSystemType> systemTypes = ElementIter.MechanicalSystemTypes(RevitDocument, CurrentConnector.DuctSystemType);
                                if (systemTypes.Count > 0)
                                {
                                    systemTypeId = systemTypes[0].Id;
                                }
                            }
                            else if (categoryOfNewCurve == BuiltInCategory.OST_PipeCurves && CurrentConnector.Domain == Domain.DomainPiping && CurrentConnector.PipeSystemType != Autodesk.Revit.DB.Plumbing.PipeSystemType.UndefinedSystemType)
                            {
                                List<Autodesk.Revit.DB.Plumbing.PipingSystemType> systemTypes = ElementIter.PipingSystemTypes(RevitDocument, CurrentConnector.PipeSystemType);
                                if (systemTypes.Count > 0)
                                {
                                    systemTypeId = systemTypes[0].Id;
                                }
                            }
                            else if (categoryOfNewCurve == BuiltInCategory.OST_CableTray ||
                                categoryOfNewCurve == BuiltInCategory.OST_Conduit)
                            {
                                // For cable tray or conduit from an electrical connector, the
                                // systems of the connector's owner are searched and the first
                                // whose type matches the connector's electrical system type is
                                // used.
                                if (CurrentConnector.Domain == Domain.DomainElectrical && CurrentConnector.ElectricalSystemType != ElectricalSystemType.UndefinedSystemType && CurrentConnector.Owner != null)
                                {
                                    List<ElectricalSystem> systemTypes = ElementIter.ElectricalSystems(RevitDocument, CurrentConnector.Owner, false);
                                    foreach (var system in systemTypes)
                                    {
                                        if (system.SystemType == CurrentConnector.ElectricalSystemType)
                                        {
                                            systemTypeId = system.GetTypeId();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return systemTypeId;
        }

        /// <summary>
        /// Regenerates, reads the calculated size text, and compares its first number with the size
        /// just set. Example: "150 mm" gives "150" and usedSize 150.0 formats as "150", so they
        /// match and nothing more happens.
        /// </summary>
        private void DealWithPipeCreate_RevitAPIBug(CRevCurveElement newRevCurveElement, double usedSize)
        {
            RevitDocument.Regenerate();
            string preSizeStr = string.Empty;
            bool found = newRevCurveElement.Parameters.tryGetValue<string>(BuiltInParameter.RBS_CALCULATED_SIZE, out preSizeStr);
            if (found && !string.IsNullOrEmpty(preSizeStr))
            {
                // Takes the first run of digits with an optional decimal part. Text such as
                // "300x200" yields "300", which matches the width stored in usedSize for
                // rectangles.
                Regex r = new Regex(@"\d+\.?\d*");
                MatchCollection mc = r.Matches(preSizeStr);
                string preSizeVal = string.Empty;
                if (mc.Count > 0)
                {
                    preSizeVal = mc[0].Value;
                }

                string usedSizeStr = Convert.ToString(Math.Round(usedSize, 1));
                if (!preSizeVal.Equals(usedSizeStr))
                {// Characteristics BUG
                    // On a mismatch, insulation of the first available type for the category is
                    // added with the given thickness, then deleted at once, and the shared
                    // IsolThickness value is cleared. The curve ends with no insulation either
                    // way.
                    List<ElementType> defaultInsulationTypes = null;
                    if (NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_DuctCurves || NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_FlexDuctCurves)
                    {
                        defaultInsulationTypes = ElementIter.ElementTypes(RevitDocument, BuiltInCategory.OST_DuctInsulations);
                    }
                    else if (NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_PipeCurves || NewMEPCurveDataStruct.selectedCurveType.category == BuiltInCategory.OST_FlexPipeCurves)
                    {
                        defaultInsulationTypes = ElementIter.ElementTypes(RevitDocument, BuiltInCategory.OST_PipeInsulations);
                    }

                    if (defaultInsulationTypes != null && defaultInsulationTypes.Count > 0)
                    {
                        newRevCurveElement.insulate(defaultInsulationTypes[0].Name, 0.08202099737532809, newRevCurveElement.objectStatus, newRevCurveElement.objectStatusDescription);
                        RevitDocument.Delete(newRevCurveElement.insulationInstance.Id);
                        string preValue = string.Empty;
                        found = newRevCurveElement.Parameters.tryGetValue<string>(CSharedParamId.IsolThickness, out preValue);
                        if (found)
                        {
                            newRevCurveElement.Parameters.setValue<string>(CSharedParamId.IsolThickness, string.Empty);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Writes the justification parameters from CRevReferenceLevelData and moves the curve by
        /// the matching offsets. Dimensions are converted from millimetres to feet to compute the
        /// offsets.
        /// </summary>
        private void TranslateCurveByJustification(CRevCurveElement newRevCurveElement)
        {
            HorizontalJustification horizontalJustification = CRevReferenceLevelData.m_horizontalJustification;
            VerticalJustification verticalJustification = CRevReferenceLevelData.m_verticalJustification;
            DimensionData convertedDimension = newRevCurveElement.dimensions.Converted(UnitTypeId.Millimeters, UnitTypeId.Feet);
            bool resultVertical = newRevCurveElement.Parameters.setValue<int>(BuiltInParameter.RBS_CURVE_VERT_JUSTIFICATION_PARAM, (int)verticalJustification);
            double dValueVertical = DimensionUtils.CalculateOffsetByJustification(convertedDimension, verticalJustification);
            XYZ translatorVertical = dValueVertical * XYZ.BasisZ;
            bool resultHorizontal = newRevCurveElement.Parameters.setValue<int>(BuiltInParameter.RBS_CURVE_HORIZ_JUSTIFICATION_PARAM, (int)horizontalJustification);
            double dValueHorizontal = DimensionUtils.CalculateOffsetByJustification(convertedDimension, horizontalJustification);
            XYZ horizontalDir = new XYZ();
            // For a non-vertical curve the horizontal offset direction is world Z crossed with the
            // curve direction, which is horizontal and perpendicular to the curve. A vertical
            // curve needs another reference axis.
            if (CRevGeomUtils.isParallel(newRevCurveElement.direction, XYZ.BasisZ, 0.1))
            {
                XYZ zDir = CoordinateSystemOfRouting.BasisZDirection;
                // A vertical curve whose routing Z is also vertical uses routing X. Otherwise it
                // uses the routing Z crossed with world -Z.
                if (CRevGeomUtils.isParallel(newRevCurveElement.direction, zDir, 0.1))
                {
                    horizontalDir = CoordinateSystemOfRouting.BasisXDirection;
                }
                else
                {
                    horizontalDir = zDir.CrossProduct(-XYZ.BasisZ);
                    horizontalDir = horizontalDir.Normalize();
                }
            }
            else
            {
                horizontalDir = XYZ.BasisZ.CrossProduct(newRevCurveElement.direction);
                horizontalDir = horizontalDir.Normalize();
            }
            XYZ translatorHorizontal = dValueHorizontal * horizontalDir;
            XYZ finalTranslator = translatorVertical + translatorHorizontal;
            newRevCurveElement.mepCurve.Location.Move(finalTranslator);
        }

        /// <summary>
        /// On the YOZ plane the branch runs along routing Y, and routing X serves as the plane
        /// normal for measuring angles.
        /// </summary>
        private bool DrawMEPCurveOnYOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            XYZ directionFlowOfNewMEPCurve = CoordinateSystemOfRouting.BasisYDirection;
            XYZ directionOfTeeNormal = CoordinateSystemOfRouting.BasisXDirection;

            return DrawMEPCurveOnWorkingPlane(directionFlowOfNewMEPCurve, directionOfTeeNormal, ref newMEPCurve, ref newConnector);
        }

        /// <summary>
        /// On the XOZ plane the branch runs along routing X, and routing Y is the plane normal.
        /// </summary>
        private bool DrawMEPCurveOnXOZWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            XYZ directionFlowOfNewMEPCurve = CoordinateSystemOfRouting.BasisXDirection;
            XYZ directionOfTeeNormal = CoordinateSystemOfRouting.BasisYDirection;

            return DrawMEPCurveOnWorkingPlane(directionFlowOfNewMEPCurve, directionOfTeeNormal, ref newMEPCurve, ref newConnector);
        }

        /// <summary>
        /// Draws in one plane: a tee or tap branch of computed length along the branch axis, then
        /// an elbow leg to the real target. When the target already lies on that axis, a single
        /// branch to the target is drawn instead.
        /// </summary>
        private bool DrawMEPCurveOnWorkingPlane(XYZ branchDirectionOfTeeFitting, XYZ normalOfWorkingPlane, ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            XYZ startOfNewMEPCurve = CoordinateSystemOfRouting.OriginPoint;
            XYZ endOfNewMEPCurve = EndPointOfNewMEPCurve;
            XYZ directionOfNewMEPCurve = (endOfNewMEPCurve - startOfNewMEPCurve).Normalize();
            if (directionOfNewMEPCurve.IsAlmostEqualTo(branchDirectionOfTeeFitting) || directionOfNewMEPCurve.IsAlmostEqualTo(-branchDirectionOfTeeFitting))
            {
                return CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
            }

            XYZ directionOfBranchTee = branchDirectionOfTeeFitting;
            double angleRadian = directionOfNewMEPCurve.AngleOnPlaneTo(branchDirectionOfTeeFitting, normalOfWorkingPlane);
            // The angle from the target direction to the branch axis decides the sign. In [90,
            // 270) degrees the target is on the negative side and the branch is reversed; for
            // example, 150 degrees gives the negative axis.
            if (angleRadian >= Math.PI / 2 && angleRadian < 3 * Math.PI / 2)
            {
                directionOfBranchTee = -branchDirectionOfTeeFitting;
            }

            ConnectorProfileType shapeOfCurrentConnector = CurrentConnector.Shape;
            ConnectorProfileType shapeOfNewCurve = NewMEPCurveDataStruct.selectedSize.Shape;

            // The tee space is computed in millimetres and converted, so the branch stub just fits
            // the junction plus a following elbow. Example: 300 mm divided by Utility.knFeetToMM.
            double spaceOfTee = CalculateTeeSpace(directionOfBranchTee, CoordinateSystemOfRouting.BasisYDirection);
            XYZ endOfBranchTee = startOfNewMEPCurve + directionOfBranchTee * spaceOfTee / Utility.knFeetToMM;
            // The target is replaced by the stub end so that the junction method builds only the
            // stub.
            EndPointOfNewMEPCurve = endOfBranchTee;

            bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
            if (!result)
                return false;

            /* Update the Coordinate System */
            CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, endOfBranchTee, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);

            /* Draw an elbow to reach the ep  */
            EndPointOfNewMEPCurve = endOfNewMEPCurve;

            /* Draw a new MEPCurve with Elbow */
            CurrentMEPCurve = newMEPCurve;
            // The stub becomes current and the routing system now starts at its end. The restored
            // target is reached next by the elbow chosen below.
            CurrentConnector = newConnector;

            bool result1 = false;
            // Vertical fittings use a plain elbow and specific angles use the snapped-angle elbow.
            // In each case round sections skip rotation and other sections are rotated.
            if (FittingAngleUsageType == FittingAngleUsage.UseVerticalFitting)
            {
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    result1 = CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result1 = CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
                }
            }
            else
            {
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    result1 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result1 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
                }
            }
            return result1;
        }

        /// <summary>
        /// Draws for targets in the XOY plane. A round start connector takes a single tee or tap
        /// straight to the target. Any other profile first picks the branch axis nearest the target
        /// and draws a stub there.
        /// </summary>
        private bool DrawMEPCurveOnXOYWorkingPlane(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            ConnectorProfileType shapeOfCurrentConnector = CurrentConnector.Shape;
            ConnectorProfileType shapeOfNewCurve = NewMEPCurveDataStruct.selectedSize.Shape;
            if (shapeOfCurrentConnector == ConnectorProfileType.Round)
            {
                return CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
            }

            XYZ startOfNewMEPCurve = CoordinateSystemOfRouting.OriginPoint;
            XYZ endOfNewMEPCurve = EndPointOfNewMEPCurve;
            XYZ directionYFreeCAD = CoordinateSystemOfRouting.BasisYDirection;
            XYZ directionOfNewMEPCurve = (endOfNewMEPCurve - startOfNewMEPCurve).Normalize();
            // The four 90 degree sectors centred on the routing axes pick the branch axis. [45,
            // 135) gives +X, [135, 225) gives -Y, [225, 315) gives -X, and anything else keeps +Y.
            // For example, 100 degrees gives +X.
            double angleRadian = directionOfNewMEPCurve.AngleOnPlaneTo(CoordinateSystemOfRouting.BasisYDirection, CoordinateSystemOfRouting.BasisZDirection);
            if (angleRadian >= Math.PI / 4 && angleRadian < 3 * Math.PI / 4)
            {
                directionYFreeCAD = CoordinateSystemOfRouting.BasisXDirection;
            }
            else if (angleRadian >= 3 * Math.PI / 4 && angleRadian < 5 * Math.PI / 4)
            {
                directionYFreeCAD = -CoordinateSystemOfRouting.BasisYDirection;
            }
            else if (angleRadian >= 5 * Math.PI / 4 && angleRadian < 7 * Math.PI / 4)
            {
                directionYFreeCAD = -CoordinateSystemOfRouting.BasisXDirection;
            }

            // The stub length is the tee space along the chosen axis. The elbow leg to the target
            // follows once the state has moved to the stub end.
            double spaceOfTee = CalculateTeeSpace(directionYFreeCAD, CoordinateSystemOfRouting.BasisYDirection);
            XYZ endOfBranchTee = startOfNewMEPCurve + directionYFreeCAD * spaceOfTee / Utility.knFeetToMM;
            EndPointOfNewMEPCurve = endOfBranchTee;
            bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
            if (!result)
                return false;

            /* Update the Coordinate System */
            CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, endOfBranchTee, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);

            /* Draw an elbow to reach the ep  */
            EndPointOfNewMEPCurve = endOfNewMEPCurve;

            /* Draw a new MEPCurve with Elbow */
            CurrentMEPCurve = newMEPCurve;
            // Current curve and connector now point at the stub; the elbow selection below matches
            // the YOZ/XOZ case.
            CurrentConnector = newConnector;

            bool result1 = false;
            if (FittingAngleUsageType == FittingAngleUsage.UseVerticalFitting)
            {
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    result1 = CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result1 = CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
                }
            }
            else
            {
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    result1 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result1 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
                }
            }
            return result1;
        }

        /// <summary>
        /// Routes to a target off every routing plane using legs of fixed length. One to three legs
        /// are drawn depending on the profiles and FittingAngleUsageType, each starting where the
        /// previous one ended.
        /// </summary>
        private bool DrawMEPCurveAlongAnyDirection(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            ConnectorProfileType shapeOfCurrentConnector = CurrentConnector.Shape;
            ConnectorProfileType shapeOfNewCurve = NewMEPCurveDataStruct.selectedSize.Shape;
            // Used in millimetres: each intermediate leg is 1000 mm long after division by
            // Utility.knFeetToMM.
            double innerLenght = 1000; //It mustn't be too long and it mustn't be too short
            XYZ startOfNewMEPCurve = CoordinateSystemOfRouting.OriginPoint;
            XYZ endOfNewMEPCurve = EndPointOfNewMEPCurve;
            XYZ directionOfNewMEPCurve = endOfNewMEPCurve - startOfNewMEPCurve;
            // Drops the target onto the XOY plane through the origin by removing its Z component.
            // The direction to that point is the horizontal heading of the first leg.
            double projectionLengthOnBasisZ = directionOfNewMEPCurve.DotProduct(CoordinateSystemOfRouting.BasisZDirection);
            XYZ endOfNewMEPCurveProjectionToXOYWorkingPlane = endOfNewMEPCurve - CoordinateSystemOfRouting.BasisZDirection * projectionLengthOnBasisZ;

            XYZ directionEndProjectionToXOYWorkingPlane = (endOfNewMEPCurveProjectionToXOYWorkingPlane - startOfNewMEPCurve).Normalize();
            // Both round: a 1000 mm branch toward the horizontal heading, then one elbow leg up or
            // down to the target. Round sections need no rotation.
            if (shapeOfCurrentConnector == ConnectorProfileType.Round && shapeOfNewCurve == ConnectorProfileType.Round)
            {
                /* Draw new MEPCurve, and update EndPointOfNewMEPCurve and Coordinate System */
                XYZ endOfBranchTee = startOfNewMEPCurve + directionEndProjectionToXOYWorkingPlane * innerLenght / Utility.knFeetToMM;
                EndPointOfNewMEPCurve = endOfBranchTee;
                bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
                if (!result)
                    return false;
                CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, endOfBranchTee, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);
                CurrentMEPCurve = newMEPCurve;
                CurrentConnector = newConnector;

                /* Draw an elbow to reach the ep  */
                EndPointOfNewMEPCurve = endOfNewMEPCurve;
                bool result2 = false;
                if (FittingAngleUsageType == FittingAngleUsage.UseVerticalFitting)
                {
                    result2 = CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result2 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                return result2;
            }


            // The same four sectors as the XOY case pick the branch axis. The normal is set to the
            // other in-plane axis, so branch, normal and Z stay mutually perpendicular.
            XYZ directionOfYFreeCAD = CoordinateSystemOfRouting.BasisYDirection;
            XYZ directionOfNormalInXOYWorkingPlane = CoordinateSystemOfRouting.BasisXDirection;
            double angleRadian = directionEndProjectionToXOYWorkingPlane.AngleOnPlaneTo(CoordinateSystemOfRouting.BasisYDirection, CoordinateSystemOfRouting.BasisZDirection);
            if (angleRadian >= Math.PI / 4 && angleRadian < 3 * Math.PI / 4)
            {
                directionOfYFreeCAD = CoordinateSystemOfRouting.BasisXDirection;
                directionOfNormalInXOYWorkingPlane = CoordinateSystemOfRouting.BasisYDirection;
            }
            else if (angleRadian >= 3 * Math.PI / 4 && angleRadian < 5 * Math.PI / 4)
            {
                directionOfYFreeCAD = -CoordinateSystemOfRouting.BasisYDirection;
            }
            else if (angleRadian >= 5 * Math.PI / 4 && angleRadian < 7 * Math.PI / 4)
            {
                directionOfYFreeCAD = -CoordinateSystemOfRouting.BasisXDirection;
                directionOfNormalInXOYWorkingPlane = CoordinateSystemOfRouting.BasisYDirection;
            }

            // Non-round start with a round new curve: the branch goes 1000 mm along the chosen
            // axis, on whichever side the target projects to. An unrotated elbow leg then reaches
            // the target.
            if (shapeOfCurrentConnector != ConnectorProfileType.Round && shapeOfNewCurve == ConnectorProfileType.Round)
            {
                Line lineWithYDir = Line.CreateUnbound(startOfNewMEPCurve, directionOfYFreeCAD);
                IntersectionResult intersectionResult = lineWithYDir.Project(endOfNewMEPCurve);
                XYZ projectionOfEndPt0 = intersectionResult.XYZPoint;
                XYZ directionOfProjection = (projectionOfEndPt0 - startOfNewMEPCurve).Normalize();
                XYZ endOfBranchTee = startOfNewMEPCurve + directionOfProjection * innerLenght / Utility.knFeetToMM;
                EndPointOfNewMEPCurve = endOfBranchTee;
                bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
                if (!result)
                    return false;

                /* Update the Coordinate System */
                CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, endOfBranchTee, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);

                /* Draw an elbow to reach the ep  */
                CurrentMEPCurve = newMEPCurve;
                CurrentConnector = newConnector;
                EndPointOfNewMEPCurve = endOfNewMEPCurve;
                bool result2 = false;
                if (FittingAngleUsageType == FittingAngleUsage.UseVerticalFitting)
                {
                    result2 = CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    result2 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
                }

                return result2;
            }

            /* Calculate the point of intersection between endOfNewMEPCurveProjectionToXOYWorkingPlane and XOZ working plane */
            double projectXLength = directionOfNewMEPCurve.DotProduct(directionOfNormalInXOYWorkingPlane);
            XYZ projectionOfEndPointOf1st = endOfNewMEPCurve - directionOfNormalInXOYWorkingPlane * projectXLength;

            // Vertical fittings: first a 1000 mm branch along the chosen axis.
            if (FittingAngleUsageType == FittingAngleUsage.UseVerticalFitting)
            {
                XYZ endOfBranchTee = startOfNewMEPCurve + directionOfYFreeCAD * innerLenght / Utility.knFeetToMM;
                EndPointOfNewMEPCurve = endOfBranchTee;
                bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
                if (!result)
                    return false;

                /* Update the Coordinate System */
                CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, endOfBranchTee, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);
                CurrentMEPCurve = newMEPCurve;
                CurrentConnector = newConnector;

                bool result2 = false;
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    EndPointOfNewMEPCurve = endOfNewMEPCurve; //Didn't adjust because the inside angle of two elbows with vertical fitting is 90 degrees.
                    result2 = CreateMEPCurveAndElbowFittingWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    // Non-round vertical case: a second 1000 mm leg heads from the stub end toward
                    // the in-plane image. A third rotated elbow leg then runs from there to the
                    // real target.
                    XYZ directionNewMEPCurveWithProjectedStartPt = (projectionOfEndPointOf1st - endOfBranchTee).Normalize();
                    XYZ projectionOfEndPt2 = endOfBranchTee + directionNewMEPCurveWithProjectedStartPt * innerLenght / Utility.knFeetToMM;
                    EndPointOfNewMEPCurve = projectionOfEndPt2;
                    result2 = CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
                    if (!result2)
                        return false;

                    /* Update the Coordinate System */
                    CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, projectionOfEndPt2, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);
                    CurrentMEPCurve = newMEPCurve;
                    CurrentConnector = newConnector;
                    EndPointOfNewMEPCurve = endOfNewMEPCurve;
                    result2 = CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
                }

                return result2;
            }
            else
            {
                // Specific-angle case: the same 1000 mm branch along the chosen axis starts the
                // route.
                XYZ projectionOfNewEndInXOZ = startOfNewMEPCurve + directionOfYFreeCAD * innerLenght / Utility.knFeetToMM;
                EndPointOfNewMEPCurve = projectionOfNewEndInXOZ;
                bool result = CreateMEPCurveAndTeeOrTapFitting(ref newMEPCurve, ref newConnector);
                if (!result)
                    return false;

                /* Update the Coordinate System */
                CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, projectionOfNewEndInXOZ, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);
                CurrentMEPCurve = newMEPCurve;
                CurrentConnector = newConnector;

                bool result2 = false;
                if (shapeOfNewCurve == ConnectorProfileType.Round)
                {
                    EndPointOfNewMEPCurve = endOfNewMEPCurve;
                    result2 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithoutRotate(ref newMEPCurve, ref newConnector);
                }
                else
                {
                    // Non-round specific-angle case: the stub end is slid along Z so that a leg
                    // toward the in-plane image meets the angle list. A 1000 mm leg is drawn that
                    // way, and a final snapped-angle rotated elbow reaches the target.
                    XYZ projectionOfNewEnd = projectionOfEndPointOf1st;
                    EndPointOfNewMEPCurve = projectionOfNewEnd;
                    double angleDegree = 0;
                    XYZ newStartPtForCoordinate = new XYZ(0, 0, 0);
                    XYZ newStartPtForCurrentConnector = new XYZ(0, 0, 0);
                    bool result1 = AdjustNewMEPCurveWithBigSpecificAngle(ref angleDegree, ref newStartPtForCoordinate, ref newStartPtForCurrentConnector);
                    if (!result1)
                        return false;

                    // At zero angle only the start points are moved; result2 is not assigned in
                    // this branch.
                    if (angleDegree <= 0.001)
                    {
                        CurrentConnector.Origin = newStartPtForCurrentConnector;
                        CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
                    }
                    else
                    {
                        CurrentConnector.Origin = newStartPtForCurrentConnector;
                        CoordinateSystemOfRouting.OriginPoint = newStartPtForCoordinate;
                        XYZ directionNewMEPCurveWithProjectEndPt = (projectionOfNewEnd - newStartPtForCoordinate).Normalize();

                        XYZ projectionOfEndPt2 = newStartPtForCoordinate + directionNewMEPCurveWithProjectEndPt * innerLenght / Utility.knFeetToMM;
                        EndPointOfNewMEPCurve = projectionOfEndPt2;
                        result2 = CreateMEPCurveAndElbowFittingWithRotate(ref newMEPCurve, ref newConnector);
                        if (!result2)
                            return false;

                        /* Update the Coordinate System */
                        CoordinateSystemOfRouting.UpdateCoordinateSystemData(RoutingStartFrom.ConnectorOfMEPCurve, projectionOfEndPt2, newConnector.CoordinateSystem.BasisX, newConnector.CoordinateSystem.BasisY, newConnector.CoordinateSystem.BasisZ);
                        CurrentMEPCurve = newMEPCurve;
                        CurrentConnector = newConnector;

                        EndPointOfNewMEPCurve = endOfNewMEPCurve;
                        result2 = CreateMEPCurveAndElbowFittingOfBigSpecificAngleWithRotate(ref newMEPCurve, ref newConnector);
                    }
                }
                return result2;
            }
        }

        /// <summary>
        /// Creates a curve in the selected size, always rotates its section to the host, and
        /// attaches it as a tee branch or a tap according to the junction preference. Missing
        /// fittings throw; any other exception is replaced by a localized
        /// ERevFittingNotAvailableException with the host type name.
        /// </summary>
        private bool CreateMEPCurveAndTeeOrTapFitting(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            CRevCurveElement currentRevCurveElement = new CRevCurveElement(CurrentMEPCurve);
            try
            {
                if (NewMEPCurveDataStruct.selectedJunctionType == PreferredJunctionType.Tee)
                {
                    CRevCurveElement newRevCurveElement = null;
                    CRevConnector newStartRevConnector = null;
                    CRevConnector newEndRevConnector = null;
                    if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                        return false;

                    newRevCurveElement.rotateNormal(currentRevCurveElement);

                    newMEPCurve = newRevCurveElement.mepCurve;
                    newConnector = newEndRevConnector.connector;
                    // Connect with tee
                    CRevProductElement teeFitting = currentRevCurveElement.createTeeBranch(newRevCurveElement);
                    if (teeFitting == null)
                    {
                        // No tee found? Shouldn't happen.
                        string msgCode = CRevString.localStr(882, @"Could not find a matching Junction. Please check the routing preferences of the used type.");
                        msgCode += " (" + currentRevCurveElement.curveType.curveType.Name + ")";
                        throw new ERevFittingNotAvailableException(msgCode);
                    }
                    return true;
                }

                CRevCurveElement tapNewRevCurveElement = null;
                CRevConnector tapNewStartRevConnector = null;
                CRevConnector tapNewEndRevConnector = null;
                if (!CreateNewMEPCurve(ref tapNewRevCurveElement, ref tapNewStartRevConnector, ref tapNewEndRevConnector, true))
                    return false;
                tapNewRevCurveElement.rotateNormal(currentRevCurveElement);

                newMEPCurve = tapNewRevCurveElement.mepCurve;
                newConnector = tapNewEndRevConnector.connector;
                CRevProductElement tapFitting = currentRevCurveElement.connectWithTapAndRotate(tapNewRevCurveElement);
                if (tapFitting == null)
                {
                    string msgCode = CRevString.localStr(882, @"Could not find a matching Junction. Please check the routing preferences of the used type.");
                    msgCode += " (" + currentRevCurveElement.curveType.curveType.Name + ")";
                    throw new ERevFittingNotAvailableException(msgCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Fitting-availability exceptions pass through unchanged, so the user sees the
                // specific message instead of the generic T-connection one.
                if (ex is ERevFittingNotAvailableException)
                    throw;

                string msgCode = CRevString.localStr(66950, @"Can't create T-connection successfully in this case, please try the normal draw command.");
                msgCode += " (" + currentRevCurveElement.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
        }

        /// <summary>
        /// Tries a lateral-tee branch inside a sub-transaction. It commits only when a curve and
        /// fitting were both created, and otherwise rolls back, leaving the document as before.
        /// </summary>
        private bool CreateMEPCurveAndLateralTeeFitting(ref MEPCurve newMEPCurve, ref Connector newConnector)
        {
            bool result = false;
            SubTransaction subTransaction = new SubTransaction(RevitDocument);
            subTransaction.Start();
            try
            {
                // For non-Tee junction types result stays false, so the sub-transaction is rolled
                // back and false is returned.
                if (NewMEPCurveDataStruct.selectedJunctionType == PreferredJunctionType.Tee)
                {
                    result = true;
                    CRevCurveElement currentRevCurveElement = new CRevCurveElement(CurrentMEPCurve);
                    CRevCurveElement newRevCurveElement = null;
                    CRevConnector newStartRevConnector = null;
                    CRevConnector newEndRevConnector = null;
                    if (!CreateNewMEPCurve(ref newRevCurveElement, ref newStartRevConnector, ref newEndRevConnector, true))
                    {
                        result = false;
                        // The exception only jumps to the catch block, which sets the result to
                        // false and leads to rollback.
                        throw new Exception();
                    }

                    newRevCurveElement.rotateNormal(currentRevCurveElement);

                    newMEPCurve = newRevCurveElement.mepCurve;
                    newConnector = newEndRevConnector.connector;
                    // Connect with Lateral-Tee fitting
                    CRevProductElement teeFitting = currentRevCurveElement.createLateralTeeBranch(newRevCurveElement);
                    if (teeFitting == null)
                    {
                        result = false;
                    }

                }
            }
            catch (Exception)
            {
                result = false;
            }

            if (result)
            {
                subTransaction.Commit();
                return true;
            }

            subTransaction.RollBack();
            return false;
        }

        /* Begin of logic for making new segment connect with existing segment */
        private bool ConnectNewSegmentToReferenceSegment(CRevCurveElement newRevCurveElement)
        {
            // Attaches the finished segment to the reference curve, or returns false. The segment
            // must be horizontal or vertical and parallel or perpendicular to the reference.
            // Parallel segments are joined end to end; perpendicular ones get an elbow near a
            // reference end or a tee/tap elsewhere.
            if (referenceMEPCurve == null || newRevCurveElement == null)
                return false;

            if (!newRevCurveElement.isHorizontal() && !newRevCurveElement.isVertical())
                return false; // The direction of new drew segment must be 90 or 0 degree with Z-axis

            // The direction of new drew segment must be 90 or 0 degree with the direction of existing segment 
            if (!CRevGeomUtils.isPerpendicular(referenceMEPCurve.direction, newRevCurveElement.direction, 0.1) && 
                !CRevGeomUtils.isParallel(referenceMEPCurve.direction, newRevCurveElement.direction, 0.1))
                return false;

            if (CRevGeomUtils.isParallel(referenceMEPCurve.direction, newRevCurveElement.direction, 0.1))
            {
                return ConnectTwoCoincidentSegments(newRevCurveElement, referenceMEPCurve);
            }
            else
            {
                if (!IsTwoSegmentsAllowedConnection(newRevCurveElement, referenceMEPCurve))
                    return false;

                // Calculate the distance between terminal points of new segment and terminal points of existing segment
                double distanceToStartOfReferenceSegment = UnitUtils.ConvertFromInternalUnits(EndPointOfNewMEPCurve.DistanceTo(referenceMEPCurve.endConnectors.connectorAt(0).connector.Origin), UnitTypeId.Millimeters);
                double distanceToEndOfReferenceSegment = UnitUtils.ConvertFromInternalUnits(EndPointOfNewMEPCurve.DistanceTo(referenceMEPCurve.endConnectors.connectorAt(1).connector.Origin), UnitTypeId.Millimeters);
                double minDistanceBetweenPoints = Math.Min(distanceToStartOfReferenceSegment, distanceToEndOfReferenceSegment);

                double maxWidthHeightFromReferenceSegment = 0.0;
                if (referenceMEPCurve.dimensions.Shape == ConnectorProfileType.Round)
                {
                    maxWidthHeightFromReferenceSegment = referenceMEPCurve.diameter_mm;
                }
                else
                {
                    maxWidthHeightFromReferenceSegment = Math.Max(referenceMEPCurve.width_mm, referenceMEPCurve.height_mm);
                }
                // Example: a round reference of 200 mm gives a threshold of 103 mm. A target
                // closer than that to either end counts as ending at that end.
                if (minDistanceBetweenPoints < maxWidthHeightFromReferenceSegment / 2 + 3) // If the distance between terminal points of new segment and existing segment is less than the (width and height of existing segment / 2 + 3 mm), the end of new segment is adjusted as the start or end of existing segment
                {
                    // The nearer reference end is moved onto the new end point and the document
                    // regenerated, so the two curves meet for an elbow.
                    if (distanceToStartOfReferenceSegment < distanceToEndOfReferenceSegment)
                    {
                        referenceMEPCurve.endConnectors.connectorAt(0).connector.Origin = EndPointOfNewMEPCurve;
                    }
                    else
                    {
                        referenceMEPCurve.endConnectors.connectorAt(1).connector.Origin = EndPointOfNewMEPCurve;
                    }
                    
                    referenceMEPCurve.OwnerDocument.Regenerate();
                    double maxElbowSpace = newRevCurveElement.curveType.maxElbowSpace(newRevCurveElement.dimensions);
                    maxElbowSpace *= 1000;
                    // The elbow is placed only when its space plus 3 mm fits within the larger end
                    // distance. Example: elbow 150 mm needs at least 153 mm; otherwise the method
                    // returns false with the reference end already moved.
                    if ((maxElbowSpace + 3) <= Math.Max(distanceToStartOfReferenceSegment, distanceToEndOfReferenceSegment))
                    {
                        CRevProductElement elbowFitting = newRevCurveElement.connectWithElbow(referenceMEPCurve);
                        if (elbowFitting == null)
                        {
                            // No Elbow found? Shouldn't happen.
                            string msgCode = CRevString.localStr(878, @"Could not find a matching Elbow. Please check the routing preferences of the used type.");
                            msgCode += " (" + newRevCurveElement.curveType.curveType.Name + ")";
                            throw new ERevFittingNotAvailableException(msgCode);
                        }
                        return true;
                    }
                }
                else // If the distance between terminal points of new segment and existing segment is not less than the (width and height of existing segment / 2 + 3 mm), new segment is connected with existing segment by generating simple tee connection
                {
                    // A target away from both ends attaches as a branch at its point on the
                    // reference.
                    return ConnectTwoSegmentsWithTeeFitting(newRevCurveElement, EndPointOfNewMEPCurve, referenceMEPCurve);
                }
            }

            return false;
        }

        /// <summary>
        /// Joins parallel segments. Equal round sizes join directly. Round meeting non-round uses a
        /// transition. Two non-round sections join directly only when sizes match and normals are
        /// parallel, and use a transition otherwise, provided the normals are parallel or
        /// perpendicular.
        /// </summary>
        private bool ConnectTwoCoincidentSegments(CRevCurveElement newRevCurveElement, CRevCurveElement referenceCurve)
        {
            if (CRevGeomUtils.isParallel(referenceCurve.direction, newRevCurveElement.direction, 0.1)) // The direction of new segment is the same to the direction of existing segment
            {
                // Only equal dimensions with a round new segment join without a fitting; any round
                // mismatch falls to the transition branch.
                if (newRevCurveElement.dimensions.Equals(referenceCurve.dimensions) && newRevCurveElement.dimensions.Shape == ConnectorProfileType.Round) // The same size, circular pipe/duct, directly connect end terminals
                {
                    return referenceCurve.join(newRevCurveElement);
                }
                else if (newRevCurveElement.dimensions.Shape == ConnectorProfileType.Round || referenceCurve.dimensions.Shape == ConnectorProfileType.Round) // They are different size, must connect with round-to-rect/oval Transition
                {
                    CRevProductElement transitionFitting = newRevCurveElement.connectWithTransition(referenceCurve);
                    if (transitionFitting == null)
                    {
                        string msgCode = CRevString.localStr(880, @"Could not find a matching Transition. Please check the routing preferences of the used type.");
                        msgCode += " (" + newRevCurveElement.curveType.curveType.Name + ")";
                        throw new ERevFittingNotAvailableException(msgCode);
                    }
                    return true;
                }
                else
                {
                    // Non-round pairs whose normals are neither parallel nor perpendicular fall
                    // through to false.
                    if (CRevGeomUtils.isParallel(referenceCurve.normal, newRevCurveElement.normal, 0.1) || CRevGeomUtils.isPerpendicular(referenceCurve.normal, newRevCurveElement.normal, 0.1))
                    {
                        if (newRevCurveElement.dimensions.Equals(referenceCurve.dimensions) && CRevGeomUtils.isParallel(referenceCurve.normal, newRevCurveElement.normal, 0.1)) // The pipes/ducts, which are both rectangle/oval, have the same size, and they have the same normal (parallel), directly connect end terminals
                        {
                            return referenceCurve.join(newRevCurveElement);
                        }
                        else // They are different size, must connect with Transition
                        {
                            CRevProductElement transitionFitting = newRevCurveElement.connectWithTransition(referenceCurve);
                            if (transitionFitting == null)
                            {
                                string msgCode = CRevString.localStr(880, @"Could not find a matching Transition. Please check the routing preferences of the used type.");
                                msgCode += " (" + newRevCurveElement.curveType.curveType.Name + ")";
                                throw new ERevFittingNotAvailableException(msgCode);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a perpendicular attachment can be made. Any segment meets a round
        /// reference. A round segment meets a non-round reference only when its direction is
        /// parallel or perpendicular to the reference normal. Two non-round sections also need the
        /// reference direction square to the new normal.
        /// </summary>
        private bool IsTwoSegmentsAllowedConnection(CRevCurveElement newRevCurveElement, CRevCurveElement referenceCurve)
        {
            bool allowedResult = false;
            if (referenceCurve.dimensions.Shape == ConnectorProfileType.Round) // circular existing segment
            {
                allowedResult = true;
            }
            else
            {
                if (newRevCurveElement.dimensions.Shape == ConnectorProfileType.Round) // circular new segment
                {
                    if (CRevGeomUtils.isParallel(newRevCurveElement.direction, referenceCurve.normal, 0.1) || CRevGeomUtils.isPerpendicular(newRevCurveElement.direction, referenceCurve.normal, 0.1))
                    {
                        allowedResult = true;
                    }
                }
                else
                {
                    if (CRevGeomUtils.isParallel(referenceCurve.direction, newRevCurveElement.normal, 0.1) || CRevGeomUtils.isPerpendicular(referenceCurve.direction, newRevCurveElement.normal, 0.1))
                    {
                        if (CRevGeomUtils.isParallel(newRevCurveElement.direction, referenceCurve.normal, 0.1) || CRevGeomUtils.isPerpendicular(newRevCurveElement.direction, referenceCurve.normal, 0.1))
                        {
                            allowedResult = true;
                        }
                    }
                }
            }
            return allowedResult;
        }

        /// <summary>
        /// Attaches the new segment to the reference curve as a tee branch or a tap, according to
        /// the junction preference. Missing fittings throw their own message, and other failures
        /// are converted to the generic T-connection message with the reference type name.
        /// </summary>
        private bool ConnectTwoSegmentsWithTeeFitting(CRevCurveElement newRevCurveElement, XYZ endPointOfNewCurve, CRevCurveElement referenceCurve)
        {
            try
            {
                if (NewMEPCurveDataStruct.selectedJunctionType == PreferredJunctionType.Tee)
                {
                    CRevProductElement teeFitting = referenceCurve.createTeeBranch(newRevCurveElement);
                    if (teeFitting == null)
                    {
                        // No tee found? Shouldn't happen.
                        string msgCode = CRevString.localStr(882, @"Could not find a matching Junction. Please check the routing preferences of the used type.");
                        msgCode += " (" + referenceCurve.curveType.curveType.Name + ")";
                        throw new ERevFittingNotAvailableException(msgCode);
                    }
                }
                else
                {
                    CRevProductElement tapFitting = referenceCurve.connectWithTapAndRotate(newRevCurveElement);
                    if (tapFitting == null)
                    {
                        string msgCode = CRevString.localStr(882, @"Could not find a matching Junction. Please check the routing preferences of the used type.");
                        msgCode += " (" + referenceCurve.curveType.curveType.Name + ")";
                        throw new ERevFittingNotAvailableException(msgCode);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is ERevFittingNotAvailableException)
                    throw;

                string msgCode = CRevString.localStr(66950, @"Can't create T-connection successfully in this case, please try the normal draw command.");
                msgCode += " (" + referenceCurve.curveType.curveType.Name + ")";
                throw new ERevFittingNotAvailableException(msgCode);
            }
            return true;
        }

        /* End of logic for making new segment connect with existing segment */

    }
}
