using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrabeRex;
using Qdraw;

namespace ZalveZo
{
    /// <summary>
    /// The automatic integrated support (031's automatic install dialogs): a frame of vertical rods
    /// and cross arms laid round the services in their section, the services each line carries,
    /// its picture and the supports made of it.
    /// </summary>
    public static class SHAutoIntergratedLogic
    {
        /// <summary>A new support of the family and symbol, marked as automatically integrated.</summary>
        public static SHInstance CreateSHInstance(SHFamily family, string symbolId)
        {
            SHInstance sh = SHInstallLogic.GenerateSHInstance(family, symbolId);
            sh.InstanceData.IsAutoIntergrated = true;
            return sh;
        }

        /// <summary>The section of the support's first steel part: its width for a vertical bar, its height for a cross arm; unchanged when it has none.</summary>
        public static void GetSingleVerticalBarWidth(SHInstance sh, ref double width)
        {
            SectionProperty s = FirstSection(sh);
            if (s != null && s.SW > 0)
                width = s.SW;
        }

        public static void GetSingleCrossArmHeight(SHInstance sh, ref double height)
        {
            SectionProperty s = FirstSection(sh);
            if (s != null && s.SH > 0)
                height = s.SH;
        }

        static SectionProperty FirstSection(SHInstance sh)
        {
            if (sh?.FamilyData.SubPartList == null)
                return null;
            foreach (var kv in sh.FamilyData.SubPartList)
            {
                SHSteelFamily steel = null;
                if (kv.Value == null || !SHCommonLogic.getSteelSectionDatas(kv.Value.PartManufacturerCode, kv.Value.PartFamily, ref steel))
                    continue;
                SubPartSpecProperty spec;
                string wanted = sh.InstanceData.SubPartSpecList != null && sh.InstanceData.SubPartSpecList.TryGetValue(kv.Key, out spec) ? spec.Specification : null;
                SHSteelSymbolProperty symbol = steel.SymbolDataList.Values.FirstOrDefault(v => v.Specification == wanted) ?? steel.SymbolDataList.Values.FirstOrDefault();
                if (symbol?.SectionData != null)
                    return symbol.SectionData;
            }
            return null;
        }

        /// <summary>
        /// The services in the section through refPt across the first service: per service its
        /// across position (x, along the horizontal perpendicular to the first service) and height
        /// (z), with its half size (outer diameter or duct size, insulation included).
        /// </summary>
        static List<Tuple<MEPModelData, double, double, double, double>> Sections(MEPDataList meps, Point3D refPt)
        {
            var result = new List<Tuple<MEPModelData, double, double, double, double>>();
            if (meps == null || meps.Count == 0)
                return result;
            Vector3D n = meps[0].GetMEPNormal();
            var across = new Vector3D(-n.Y, n.X, 0);
            double la = Math.Sqrt(across.X * across.X + across.Y * across.Y);
            across = la < 1e-9 ? new Vector3D(1, 0, 0) : new Vector3D(across.X / la, across.Y / la, 0);
            var plane = new Plane { OrginalPt = refPt, Normal = n };
            foreach (MEPModelData m in meps)
            {
                Point3D c = new Point3D();
                if (!Cross(m, plane, ref c))
                    continue;
                double ins = m.HasInsualthick() ? m.Insualthickness : 0;
                var duct = m as DuctData;
                double halfW = (duct != null ? duct.Width : (m as PipeData)?.OutDiameter ?? 0) / 2 + ins;
                double halfH = (duct != null ? duct.Height : (m as PipeData)?.OutDiameter ?? 0) / 2 + ins;
                double x = (c.X - refPt.X) * across.X + (c.Y - refPt.Y) * across.Y;
                result.Add(Tuple.Create(m, x, c.Z, halfW, halfH));
            }
            return result;
        }

        /// <summary>Where the service's axis crosses the plane; false when it runs along it.</summary>
        static bool Cross(MEPModelData m, Plane plane, ref Point3D pt)
        {
            Point3D s = m.StartPoint, e = m.EndPoint;
            Vector3D n = plane.Normal;
            double d = (e.X - s.X) * n.X + (e.Y - s.Y) * n.Y + (e.Z - s.Z) * n.Z;
            if (Math.Abs(d) < 1e-9)
                return false;
            double t = ((plane.OrginalPt.X - s.X) * n.X + (plane.OrginalPt.Y - s.Y) * n.Y + (plane.OrginalPt.Z - s.Z) * n.Z) / d;
            pt = new Point3D(s.X + (e.X - s.X) * t, s.Y + (e.Y - s.Y) * t, s.Z + (e.Z - s.Z) * t);
            return true;
        }

