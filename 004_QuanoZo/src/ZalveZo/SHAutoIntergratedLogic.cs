using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;
using QuanoZo;

namespace ZalveZo
{
    /// <summary>
    /// The automatic integrated support: the frame (vertical rods and cross arms) laid round the
    /// services picked, its edges, the services each edge carries, its supports, and its picture.
    /// Lengths are in millimetres; the frame lies in the section through the pick point across the
    /// first service.
    /// </summary>
    public static class SHAutoIntergratedLogic
    {
        /// <summary>Services whose bottoms lie within this of each other share a cross arm.</summary>
        private const double LayerTolerance = 50;

        /// <summary>How far the rods reach beyond the services (up to the roots for a hanger, down to the floor for a support).</summary>
        private const double RodReach = 300;

        /// <summary>A new support of the family and symbol (as the install dialogs make them).</summary>
        public static SHInstance CreateSHInstance(SHFamily family, string symbolId) => SHInstallLogic.GenerateSHInstance(family, symbolId);

        /// <summary>The width of the support's section steel (its first steel part's section), in millimetres.</summary>
        public static bool GetSingleVerticalBarWidth(SHInstance sh, ref double width)
        {
            SectionProperty section = FirstSection(sh);
            if (section == null)
                return false;
            width = section.SW;
            return true;
        }

        /// <summary>The height of the support's section steel (its first steel part's section), in millimetres.</summary>
        public static bool GetSingleCrossArmHeight(SHInstance sh, ref double height)
        {
            SectionProperty section = FirstSection(sh);
            if (section == null)
                return false;
            height = section.SH;
            return true;
        }

        /// <summary>
        /// The frames that can carry the services: one cross arm under each layer of services,
        /// between two rods clear of them by dVT (and at least dRodDistanceMin apart), reaching up
        /// for a hanger or down for a support. Each frame is a list of lines; none without services.
        /// </summary>
        public static List<List<SHSingleLine>> CalculateMEPModelFrameLineDataOptimize(List<SHSingleLine> reference, MEPDataList meps, Point3D pickPt,
            bool isHanger, double dWidthVertical, double dWidthHorizon, double dVT, double dRodDistanceMin)
        {
            var result = new List<List<SHSingleLine>>();
            Section section;
            if (!Section.Of(meps, pickPt, out section))
                return result;
            var layers = new List<List<int>>();
            foreach (int i in Enumerable.Range(0, section.X.Count).OrderBy(i => section.Bottom(i)))
            {
                if (layers.Count > 0 && section.Bottom(i) - section.Bottom(layers.Last()[0]) <= LayerTolerance)
                    layers.Last().Add(i);
                else
                    layers.Add(new List<int> { i });
            }
            double left = Enumerable.Range(0, section.X.Count).Min(i => section.X[i] - section.W[i] / 2) - dVT - dWidthVertical / 2;
            double right = Enumerable.Range(0, section.X.Count).Max(i => section.X[i] + section.W[i] / 2) + dVT + dWidthVertical / 2;
            if (right - left < dRodDistanceMin)
            {
                double grow = (dRodDistanceMin - (right - left)) / 2;
                left -= grow;
                right += grow;
            }
            double low = section.Bottom(layers[0][0]) - dWidthHorizon;
            double high = Enumerable.Range(0, section.X.Count).Max(i => section.Z[i] + section.H[i] / 2);
            var frame = new List<SHSingleLine>();
            double rodFrom = isHanger ? low : low - RodReach, rodTo = isHanger ? high + RodReach : high;
            var allFloors = Enumerable.Range(0, layers.Count);
            frame.Add(Line(section, left, rodFrom, left, rodTo, isHanger, SHSingleLineSide.Left, allFloors, new MEPDataList()));
            frame.Add(Line(section, right, rodFrom, right, rodTo, isHanger, SHSingleLineSide.Right, allFloors, new MEPDataList()));
            for (int f = 0; f < layers.Count; f++)
            {
                double z = section.Bottom(layers[f][0]) - dWidthHorizon / 2;
                var carried = new MEPDataList();
                carried.AddRange(layers[f].Select(i => meps[i]));
                frame.Add(Line(section, left, z, right, z, isHanger, SHSingleLineSide.Middle, new[] { f }, carried));
            }
            result.Add(frame);
            return result;
        }

