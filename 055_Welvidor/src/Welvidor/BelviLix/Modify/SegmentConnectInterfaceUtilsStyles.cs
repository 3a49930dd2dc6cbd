using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using BelviLix.Modify.UI;

namespace Welvidor.BelviLix.Modify
{
    /// <summary>
    /// How the picked segments lie to each other, and the joins for each lie: an elbow where two runs meet, a tee or
    /// tap where one run meets another's side, a cross where four meet, a short segment with two elbows between
    /// parallel or skew runs. The modify tools' own fitting families are used where their option is on and the
    /// family can be loaded; otherwise the run type's routing preferences give the fitting.
    /// </summary>
    public partial class SegmentConnectInterfaceUtils
    {
        /// <summary>Sorts two, three or four segments into the connect style they need.</summary>
        public ConnectStyle checkSegmentConnectStyle(List<Element> mainSegments)
        {
            List<CRevCurveElement> curves = mainSegments.Select(e => new CRevCurveElement(e)).ToList();
            if (curves.Count == 2)
            {
                CRevCurveElement a = curves[0], b = curves[1];
                if (CRevGeomUtils.isParallel(a.direction, b.direction, 0.1))
                    return GeomUtils.isTwoElementOnLine(a, b) ? ConnectStyle.TwoParallelConcentric : ConnectStyle.TwoParallelNotConcentric;
                XYZ meet = meetingPoint(a, b);
                if (meet == null)
                    return ConnectStyle.TwoNonCoplanar;
                bool interiorA = isInterior(a, meet), interiorB = isInterior(b, meet);
                return interiorA || interiorB ? ConnectStyle.TwoCoplaneBranch : ConnectStyle.TwoCoplaneElbow;
            }
            if (curves.Count == 3)
            {
                var (mains, branches) = splitMainsAndBranches(curves);
                return mains != null && meetingPoint(mains[0], branches[0]) != null ? ConnectStyle.ThreeCoplaneBranch : ConnectStyle.ThreeNonCoplanar;
            }
            if (curves.Count == 4)
            {
                var (mains, branches) = splitMainsAndBranches(curves);
                return mains != null && branches.Count == 2 && GeomUtils.isTwoElementOnLine(branches[0], branches[1]) && meetingPoint(mains[0], branches[0]) != null
                    ? ConnectStyle.FourCoplaneBranch : ConnectStyle.FourNonCoplanar;
            }
            throw new InvalidOperationException();
        }

        /// <summary>Two parallel runs side by side: a short segment at the first workable angle joins their near ends, with an elbow at each.</summary>
        public ConnectState connectStyleTwoParallelNotConcentric(List<Element> mainSegments, List<double> angleOptions, TalroRiottings mcFittings, bool tryEachAngle)
        {
            ConnectState state = ConnectState.UnkownError;
            foreach (double angle in tryEachAngle ? angleOptions : angleOptions.Take(1).ToList())
            {
                CRevCurveElement first = new CRevCurveElement(mainSegments[0]);
                CRevCurveElement second = new CRevCurveElement(mainSegments[1]);
                state = connectInTransaction(() => joinByLink(first, second, angle), first, RoutingPreferenceRuleGroupType.Elbows);
                if (state == ConnectState.Successful)
                    break;
            }
            return state;
        }

        /// <summary>Two runs meeting at their ends: both are drawn to the meeting point and joined with an elbow.</summary>
        public ConnectState connectStyleTwoCoplaneIntersection(List<Element> mainSegments, TalroRiottings mcFittings)
        {
            CRevCurveElement first = new CRevCurveElement(mainSegments[0]);
            CRevCurveElement second = new CRevCurveElement(mainSegments[1]);
            return connectInTransaction(() =>
            {
                XYZ meet = meetingPoint(first, second);
                if (meet == null)
                    return false;
                setNearEnd(first, meet);
                setNearEnd(second, meet);
                CRevProductElement elbow = first.connectWithElbow(second);
                AddInsulationForFitting(elbow, first, second, null, null);
                AddInsulationForNeighbourByFitting(elbow);
                AddServiceTypeForCableTrayFitting(elbow, first);
                return elbow != null;
            }, first, RoutingPreferenceRuleGroupType.Elbows);
        }

