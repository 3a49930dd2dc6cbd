// BelviLix element and calculation layer (Welvidor.BelviLix): a curve's branch joints (tee, cross, tap) and the joints it keeps while it moves.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveElement
    {
        private readonly XYZ m_initialDirection;

        /// <summary>Whether the curve now runs the other way than when it was taken (an end was moved past the other).</summary>
        public bool hasModifiedOppositeDirection => m_initialDirection != null && direction != null && m_initialDirection.DotProduct(direction) < 0;

        /// <summary>Breaks the curve where the branch's axis meets it and joins both pieces and the branch with a tee.</summary>
        public CRevProductElement createTeeBranch(CRevCurveElement branch)
        {
            var main = splitForBranch(branch);
            return main == null ? null : branch.connectWithLateralTee(main[0], main[1]);
        }

        /// <summary>A tee for a branch that meets the curve at another angle than a right one.</summary>
        public CRevProductElement createLateralTeeBranch(CRevCurveElement branch) => createTeeBranch(branch);

        /// <summary>Breaks the curve where the two branches meet it and joins the pieces and both branches with a cross.</summary>
        public CRevProductElement createXBranch(CRevCurveElement branch1, CRevCurveElement branch2)
        {
            var main = splitForBranch(branch1);
            if (main == null) return null;
            var mid = (main[0].origin + main[1].origin) / 2;
            var end1 = branch1.endConnectors.nearestOpenConnector(mid);
            var end2 = branch2.endConnectors.nearestOpenConnector(mid);
            if (end1 == null || end2 == null) return null;
            return Product(element.Document.Create.NewCrossFitting(main[0].connector, main[1].connector, end1.connector, end2.connector));
        }

        /// <summary>Joins three curves that meet at one point with a tee: the two that lie on one line are the run, the third the branch.</summary>
        public static CRevProductElement createTeeBranch(CRevCurveElement curve1, CRevCurveElement curve2, CRevCurveElement curve3)
        {
            var curves = new List<CRevCurveElement> { curve1, curve2, curve3 };
            if (curves.Any(c => c?.direction == null)) return null;
            var branch = curves.FirstOrDefault(b =>
            {
                var others = curves.Where(c => c != b).ToList();
                return CRevGeomUtils.isParallel(others[0].direction, others[1].direction, 0.1);
            }) ?? curve3;
            var run = curves.Where(c => c != branch).ToList();
            bool overlapping = false;
            var meeting = run[0].intersectionWith(branch, ref overlapping);
            if (meeting == null) return null;
            var a = run[0].endConnectors.nearestOpenConnector(meeting);
            var b = run[1].endConnectors.nearestOpenConnector(meeting);
            var c = branch.endConnectors.nearestOpenConnector(meeting);
            if (a == null || b == null || c == null) return null;
            return Product(curve1.element.Document.Create.NewTeeFitting(a.connector, b.connector, c.connector));
        }

        /// <summary>Joins the branch onto the curve's side with a tap, then turns the branch's cross section to stand as the tap's end.</summary>
        public CRevProductElement connectWithTapAndRotate(CRevCurveElement branch)
        {
            var tap = connectWithTap(branch);
            if (tap == null) return null;
            element.Document.Regenerate();
            var tapEnd = branch.endConnectors.Select(c => c.neighbour()).FirstOrDefault(n => n != null && n.ownerId64 == tap.Id64);
            if (tapEnd != null) branch.rotateNormal(tapEnd);
            return tap;
        }

        /// <summary>Breaks every joint of the curve's ends and keeps which neighbour each end was joined to.</summary>
        public CRevConnectorsNeighboursMapping disconnectPairs()
        {
            var mapping = new CRevConnectorsNeighboursMapping();
            foreach (var c in endConnectors)
            {
                var n = c.neighbour();
                if (n == null) continue;
                mapping.add(c, n);
                c.connector.DisconnectFrom(n.connector);
            }
            return mapping;
        }

        /// <summary>Joins the curve's ends again to the neighbours kept; with moveNeighbours the neighbour is first brought to the end.</summary>
        public void connect(CRevConnectorsNeighboursMapping mapping, bool moveNeighbours)
        {
            foreach (var c in endConnectors)
            {
                var n = mapping.neighbourOf(c.id);
                if (n == null || !n.isValid) continue;
                var shift = c.origin - n.origin;
                if (moveNeighbours && shift.GetLength() > 1e-9)
                {
                    if (n.owner is MEPCurve) n.moveTo(c.origin);
                    else ElementTransformUtils.MoveElement(element.Document, n.ownerElemId, shift);
                }
                c.connector.ConnectTo(n.connector);
            }
        }

        /// <summary>The curve broken where the branch's axis meets it: the two ends that meet there, or null when the branch does not meet it.</summary>
        private List<CRevConnector> splitForBranch(CRevCurveElement branch)
        {
            bool overlapping = false;
            var at = intersectionWith(branch, ref overlapping);
            if (at == null) return null;
            var ends = split(at);
            return ends.Count == 2 && ends.All(e => e != null) ? ends : null;
        }
    }
}
