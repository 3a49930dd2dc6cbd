// BelviLix element and calculation layer (Welvidor.BelviLix): asking the user for one of several items, and for a height reference in the view.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public static partial class CRevUtil
    {
        /// <summary>
        /// The one of the candidates (those not excluded) the user picks from a list, shown by
        /// name; the only one without asking; default (null) when there is none or the user cancels.
        /// </summary>
        public static T askElement<T>(List<T> excluded, List<T> candidates, string prompt)
        {
            var items = candidates.Where(c => c != null && !excluded.Contains(c)).Distinct().ToList();
            if (items.Count < 2)
                return items.FirstOrDefault();
            var list = new ListBox
            {
                ItemsSource = items.Select(i => (i as Element)?.Name ?? i.ToString()).ToList(),
                SelectedIndex = 0,
                MaxHeight = 400,
            };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, HorizontalAlignment = HorizontalAlignment.Right };
            var window = new Window
            {
                Title = prompt,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel { Children = { list, ok } },
            };
            ok.Click += (s, e) => window.DialogResult = list.SelectedIndex >= 0;
            return window.ShowDialog() == true ? items[list.SelectedIndex] : default(T);
        }

        /// <summary>
        /// Lets the user pick a point on the ceiling, the top or the centre (by the alignment) of
        /// what the element is aligned to; the offset is its height above the reference element's
        /// level, else above the view's level. False when the user cancels.
        /// </summary>
        public static bool takeReferenceOffset(UIDocument uiDocument, ref double offset, CRevAlignment alignment, CRevDetailedElement referenceElem)
        {
            string prompt = alignment == CRevAlignment.CEILING ? "Pick a point on the ceiling."
                : alignment == CRevAlignment.TOP ? "Pick a point on the top reference." : "Pick a point on the centre reference.";
            try
            {
                var picked = uiDocument.Selection.PickObject(ObjectType.PointOnElement, prompt);
                if (picked?.GlobalPoint == null)
                    return false;
                var level = referenceElem?.level ?? uiDocument.ActiveView.GenLevel;
                offset = picked.GlobalPoint.Z - (level?.Elevation ?? 0.0);
                return true;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return false;
            }
        }
    }
}