        /// <summary>
        /// The frames that can carry the services, in the section (x across, z up, y 0): the
        /// services grouped into layers (overlapping heights), a cross arm under each layer, and
        /// vertical rods beside the outermost services, up to dVT above the top service for a
        /// hanger, down from the lowest arm for a floor support. The first frame has two rods; where
        /// the width exceeds the rods' largest spacing, a second frame adds rods between services.
        /// </summary>
        public static List<List<SHSingleLine>> CalculateMEPModelFrameLineDataOptimize(object progress, MEPDataList meps, Point3D refPt, bool bHanger,
            double dWidthVertical, double dWidthHorizon, double dVT, double dVerticalRodDisMin)
        {
            var frames = new List<List<SHSingleLine>>();
            var secs = Sections(meps, refPt);
            if (secs.Count == 0)
                return frames;

            // Layers, lowest first: services whose heights overlap share one.
            var layers = new List<List<Tuple<MEPModelData, double, double, double, double>>>();
            foreach (var s in secs.OrderBy(s => s.Item3 - s.Item5))
            {
                var layer = layers.LastOrDefault();
                if (layer != null && s.Item3 - s.Item5 <= layer.Max(t => t.Item3 + t.Item5))
                    layer.Add(s);
                else
                    layers.Add(new List<Tuple<MEPModelData, double, double, double, double>> { s });
            }
            double left = secs.Min(s => s.Item2 - s.Item4) - dWidthVertical / 2;
            double right = secs.Max(s => s.Item2 + s.Item4) + dWidthVertical / 2;
            double top = secs.Max(s => s.Item3 + s.Item5) + Math.Max(0, dVT);
            double bottom = layers[0].Min(t => t.Item3 - t.Item5) - dWidthHorizon / 2;
            double rodTop = bHanger ? top : layers.Last().Min(t => t.Item3 - t.Item5) - dWidthHorizon / 2;
            double rodBottom = bHanger ? bottom : bottom - Math.Max(0, dVT);

            var rods = new List<double> { left, right };
            frames.Add(Frame(layers, rods, rodBottom, rodTop, dWidthHorizon, bHanger));
            if (dVerticalRodDisMin > 0 && right - left > dVerticalRodDisMin)
            {
                // More rods: at the gaps between services, as few as keep every span within the limit.
                var gaps = secs.OrderBy(s => s.Item2).Zip(secs.OrderBy(s => s.Item2).Skip(1), (a, b) => (a.Item2 + a.Item4 + b.Item2 - b.Item4) / 2).ToList();
                var more = new List<double> { left };
                foreach (double g in gaps)
                    if (g - more.Last() > dVerticalRodDisMin / 2 && right - g > dVerticalRodDisMin / 2)
                        more.Add(g);
                more.Add(right);
                if (more.Count > 2)
                    frames.Add(Frame(layers, more, rodBottom, rodTop, dWidthHorizon, bHanger));
            }
            return frames;
        }

        static List<SHSingleLine> Frame(List<List<Tuple<MEPModelData, double, double, double, double>>> layers, List<double> rods, double rodBottom, double rodTop, double armHeight, bool bHanger)
        {
            var lines = new List<SHSingleLine>();
            for (int i = 0; i < rods.Count; i++)
            {
                var rod = new SHSingleLine(new Point3D(rods[i], 0, rodBottom), new Point3D(rods[i], 0, rodTop), bHanger)
                {
                    m_lineSide = i == 0 ? SHSingleLineSide.Left : i == rods.Count - 1 ? SHSingleLineSide.Right : SHSingleLineSide.Middle,
                    m_twoRoot = !bHanger,
                };
                for (int f = 0; f < layers.Count; f++)
                    rod.m_floorNum.Add(f);
                lines.Add(rod);
            }
            for (int f = 0; f < layers.Count; f++)
            {
                double z = layers[f].Min(t => t.Item3 - t.Item5) - armHeight / 2;
                var arm = new SHSingleLine(new Point3D(rods.First(), 0, z), new Point3D(rods.Last(), 0, z), bHanger) { m_lineSide = SHSingleLineSide.Bottom };
                arm.m_floorNum.Add(f);
                arm.m_pipeDatas.AddRange(layers[f].Select(t => t.Item1));
                lines.Add(arm);
            }
            return lines;
        }