        /// <summary>The frame's lines as edges, in their order; rods are the left or right rod, cross arms single arms.</summary>
        public static List<SHSingleEdgeInstance> ConvertToMEPModelFrameRelationData(List<SHSingleLine> lines)
        {
            var edges = new List<SHSingleEdgeInstance>();
            for (int i = 0; i < (lines?.Count ?? 0); i++)
            {
                var edge = new SHSingleEdgeInstance(i, lines[i]);
                edge.m_shRodType = lines[i].m_lineSide == SHSingleLineSide.Left ? SHSingleSHRodType.SHLeft
                    : lines[i].m_lineSide == SHSingleLineSide.Right ? SHSingleSHRodType.SHRight : SHSingleSHRodType.SingleCrossArm;
                edges.Add(edge);
            }
            return edges;
        }

        /// <summary>The services each edge carries (see AutoIntergratedDraw).</summary>
        public static Dictionary<int, MEPDataList> GetMEPDataForSingleLine(bool bPositive, double dVerticalWidth, int iSupportHanger, List<SHSingleEdgeInstance> edges,
            MEPDataList meps, Point3D pickPt, Plane secPlane, ref List<int> boundaryIndex, ref Dictionary<int, bool> isLeftSide)
        {
            return new AutoIntergratedDraw(meps, pickPt).GetMEPDataForSingleLine(bPositive, dVerticalWidth, secPlane, iSupportHanger, edges, ref boundaryIndex, ref isLeftSide);
        }

        /// <summary>
        /// The frame as a calculation model (a node at each line end, an element along each line,
        /// rod ends at the roots fixed) and as a picture of its lines and the services' sections.
        /// </summary>
        public static void CreateGeometryOfCalModel(int iSupportHanger, List<SHSingleLine> lines, CalculationModel calModel, MEPDataList meps, Point3D pickPt, ref Qdraw.C3dGeometry geometry)
        {
            var model = new Qdraw.C3dGmodel();
            var nodes = new List<Point3D>();
            foreach (SHSingleLine line in lines ?? new List<SHSingleLine>())
            {
                int s = NodeOf(line.m_startPt, nodes), e = NodeOf(line.m_endPt, nodes);
                var element = new CalModelElement { StartNode = s, EndNode = e, BusiEle = new ElementData() };
                calModel.m_calElements[calModel.m_calElements.Count + 1] = element;
                model.addPolyLine(new[] { P(line.m_startPt), P(line.m_endPt) }, 0);
            }
            double top = nodes.Count == 0 ? 0 : nodes.Max(n => n.Z), bottom = nodes.Count == 0 ? 0 : nodes.Min(n => n.Z);
            for (int i = 0; i < nodes.Count; i++)
            {
                // A hanger hangs from its rods' top ends, a support stands on their bottom ends.
                bool fixedEnd = iSupportHanger == 1 ? Math.Abs(nodes[i].Z - top) < 1e-6 : Math.Abs(nodes[i].Z - bottom) < 1e-6;
                calModel.m_nodeList[i] = new NodeData(nodes[i], fixedEnd, null);
            }
            foreach (var element in calModel.m_calElements.Values)
            {
                element.BusiEle.StartNode = calModel.m_nodeList[element.StartNode];
                element.BusiEle.EndNode = calModel.m_nodeList[element.EndNode];
            }
            Section section;
            if (Section.Of(meps, pickPt, out section))
                for (int i = 0; i < section.X.Count; i++)
                    model.addPolyLine(Enumerable.Range(0, 25).Select(k => P(section.World(section.X[i] + section.W[i] / 2 * Math.Cos(k * Math.PI / 12), section.Z[i] + section.H[i] / 2 * Math.Sin(k * Math.PI / 12)))).ToArray(), 0);
            geometry.setPictureModel(model);
        }

