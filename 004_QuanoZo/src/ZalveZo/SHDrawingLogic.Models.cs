using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BrabeRex;
using Qdraw;
using QuanoZo;

namespace ZalveZo
{
    /// <summary>The views of a support drawn in its detail drawing.</summary>
    public enum DrawingViewType
    {
        FrontView,
        RightView,
        NorthEastView,
    }

    /// <summary>
    /// The pictures of supports (members from the business model, drawn in the kernel's picture
    /// model) and their DXF drawings: a detail drawing per group of supports, a summary of all.
    /// </summary>
    public partial class SHDrawingLogic
    {
        #region pictures

        /// <summary>The members of the supports into the picture model: lines, or cylinders of the section's height.</summary>
        static void AddMembers(C3dGmodel model, List<SHInstance> shs, bool solid, short layer)
        {
            var eles = new List<ElementData>();
            var busi = new CalBusinessModel(shs);
            busi.GetBusinessModel(ref eles);
            foreach (ElementData e in eles)
            {
                Point3D s = e.StartNode.NodePos, t = e.EndNode.NodePos;
                if (solid)
                {
                    var axis = new C3dVector();
                    axis.set(t.X - s.X, t.Y - s.Y, t.Z - s.Z);
                    double h = e.SteelData?.SymbolData?.SectionData?.SH ?? 40;
                    double len = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
                    model.addCylinder(new C3dPoint(s.X, s.Y, s.Z), axis, h / 2, len, layer, 0);
                }
                else
                    model.addPolyLine(new[] { new C3dPoint(s.X, s.Y, s.Z), new C3dPoint(t.X, t.Y, t.Z) }, layer);
            }
        }

        static C3dGmodel ModelOf(ref C3dGeometry geo)
        {
            if (geo == null)
                geo = new C3dGeometry();
            C3dGmodel model = null;
            geo.getPictureModel(ref model);
            return model;
        }

        /// <summary>The picture moved so the middle of its bounding box is at the origin.</summary>
        public static void PlaceModelToCenterPosition(ref C3dGeometry geo)
        {
            C3dGmodel model = ModelOf(ref geo);
            C3dPoint min = null, max = null;
            model.getBoundingBox(ref min, ref max);
            if (min == null || max == null)
                return;
            var v = new C3dVector();
            v.set(-(min.x + max.x) / 2, -(min.y + max.y) / 2, -(min.z + max.z) / 2);
            model.move(v);
        }

        /// <summary>The view turned to look along the support's X axis.</summary>
        public static void RotateModelForSH(ref C3dGeometry geo, SHInstance sh)
        {
            if (geo == null)
                geo = new C3dGeometry();
            Vector3D x = sh.InstancePlacement.AxisX;
            geo.setViewAngle(Math.Atan2(x.Y, x.X) * 180 / Math.PI, 0);
        }

        /// <summary>The support's assembly parts drawn (solid in 3D, lines in 2D); the part markPartNo on its own layer.</summary>
        public static void addAssemblyPartModels(SHInstance sh, int markPartNo, List<SHInstance> parts, bool b3D, viewMode mode, ref C3dGeometry geo)
        {
            C3dGmodel model = ModelOf(ref geo);
            foreach (SHInstance part in parts ?? new List<SHInstance>())
                AddMembers(model, new List<SHInstance> { part }, b3D, (short)(part.InstanceData.PartNo == markPartNo ? 2 : 1));
            geo.setViewMode(mode);
        }

        /// <summary>The host support of a sub part drawn; false when the host has no support of that id.</summary>
        public static bool addHostSHForSub(SHInstance sh, string hostSHId, bool b3D, viewMode mode, ref C3dGeometry geo)
        {
            SHInstance host = null;
            if (string.IsNullOrEmpty(hostSHId) || !AlveVia.SHInteractionManager.GetInstance().SHInteraction.getSHInstance(hostSHId, ref host, true) || host == null)
                return false;
            geo = new C3dGeometry();
            AddMembers(ModelOf(ref geo), new List<SHInstance> { host }, b3D, 1);
            geo.setViewMode(mode);
            return true;
        }

        /// <summary>The other supports of an integrated group drawn beside the main one.</summary>
        public static void addOtherIntegratedSHModels(SHInstance main, List<SHInstance> shs, viewMode mode, ref C3dGeometry geo)
        {
            C3dGmodel model = ModelOf(ref geo);
            AddMembers(model, (shs ?? new List<SHInstance>()).Where(s => s != null && s != main && s.InstanceID != main?.InstanceID).ToList(), false, 1);
            geo.setViewMode(mode);
        }

