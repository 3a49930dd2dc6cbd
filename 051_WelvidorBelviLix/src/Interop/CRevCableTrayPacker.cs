// BelviLix element and calculation layer (Welvidor.BelviLix): packs the cables of a cable tray layout into the tray's slots and draws the section, in the project or as a preview picture.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix
{
    public class CRevCableTrayPacker
    {
        /// <summary>The drop of a ladder tray's rung under its bottom (mm).</summary>
        private const double RungDrop = 5.0;

        private readonly CableTrayFillingConfigItem configItem;

        /// <summary>
        /// Places the cables of each slot in use: the slots lie side by side from the left, each as
        /// wide as given, and each slot's cables, larger first, fill rows from the bottom, left to
        /// right, each taking its width and height times the slot's spacing (a cable without a
        /// height is round). Cables without a width are left out.
        /// </summary>
        public CRevCableTrayPacker(CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> cables)
        {
            this.configItem = configItem;
            double slotLeft = 0;
            foreach (CableTraySlotItem slot in configItem.SlotItems.Where(s => s.SlotInUse))
            {
                var slotCables = new List<CableData>();
                foreach (string code in slot.SelectedSystemCodes)
                {
                    if (cables != null && cables.TryGetValue(code, out List<CableData> list))
                        slotCables.AddRange(list.Where(c => c.width > 0));
                }
                double x = 0, y = 0, rowHeight = 0;
                foreach (CableData cable in slotCables.OrderByDescending(c => Height(c)).ThenByDescending(c => c.width))
                {
                    double w = cable.width * slot.Spacing;
                    double h = Height(cable) * slot.Spacing;
                    if (x > 0 && x + w > slot.Width)
                    {
                        y += rowHeight;
                        x = 0;
                        rowHeight = 0;
                    }
                    placedCables.Add(new PlacedCable(slotLeft + x + w / 2, y + h / 2, cable.width, Height(cable), cable.height == 0));
                    x += w;
                    rowHeight = Math.Max(rowHeight, h);
                }
                slotLeft += slot.Width;
                slotEdges.Add(slotLeft);
            }
            trayWidth = Math.Max(slotLeft, configItem.EffectiveWidth);
        }

        /// <summary>A cable as placed: its centre and size (mm), the tray's bottom left corner at 0, 0.</summary>
        public class PlacedCable
        {
            public PlacedCable(double x, double y, double width, double height, bool round)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
                Round = round;
            }

            public double X { get; }
            public double Y { get; }
            public double Width { get; }
            public double Height { get; }
            public bool Round { get; }
        }

        public List<PlacedCable> placedCables { get; } = new List<PlacedCable>();

        private readonly List<double> slotEdges = new List<double>();
        private readonly double trayWidth;

        /// <summary>
        /// The tray's lines (mm), as pairs of end points: its bottom and sides, a rung under the
        /// bottom of a ladder tray, and a divider between slots.
        /// </summary>
        public List<Tuple<PointF, PointF>> trayLines()
        {
            float w = (float)trayWidth;
            float h = configItem.EffectiveHeight;
            var lines = new List<Tuple<PointF, PointF>>
            {
                Tuple.Create(new PointF(0, h), new PointF(0, 0)),
                Tuple.Create(new PointF(0, 0), new PointF(w, 0)),
                Tuple.Create(new PointF(w, 0), new PointF(w, h)),
            };
            if (configItem.Shape == 1)
                lines.Add(Tuple.Create(new PointF(0, (float)-RungDrop), new PointF(w, (float)-RungDrop)));
            foreach (double edge in slotEdges.Take(slotEdges.Count - 1))
                lines.Add(Tuple.Create(new PointF((float)edge, 0), new PointF((float)edge, h)));
            return lines;
        }

        /// <summary>Draws the section as detail lines in the view at the location, grouped into one element.</summary>
        public bool drawToProject(Autodesk.Revit.DB.View view, XYZ location, ref ElementId elementId)
        {
            Document document = view.Document;
            double scale = UnitUtils.ConvertToInternalUnits(1, UnitTypeId.Millimeters) * configItem.ScaleFactor;
            XYZ right = view.RightDirection;
            XYZ up = view.UpDirection;
            XYZ ToModel(double x, double y) => location + right * (x * scale) + up * (y * scale);

            var ids = new List<ElementId>();
            foreach (var line in trayLines())
                ids.Add(document.Create.NewDetailCurve(view, Line.CreateBound(ToModel(line.Item1.X, line.Item1.Y), ToModel(line.Item2.X, line.Item2.Y))).Id);
            foreach (PlacedCable cable in placedCables)
            {
                if (cable.Round)
                {
                    ids.Add(document.Create.NewDetailCurve(view, Arc.Create(ToModel(cable.X, cable.Y), cable.Width / 2 * scale, 0, 2 * Math.PI, right, up)).Id);
                    continue;
                }
                XYZ[] corners =
                {
                    ToModel(cable.X - cable.Width / 2, cable.Y - cable.Height / 2), ToModel(cable.X + cable.Width / 2, cable.Y - cable.Height / 2),
                    ToModel(cable.X + cable.Width / 2, cable.Y + cable.Height / 2), ToModel(cable.X - cable.Width / 2, cable.Y + cable.Height / 2),
                };
                for (int i = 0; i < 4; i++)
                    ids.Add(document.Create.NewDetailCurve(view, Line.CreateBound(corners[i], corners[(i + 1) % 4])).Id);
            }
            Group group = document.Create.NewGroup(ids);
            if (group == null)
                return false;
            elementId = group.Id;
            return true;
        }

        /// <summary>Draws the section into a picture, the tray filling it but for a margin.</summary>
        public bool drawPreview(ref Image image)
        {
            const int size = 400;
            const float margin = 10;
            float height = Math.Max(configItem.EffectiveHeight, (float)placedCables.Select(c => c.Y + c.Height / 2).DefaultIfEmpty(0).Max());
            float extent = Math.Max((float)trayWidth, height + (float)RungDrop);
            if (extent <= 0)
                return false;
            float scale = (size - 2 * margin) / extent;
            PointF ToPicture(float x, float y) => new PointF(margin + x * scale, size - margin - (y + (float)RungDrop) * scale);

            var bitmap = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var trayPen = new Pen(System.Drawing.Color.Black, 2))
            using (var cablePen = new Pen(System.Drawing.Color.DarkBlue, 1))
            {
                graphics.Clear(System.Drawing.Color.White);
                foreach (var line in trayLines())
                    graphics.DrawLine(trayPen, ToPicture(line.Item1.X, line.Item1.Y), ToPicture(line.Item2.X, line.Item2.Y));
                foreach (PlacedCable cable in placedCables)
                {
                    PointF corner = ToPicture((float)(cable.X - cable.Width / 2), (float)(cable.Y + cable.Height / 2));
                    var box = new RectangleF(corner.X, corner.Y, (float)cable.Width * scale, (float)cable.Height * scale);
                    if (cable.Round)
                        graphics.DrawEllipse(cablePen, box);
                    else
                        graphics.DrawRectangle(cablePen, box.X, box.Y, box.Width, box.Height);
                }
            }
            image = bitmap;
            return true;
        }

        private static double Height(CableData cable) => cable.height == 0 ? cable.width : cable.height;
    }
}