        /// <summary>The frame's lines as the edges of the support, numbered in order.</summary>
        public static List<SHSingleEdgeInstance> ConvertToMEPModelFrameRelationData(List<SHSingleLine> lines)
            => (lines ?? new List<SHSingleLine>()).Select((l, i) => new SHSingleEdgeInstance(i, l)).ToList();

        /// <summary>The services each edge carries (AutoIntergratedDraw), with the outer rods and their sides.</summary>
        public static Dictionary<int, MEPDataList> GetMEPDataForSingleLine(bool bPositive, double dVerticalWidth, int iSupportHanger, List<SHSingleEdgeInstance> edges,
            MEPDataList meps, Point3D refPt, Plane secPlane, ref List<int> boundaryIndex, ref Dictionary<int, bool> isLeftSide)
            => new AutoIntergratedDraw(meps, refPt).GetMEPDataForSingleLine(bPositive, dVerticalWidth, secPlane, iSupportHanger, edges, ref boundaryIndex, ref isLeftSide);

        /// <summary>
        /// The frame drawn in its section (lines, services as their outlines) and its nodes kept in
        /// the calculation model: each line's ends, the rods' tops (hanger) or feet (floor) fixed.
        /// </summary>
        public static void CreateGeometryOfCalModel(int iSupportHanger, List<SHSingleLine> lines, CalculationModel calModel, MEPDataList meps, Point3D refPt, ref C3dGeometry geo)
        {
            if (geo == null)
                geo = new C3dGeometry();
            C3dGmodel model = null;
            geo.getPictureModel(ref model);
            if (calModel != null && calModel.m_nodeList == null)
                calModel.m_nodeList = new Dictionary<int, NodeData>();
            foreach (SHSingleLine l in lines ?? new List<SHSingleLine>())
            {
                model.addPolyLine(new[] { new C3dPoint(l.m_startPt.X, 0, l.m_startPt.Z), new C3dPoint(l.m_endPt.X, 0, l.m_endPt.Z) }, 1);
                if (calModel == null)
                    continue;
                AddNode(calModel, l.m_startPt, l.IsVertical && iSupportHanger != 1);
                AddNode(calModel, l.m_endPt, l.IsVertical && iSupportHanger == 1);
            }
            foreach (var s in Sections(meps, refPt))
            {
                double x0 = s.Item2 - s.Item4, x1 = s.Item2 + s.Item4, z0 = s.Item3 - s.Item5, z1 = s.Item3 + s.Item5;
                model.addPolyLine(new[] { new C3dPoint(x0, 0, z0), new C3dPoint(x1, 0, z0), new C3dPoint(x1, 0, z1), new C3dPoint(x0, 0, z1), new C3dPoint(x0, 0, z0) }, 2);
            }
        }

        static void AddNode(CalculationModel calModel, Point3D p, bool fix)
        {
            foreach (var n in calModel.m_nodeList.Values)
                if (RenroTix.SHGeometryUitl.Distance(n.NodePos, p) < 0.5)
                {
                    n.bFix |= fix;
                    return;
                }
            calModel.m_nodeList.Add(calModel.m_nodeList.Count, new NodeData(p, fix, null));
        }

        /// <summary>Each support's number (its key) written at its place in the section, turned by the view angle; the one selected on its own layer.</summary>
        public static void AddSHInstanceNumber(float angle, int iSupportHanger, ref C3dGeometry geo, Dictionary<string, SHInstance> shs, MEPDataList meps, Point3D refPt, SHInstance selected)
        {
            if (geo == null)
                geo = new C3dGeometry();
            C3dGmodel model = null;
            geo.getPictureModel(ref model);
            double a = angle * Math.PI / 180;
            var dir = new C3dVector();
            dir.set(Math.Cos(a), 0, Math.Sin(a));
            var side = new C3dVector();
            side.set(-Math.Sin(a), 0, Math.Cos(a));
            var secs = Sections(meps, refPt);
            double height = secs.Count == 0 ? 50 : Math.Max(20, secs.Max(s => s.Item4) / 2);
            foreach (var kv in shs ?? new Dictionary<string, SHInstance>())
            {
                Point3D p = kv.Value.InstancePlacement.Location;
                double x = p.X - refPt.X, z = p.Z - refPt.Z;
                model.addTextLine(new C3dPoint(x, 0, z), dir, side, height, kv.Key, 0, 0, 0, (short)(kv.Value == selected ? 3 : 1));
            }
        }
    }
}