        #endregion

        #region drawings

        /// <summary>
        /// The detail drawing of a group of supports: &lt;dir&gt;/&lt;family code&gt;_&lt;row&gt;.dxf with each view
        /// asked for side by side, the labels, and the group's BOM rows under the columns given.
        /// The group's picture and classification (the drawing's name: family code and first row) come back.
        /// </summary>
        public static bool exportDetailDxf(List<SHInstance> shs, List<DrawingViewType> views, Dictionary<string, OutRowData> bomRows, ObservableCollection<ColumnHeaderDef> columns,
            string dir, DrawingSetting setting, ref C3dGeometry geo, ref string classification, SortedDictionary<string, bool> labels)
        {
            if (shs == null || shs.Count == 0 || views == null || views.Count == 0)
                return false;
            geo = new C3dGeometry();
            C3dGmodel model = ModelOf(ref geo);
            AddMembers(model, shs, false, 1);
            var lines = Lines(model);
            if (lines.Count == 0)
                return false;
            // the drawing's own name: the summary keeps one picture and count under each
            string row0 = bomRows?.Values.FirstOrDefault()?.RowNum;
            classification = FileName(shs[0].FamilyData.Code + (string.IsNullOrEmpty(row0) ? "" : "_" + row0));
            // drawn full size, as the summary: the text height is given for the plot scale (75 at 1:25)
            const double scale = 1.0;
            double th = setting != null && setting.TextHeight > 0 ? setting.TextHeight : 3.5;
            var dxf = new Dxf();
            double x = 0, top = 0;
            foreach (DrawingViewType view in views)
            {
                var flat = lines.Select(l => Tuple.Create(Project(l.Item1, view, scale), Project(l.Item2, view, scale))).ToList();
                double minX = flat.Min(l => Math.Min(l.Item1.Item1, l.Item2.Item1)), maxX = flat.Max(l => Math.Max(l.Item1.Item1, l.Item2.Item1));
                double minY = flat.Min(l => Math.Min(l.Item1.Item2, l.Item2.Item2)), maxY = flat.Max(l => Math.Max(l.Item1.Item2, l.Item2.Item2));
                foreach (var l in flat)
                    dxf.Line(x + l.Item1.Item1 - minX, l.Item1.Item2 - minY, x + l.Item2.Item1 - minX, l.Item2.Item2 - minY);
                dxf.Text(x, -2 * th, th, view.ToString());
                x += maxX - minX + 10 * th;
                top = Math.Max(top, maxY - minY);
            }
            double y = top + 2 * th;
            foreach (var label in labels ?? new SortedDictionary<string, bool>())
            {
                dxf.Text(0, y, th, label.Key);
                y += 1.5 * th;
            }
            y = -5 * th;
            if (columns != null)
            {
                double cx = 0;
                foreach (ColumnHeaderDef c in columns)
                {
                    dxf.Text(cx, y, th, c.Description ?? c.Name);
                    cx += 20 * th;
                }
                foreach (OutRowData row in (bomRows ?? new Dictionary<string, OutRowData>()).Values)
                {
                    // a row spans as many lines as its longest multi-row cell (a support's parts)
                    int span = 1;
                    cx = 0;
                    foreach (ColumnHeaderDef c in columns)
                    {
                        OutCellData cell = null;
                        if (row.RowParas != null && c.Name != null)
                            row.RowParas.TryGetValue(columns.IndexOf(c).ToString(), out cell);
                        List<string> texts = cell == null ? new List<string> { "" } : cell.SingleData != null || cell.MultiRowData == null ? new List<string> { cell.SingleData } : cell.MultiRowData;
                        for (int i = 0; i < texts.Count; i++)
                            dxf.Text(cx, y - 1.5 * th * (i + 1), th, texts[i]);
                        span = Math.Max(span, texts.Count);
                        cx += 20 * th;
                    }
                    y -= 1.5 * th * span;
                }
            }
            Directory.CreateDirectory(dir);
            dxf.Save(Path.Combine(dir, classification + ".dxf"));
            return true;
        }

