/*
 * Classifies Revit MEP elements and extracts fitting geometry so that a fitting can be cut at a
 * picked point. The fitting tests first match the element's built-in category and then require
 * exactly two end, curve or physical connectors through IsValidFitting, and IsSHValidMepType
 * combines these with exact-type checks. On the geometry side, GetFittingSplitPlane and
 * GetPickPtFromFamilyInstance build a centreline with GetInstanceOrigiCoarseCurves and then
 * project the pick onto its first curve with GetCurvePickProjectPoint. GetCircleConnectorData and
 * GetRectangleConnectorData then give the section size at that point. All members are static and
 * share no state, and GetModelessWindowPos separately turns the active view's window rectangle
 * into DPI-scaled coordinates.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

namespace DrareRex
{
    /// <summary>
    /// SHRevitCommon
    /// </summary>
    public partial class SHRevitCommon
    {
        /// <summary>
        /// Gets the fabrication mep system type.
        /// </summary>
        /// <param name="fpart">The fpart.</param>
        /// <returns></returns>
        public static BrabeRex.MEPSystem GetFabricationMEPSystemType(FabricationPart fpart)
        {
            // A null part maps to Undefined instead of throwing, so callers can pass the result of
            // an `as` cast directly.
            if (fpart == null)
            {
                return BrabeRex.MEPSystem.Undefined;
            }
            if (fpart.DomainType == ConnectorDomainType.Piping)
            {
                return BrabeRex.MEPSystem.Piping;
            }
            if (fpart.DomainType == ConnectorDomainType.Hvac)
            {
                return BrabeRex.MEPSystem.HVAC;
            }
            // Only the cable tray/conduit domain is left to map here; any other domain value falls
            // through to Undefined.
            return (fpart.DomainType == ConnectorDomainType.CableTrayConduit) ? BrabeRex.MEPSystem.Electrical : BrabeRex.MEPSystem.Undefined;
        }

        /// <summary>
        /// Gets the fabrication insulation.
        /// </summary>
        /// <param name="fpart">The fpart.</param>
        /// <param name="insulThick">The insul thick.</param>
        /// <returns></returns>
        public static bool GetFabricationInsulation(FabricationPart fpart, ref double insulThick)
        {
            // The caller must pass a non-null part, because HasInsulation is read without a guard.
            if (fpart.HasInsulation)
            {
                double value = fpart.InsulationThickness;
                // insulThick is written only when the part has insulation; on false the caller's
                // value stays as it was.
                insulThick = ConvertUtility.ConvertMetricValue(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is sh valid mep type] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsSHValidMepType(Element element)
        {
            // The type comparisons are exact, so subclasses do not match. The && chain stops at
            // the first test that matches, so the three helper checks run only for elements that
            // are none of the listed exact types.
            if (element.GetType() != typeof(Pipe) && element.GetType() != typeof(Duct) && element.GetType() != typeof(CableTray) && element.GetType() != typeof(Conduit) && element.GetType() != typeof(PipeInsulation) && element.GetType() != typeof(DuctInsulation) && element.GetType() != typeof(Mullion) && !IsIFCMEPSegment(element) && !IsFitting(element) && !IsMEPFabricationPart(element))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is mep fabrication part] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsMEPFabricationPart(Element element)
        {
            // Only straight fabrication parts with exactly two connectors, both of type End, in
            // the piping, HVAC or cable tray/conduit domains count as segments.
            if (element.GetType() == typeof(FabricationPart))
            {
                FabricationPart fabricationPart = element as FabricationPart;
                // After the exact type check the cast cannot be null, so the null test never
                // rejects here.
                if (fabricationPart != null && fabricationPart.IsAStraight() && fabricationPart.ConnectorManager.Connectors.Size == 2)
                {
                    foreach (Connector connector in fabricationPart.ConnectorManager.Connectors)
                    {
                        // A single connector of any type other than End, such as a curve
                        // connector, rejects the whole part.
                        if (connector.ConnectorType != ConnectorType.End)
                        {
                            return false;
                        }
                    }
                    return fabricationPart.DomainType == ConnectorDomainType.Piping || fabricationPart.DomainType == ConnectorDomainType.Hvac || fabricationPart.DomainType == ConnectorDomainType.CableTrayConduit;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is i f c MEP segment] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsIFCMEPSegment(Element element)
        {
            // This matches elements whose category is pipe, duct or cable tray curves but which
            // are not MEPCurve subclasses. Conduit curves are not in the list, and elements
            // without a category return false.
            if (!element.GetType().IsSubclassOf(typeof(MEPCurve)) && element.Category != null)
            {
                BuiltInCategory categoryValue = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id);
                if (categoryValue == BuiltInCategory.OST_PipeCurves || categoryValue == BuiltInCategory.OST_DuctCurves || categoryValue == BuiltInCategory.OST_CableTray)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is pipe fitting] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsPipeFitting(Element element)
        {
            // Category is dereferenced without a null check; IsFitting performs that check before
            // calling. For a non-FamilyInstance the `as` cast yields null and IsValidFitting
            // returns false.
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_PipeFitting)
            {
                return IsValidFitting(element as FamilyInstance);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is duct fitting] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsDuctFitting(Element element)
        {
            // Same pattern as IsPipeFitting, for the duct fitting category.
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_DuctFitting)
            {
                if (IsValidFitting(element as FamilyInstance))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is cable tray fitting] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsCableTrayFitting(Element element)
        {
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_CableTrayFitting)
            {
                return IsValidFitting(element as FamilyInstance);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is conduit fitting] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsConduitFitting(Element element)
        {
            if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_ConduitFitting)
            {
                return IsValidFitting(element as FamilyInstance);
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified element is a fitting.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        ///   <c>true</c> if the specified element is a fitting; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFitting(Element element)
        {
            if (element.Category == null)
            {
                return false;
            }
            // The categories are tried in the order pipe, duct, cable tray, conduit, and the first
            // match short-circuits the rest.
            return (IsPipeFitting(element) || IsDuctFitting(element) || IsCableTrayFitting(element) || IsConduitFitting(element)) ? true : false;
        }

        /// <summary>
        /// Determines whether [is rectangle fitting] [the specified element].
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static bool IsRectangleFitting(Element element)
        {
            bool result = false;
            // Unlike IsValidFitting, MEPModel.ConnectorManager is used without a null check here.
            // The method returns true as soon as any end, curve or physical connector has a
            // rectangular profile, so a fitting with one rectangular end and one round end counts
            // as rectangular.
            if (element is FamilyInstance familyInstance)
            {
                ConnectorSet connectors = familyInstance.MEPModel.ConnectorManager.Connectors;
                if (connectors.Size > 0)
                {
                    ConnectorSetIterator connectorSetIterator = connectors.ForwardIterator();
                    // The ConnectorSetIterator needs MoveNext before the first Current, so an
                    // empty set is handled by skipping the loop.
                    if (connectorSetIterator.MoveNext())
                    {
                        while (true)
                        {
                            if (connectorSetIterator.Current is Connector connector && (connector.ConnectorType == ConnectorType.End || connector.ConnectorType == ConnectorType.Curve || connector.ConnectorType == ConnectorType.Physical) && connector.Shape == ConnectorProfileType.Rectangular)
                            {
                                result = true;
                                break;
                            }
                            if (!connectorSetIterator.MoveNext())
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the curve pick project point.
        /// </summary>
        /// <param name="listCurve">The list curve.</param>
        /// <param name="ptPick">The pt pick.</param>
        /// <param name="dParameter">The d parameter.</param>
        /// <param name="ptMid">The point mid.</param>
        /// <param name="normal">The normal.</param>
        /// <param name="length">The length.</param>
        /// <param name="ptList">The point list.</param>
        /// <returns></returns>
        public static bool GetCurvePickProjectPoint(List<Curve> listCurve, XYZ ptPick, ref double dParameter, ref XYZ ptMid, ref XYZ normal, ref double length, ref List<XYZ> ptList)
        {
            bool result = false;
            // Only the first curve is used. With an empty list nothing is written, including
            // ptList, and the method returns false.
            if (listCurve.Count >= 1)
            {
                ptList = new List<XYZ>();
                Curve curve = listCurve[0];
                // The check uses the exact type, so curves that are neither Arc nor Line return
                // false with ptList already replaced by an empty list.
                if (curve.GetType() == typeof(Arc))
                {
                    Arc arc = curve as Arc;
                    if (ptPick == null)
                    {
                        // Without a pick point the curve's midpoint is used, so the projection
                        // lands at normalized parameter 0.5.
                        ptPick = curve.Evaluate(0.5, normalized: true);
                    }
                    IntersectionResult arcProjection = null;
                    try
                    {
                        // A projection that throws is swallowed and treated like a null result,
                        // which makes the method return false.
                        arcProjection = curve.Project(ptPick);
                    }
                    catch (Exception)
                    {
                    }
                    if (arcProjection == null)
                    {
                        return false;
                    }
                    double arcStartParameter = arc.GetEndParameter(0);
                    double arcEndParameter = arc.GetEndParameter(1);
                    // The end parameters are ordered first so that the range test below works
                    // whichever way the parameters run.
                    if (arcStartParameter > arcEndParameter)
                    {
                        double swap = arcEndParameter;
                        arcEndParameter = arcStartParameter;
                        arcStartParameter = swap;
                    }
                    // A tolerance of 0.0001 in parameter units accepts projections just past an
                    // end. For example, with ends 0 and 1.5708, a projected parameter of 1.57085
                    // is still accepted.
                    if (!(arcProjection.Parameter < arcStartParameter - 0.0001) && !(arcProjection.Parameter > arcEndParameter + 0.0001))
                    {
                        // dParameter is stored as a 0–1 fraction along the arc. ComputeDerivatives
                        // at that fraction gives the point on the arc as Origin and the first
                        // derivative as BasisX, which serves as the cut normal without being
                        // normalized here.
                        double normalizedParameter = arc.ComputeNormalizedParameter(arcProjection.Parameter);
                        dParameter = normalizedParameter;
                        Transform transform = arc.ComputeDerivatives(normalizedParameter, normalized: true);
                        ptMid = transform.Origin;
                        normal = transform.BasisX;
                        length = arc.ApproximateLength;
                        // For an arc ptList receives the start, middle and end points; for a line
                        // it receives only the two ends.
                        ptList.Add(arc.Evaluate(0.0, normalized: true));
                        ptList.Add(arc.Evaluate(0.5, normalized: true));
                        ptList.Add(arc.Evaluate(1.0, normalized: true));
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else if (curve.GetType() == typeof(Line))
                {
                    Line line = curve as Line;
                    if (ptPick == null)
                    {
                        ptPick = curve.Evaluate(0.5, normalized: true);
                    }
                    IntersectionResult lineProjection = null;
                    try
                    {
                        lineProjection = curve.Project(ptPick);
                    }
                    catch (Exception)
                    {
                    }
                    if (lineProjection == null)
                    {
                        return false;
                    }
                    double lineStartParameter = line.GetEndParameter(0);
                    double lineEndParameter = line.GetEndParameter(1);
                    if (lineStartParameter > lineEndParameter)
                    {
                        double swap = lineEndParameter;
                        lineEndParameter = lineStartParameter;
                        lineStartParameter = swap;
                    }
                    if (!(lineProjection.Parameter < lineStartParameter - 0.0001) && !(lineProjection.Parameter > lineEndParameter + 0.0001))
                    {
                        // For a line the projected point itself becomes ptMid, and the line's unit
                        // direction becomes the normal.
                        dParameter = line.ComputeNormalizedParameter(lineProjection.Parameter);
                        ptMid = lineProjection.XYZPoint;
                        normal = line.Direction;
                        length = line.ApproximateLength;
                        ptList.Add(line.Evaluate(0.0, normalized: true));
                        ptList.Add(line.Evaluate(1.0, normalized: true));
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether [is valid fitting] [the specified instance].
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if [is valid fitting] [the specified instance]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidFitting(FamilyInstance instance)
        {
            bool result = false;
            // A null instance or a missing connector manager yields false without any connector
            // being read.
            if (instance != null && instance.MEPModel.ConnectorManager != null)
            {
                ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
                List<Connector> list = new List<Connector>();
                ConnectorSetIterator connectorSetIterator = connectors.ForwardIterator();
                if (connectorSetIterator.MoveNext())
                {
                    while (true)
                    {
                        if (connectorSetIterator.Current is Connector connector && (connector.ConnectorType == ConnectorType.End || connector.ConnectorType == ConnectorType.Curve || connector.ConnectorType == ConnectorType.Physical))
                        {
                            list.Add(connector);
                        }
                        if (!connectorSetIterator.MoveNext())
                        {
                            break;
                        }
                    }
                }
                // Exactly two end, curve or physical connectors are required, so a fitting with
                // three such connectors is rejected.
                if (list.Count == 2)
                {
                    _ = list[0];
                    _ = list[1];
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the instance origi coarse curves.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        public static List<Curve> GetInstanceOrigiCoarseCurves(FamilyInstance instance)
        {
            if (instance.MEPModel is MechanicalFitting mechanicalFitting)
            {
                _ = mechanicalFitting.PartType;
            }
            List<Curve> list = new List<Curve>();
            List<Curve> lineList = new List<Curve>();
            // The geometry is requested at coarse detail with non-visible objects included, so
            // curves the view would not draw are still collected.
            Options options = new Options();
            options.ComputeReferences = true;
            options.DetailLevel = ViewDetailLevel.Coarse;
            options.IncludeNonVisibleObjects = true;
            // Curves are collected at the top level and one level inside each GeometryInstance,
            // and arcs and lines go into separate lists. Other curve kinds, solids and deeper
            // nested instances are ignored.
            foreach (GeometryObject item in instance.get_Geometry(options))
            {
                if (item is Curve curve)
                {
                    if (curve.GetType() == typeof(Arc))
                    {
                        list.Add(curve);
                    }
                    else if (curve.GetType() == typeof(Line))
                    {
                        lineList.Add(curve);
                    }
                }
                if (!(item is GeometryInstance geometryInstance))
                {
                    continue;
                }
                using IEnumerator<GeometryObject> enumerator = geometryInstance.GetInstanceGeometry().GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current is Curve instanceCurve)
                    {
                        if (instanceCurve.GetType() == typeof(Arc))
                        {
                            list.Add(instanceCurve);
                        }
                        else if (instanceCurve.GetType() == typeof(Line))
                        {
                            lineList.Add(instanceCurve);
                        }
                    }
                }
            }
            // If any arc is found, the arcs alone are returned in geometry order and the lines are
            // dropped, and callers then project onto the first arc.
            if (list.Count == 0)
            {
                // Exactly two lines are treated as the legs of a corner, and an arc is built to
                // replace them.
                if (lineList.Count == 2)
                {
                    if (lineList[0] is Line lineA && lineList[1] is Line lineB)
                    {
                        XYZ corner;
                        XYZ startPoint;
                        XYZ endPoint;
                        XYZ directionA;
                        XYZ directionB;
                        // The four branches pick the shared corner and orient both directions away
                        // from it. The last branch is taken whenever none of the first three
                        // endpoint matches holds, using lineA's end 1 as the corner.
                        if (lineA.GetEndPoint(0).IsAlmostEqualTo(lineB.GetEndPoint(0)))
                        {
                            corner = lineA.GetEndPoint(0);
                            startPoint = lineA.GetEndPoint(1);
                            endPoint = lineB.GetEndPoint(1);
                            directionA = lineA.Direction;
                            directionB = lineB.Direction;
                        }
                        else if (lineA.GetEndPoint(0).IsAlmostEqualTo(lineB.GetEndPoint(1)))
                        {
                            corner = lineA.GetEndPoint(0);
                            startPoint = lineA.GetEndPoint(1);
                            endPoint = lineB.GetEndPoint(0);
                            directionA = lineA.Direction;
                            directionB = lineB.Direction.Negate();
                        }
                        else if (lineA.GetEndPoint(1).IsAlmostEqualTo(lineB.GetEndPoint(1)))
                        {
                            corner = lineA.GetEndPoint(1);
                            startPoint = lineA.GetEndPoint(0);
                            endPoint = lineB.GetEndPoint(0);
                            directionA = lineA.Direction.Negate();
                            directionB = lineB.Direction.Negate();
                        }
                        else
                        {
                            corner = lineA.GetEndPoint(1);
                            startPoint = lineA.GetEndPoint(0);
                            endPoint = lineB.GetEndPoint(1);
                            directionA = lineA.Direction.Negate();
                            directionB = lineB.Direction;
                        }
                        if (directionA != null && directionB != null)
                        {
                            // lineA's length is used as the leg length for both sides. Worked
                            // example: corner at the origin, start (1,0,0) and end (0,1,0) give a
                            // half angle of 45°, tangentLength 1 and cornerDistance ≈1.414. The
                            // third point is then 0.414 along the bisector at about
                            // (0.293,0.293,0), which is the midpoint of the tangent arc centred at
                            // (1,1,0).
                            double halfAngle = directionA.AngleTo(directionB) * 0.5;
                            double tangentLength = Math.Tan(halfAngle) * lineA.Length;
                            double cornerDistance = lineA.Length / Math.Cos(halfAngle);
                            // The bisector runs from the corner to the midpoint of the chord
                            // between the two far ends, and it is normalized before being scaled.
                            XYZ bisector = startPoint * 0.5 + endPoint * 0.5 + corner.Negate();
                            bisector = bisector.Normalize();
                            XYZ arcPoint = corner + bisector * (cornerDistance - tangentLength);
                            Arc arc = Arc.Create(startPoint, endPoint, arcPoint);
                            list.Add(arc);
                            return list;
                        }
                    }
                }
                // This is reached when no arc was found and the lines were not exactly two. The
                // fallback is a straight line between the connector origins, used only when there
                // are exactly two of them; otherwise an empty list is returned, and
                // GetCurvePickProjectPoint then reports false.
                List<XYZ> ptList = null;
                GetConnectorPtList(instance, ref ptList);
                if (ptList != null && ptList.Count == 2)
                {
                    Line connectorLine = Line.CreateBound(ptList[0], ptList[1]);
                    list.Add(connectorLine);
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the fitting split plane.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="ptPick">The pt pick.</param>
        /// <param name="dParameter">The d parameter.</param>
        /// <param name="ptMid">The point mid.</param>
        /// <param name="normal">The normal.</param>
        /// <param name="length">The length.</param>
        /// <param name="ptList">The point list.</param>
        /// <returns></returns>
        public static bool GetFittingSplitPlane(FamilyInstance instance, XYZ ptPick, ref double dParameter, ref XYZ ptMid, ref XYZ normal, ref double length, ref List<XYZ> ptList)
        {
            if (instance != null)
            {
                // This chains the centreline extraction with the pick projection, so the outputs
                // are the same as GetCurvePickProjectPoint on the fitting's first curve.
                return GetCurvePickProjectPoint(GetInstanceOrigiCoarseCurves(instance), ptPick, ref dParameter, ref ptMid, ref normal, ref length, ref ptList);
            }
            return false;
        }

        /// <summary>
        /// Gets the circle connector data.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="dRadio">The d radio.</param>
        /// <param name="dDiameter">The d diameter.</param>
        /// <returns></returns>
        public static bool GetCircleConnectorData(FamilyInstance instance, double dRadio, ref double dDiameter)
        {
            bool result = false;
            if (instance == null)
            {
                return false;
            }
            ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
            // The connector set must hold exactly two connectors in total, of any type.
            if (connectors.Size == 2)
            {
                List<double> list = new List<double>();
                ConnectorSetIterator connectorSetIterator = connectors.ForwardIterator();
                if (connectorSetIterator.MoveNext())
                {
                    while (true)
                    {
                        if (connectorSetIterator.Current is Connector connector && (connector.ConnectorType == ConnectorType.End || connector.ConnectorType == ConnectorType.Curve || connector.ConnectorType == ConnectorType.Physical))
                        {
                            // A connector of a qualifying type whose profile is neither round nor
                            // oval stops the scan, which leaves fewer than two diameters and makes
                            // the method return false.
                            if (connector.Shape != ConnectorProfileType.Round && connector.Shape != ConnectorProfileType.Oval)
                            {
                                break;
                            }
                            list.Add(connector.Radius * 2.0);
                        }
                        if (!connectorSetIterator.MoveNext())
                        {
                            break;
                        }
                    }
                }
                if (list.Count == 2)
                {
                    // This linearly interpolates between the two diameters in iteration order,
                    // where dRadio 0 gives the first and 1 gives the second. Example: diameters
                    // 0.5 and 0.3 with dRadio 0.25 give 0.5×0.75 + 0.3×0.25 = 0.45.
                    double diameter = list[0] * (1.0 - dRadio);
                    diameter += list[1] * dRadio;
                    dDiameter = diameter;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the rectangle connector data.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="ptMid">The point mid.</param>
        /// <param name="normal">The normal.</param>
        /// <param name="ptNewMid">The point new mid.</param>
        /// <param name="dWidth">Width of the d.</param>
        /// <param name="dHeight">Height of the d.</param>
        /// <returns></returns>
        public static bool GetRectangleConnectorData(FamilyInstance instance, XYZ ptMid, XYZ normal, ref XYZ ptNewMid, ref double dWidth, ref double dHeight)
        {
            if (instance == null)
            {
                return false;
            }
            // The box's Length is reported as dWidth and its Width as dHeight, while its Height is
            // only required to exceed the 0.0001 tolerance.
            IFCExchangerData.Box3D instanceCutBox = GetInstanceCutBox(instance, ptMid, normal);
            double length = instanceCutBox.Length;
            if (length >= 0.0001)
            {
                double width = instanceCutBox.Width;
                if (width >= 0.0001 && instanceCutBox.Height >= 0.0001)
                {
                    dWidth = length;
                    dHeight = width;
                    // The centre is copied into a new XYZ instead of being handed over as the
                    // box's own point.
                    ptNewMid = new XYZ(instanceCutBox.CenterPoint.X, instanceCutBox.CenterPoint.Y, instanceCutBox.CenterPoint.Z);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the pick pt from family instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="ptPick">The pt pick.</param>
        /// <param name="ptMid">The point mid.</param>
        /// <returns></returns>
        public static bool GetPickPtFromFamilyInstance(FamilyInstance instance, XYZ ptPick, ref XYZ ptMid)
        {
            // Only ptMid is reported; the parameter, normal, length and point list are locals that
            // are discarded.
            List<XYZ> ptList = null;
            if (instance == null)
            {
                return false;
            }
            List<Curve> instanceOrigiCoarseCurves = GetInstanceOrigiCoarseCurves(instance);
            double dParameter = 0.0;
            XYZ normal = null;
            double length = 0.0;
            ptList = null;
            return GetCurvePickProjectPoint(instanceOrigiCoarseCurves, ptPick, ref dParameter, ref ptMid, ref normal, ref length, ref ptList);
        }

        /// <summary>
        /// Gets the connector point list.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="ptList">The point list.</param>
        public static void GetConnectorPtList(FamilyInstance instance, ref List<XYZ> ptList)
        {
            // ptList is assigned only when connectors exist, so otherwise the caller's value, such
            // as the null passed from GetInstanceOrigiCoarseCurves, stays as it was. Every
            // connector's origin is added regardless of connector type, in set order.
            if (instance.MEPModel.ConnectorManager != null)
            {
                ConnectorSet connectors = instance.MEPModel.ConnectorManager.Connectors;
                if (connectors != null && connectors.Size > 0)
                {
                    ptList = new List<XYZ>();
                    foreach (Connector item in connectors)
                    {
                        XYZ origin = item.Origin;
                        ptList.Add(origin);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the modeless window position.
        /// </summary>
        /// <param name="activeUiDoc">The active UI doc.</param>
        /// <param name="topPos">The top position.</param>
        /// <param name="leftPos">The left position.</param>
        /// <returns></returns>
        public static bool GetModelessWindowPos(UIDocument activeUiDoc, ref double topPos, ref double leftPos)
        {
            // The open UI views are searched for the one showing the document's active view, and
            // the method returns false if none matches.
            IEnumerator<UIView> enumerator = activeUiDoc.GetOpenUIViews().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    UIView current = enumerator.Current;
                    if (current.ViewId.Equals(activeUiDoc.ActiveView.Id))
                    {
                        // The two device-context values read here are named dpiX and dpiY, and the
                        // handle is released right after reading them.
                        IntPtr deviceContext = User32.GetDC(IntPtr.Zero);
                        int dpiX = User32.GetDeviceCaps(deviceContext, 88);
                        int dpiY = User32.GetDeviceCaps(deviceContext, 90);
                        User32.ReleaseDC(IntPtr.Zero, deviceContext);
                        // Values of zero or below fall back to 96, which gives a scale of 1.
                        dpiX = ((dpiX <= 0) ? 96 : dpiX);
                        dpiY = ((dpiY <= 0) ? 96 : dpiY);
                        Rectangle windowRectangle = current.GetWindowRectangle();
                        // Pixel coordinates are divided by value/96. For example, a value of 144
                        // gives a scale of 1.5, so a Top of 300 becomes 200.
                        topPos = windowRectangle.Top / (dpiX / 96.0);
                        leftPos = windowRectangle.Left / (dpiY / 96.0);
                        return true;
                    }
                }
            }
            finally
            {
                // The finally block disposes the enumerator even when the match returns early from
                // inside the loop.
                enumerator.Dispose();
            }
            return false;
        }
    }
}