        /// <summary>One run ending on the side of another: a tap where the duct options ask for one, else the main run is split and a tee joins the three.</summary>
        public ConnectState connectStyleTwoCoplaneBranch(List<Element> mainSegments, TalroRiottings mcFittings)
        {
            CRevCurveElement first = new CRevCurveElement(mainSegments[0]);
            CRevCurveElement second = new CRevCurveElement(mainSegments[1]);
            XYZ meet = meetingPoint(first, second);
            CRevCurveElement main = meet != null && isInterior(first, meet) ? first : second;
            CRevCurveElement branch = main == first ? second : first;
            return connectInTransaction(() =>
            {
                if (meet == null)
                    return false;
                setNearEnd(branch, meet);
                if (main.isDuct() && mcFittings.IsDuctNeedTap)
                    return ConnectTwoSegmentsWithTapFitting(main, branch);
                List<CRevConnector> split = main.split(meet);
                if (split.Count < 2)
                    return false;
                CRevCurveElement otherMain = new CRevCurveElement(split[1].owner);
                return connectThreeWithTee(main, otherMain, branch, meet, mcFittings);
            }, main, RoutingPreferenceRuleGroupType.Junctions);
        }

        /// <summary>Two collinear runs and a branch: a tee at the point where the branch meets the main run.</summary>
        public ConnectState connectStyleThreeCoplaneBranch(List<Element> mainSegments, TalroRiottings mcFittings)
        {
            var (mains, branches) = splitMainsAndBranches(mainSegments.Select(e => new CRevCurveElement(e)).ToList());
            if (mains == null)
                return ConnectState.UnkownError;
            return connectInTransaction(() =>
            {
                XYZ meet = meetingPoint(mains[0], branches[0]);
                if (meet == null)
                    return false;
                setNearEnd(branches[0], meet);
                return connectThreeWithTee(mains[0], mains[1], branches[0], meet, mcFittings);
            }, mains[0], RoutingPreferenceRuleGroupType.Junctions);
        }

        /// <summary>Two skew runs: a segment joins their near ends, with an elbow at each.</summary>
        public ConnectState connectStyleTwoNonCoplanar(List<Element> mainSegments, List<double> angleOptions, TalroRiottings mcFittings)
        {
            CRevCurveElement first = new CRevCurveElement(mainSegments[0]);
            CRevCurveElement second = new CRevCurveElement(mainSegments[1]);
            return connectInTransaction(() => joinByLink(first, second, Math.PI / 2), first, RoutingPreferenceRuleGroupType.Elbows);
        }

        /// <summary>Two collinear runs and a skew branch: a segment from the branch's near end square onto the main run, joined to the branch with an elbow and to the main run with a tee.</summary>
        public ConnectState connectStyleThreeNonCoplanar(List<Element> mainSegments, List<double> angleOptions, TalroRiottings mcFittings)
        {
            var (mains, branches) = splitMainsAndBranches(mainSegments.Select(e => new CRevCurveElement(e)).ToList());
            if (mains == null)
                return ConnectState.UnkownError;
            CRevCurveElement branch = branches[0];
            return connectInTransaction(() =>
            {
                CRevConnector branchEnd = branch.endConnectors.nearestOpenConnector(mains[0].startPoint) ?? branch.endConnectors.nearestConnector(mains[0].startPoint);
                XYZ foot = mains[0].projectOf(branchEnd.origin);
                if (foot == null || foot.DistanceTo(branchEnd.origin) < 1e-6)
                    return false;
                CRevCurveElement link = CRevCurveElement.createNewCurve(getCurDoc().GetElement(branch.element.GetTypeId()), branch.level?.Id, branch.mepCurve?.MEPSystem?.GetTypeId(), branchEnd.origin, foot);
                if (link == null)
                    return false;
                link.inheritParameters(branch);
                getCurDoc().Create.NewElbowFitting(branchEnd.connector, link.endConnectors.nearestConnector(branchEnd.origin).connector);
                return connectThreeWithTee(mains[0], mains[1], link, foot, mcFittings);
            }, mains[0], RoutingPreferenceRuleGroupType.Junctions);
        }

        /// <summary>Two pairs of parallel runs: each pair is joined on its own, the first pair first.</summary>
        private ConnectState connectTwoParalleGroupSegment(List<CRevCurveElement> firstGroup, List<CRevCurveElement> secondGroup, List<double> angleOptions, TalroRiottings mcFittings)
        {
            foreach (List<CRevCurveElement> group in new[] { firstGroup, secondGroup })
            {
                List<Element> pair = group.Select(c => c.element).ToList();
                ConnectState state = GeomUtils.isTwoElementOnLine(group[0], group[1])
                    ? connectStyleTwoParallelConcentric(pair, mcFittings)
                    : connectStyleTwoParallelNotConcentric(pair, angleOptions, mcFittings, true);
                if (state != ConnectState.Successful)
                    return state;
            }
            return ConnectState.Successful;
        }

