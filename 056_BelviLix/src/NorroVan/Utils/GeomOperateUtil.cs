/*
 * Geometry helpers that turn a Revit element's geometry into a bottom outline, a bounding box or a
 * point inside its footprint. Outline extraction walks solids, meshes and geometry instances
 * recursively. It keeps solid edges next to a downward-facing planar face and mesh edges used by
 * only one downward-facing triangle, then joins touching same-direction lines into single lines.
 * Bounding boxes come from the per-axis extremes of collected vertices. The internal point comes
 * from a solid/line intersection or from the longest shared edge of a mesh's bottom triangles,
 * with instance transforms applied before the caller's transform.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace NorroVan.Utils
{
    internal class GeomOperateUtil
    {
        /// <summary>
        /// Returns one line per group of touching, same-direction lines. A group whose pieces don't
        /// reduce to exactly two free endpoints is left out of the result rather than returned
        /// piecewise, and null or empty input gives an empty list.
        /// </summary>
        public static List<Curve> MergeCollinearCurves(IList<Curve> curves)
        {
            List<Curve> result = new List<Curve>();

            if (curves == null || curves.Count == 0)
            {
                return result;
            }

            List<List<Curve>> curvesGroups = GroupCollinearCurves(curves);

            foreach (var item in curvesGroups)
            {
                Curve mergedCurve = MergeCurvesInGroup(item);

                if (mergedCurve != null)
                {
                    result.Add(mergedCurve);
                }
            }

            return result;
        }


        /// <summary>
        /// 分组共线的曲线
        /// </summary>
        /// <param name="curves"></param>
        /// <returns></returns>
        public static List<List<Curve>> GroupCollinearCurves(IList<Curve> curves)
        {
            List<List<Curve>> groups = new List<List<Curve>>();

            foreach (var curve in curves)
            {
                bool addedToGroup = false;

                // Grouping is greedy and order-dependent: a curve is tested only against the first
                // curve of each group and joins the first group that matches. For same-direction
                // lines A (0→1), C (2→3) and B (1→2) in that order, C shares no endpoint with A
                // and opens a second group. B then joins A's group, and the two groups are never
                // combined.
                foreach (var group in groups)
                {
                    if (AreCollinear(curve, group.First()))
                    {
                        group.Add(curve);
                        addedToGroup = true;
                        break;
                    }
                }

                if (!addedToGroup)
                {
                    // A curve that matches no group starts its own, so every input curve lands in
                    // exactly one group.
                    groups.Add(new List<Curve> { curve });
                }
            }

            return groups;
        }

        public static bool AreCollinear(Curve curve1, Curve curve2)
        {
            // Only curves whose runtime type is exactly Line qualify, so any other curve returns
            // false here and stays alone in its group.
            if (curve1.GetType() != typeof(Line) || curve2.GetType() != typeof(Line))
            {
                return false;
            }

            XYZ pt1Curve1 = curve1.GetEndPoint(0);
            XYZ pt2Curve1 = curve1.GetEndPoint(1);

            XYZ pt1Curve2 = curve2.GetEndPoint(0);
            XYZ pt2Curve2 = curve2.GetEndPoint(1);

            Line line1 = curve1 as Line;
            Line line2 = curve2 as Line;

            // Two endpoints closer than this count as the same point. The direction test relies on
            // IsAlmostEqualTo's own tolerance instead. Parallel lines sharing a point must lie on
            // one line, so direction plus a shared endpoint is taken as collinear. Orientation
            // matters: lines running 0→1 and 2→1 along X have opposite directions and never match.
            double tolerance = 0.001; // 位置容差

            // 判断直线是否平行共线
            if (line1.Direction.IsAlmostEqualTo(line2.Direction))
            {
                // 判断两条直线上的点是否有重合点
                if (pt1Curve1.DistanceTo(pt1Curve2) < tolerance || pt1Curve1.DistanceTo(pt2Curve2) < tolerance ||
                    pt2Curve1.DistanceTo(pt1Curve2) < tolerance || pt2Curve1.DistanceTo(pt2Curve2) < tolerance)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Merges by endpoint cancellation: each endpoint is added to linePoint unless an
        /// almost-equal point is already there, in which case that point is removed instead. Joints
        /// shared by two pieces cancel, leaving only the chain's two free ends. For (0,0,0)→(1,0,0)
        /// and (1,0,0)→(3,0,0), the list after the first curve is [(0,0,0),(1,0,0)]. The second
        /// curve's start removes (1,0,0) and its end adds (3,0,0), giving (0,0,0)→(3,0,0).
        /// </summary>
        public static Curve MergeCurvesInGroup(List<Curve> curves)
        {
            if (curves.Count > 0)
            {
                List<XYZ> linePoint = new List<XYZ>();

                foreach (var item in curves)
                {
                    XYZ ptStart = item.GetEndPoint(0);
                    XYZ target = null;
                    target = linePoint.Find(x =>
                    {
                        return x.IsAlmostEqualTo(ptStart);
                    });
                    if (target != null)
                    {
                        linePoint.Remove(target);
                    }
                    else
                    {
                        linePoint.Add(ptStart);
                    }

                    XYZ ptEnd = item.GetEndPoint(1);
                    target = linePoint.Find(x =>
                    {
                        return x.IsAlmostEqualTo(ptEnd);
                    });
                    if (target != null)
                    {
                        linePoint.Remove(target);
                    }
                    else
                    {
                        linePoint.Add(ptEnd);
                    }
                }


                // Any other count returns null. Identical duplicates cancel to zero points, and
                // overlapping pieces such as 0→2 and 1→3 leave four. A single curve of any kind
                // comes back as a straight line between its own endpoints.
                if (linePoint.Count == 2)
                {
                    return Line.CreateBound(linePoint.First(), linePoint.Last());
                }
            }
            return null;
        }

        /// <summary>
        /// 判断两条曲线是否相等
        /// </summary>
        /// <param name="curve1"></param>
        /// <param name="curve2"></param>
        /// <returns></returns>
        public static bool AreCurvesEqual(Curve curve1, Curve curve2)
        {
            // 检查曲线是否为 null
            if (curve1 == null || curve2 == null)
                return false;

            // 检查曲线类型
            if (curve1.GetType() != curve2.GetType())
                return false;

            // 检查端点
            XYZ point1 = curve1.GetEndPoint(0);
            XYZ point2 = curve1.GetEndPoint(1);
            XYZ point3 = curve2.GetEndPoint(0);
            XYZ point4 = curve2.GetEndPoint(1);

            // Endpoints are matched start-to-start and end-to-end, so the same line drawn in
            // reverse is not equal.
            if (!point1.IsAlmostEqualTo(point3) || !point2.IsAlmostEqualTo(point4))
                return false;

            // 检查长度
            if (Math.Abs(curve1.Length - curve2.Length) > 1e-5) // 使用小的误差范围
                return false;

            // 检查方向（对于 Line 类型的曲线）
            if (curve1 is Line line1 && curve2 is Line line2)
            {
                XYZ direction1 = line1.Direction;
                XYZ direction2 = line2.Direction;

                if (!direction1.IsAlmostEqualTo(direction2))
                    return false;
            }

            // 如果所有检查都通过，则返回 true
            return true;
        }

        /// <summary>
        /// Maps each edge of the mesh's downward-facing triangles to whether it is shared. Keys are
        /// vertex index pairs with the smaller index first, so (5,2) and (2,5) hit one entry. The
        /// value is false for an edge seen once and true once it is seen again. For a bottom quad
        /// split into triangles (0,1,2) and (0,2,3), edge (0,2) becomes true and the four outline
        /// edges stay false.
        /// </summary>
        public static Dictionary<KeyValuePair<int, int>, bool> GetEdgeInfoFromBottomMeshFace(Mesh mesh)
        {
            Dictionary<KeyValuePair<int, int>, bool> edgeDic = new Dictionary<KeyValuePair<int, int>, bool>();
            List<MeshTriangle> bottomTriangles = new List<MeshTriangle>();
            int numTriangles = mesh.NumTriangles;

            for (int i = 0; i < numTriangles; i++)
            {
                // Starts as the zero vector and stays zero when the normal distribution is neither
                // per-facet nor per-point.
                XYZ normal = new XYZ();
                if (mesh.DistributionOfNormals == DistributionOfNormals.OnEachFacet)
                {
                    normal = mesh.GetNormal(i);
                }
                else if (mesh.DistributionOfNormals == DistributionOfNormals.AtEachPoint)
                {
                    MeshTriangle tri = mesh.get_Triangle(i);
                    // Per-point normals are summed over the triangle's three vertices and
                    // normalized to give one normal for the facet.
                    normal = (mesh.GetNormal((int)tri.get_Index(0)) + mesh.GetNormal((int)tri.get_Index(1)) + mesh.GetNormal((int)tri.get_Index(2))).Normalize();
                }

                if (normal.IsEqualEx(XYZ.BasisZ.Negate()))
                {
                    bottomTriangles.Add(mesh.get_Triangle(i));
                }
            }
            foreach (var triangle in bottomTriangles)
            {
                for (int i = 0; i < 3; i++)
                {
                    int index1 = (int)triangle.get_Index(i % 3);
                    int index2 = (int)triangle.get_Index((i + 1) % 3);
                    KeyValuePair<int, int> pair = new KeyValuePair<int, int>(index1, index2);

                    if (index1 > index2)
                    {
                        pair = new KeyValuePair<int, int>(index2, index1);
                    }


                    if (!edgeDic.ContainsKey(pair))
                    {
                        edgeDic.Add(pair, false);
                    }
                    else
                    {
                        // A third sighting keeps true, so the value means "used more than once",
                        // not an exact count of two.
                        edgeDic[pair] = true;
                    }

                }
            }

            return edgeDic;
        }

        /// <summary>
        /// 获取实体底部边轮廓线
        /// </summary>
        /// <param name="solid"></param>
        /// <returns></returns>
        public static List<Edge> GetSolidBottomBoundaryLines(Solid solid)
        {
            // Keeps each edge with at least one adjacent planar face whose normal matches -Z.
            // Non-planar faces fail the cast and are ignored. Edges between two bottom faces are
            // included as well as outline edges, and a null solid gives an empty list.
            List<Edge> edges = new List<Edge>();

            if (solid == null)
            {
                return edges;
            }

            foreach (Edge edge in solid.Edges)
            {
                PlanarFace facePrev = edge.GetFace(0) as PlanarFace;
                PlanarFace faceNext = edge.GetFace(1) as PlanarFace;

                if ((facePrev != null && facePrev.FaceNormal.IsEqualEx(XYZ.BasisZ.Negate())) ||
                    (faceNext != null && faceNext.FaceNormal.IsEqualEx(XYZ.BasisZ.Negate())))
                {
                    edges.Add(edge);
                }
            }


            return edges;
        }

        /// <summary>
        /// Solids yield their bottom edges, meshes yield edges used by only one bottom triangle,
        /// and geometry instances recurse into their symbol geometry. Any other geometry object
        /// adds nothing, and every returned curve has been passed through trans.
        /// </summary>
        public static List<Curve> GetGeometryBoundaryLines(GeometryObject geoObj, Transform trans)
        {
            List<Curve> curves = new List<Curve>();

            Solid solid = geoObj as Solid;
            if (solid != null)
            {
                List<Edge> edges = GetSolidBottomBoundaryLines(solid);
                foreach (var edge in edges)
                {
                    curves.Add(edge.AsCurve().CreateTransformed(trans));
                }
            }
            else if (geoObj as Mesh != null)
            {
                Mesh mesh = geoObj as Mesh;
                Dictionary<KeyValuePair<int, int>, bool> edgeInfo = GetEdgeInfoFromBottomMeshFace(mesh);
                List<KeyValuePair<int, int>> bottomEdgeIdx = new List<KeyValuePair<int, int>>();
                foreach (var item in edgeInfo)
                {
                    if (!item.Value)
                    {
                        bottomEdgeIdx.Add(item.Key);
                    }
                }

                // Sorting by the smaller vertex index only fixes the output order; it does not
                // chain the edges end to end.
                var bottomEdgeIdxSort = bottomEdgeIdx.OrderBy(x => { return x.Key; });
                foreach (var item in bottomEdgeIdxSort)
                {
                    Line edge = Line.CreateBound(mesh.Vertices[item.Key], mesh.Vertices[item.Value]);
                    curves.Add(edge.CreateTransformed(trans));
                }
            }
            else if (geoObj as GeometryInstance != null)
            {
                GeometryInstance gemInst = geoObj as GeometryInstance;
                foreach (GeometryObject item in gemInst.SymbolGeometry)
                {
                    // trans.Multiply(gemInst.Transform) maps symbol coordinates through the
                    // instance transform first and then through trans, so nested instances
                    // accumulate every level's transform.
                    curves.AddRange(GetGeometryBoundaryLines(item, trans.Multiply(gemInst.Transform)));
                }
            }

            return curves;
        }

        /// <summary>
        /// create new space boundaryline
        /// </summary>
        public static List<Curve> CreateSpaceBoundaryLines(Element element, Transform transform)
        {
            List<Curve> boundaryLines = new List<Curve>();
            // A null element, or one with no geometry, gives an empty list.
            if (element == null)
            {
                return boundaryLines;
            }

            Options option = new Options();
            option.ComputeReferences = true;
            GeometryElement geoElement = element.get_Geometry(option);

            if (geoElement != null)
            {
                List<Curve> curves = new List<Curve>();
                // Only the first geometry object of the element is used; the break skips any later
                // ones.
                foreach (GeometryObject geoObj in geoElement)
                {
                    curves = GetGeometryBoundaryLines(geoObj, transform);
                    break;
                }

                // Joining collinear pieces turns an outline side split over several bottom edges
                // back into one line.
                return MergeCollinearCurves(curves);
            }

            return boundaryLines;
        }

        /// <summary>
        /// 获取几何体顶点集合
        /// </summary>
        /// <param name="geoObj"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static List<XYZ> GetGeometryVertices(GeometryObject geoObj, Transform trans)
        {
            // Points are collected in the geometry's own coordinates and all mapped through trans
            // at the end. Solids with at least one face give the tessellated points of every edge,
            // so a vertex shared by edges appears more than once. Meshes give their vertices,
            // instances recurse with their own transform before trans is applied, and anything
            // else gives an empty list.
            List<XYZ> points = new List<XYZ>();

            Solid solid = geoObj as Solid;
            if (solid != null && solid.Faces.Size > 0)
            {
                foreach (Edge edge in solid.Edges)
                {
                    points.AddRange(edge.Tessellate());
                }

            }
            else if (geoObj as Mesh != null)
            {
                Mesh mesh = geoObj as Mesh;
                points.AddRange(mesh.Vertices);
            }
            else if (geoObj as GeometryInstance != null)
            {
                GeometryInstance gemInst = geoObj as GeometryInstance;
                foreach (GeometryObject item in gemInst.SymbolGeometry)
                {
                    points.AddRange(GetGeometryVertices(item, gemInst.Transform));
                }
            }


            List<XYZ> pointsTemp = new List<XYZ>();
            points.ForEach(x =>
            {
                pointsTemp.Add(trans.OfPoint(x));
            });

            return pointsTemp;
        }

        /// <summary>
        /// 获取实例包围盒
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ GetInstanceBoundingBox(Element element)
        {
            // Builds an axis-aligned box in the element's geometry coordinates from every vertex
            // of every geometry object, read at fine detail. min starts at double.MaxValue and max
            // at double.MinValue, so the first point sets both.
            Options option = new Options();
            option.ComputeReferences = true;
            option.DetailLevel = ViewDetailLevel.Fine;
            GeometryElement geoElement = element.get_Geometry(option);
            BoundingBoxXYZ bBox = new BoundingBoxXYZ() { Min = XYZ.Zero, Max = XYZ.Zero };
            // Records whether any point was seen. Without points the box keeps its zero Min and
            // Max rather than the starting extremes.
            bool useful = false;
            XYZ min = new XYZ(double.MaxValue, double.MaxValue, double.MaxValue);
            XYZ max = new XYZ(double.MinValue, double.MinValue, double.MinValue);
            foreach (GeometryObject geoObj in geoElement)
            {
                Transform trans = Transform.Identity;

                List<XYZ> curves = new List<XYZ>();

                curves = GetGeometryVertices(geoObj, trans);


                foreach (var curve in curves)
                {
                    useful = true;

                    XYZ item = curve;
                    // Each axis is tracked on its own, so Min and Max need not be vertices: points
                    // (1,5,0) and (4,2,3) give Min (1,2,0) and Max (4,5,3).
                    if (item.X < min.X)
                    {
                        min = new XYZ(item.X, min.Y, min.Z);
                    }

                    if (item.Y < min.Y)
                    {
                        min = new XYZ(min.X, item.Y, min.Z);
                    }

                    if (item.Z < min.Z)
                    {
                        min = new XYZ(min.X, min.Y, item.Z);
                    }

                    if (item.X > max.X)
                    {
                        max = new XYZ(item.X, max.Y, max.Z);
                    }

                    if (item.Y > max.Y)
                    {
                        max = new XYZ(max.X, item.Y, max.Z);
                    }

                    if (item.Z > max.Z)
                    {
                        max = new XYZ(max.X, max.Y, item.Z);
                    }
                }
            }

            if (useful)
            {
                bBox = new BoundingBoxXYZ() { Min = min, Max = max };
            }

            return bBox;
        }

        /// <summary>
        /// 获取实体包围盒
        /// </summary>
        /// <param name="solid"></param>
        /// <returns></returns>
        public static BoundingBoxXYZ GetSolidBoundingBox(Solid solid)
        {

            BoundingBoxXYZ bBox = new BoundingBoxXYZ() { Min = XYZ.Zero, Max = XYZ.Zero };
            // Same per-axis extremes as GetInstanceBoundingBox, but for one solid in its own
            // coordinates and with no check for an empty point list. A solid with no faces yields
            // no points, and the box then keeps Min at double.MaxValue and Max at double.MinValue.
            XYZ min = new XYZ(double.MaxValue, double.MaxValue, double.MaxValue);
            XYZ max = new XYZ(double.MinValue, double.MinValue, double.MinValue);
            Transform trans = Transform.Identity;

            List<XYZ> curves = new List<XYZ>();

            curves = GetGeometryVertices(solid, trans);

            foreach (var curve in curves)
            {
                XYZ item = curve;
                if (item.X < min.X)
                {
                    min = new XYZ(item.X, min.Y, min.Z);
                }

                if (item.Y < min.Y)
                {
                    min = new XYZ(min.X, item.Y, min.Z);
                }

                if (item.Z < min.Z)
                {
                    min = new XYZ(min.X, min.Y, item.Z);
                }

                if (item.X > max.X)
                {
                    max = new XYZ(item.X, max.Y, max.Z);
                }

                if (item.Y > max.Y)
                {
                    max = new XYZ(max.X, item.Y, max.Z);
                }

                if (item.Z > max.Z)
                {
                    max = new XYZ(max.X, max.Y, item.Z);
                }
            }

            bBox = new BoundingBoxXYZ() { Min = min, Max = max };

            return bBox;
        }

        /// <summary>
        /// Finds a point on the footprint of a solid or mesh and returns it through trans, or null
        /// when none is found. Instances recurse with their own transform, and other geometry types
        /// give null.
        /// </summary>
        public static XYZ GetGeometryInternalPoint(GeometryObject geoObj, Transform trans)
        {
            XYZ resPoint = null;

            Solid solid = geoObj as Solid;
            if (solid != null)
            {
                BoundingBoxXYZ bBox = GetSolidBoundingBox(solid);

                XYZ dimZ = bBox.Max - bBox.Min; //计算出建筑屋顶最高点与最低点的差值

                // The first line is the box's space diagonal. For a box from (0,0,0) to (4,2,3),
                // line2 runs across the top from (0,2,3) to (4,0,3) along the other horizontal
                // diagonal. It is tried only when the first line doesn't meet the solid.
                Line line = Line.CreateBound(bBox.Min, bBox.Max);

                Line line2 = Line.CreateBound(bBox.Min + new XYZ(0, dimZ.Y, dimZ.Z), bBox.Min + new XYZ(dimZ.X, 0, dimZ.Z));

                // Exceptions from the intersection or from reading its first segment are
                // swallowed, leaving resPoint null.
                try
                {
                    SolidCurveIntersection sci = solid.IntersectWithCurve(line, null);
                    if (sci.SegmentCount == 0)
                    {
                        sci = solid.IntersectWithCurve(line2, null);
                    }

                    if (sci.SegmentCount > 0)
                    {
                        Line intersectLine = sci.First() as Line;
                        XYZ pt1 = intersectLine.GetEndPoint(0);
                        XYZ pt2 = intersectLine.GetEndPoint(1);
                        // The first segment's midpoint keeps its X and Y but takes the box's
                        // lowest Z.
                        resPoint = pt1 + (pt2 - pt1) / 2;
                        resPoint = new XYZ(resPoint.X, resPoint.Y, bBox.Min.Z);
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (geoObj as Mesh != null)
            {
                Mesh mesh = geoObj as Mesh;
                Dictionary<KeyValuePair<int, int>, bool> edgeInfo = GetEdgeInfoFromBottomMeshFace(mesh);
                // Among edges shared by two or more bottom triangles, the midpoint of the longest
                // is kept. Such an edge lies in the bottom surface rather than on its outline, so
                // its midpoint is on the bottom. A bottom of a single triangle has no shared edge
                // and gives null, and the -1 start lets the first shared edge always win.
                double maxLength = -1;
                foreach (var item in edgeInfo)
                {
                    double dis = mesh.Vertices[item.Key.Key].DistanceTo(mesh.Vertices[item.Key.Value]);
                    if (item.Value)
                    {
                        if (dis > maxLength)
                        {
                            resPoint = (mesh.Vertices[item.Key.Key] + mesh.Vertices[item.Key.Value]) / 2;
                            maxLength = dis;
                        }
                    }
                }
            }
            else if (geoObj as GeometryInstance != null)
            {
                GeometryInstance gemInst = geoObj as GeometryInstance;
                foreach (GeometryObject item in gemInst.SymbolGeometry)
                {
                    // A later symbol object with a result overrides an earlier one; a null result
                    // keeps the previous point.
                    resPoint = GetGeometryInternalPoint(item, gemInst.Transform) ?? resPoint;
                }
            }

            // Points are found in the geometry's own coordinates and mapped through trans only
            // here, once.
            if (resPoint != null)
            {
                resPoint = trans.OfPoint(resPoint);
            }

            return resPoint;
        }

        /// <summary>
        /// 获取房间内部点
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static XYZ GetSpaceInternalPoint(Element element)
        {
            XYZ resPoint = null;

            if (element == null)
            {
                return resPoint;
            }

            // Unlike CreateSpaceBoundaryLines, which reads only the first geometry object, every
            // object is tried here.
            Transform transform = Transform.Identity;

            Options option = new Options();
            option.ComputeReferences = true;
            GeometryElement geoElement = element.get_Geometry(option);

            if (geoElement != null)
            {
                // The last geometry object's non-null result wins.
                foreach (GeometryObject geoObj in geoElement)
                {
                    resPoint = GetGeometryInternalPoint(geoObj, transform) ?? resPoint;
                }

                if (resPoint != null)
                {
                    resPoint = transform.OfPoint(resPoint);
                }
            }

            return resPoint;
        }
    }
}
