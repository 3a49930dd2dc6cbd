/*
 * Turns Revit elements into clash primitives in host coordinates, and derives plan outlines for
 * rooms, spaces and floors. Walls, doors, windows and openings share the general path: it gathers
 * an element's solids and meshes, moves each by the link transform and adds one box per piece.
 * Straight MEP curves become a single run with a section, and beams and columns become a single
 * box. A null link transform counts as identity throughout. The outline helpers chain boundary
 * curves into loops and pick a label point from the widest loop's box.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace RalreRen
{
    public partial class RevitCommon
    {
        /// <summary>
        /// The clash primitives of an element in host coordinates: the boxes of its solids and meshes.
        /// </summary>
        private unsafe static ZenvaTo.ClashPrimitives* CalculateGeometryClashPrimitives(Element element, Transform linkTransform)
        {
            // The set is created before any geometry is read, so an element with no solids or
            // meshes still returns a set, just an empty one.
            ZenvaTo.ClashPrimitives* primitives = Module1.CreateClashPrimitives();
            List<Solid> solids = new List<Solid>();
            List<Mesh> meshes = new List<Mesh>();
            GetElementGeometrysByRevit(element, solids, meshes);
            foreach (Solid solid in solids)
            {
                // The transformed copy is made only when a non-identity link transform is given;
                // each solid then adds exactly one box, not one per face.
                Solid placed = linkTransform == null || linkTransform.IsIdentity ? solid : SolidUtils.CreateTransformed(solid, linkTransform);
                AddBox(primitives, new SolidBoundingBox(placed).m_boundingBox);
            }
            foreach (Mesh mesh in meshes)
            {
                // Meshes follow the same rule as solids, each adding one box of its own.
                Mesh placed = linkTransform == null || linkTransform.IsIdentity ? mesh : mesh.get_Transformed(linkTransform);
                AddBox(primitives, new SolidBoundingBox(placed).m_boundingBox);
            }
            return primitives;
        }

        private unsafe static void AddBox(ZenvaTo.ClashPrimitives* primitives, BoundingBoxXYZ box)
        {
            // Passes the min corner and then the max corner; the beam and column path re-sorts its
            // corners before calling, so Min stays the smaller value on each axis.
            Module1.ClashPrimitivesAddBox(primitives, box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z);
        }

        private unsafe static ZenvaTo.ClashPrimitives* CalculateWallClashPrimitives(Wall wall, Transform linkTransform)
        {
            // Walls, like the doors, windows and builderswork openings below, take the general
            // path of solid and mesh boxes.
            return CalculateGeometryClashPrimitives(wall, linkTransform);
        }

        private unsafe static ZenvaTo.ClashPrimitives* CalculateDoorWindowClashPrimitives(FamilyInstance instance, Transform linkTransform)
        {
            return CalculateGeometryClashPrimitives(instance, linkTransform);
        }

        private unsafe static ZenvaTo.ClashPrimitives* CalculateBuildersworkOpeningsClashPrimitives(FamilyInstance instance, Transform linkTransform)
        {
            return CalculateGeometryClashPrimitives(instance, linkTransform);
        }

        /// <summary>
        /// A straight pipe, duct, tray or conduit is its run: the segment of its line with its section (round:
        /// the outer diameter; else width and height, the width across the run as its connectors lie).
        /// </summary>
        private unsafe static ZenvaTo.ClashPrimitives* CalculateMEPCurveClashPrimitives(Element element, Transform linkTransform)
        {
            MEPCurve curve = element as MEPCurve;
            Line line = curve == null ? null : (curve.Location as LocationCurve)?.Curve as Line;
            // The first connector gives both the profile shape and the across direction; an
            // element that is not an MEPCurve, has no straight line location or has no connector
            // falls back to the geometry boxes.
            Connector end = line == null ? null : curve.ConnectorManager.Connectors.Cast<Connector>().FirstOrDefault();
            if (end == null)
            {
                return CalculateGeometryClashPrimitives(element, linkTransform);
            }
            bool round = end.Shape == ConnectorProfileType.Round;
            Parameter outer = curve.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER);
            // Half sizes: a round section takes the larger of the nominal diameter and the outer
            // diameter parameter (0 when absent). For example, Diameter 0.5 and outer 0.55 give w
            // = h = 0.275 with flag 1; a rectangular section 1.0 wide and 0.5 high gives w = 0.5,
            // h = 0.25 with flag 0.
            double w = round ? System.Math.Max(curve.Diameter, outer == null ? 0 : outer.AsDouble()) / 2 : curve.Width / 2;
            double h = round ? w : curve.Height / 2;
            Transform t = linkTransform ?? Transform.Identity;
            // The end points go through OfPoint and the across axis through OfVector, so the
            // link's translation moves the run but does not shift its width direction.
            XYZ a = t.OfPoint(line.GetEndPoint(0)), b = t.OfPoint(line.GetEndPoint(1)), across = t.OfVector(end.CoordinateSystem.BasisX);
            ZenvaTo.ClashPrimitives* primitives = Module1.CreateClashPrimitives();
            Module1.ClashPrimitivesAddRun(primitives, a.X, a.Y, a.Z, b.X, b.Y, b.Z, across.X, across.Y, across.Z, w, h, round ? 1 : 0);
            return primitives;
        }

        /// <summary>
        /// Beams and columns are not taken precisely: their primitive is the element's box.
        /// </summary>
        private unsafe static ZenvaTo.ClashPrimitives* CalculateNotPreciseBeamColumnClashPrimitives(FamilyInstance instance, Transform linkTransform)
        {
            ZenvaTo.ClashPrimitives* primitives = Module1.CreateClashPrimitives();
            // A null view asks for the element's model box; an element without one gets an empty
            // set rather than null.
            BoundingBoxXYZ box = instance.get_BoundingBox(null);
            if (box != null)
            {
                Transform t = linkTransform ?? Transform.Identity;
                // A rotation can swap the two stored corners per axis. Rotating min (0,0,0) and
                // max (2,1,3) by 90° about Z gives (0,0,0) and (-1,2,3), which the per-axis min
                // and max below turn into min (-1,0,0) and max (0,2,3).
                XYZ a = t.OfPoint(box.Min), b = t.OfPoint(box.Max);
                AddBox(primitives, new BoundingBoxXYZ
                {
                    Min = new XYZ(System.Math.Min(a.X, b.X), System.Math.Min(a.Y, b.Y), System.Math.Min(a.Z, b.Z)),
                    Max = new XYZ(System.Math.Max(a.X, b.X), System.Math.Max(a.Y, b.Y), System.Math.Max(a.Z, b.Z)),
                });
            }
            return primitives;
        }

        /// <summary>
        /// The boundary loops of a room or space.
        /// </summary>
        public static List<CurveLoop> GetRoomSpaceProfileByGeometry(Element roomOrSpace)
        {
            List<CurveLoop> loops = new List<CurveLoop>();
            SpatialElement spatial = roomOrSpace as SpatialElement;
            if (spatial == null)
            {
                // Anything that is not a SpatialElement yields an empty list, not null.
                return loops;
            }
            // Default boundary options are used; each inner list of segments becomes its own loop.
            foreach (IList<BoundarySegment> segments in spatial.GetBoundarySegments(new SpatialElementBoundaryOptions()))
            {
                loops.Add(ConvertCurveListToCurveloop(segments.Select(s => s.GetCurve()).ToList()));
            }
            return loops;
        }

        /// <summary>
        /// Chains the curves into a loop, each starting where the one before ends (reversed where needed).
        /// </summary>
        public static CurveLoop ConvertCurveListToCurveloop(List<Curve> curveList)
        {
            CurveLoop loop = new CurveLoop();
            // The method works on a copy, so the caller's list is left unchanged.
            List<Curve> left = new List<Curve>(curveList);
            XYZ end = null;
            while (left.Count > 0)
            {
                // The first curve is taken as given; each later one is found by matching its
                // start, then its end, to the current end point.
                int index = 0;
                bool reverse = false;
                if (end != null)
                {
                    index = left.FindIndex(c => c.GetEndPoint(0).IsAlmostEqualTo(end));
                    if (index < 0)
                    {
                        // For example, after A runs from P0 to P1, a curve B stored from P2 to P1
                        // matches by its end and is reversed to run from P1 to P2; a curve
                        // starting at P2 then follows.
                        index = left.FindIndex(c => c.GetEndPoint(1).IsAlmostEqualTo(end));
                        reverse = index >= 0;
                    }
                    if (index < 0)
                    {
                        // When no remaining curve touches the current end, the first remaining
                        // curve is taken as it stands.
                        index = 0;
                    }
                }
                Curve curve = reverse ? left[index].CreateReversed() : left[index];
                left.RemoveAt(index);
                loop.Append(curve);
                // The next search matches the end of the curve just appended, after any reversal.
                end = curve.GetEndPoint(1);
            }
            return loop;
        }

        /// <summary>
        /// The loops of a floor's top face, and the face's normal.
        /// </summary>
        public static List<CurveLoop> GetFloorProfiles(Floor floor, Transform transform, ref XYZ normal)
        {
            List<CurveLoop> loops = new List<CurveLoop>();
            List<Solid> solids = new List<Solid>();
            GetElementGeometrysByRevit(floor, solids, new List<Mesh>());
            foreach (Solid solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    PlanarFace planar = face as PlanarFace;
                    // Only planar faces whose normal is +Z in the floor's own geometry count; the
                    // test runs before the transform is applied.
                    if (planar == null || !planar.FaceNormal.IsAlmostEqualTo(XYZ.BasisZ))
                    {
                        continue;
                    }
                    // With several top faces, the normal of the last one wins; if none is found,
                    // the caller's normal is left as it was. The transform must not be null,
                    // because its members are read here and below.
                    normal = transform.OfVector(planar.FaceNormal);
                    foreach (CurveLoop loop in planar.GetEdgesAsCurveLoops())
                    {
                        loops.Add(transform.IsIdentity ? loop : CurveLoop.CreateViaTransform(loop, transform));
                    }
                }
            }
            return loops;
        }

        /// <summary>
        /// Where a region's text goes: the centre of the box of its largest loop.
        /// </summary>
        public static XYZ CalculateTextPositionForCurveLoopList(List<CurveLoop> loops)
        {
            BoundingBoxXYZ best = null;
            // Starting at -1 lets a loop whose box has zero plan area still be chosen when it is
            // the only one.
            double bestArea = -1;
            foreach (CurveLoop loop in loops)
            {
                BoundingBoxXYZ box = CalculateBoundingBoxForCurves(loop.ToList());
                if (box == null)
                {
                    continue;
                }
                // Only the plan area of the box counts, and Z is ignored. For example, boxes 4 by
                // 3 and 10 by 2 give 12 and 20, so the second wins; ties keep the earlier loop.
                double area = (box.Max.X - box.Min.X) * (box.Max.Y - box.Min.Y);
                if (area > bestArea)
                {
                    bestArea = area;
                    best = box;
                }
            }
            // Returns null when no loop produced a box; otherwise returns the box's centre, Z
            // included.
            return best == null ? null : (best.Min + best.Max) / 2;
        }
    }
}