        /// <summary>Four runs at a cross: first and second are the main run (first the larger), third and fourth the branches.</summary>
        private Boolean ConnectFourSegmentsWithCrossFitting(CRevCurveElement firstCurve, CRevCurveElement secondCurve, CRevCurveElement thirdCurve, CRevCurveElement fouthCurve, TalroRiottings mcFittings)
        {
            XYZ meet = meetingPoint(firstCurve, thirdCurve);
            if (meet == null)
                return false;
            foreach (CRevCurveElement curve in new[] { firstCurve, secondCurve, thirdCurve, fouthCurve })
                setNearEnd(curve, meet);
            CRevConnector main1 = firstCurve.endConnectors.nearestConnector(meet);
            CRevConnector main2 = secondCurve.endConnectors.nearestConnector(meet);
            CRevConnector branch1 = thirdCurve.endConnectors.nearestConnector(meet);
            CRevConnector branch2 = fouthCurve.endConnectors.nearestConnector(meet);

            FamilySymbol own = null;
            bool sanitary = false;
            if (firstCurve.isDuct())
                own = firstCurve.isRound() ? (mcFittings.IsCheckRoundDuctCross ? getRoundDuctCrossFitting() : null) : (mcFittings.IsCheckRectDuctCross ? getDuctCrossFitting() : null);
            else if (firstCurve.isCableTray())
                own = mcFittings.IsCheckCableTrayCross ? getCableCrossFitting(IsLadderCableTray(firstCurve.element)) : null;
            else if (firstCurve.isPipePart() && mcFittings.IsCheckDrainageCross && CalleRia.RevitModifyInteraction.PipeSystemClassificationIsSanitary(getCurDoc(), firstCurve.element))
            {
                own = mcFittings.DrainageClampFitting ? getSanitaryClampCrossFitting() : getSanitaryCrossFitting();
                sanitary = true;
            }

            CRevProductElement cross = placeOwnFitting(own, meet, firstCurve);
            bool joined;
            if (cross != null)
                joined = sanitary ? ConnectWithSanitaryCrossFitting(cross, main1, main2, branch1, branch2) : ConnectWithCrossFitting(cross, main1, main2, branch1, branch2);
            else
            {
                FamilyInstance fitting = getCurDoc().Create.NewCrossFitting(main1.connector, main2.connector, branch1.connector, branch2.connector);
                cross = fitting == null ? null : new CRevProductElement(fitting);
                joined = cross != null;
            }
            if (!joined)
                return false;
            AddInsulationForFitting(cross, firstCurve, secondCurve, thirdCurve, fouthCurve);
            AddInsulationForNeighbourByFitting(cross);
            AddServiceTypeForCableTrayFitting(cross, firstCurve);
            return true;
        }

        /// <summary>A drainage pipe branch: a sanitary tee or wye (clamp or plain, as the drainage options say) at the meeting point.</summary>
        private Boolean ConenctThreeSegmetnsWithSanitaryTee(CRevCurveElement mainSegment1, CRevCurveElement mainSegment2, CRevCurveElement branchSegment, TalroRiottings mcFittings)
        {
            XYZ meet = meetingPoint(mainSegment1, branchSegment) ?? mainSegment1.endConnectors.nearestConnector(mainSegment2.startPoint).origin;
            FamilySymbol symbol = mcFittings.DrainageYTeeStyle
                ? (mcFittings.DrainageClampFitting ? getSanitaryClampWyeFitting() : getSanitaryWyeFitting())
                : (mcFittings.DrainageClampFitting ? getSanitaryClampTeeFitting() : getSanitaryTeeFitting());
            CRevConnector main1 = mainSegment1.endConnectors.nearestConnector(meet);
            CRevConnector main2 = mainSegment2.endConnectors.nearestConnector(meet);
            CRevConnector branch = branchSegment.endConnectors.nearestConnector(meet);
            CRevProductElement tee = placeOwnFitting(symbol, meet, mainSegment1);
            bool joined;
            if (tee != null)
                joined = ConnectWithSanitaryTeeFitting(tee, branch, main1, main2);
            else
            {
                tee = branchSegment.connectWithLateralTee(main1, main2);
                joined = tee != null;
            }
            if (!joined)
                return false;
            AddInsulationForFitting(tee, branchSegment, mainSegment1, mainSegment2, null);
            AddInsulationForNeighbourByFitting(tee);
            return true;
        }

