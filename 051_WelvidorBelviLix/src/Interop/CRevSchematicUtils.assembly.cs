// BelviLix element and calculation layer (Welvidor.BelviLix): making a schematic assembly of drafting elements: its preview, its name and group, its XML.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.ViewModels;
using Image = System.Drawing.Image;

namespace Welvidor.BelviLix
{
    public static partial class CRevSchematicUtils
    {
        /// <summary>One identifier per process, as the other windows' view models have.</summary>
        private static readonly string AssemblyVMId = System.Guid.NewGuid().ToString();

        /// <summary>The identifier of the assembly creation's view model.</summary>
        public static string schematicAssemblyVMId() => AssemblyVMId;

        /// <summary>The assembly XML of the primary element and the others, placed relative to the point.</summary>
        public static string createAssemblyXmlData(Document document, List<Element> children, Element primary, XYZ point)
            => CRevSchematicAssembly.toXml(primary, children, point);

        /// <summary>
        /// A 200 by 200 picture of the elements seen from above, lines as lines and symbols as
        /// their boxes, the point marked; symbolData takes the elements and the point as origin.
        /// </summary>
        public static Image createAssemblyPreviewImage(Document document, List<Element> elements, XYZ point, ref CRevUCSSymbolData symbolData)
        {
            symbolData = new CRevUCSSymbolData(elements, point, new List<CRevQmdConnectionPoint>());
            var segments = new List<XYZ[]>();
            foreach (var element in elements)
            {
                if (element.Location is LocationCurve curve)
                {
                    segments.Add(new[] { curve.Curve.GetEndPoint(0), curve.Curve.GetEndPoint(1) });
                    continue;
                }
                var box = element.get_BoundingBox(null);
                if (box == null)
                    continue;
                var corners = new[] { box.Min, new XYZ(box.Max.X, box.Min.Y, 0), box.Max, new XYZ(box.Min.X, box.Max.Y, 0) };
                for (int i = 0; i < 4; i++)
                    segments.Add(new[] { corners[i], corners[(i + 1) % 4] });
            }
            var all = segments.SelectMany(s => s).Concat(new[] { point }).ToList();
            double minX = all.Min(p => p.X), maxX = all.Max(p => p.X), minY = all.Min(p => p.Y), maxY = all.Max(p => p.Y);
            const int size = 200, margin = 10;
            double scale = (size - 2 * margin) / System.Math.Max(1e-9, System.Math.Max(maxX - minX, maxY - minY));
            System.Func<XYZ, PointF> map = p => new PointF((float)(margin + (p.X - minX) * scale), (float)(size - margin - (p.Y - minY) * scale));
            var image = new Bitmap(size, size);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(System.Drawing.Color.White);
                foreach (var segment in segments)
                    graphics.DrawLine(Pens.Black, map(segment[0]), map(segment[1]));
                var origin = map(point);
                graphics.DrawEllipse(Pens.Red, origin.X - 3, origin.Y - 3, 6, 6);
            }
            return image;
        }

        /// <summary>
        /// Asks the assembly's description and group, showing its preview; the description may be
        /// none of the forbidden names. False when the user cancels.
        /// </summary>
        public static bool ShowSymbolAssemblyWindow(ref string description, ref int groupId, List<SimpleItemVM> groups, Image preview, List<string> forbiddenNames)
        {
            var picture = new System.Windows.Controls.Image { Width = 200, Height = 200 };
            if (preview != null)
            {
                var stream = new MemoryStream();
                preview.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var source = new BitmapImage();
                source.BeginInit();
                source.StreamSource = stream;
                source.EndInit();
                picture.Source = source;
            }
            var name = new TextBox { Text = description ?? string.Empty };
            long currentGroup = groupId;
            var group = new ComboBox { ItemsSource = groups.Select(g => g.Text1).ToList(), SelectedIndex = groups.FindIndex(g => g.Id == currentGroup) };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
            var window = new Window
            {
                Title = "Create assembly",
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel { Children = { picture, new Label { Content = "Description" }, name, new Label { Content = "Group" }, group, ok } },
            };
            ok.Click += (s, e) =>
            {
                var text = name.Text.Trim();
                if (text.Length == 0 || forbiddenNames.Contains(text) || group.SelectedIndex < 0)
                    return;
                window.DialogResult = true;
            };
            if (window.ShowDialog() != true)
                return false;
            description = name.Text.Trim();
            groupId = (int)groups[group.SelectedIndex].Id;
            return true;
        }
    }
}