        /// <summary>The summary drawing (&lt;dir&gt;/Summary.dxf): each classification's front view, its count and labels.</summary>
        public static bool exportSummaryDxf(Dictionary<string, List<string>> infos, Dictionary<string, C3dGeometry> geometries, Dictionary<string, int> counts, string dir, double textHeight)
        {
            if (geometries == null || geometries.Count == 0)
                return false;
            double th = textHeight > 0 ? textHeight : 3.5;
            var dxf = new Dxf();
            double x = 0;
            foreach (var kv in geometries)
            {
                C3dGeometry g = kv.Value;
                var lines = Lines(ModelOf(ref g));
                double width = 20 * th;
                if (lines.Count > 0)
                {
                    var flat = lines.Select(l => Tuple.Create(Project(l.Item1, DrawingViewType.FrontView, 1), Project(l.Item2, DrawingViewType.FrontView, 1))).ToList();
                    double minX = flat.Min(l => Math.Min(l.Item1.Item1, l.Item2.Item1)), minY = flat.Min(l => Math.Min(l.Item1.Item2, l.Item2.Item2));
                    foreach (var l in flat)
                        dxf.Line(x + l.Item1.Item1 - minX, l.Item1.Item2 - minY, x + l.Item2.Item1 - minX, l.Item2.Item2 - minY);
                    width = Math.Max(width, flat.Max(l => Math.Max(l.Item1.Item1, l.Item2.Item1)) - minX);
                }
                int n;
                counts.TryGetValue(kv.Key, out n);
                dxf.Text(x, -2 * th, th, kv.Key + " x " + n.ToString(CultureInfo.InvariantCulture));
                List<string> info;
                if (infos != null && infos.TryGetValue(kv.Key, out info))
                    for (int i = 0; i < info.Count; i++)
                        dxf.Text(x, -(3.5 + 1.5 * i) * th, th, info[i]);
                x += width + 10 * th;
            }
            Directory.CreateDirectory(dir);
            dxf.Save(Path.Combine(dir, "Summary.dxf"));
            return true;
        }

        static List<Tuple<C3dPoint, C3dPoint>> Lines(C3dGmodel model)
        {
            var lines = new List<Tuple<C3dPoint, C3dPoint>>();
            foreach (C3dGmodelItem item in model.items)
                for (int i = 0; item.points != null && i + 1 < item.points.Length; i++)
                    lines.Add(Tuple.Create(item.points[i], item.points[i + 1]));
            return lines;
        }

        /// <summary>The point as seen in the view: front looks along Y, right along -X, north-east is isometric.</summary>
        static Tuple<double, double> Project(C3dPoint p, DrawingViewType view, double scale)
        {
            switch (view)
            {
                case DrawingViewType.RightView: return Tuple.Create(p.y * scale, p.z * scale);
                case DrawingViewType.NorthEastView:
                    return Tuple.Create((p.x - p.y) * Math.Cos(Math.PI / 6) * scale, (p.z + (p.x + p.y) * Math.Sin(Math.PI / 6)) * scale);
                default: return Tuple.Create(p.x * scale, p.z * scale);
            }
        }

        static string FileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name;
        }

        /// <summary>An ASCII DXF of lines and single-line texts, in the entities section only (as any DXF reader takes).</summary>
        class Dxf
        {
            readonly StringBuilder m_sb = new StringBuilder();

            void Pair(int code, string value) => m_sb.Append(code).Append('\n').Append(value).Append('\n');
            void Pair(int code, double value) => Pair(code, value.ToString("0.######", CultureInfo.InvariantCulture));

            public void Line(double x0, double y0, double x1, double y1)
            {
                Pair(0, "LINE"); Pair(8, "0");
                Pair(10, x0); Pair(20, y0); Pair(30, 0.0);
                Pair(11, x1); Pair(21, y1); Pair(31, 0.0);
            }

            public void Text(double x, double y, double height, string text)
            {
                foreach (string part in splitTextByDXFLimit(text ?? "", 250))
                {
                    Pair(0, "TEXT"); Pair(8, "0");
                    Pair(10, x); Pair(20, y); Pair(30, 0.0);
                    Pair(40, height); Pair(1, part);
                    y -= 1.2 * height;
                }
            }

            public void Save(string file)
            {
                var sb = new StringBuilder();
                sb.Append("0\nSECTION\n2\nENTITIES\n").Append(m_sb).Append("0\nENDSEC\n0\nEOF\n");
                File.WriteAllText(file, sb.ToString(), Encoding.Default);
            }
        }

        #endregion
    }
}