        /// <summary>A fitting's insulation carried on to the fittings joined to it that have none.</summary>
        private Boolean AddInsulationForNeighbourByFitting(CRevProductElement fitting)
        {
            if (fitting == null || !fitting.isValid)
                return false;
            Document doc = fitting.element.Document;
            InsulationLiningBase insulation = InsulationLiningBase.GetInsulationIds(doc, fitting.element.Id).Select(id => doc.GetElement(id)).OfType<InsulationLiningBase>().FirstOrDefault();
            if (insulation == null)
                return false;
            string typeName = doc.GetElement(insulation.GetTypeId())?.Name;
            foreach (CRevConnector neighbour in fitting.endNeighbours)
            {
                if (neighbour.owner is FamilyInstance && InsulationLiningBase.GetInsulationIds(doc, neighbour.owner.Id).Count == 0)
                    CRevUtil.insulate(neighbour.owner, insulation.Thickness, typeName);
            }
            return true;
        }

        private bool IsLadderCableTray(Element element) => element is CableTray tray && tray.GetShapeType() == CableTrayShape.Ladder;

        /// <summary>Runs the join in its own transaction; a failed join whose type has no fitting rule for the group reports NoFittinginProject.</summary>
        private ConnectState connectInTransaction(Func<bool> connect, CRevCurveElement typeCurve, RoutingPreferenceRuleGroupType group)
        {
            Transaction trans = new Transaction(getCurDoc(), "Connect");
            if (trans.Start() != TransactionStatus.Started)
                return ConnectState.UnkownError;
            if (m_ignoreErrorWaring)
                SetErrorFailureHandling(trans);
            try
            {
                if (connect())
                    return trans.Commit() == TransactionStatus.Committed ? ConnectState.Successful : ConnectState.RevitCommitError;
                bool noFitting = typeCurve != null && typeCurve.isValid && !typeCurve.isCableTray() && typeCurve.curveType.activeFittingType(group, typeCurve.dimensions) == null;
                if (trans.GetStatus() == TransactionStatus.Started)
                    trans.RollBack();
                return noFitting ? ConnectState.NoFittinginProject : ConnectState.UnkownError;
            }
            catch (Exception)
            {
                if (trans.GetStatus() == TransactionStatus.Started)
                    trans.RollBack();
                return ConnectState.UnkownError;
            }
        }

        /// <summary>Joins the split main run and the branch with a tee: the drainage or lateral tee for pipes, the tools' own tee where its option is on, else the routing preferences' tee.</summary>
        private bool connectThreeWithTee(CRevCurveElement main1, CRevCurveElement main2, CRevCurveElement branch, XYZ meet, TalroRiottings mcFittings)
        {
            if (main1.isPipePart())
                return ConnectThreeSegmentsWithLateralTeeBranch(main1, main2, branch, mcFittings);
            FamilySymbol own = null;
            if (main1.isDuct())
                own = main1.isRound() ? (mcFittings.IsCheckRoundDuctTee ? getRoundDuctTeeFitting() : null) : (mcFittings.IsCheckRectDuctTee ? getDuctTeeFitting() : null);
            else if (main1.isCableTray())
                own = mcFittings.IsCheckCableTrayTee ? getCableTeeFitting(IsLadderCableTray(main1.element)) : null;
            CRevConnector mainConn1 = main1.endConnectors.nearestConnector(meet);
            CRevConnector mainConn2 = main2.endConnectors.nearestConnector(meet);
            CRevConnector branchConn = branch.endConnectors.nearestConnector(meet);
            CRevProductElement tee = placeOwnFitting(own, meet, main1);
            if (tee != null)
            {
                if (!ConnectWithTeeFitting(tee, branchConn, mainConn1, mainConn2))
                    return false;
            }
            else
            {
                tee = branch.connectWithLateralTee(mainConn1, mainConn2);
                if (tee == null)
                    return false;
            }
            AddInsulationForFitting(tee, branch, main1, main2, null);
            AddInsulationForNeighbourByFitting(tee);
            AddServiceTypeForCableTrayFitting(tee, main1);
            return true;
        }

        /// <summary>Places one of the tools' own fittings at the point on the run's level; null when it is off or can't be loaded.</summary>
        private CRevProductElement placeOwnFitting(FamilySymbol symbol, XYZ point, CRevCurveElement run)
        {
            if (symbol == null)
                return null;
            if (!symbol.IsActive)
                symbol.Activate();
            FamilyInstance instance = run.level != null
                ? getCurDoc().Create.NewFamilyInstance(point, symbol, run.level, StructuralType.NonStructural)
                : getCurDoc().Create.NewFamilyInstance(point, symbol, StructuralType.NonStructural);
            return instance == null ? null : new CRevProductElement(instance);
        }