        /// <summary>The supports' numbers written beside them in the picture (the selected one with the others).</summary>
        public static void AddSHInstanceNumber(float angle, int iSupportHanger, ref Qdraw.C3dGeometry geometry, Dictionary<string, SHInstance> numbered,
            MEPDataList meps, Point3D ptRef, SHInstance selected)
        {
            var model = new Qdraw.C3dGmodel();
            geometry.getPictureModel(ref model);
            foreach (var item in numbered ?? new Dictionary<string, SHInstance>())
            {
                Point3D at = item.Value.InstancePlacement.Location;
                model.addTextLine(P(at), V(1, 0, 0), V(0, 0, 1), 50, item.Key, 0, 0, 0, 0);
            }
            geometry.setPictureModel(model);
        }

        private static SectionProperty FirstSection(SHInstance sh)
        {
            foreach (var spec in sh.InstanceData.SubPartSpecList)
            {
                SHSubPartProperty part = sh.GetSubPartPP(spec.Key);
                SHSteelFamily steel = null;
                SHSteelSymbolProperty symbol;
                if (part != null && SHCommonLogic.getSteelSectionDatas(part.PartManufacturerCode, part.PartFamily, ref steel) && steel != null
                    && steel.SymbolDataList.TryGetValue(spec.Value.Specification ?? "", out symbol) && symbol.SectionData != null)
                    return symbol.SectionData;
            }
            return null;
        }

        private static SHSingleLine Line(Section s, double x0, double z0, double x1, double z1, bool isHanger, SHSingleLineSide side, IEnumerable<int> floors, MEPDataList carried)
        {
            var line = new SHSingleLine(s.World(x0, z0), s.World(x1, z1), isHanger) { m_floorNum = new HashSet<int>(), m_pipeDatas = new MEPDataList() };
            foreach (int f in floors)
                line.SetSingleLineExtraData(f, side, carried.Count > 0 && line.m_floorNum.Count == 0 ? carried : null);
            if (line.m_floorNum.Count == 0)
                line.m_lineSide = side;
            return line;
        }

        private static int NodeOf(Point3D p, List<Point3D> nodes)
        {
            int i = nodes.FindIndex(n => RenroTix.SHGeometryUitl.Distance(n, p) < 5);
            if (i >= 0)
                return i;
            nodes.Add(p);
            return nodes.Count - 1;
        }

        private static Qdraw.C3dPoint P(Point3D p) => new Qdraw.C3dPoint(p.X, p.Y, p.Z);

        private static Qdraw.C3dVector V(double x, double y, double z)
        {
            var v = new Qdraw.C3dVector();
            v.set(x, y, z);
            return v;
        }

        /// <summary>
        /// The services' sections in the plane through the pick point across the first service:
        /// X along the plane's level direction from the pick point, Z the height; W and H their sizes.
        /// </summary>
        private class Section
        {
            public Point3D Origin;
            public Vector3D U;
            public List<double> X = new List<double>(), Z = new List<double>(), W = new List<double>(), H = new List<double>();

            public double Bottom(int i) => Z[i] - H[i] / 2;

            public Point3D World(double x, double z) => new Point3D(Origin.X + U.X * x, Origin.Y + U.Y * x, z);

            public static bool Of(MEPDataList meps, Point3D pickPt, out Section section)
            {
                section = null;
                if (meps == null || meps.Count == 0)
                    return false;
                Vector3D d = StressCalLogic.GetElementDir(meps[0].StartPoint, meps[0].EndPoint);
                var u = new Vector3D(-d.Y, d.X, 0);
                double l = Math.Sqrt(u.X * u.X + u.Y * u.Y);
                u = l < 1e-9 ? new Vector3D(1, 0, 0) : new Vector3D(u.X / l, u.Y / l, 0);
                section = new Section { Origin = pickPt, U = u };
                var plane = new Plane(pickPt, d);
                foreach (MEPModelData mep in meps)
                {
                    Point3D c = pickPt;
                    RenroTix.SHModelUitl.PipeIntersectPlane(mep, plane, ref c);
                    section.X.Add((c.X - pickPt.X) * u.X + (c.Y - pickPt.Y) * u.Y);
                    section.Z.Add(c.Z);
                    section.W.Add(mep is PipeData p ? p.OutDiameter : mep is DuctData dd ? dd.Width : 0);
                    section.H.Add(mep is PipeData p2 ? p2.OutDiameter : mep is DuctData d2 ? d2.Height : 0);
                }
                return true;
            }
        }
    }
}
