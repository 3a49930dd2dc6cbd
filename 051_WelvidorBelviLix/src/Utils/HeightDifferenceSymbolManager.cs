/*
 * Redraws height-difference arcs for pipe fittings in plan views. Update takes the editable floor,
 * ceiling, engineering and area plans among the view ids in fittingsByView. It deletes the detail
 * curves in them that carry the SegmentHeightDiff setting, then runs every family instance of each
 * view through partPassedByRules. That check finds the two connected end connectors, orders them
 * by height, and combines a bend-plane test, connector tests and a bend-angle test against the
 * allowedRules flags. A fitting that passes gets an arc at its lower connector, and one at its
 * upper connector too when both connectors slope downward; each arc is tagged so the next Update
 * deletes it. Because it deletes and creates elements, Update must run inside an open Revit
 * transaction.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Utils
{
    public class HeightDifferenceSymbolManager
    {
        /// <summary>
        /// Keyed by view id; Update takes its candidate views from these keys and the fittings to
        /// test from the matching provider's Elements.
        /// </summary>
        private Dictionary<ElementId, IElementProvider> fittingsByView;
        /// <summary>
        /// Supplies the arc's opening angle, the diameter for each view scale, the line style and
        /// the pin state that drawSymbol uses.
        /// </summary>
        private HeightDifferenceArcSymbolOptions options;
        private Autodesk.Revit.DB.Document projectDocument;

        /// <summary>
        /// A test keeps a fitting only when the flag for its case is set here. The tests only AND
        /// into isPassed, so a case whose flag is absent, such as InclinedBendPlane or
        /// BothCnctrNegativeSlope, rejects the fitting and no later test can admit it again.
        /// </summary>
        HeightDifferenceSymbolRules allowedRules = HeightDifferenceSymbolRules.LowerCnctrNoSlope |
                                                    HeightDifferenceSymbolRules.UperVerticalPipe |
                                                    HeightDifferenceSymbolRules.BendAngleRange5To85;
        public HeightDifferenceSymbolManager(Autodesk.Revit.DB.Document projectDocument, Dictionary<ElementId, IElementProvider> fittingsByViewIn, HeightDifferenceArcSymbolOptions optionsIn)
        {
            this.fittingsByView = fittingsByViewIn;
            this.options = optionsIn;
            this.projectDocument = projectDocument;
        }
        public void Update()
        {
            if (projectDocument == null)
            {
                return;
            }

            // The views collected here are both cleared and redrawn, so a view that cannot be
            // edited keeps its old arcs and gets no new ones.
            List<View> viewSetForDeletion = new List<View>();

            foreach (var key in fittingsByView.Keys)
            {
                View view = projectDocument.GetElement(key) as View;

                if (view != null)
                {
                    if ((view.ViewType == ViewType.FloorPlan ||
                         view.ViewType == ViewType.CeilingPlan ||
                         view.ViewType == ViewType.EngineeringPlan ||
                         view.ViewType == ViewType.AreaPlan) &&
                         Common.Element.ElementBase.PermissionToEditElement(view.Document, view.Id))
                    {
                            viewSetForDeletion.Add(view);
                    }
                }
            }
            // Deleting before drawing keeps arcs from piling up when Update runs more than once.
            DeleteSymbols(viewSetForDeletion);

            //View which symbols is drawn
            MTrace.WriteLine(MTrace.Note, $"Symbol drawing started");
            foreach (View view in viewSetForDeletion)
            {
                // get elements
                IEnumerable<Element> elements = fittingsByView[view.Id].Elements;

                foreach (Element e in elements)
                {
                    // Only family instances are tested; any other element from the provider is
                    // skipped.
                    FamilyInstance IsFittingElbow = e as FamilyInstance;
                    if (IsFittingElbow != null)
                    {
                        Connector connector;
                        Connector connector1;
                        bool isBothCnctrNgtvSloped = false;

                        if (partPassedByRules(IsFittingElbow, out connector, out connector1, out isBothCnctrNgtvSloped))
                        {
                            // connector is the lower connector, as ordered by getConnectors.
                            drawSymbol(view, IsFittingElbow, connector);

                            if (isBothCnctrNgtvSloped)
                            {
                                drawSymbol(view, IsFittingElbow, connector1);
                            }
                        }
                    }
                }
            }
            MTrace.WriteLine(MTrace.Note, $"Symbol drawing ended");
        }

        public static void DeleteSymbols(List<View> viewSetForDeletion)
        {
            MTrace.WriteLine(MTrace.Note, $"Symbol deletion started");
            // This return comes before viewSetForDeletion[0] is read, and the final Delete uses
            // that view's document for every view, so all views must share one document.
            if (viewSetForDeletion.Count == 0)
            {
                return;
            }

            List<ElementId> curvesToDel = new List<ElementId>();

            foreach (View v in viewSetForDeletion)
            {
                if (Common.Element.ElementBase.PermissionToEditElement(v.Document, v.Id))
                {
                    getSymbols(v, curvesToDel);
                }
            }

            // ok to delete all
            viewSetForDeletion[0].Document.Delete(curvesToDel);
            MTrace.WriteLine(MTrace.Note, $"Symbol deletion ended");
        }

        private static void getSymbols(View view, List<ElementId> curvesToDel)
        {
            // Scans the Lines category in this view and keeps only DetailCurves with a non-empty
            // SegmentHeightDiff value, which drawSymbol writes on every arc it creates; other
            // detail lines are left alone.
            List<Element> detailCurves = ElementIter.ElementInstances(view.Document, new List<BuiltInCategory> { BuiltInCategory.OST_Lines }, view.Id);
            foreach (Element e in detailCurves)
            {
                DetailCurve curveEl = e as DetailCurve;
                if (curveEl != null)
                {
                    CRevElementSettings data = new CRevElementSettings(curveEl);
                    string d = data.value(CRevSettingNames.SegmentHeightDiff);
                    if (!string.IsNullOrEmpty(d) &&
                        Common.Element.ElementBase.PermissionToEditElement(view.Document, curveEl.Id))
                    {
                        // Each marked curve is unpinned before its id is queued, since drawSymbol
                        // may have pinned it according to options.IsPinned.
                        curveEl.Pinned = false;
                        curvesToDel.Add(curveEl.Id);
                    }
                }
            }
        }
        /// <summary>
        /// Draws one arc centred on the connector origin as flattened by ToXy, opening by
        /// options.AngleRadians and bisected by the flattened connector direction.
        /// </summary>
        private void drawSymbol(View view, FamilyInstance elbow, Connector connector)
        {
            XYZ origin = connector.Origin;
            XYZ normal = connector.CoordinateSystem.BasisZ;
            XYZ ogZero = origin.ToXy();
            XYZ normalV2 = normal.ToXy().Normalize();

            // A direction with no horizontal part, as for a vertical connector, leaves nothing to
            // rotate, so no arc is drawn.
            if (normalV2.GetLength() < 1e-6)
            {
                return;
            }
            // Two x axis
            XYZ ogX1 = normalV2.RotateOnPlane(XYZ.Zero, XYZ.BasisZ, options.AngleRadians / 2, true).Normalize();
            XYZ ogX2 = normalV2.RotateOnPlane(XYZ.Zero, XYZ.BasisZ, options.AngleRadians / 2, false).Normalize();

            // The diameter from options is in millimetres; half of it, converted to Revit internal
            // feet, is the radius. For example, a 6 mm diameter gives 3 mm, about 0.00984 ft.
            double radius = UnitUtils.ConvertToInternalUnits(getDiamater(view.Scale) / 2, UnitTypeId.Millimeters);
            // All three points lie radius away from ogZero. Following Arc.Create(end0, end1,
            // pointOnArc), startPoint and midlPoint are the two ends, and endPoint, on the
            // connector direction, is the point between them on the arc.
            XYZ startPoint = ogZero.Add(ogX1.Multiply(radius));
            XYZ midlPoint = ogZero.Add(ogX2.Multiply(radius));
            XYZ endPoint = ogZero.Add(normalV2.Multiply(radius));

            try
            {
                // Coincident points, as with a zero radius, make Arc.Create throw; the catch logs
                // the message and the fitting is left without an arc.
                Arc arc = Arc.Create(startPoint, midlPoint, endPoint);
                DetailCurve dc = projectDocument.Create.NewDetailCurve(view, arc);
                Element lineStyleEl = projectDocument.GetElement(options.LineStyle);
                dc.LineStyle = lineStyleEl;
                dc.Pinned = options.IsPinned;
                CRevElementSettings data = new CRevElementSettings(dc);
                // This non-empty marker is what getSymbols looks for when it deletes arcs.
                data.setValue(CRevSettingNames.SegmentHeightDiff, dc.UniqueId);
                data.saveWithoutCommit();
            }
            catch (Exception ex)
            {
                MTrace.WriteLine(MTrace.Error, ex.Message);
            }
        }


        /// <summary>
        /// Takes the bend's deviation from a straight run in radians and converts it to degrees. A
        /// 45° elbow has connector directions 135° apart, so the deviation is 45°; that falls in
        /// the 5–85 band and keeps isPassed unchanged, because BendAngleRange5To85 is allowed. Each
        /// bound is widened by 0.1° past its nominal value.
        /// </summary>
        private void partPassedByAngle(double angRad, bool isBothCnctrNgtvSloped, ref bool isPassed)
        {
            double angle = angRad / Math.PI * 180;
            if (angle <= 4.9)
            {
                isPassed = false;
                return;
            }

            // angle between 5 - 85 and at least one connector has negative slope 
            if (angle > 4.9 && angle < 85.1 && !isBothCnctrNgtvSloped)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.BendAngleRange5To85) == HeightDifferenceSymbolRules.BendAngleRange5To85;
                isPassed &= rule;
                return;
            }

            // angle between 15 - 90 but both connectors have negative slope 
            if (angle > 14.9 && angle < 90.1)
            {
                if (isBothCnctrNgtvSloped)
                {
                    bool rule = (allowedRules & HeightDifferenceSymbolRules.BendAngleRange15To90) == HeightDifferenceSymbolRules.BendAngleRange15To90;
                    isPassed &= rule;
                    return;
                }
            }

            // Anything outside the bands fails, such as a 90° elbow without two downward
            // connectors or a bend under 14.9° that has two.
            isPassed = false;
        }
        /// <summary>
        /// Looks up the view scale and falls back to the entry under key 0; if neither exists,
        /// TryGetValue leaves d at 0.
        /// </summary>
        private double getDiamater(int scale)
        {
            double d = 0;
            if(options.DiametersByScale.TryGetValue(scale, out d))
            {
                return d;
            }
            options.DiametersByScale.TryGetValue(0, out d);

            return d;
        }

        /// <summary>
        /// Takes the connected End connectors; a third one overwrites connector2, so only the first
        /// and last count. With fewer than two it returns false and leaves both outputs null. At
        /// equal heights, connector2 becomes the lower one.
        /// </summary>
        private bool getConnectors(FamilyInstance fittingIns, out Connector lowerCnc, out Connector upperCnc)
        {
            lowerCnc = null;
            upperCnc = null;

            Connector connector1 = null;
            Connector connector2 = null;

            foreach (Connector connector in fittingIns.MEPModel.ConnectorManager.Connectors)
            {
                if (connector.ConnectorType == ConnectorType.End &&
                    connector.IsConnected == true)
                {
                    if (connector1 == null)
                    {
                        connector1 = connector;
                    }
                    else
                    {
                        connector2 = connector;
                    }
                }
            }

            if (connector1 == null || connector2 == null)
            {
                return false;
            }

            if (connector1.Origin.Z < connector2.Origin.Z)
            {
                lowerCnc = connector1;
                upperCnc = connector2;
            }
            else
            {
                lowerCnc = connector2;
                upperCnc = connector1;
            }

            return true;
        }

        /// <summary>
        /// A zero cross product with the global Z axis means the connector points straight up or
        /// straight down.
        /// </summary>
        private void partPassedByConnectors(Connector lowerConnector, Connector upperConnector, ref bool isPassed, ref bool isBothCnctrNgtvSloped)
        {
            // check vertical pipes
           bool lowerVerticPipe = (lowerConnector.CoordinateSystem.BasisZ.CrossProduct(XYZ.BasisZ)).GetLength() < 1e-6;
            bool upperVerticPipe = (upperConnector.CoordinateSystem.BasisZ.CrossProduct(XYZ.BasisZ)).GetLength() < 1e-6;

            if (!lowerVerticPipe && !upperVerticPipe)
            {
                // These are each direction's angles to its flattened copy, that is, its tilt from
                // horizontal. The both-sloped case needs both above 0.5° and both pointing down;
                // it sets isBothCnctrNgtvSloped and skips the remaining tests.
                double angleCnct1 = lowerConnector.CoordinateSystem.BasisZ.AngleTo((lowerConnector.CoordinateSystem.BasisZ.ToXy()));
                double angleCnct2 = upperConnector.CoordinateSystem.BasisZ.AngleTo((upperConnector.CoordinateSystem.BasisZ.ToXy()));

                if (angleCnct1 > 0.5 / 180 * Math.PI && lowerConnector.CoordinateSystem.BasisZ.Z < 0 &&
                    angleCnct2 > 0.5 / 180 * Math.PI && upperConnector.CoordinateSystem.BasisZ.Z < 0)
                {
                    bool rule = (allowedRules & HeightDifferenceSymbolRules.BothCnctrNegativeSlope) == HeightDifferenceSymbolRules.BothCnctrNegativeSlope;
                    isPassed &= rule;
                    isBothCnctrNgtvSloped = true;
                    return;
                }
            }

            if (lowerVerticPipe)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.LowerVerticalPipe) == HeightDifferenceSymbolRules.LowerVerticalPipe;
                isPassed &= rule;
            }

            if (upperVerticPipe)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.UperVerticalPipe) == HeightDifferenceSymbolRules.UperVerticalPipe;
                isPassed &= rule;
            }


            // A vertical lower connector has no horizontal part, so the slope test below is
            // skipped.
            XYZ xy = lowerConnector.CoordinateSystem.BasisZ.ToXy();
            if (xy.GetLength() < 1e-6)
            {
                return;
            }

            // check the connectors slope
            double slope = lowerConnector.CoordinateSystem.BasisZ.Z / xy.GetLength() * 100;

            // slope is rise over run in percent, so 0.8 means 8 per mille. BasisZ (1, 0, -0.005)
            // gives -0.5 and takes this branch, while (1, 0, -0.02) gives -2, matches no branch
            // and leaves isPassed unchanged.
            if (slope < 0 && Math.Abs(slope) < 0.8)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.LowerCnctr8perMilleLessNegtvSlope) == HeightDifferenceSymbolRules.LowerCnctr8perMilleLessNegtvSlope;
                isPassed &= rule;
                return;
            }
            else if (slope > 0.0001)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.LowerCnctrPostvSlope) == HeightDifferenceSymbolRules.LowerCnctrPostvSlope;
                isPassed &= rule;
                return;
            }
            else if (Math.Abs(slope) < 0.000001)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.LowerCnctrNoSlope) == HeightDifferenceSymbolRules.LowerCnctrNoSlope;
                isPassed &= rule;
            }
        }

        /// <summary>
        /// Starts from true and lets each test only clear it. The boolean that getConnectors
        /// returns is not read; its failure shows up here as null connectors.
        /// </summary>
        private bool partPassedByRules(FamilyInstance fittingIns, out Connector lowerConnector, out Connector upperConnector, out bool isBothCnctrNgtvSloped)
        {
            bool isPassed = true;
            isBothCnctrNgtvSloped = false;

            // get connectors
            lowerConnector = null;
            upperConnector = null;
            getConnectors(fittingIns, out lowerConnector, out upperConnector);

            if (lowerConnector == null || upperConnector == null)
            {
                MTrace.WriteLine(MTrace.Error, $"Connector error at : {fittingIns.Id}");
                return false;
            }

            // check in which plane the bend lies
            XYZ crossAngle = fittingIns.HandOrientation.CrossProduct(fittingIns.FacingOrientation);
            // The cross product of HandOrientation and FacingOrientation is normal to the plane
            // they span. Unless that normal is horizontal to within 1e-3 rad, the plane is not
            // vertical and the InclinedBendPlane flag decides.
            bool isIncldPlaneInRvt = crossAngle.ToXy().GetLength() < 1e-6 || crossAngle.AngleTo(crossAngle.ToXy()) > 1e-3;
            
            if (isIncldPlaneInRvt)
            {
                bool rule = (allowedRules & HeightDifferenceSymbolRules.InclinedBendPlane) == HeightDifferenceSymbolRules.InclinedBendPlane;
                isPassed &= rule;
            }

            // check the upper and lower connector slopes 
            partPassedByConnectors(lowerConnector, upperConnector, ref isPassed, ref isBothCnctrNgtvSloped);

            // check the bend angle
            double angle1 = lowerConnector.CoordinateSystem.BasisZ.AngleTo(upperConnector.CoordinateSystem.BasisZ);
            // Connector directions on a straight run are 180° apart, so π minus their angle is the
            // bend's deviation; a 90° elbow gives 90°.
            double angle2 = Math.PI - angle1;
            partPassedByAngle(angle2, isBothCnctrNgtvSloped, ref isPassed);

            return isPassed;
        }
    }
}