        /// <summary>
        /// Joins the near ends of two runs with a new segment of the first run's type: it leaves the first run at the
        /// angle (radians, as the connect run gives its angle options; the second run's end is drawn to where the segment
        /// meets it) and has an elbow at each end.
        /// </summary>
        private bool joinByLink(CRevCurveElement first, CRevCurveElement second, double angle)
        {
            CRevConnector a = first.endConnectors.OrderBy(c => Math.Min(c.origin.DistanceTo(second.startPoint), c.origin.DistanceTo(second.endPoint))).First();
            CRevConnector b = second.endConnectors.nearestConnector(a.origin);
            XYZ end = b.origin;
            if (CRevGeomUtils.isParallel(first.direction, second.direction, 0.1) && angle > 0 && angle < Math.PI / 2)
            {
                XYZ across = (b.origin - a.origin) - a.direction * (b.origin - a.origin).DotProduct(a.direction);
                end = a.origin + across + a.direction * (across.GetLength() / Math.Tan(angle));
                setNearEnd(second, end);
                b = second.endConnectors.nearestConnector(end);
            }
            if (a.origin.DistanceTo(end) < 1e-6)
                return first.join(second);
            CRevCurveElement link = CRevCurveElement.createNewCurve(getCurDoc().GetElement(first.element.GetTypeId()), first.level?.Id, first.mepCurve?.MEPSystem?.GetTypeId(), a.origin, end);
            if (link == null)
                return false;
            link.inheritParameters(first);
            FamilyInstance elbow1 = getCurDoc().Create.NewElbowFitting(a.connector, link.endConnectors.nearestConnector(a.origin).connector);
            FamilyInstance elbow2 = getCurDoc().Create.NewElbowFitting(link.endConnectors.nearestConnector(end).connector, b.connector);
            return elbow1 != null && elbow2 != null;
        }

        /// <summary>The point where two runs' lines meet (within the overlap tolerance), or null when they pass each other.</summary>
        private XYZ meetingPoint(CRevCurveElement a, CRevCurveElement b)
        {
            if (a.line == null || b.line == null || CRevGeomUtils.isParallel(a.direction, b.direction, 0.1))
                return null;
            XYZ d1 = a.direction, d2 = b.direction, w = a.startPoint - b.startPoint;
            double p = d1.DotProduct(d2), q = d1.DotProduct(w), r = d2.DotProduct(w), denominator = 1 - p * p;
            double s = (p * r - q) / denominator, t = (r - p * q) / denominator;
            XYZ onA = a.startPoint + d1 * s, onB = b.startPoint + d2 * t;
            return onA.DistanceTo(onB) <= getToleranceForOverlappedTwoLine(a, b) ? (onA + onB) / 2 : null;
        }

        /// <summary>Whether the point lies on the run away from both its ends.</summary>
        private bool isInterior(CRevCurveElement curve, XYZ point)
        {
            double along = (point - curve.startPoint).DotProduct(curve.direction);
            double margin = getToleranceForOverlappedTwoLine(curve, curve);
            return along > margin && along < curve.length - margin;
        }

        /// <summary>The collinear pair of runs (the larger first) and the runs that branch off them; no pair gives null mains.</summary>
        private (List<CRevCurveElement>, List<CRevCurveElement>) splitMainsAndBranches(List<CRevCurveElement> curves)
        {
            for (int i = 0; i < curves.Count; i++)
                for (int j = i + 1; j < curves.Count; j++)
                {
                    if (!CRevGeomUtils.isParallel(curves[i].direction, curves[j].direction, 0.1) || !GeomUtils.isTwoElementOnLine(curves[i], curves[j]))
                        continue;
                    List<CRevCurveElement> mains = new List<CRevCurveElement> { curves[i], curves[j] }.OrderByDescending(c => c.dimensions.Area()).ToList();
                    List<CRevCurveElement> branches = curves.Where((c, k) => k != i && k != j).ToList();
                    return (mains, branches);
                }
            return (null, curves);
        }

        /// <summary>Moves the run's end nearest to the point onto the point, keeping its other end.</summary>
        private static void setNearEnd(CRevCurveElement curve, XYZ point)
        {
            Line line = curve.line;
            if (line == null)
                return;
            XYZ start = line.GetEndPoint(0), end = line.GetEndPoint(1);
            bool atStart = start.DistanceTo(point) < end.DistanceTo(point);
            if (point.DistanceTo(atStart ? end : start) < 1e-6)
                return;
            CRevConnector endConnector = curve.endConnectors.nearestConnector(atStart ? start : end);
            ((LocationCurve)curve.element.Location).Curve = atStart ? Line.CreateBound(point, end) : Line.CreateBound(start, point);
            // The end's connector goes with the end.
            endConnector?.moveTo(point);
        }
    }
}
