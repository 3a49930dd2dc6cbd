// BelviLix element and calculation layer (Welvidor.BelviLix): finding elements of the model: family instances of a part class, and the elements a view shows crossing an element or a point.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static partial class CRevElementIter
    {
        /// <summary>The family instances of the category whose part class in the product data is the given one.</summary>
        public static List<FamilyInstance> familyInstances(Document document, BuiltInCategory category, int partClass)
            => new FilteredElementCollector(document).OfCategory(category).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(f => new CRevElement(f).PartTypeQpd == partClass).ToList();

        /// <summary>The electrical equipment instances whose part class is one of the given ones.</summary>
        public static List<Element> electricalPanels(Document document, List<int> partClasses)
            => new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_ElectricalEquipment).OfClass(typeof(FamilyInstance))
                .Where(e => partClasses.Contains(new CRevElement(e).PartTypeQpd)).ToList();

        /// <summary>The instances of the electrical device categories, with the electrical equipment when asked.</summary>
        public static List<Element> electricalElements(Document document, bool withEquipment)
            => new FilteredElementCollector(document).WhereElementIsNotElementType()
                .WherePasses(new ElementMulticategoryFilter(CRevCategoryGroupUtils.electricalCategories(withEquipment))).ToList();

        /// <summary>
        /// The candidates that cross the element in the view: two curves where their lines meet
        /// (the meeting points noted per candidate when a list is given), else where their boxes
        /// in the view overlap.
        /// </summary>
        public static List<Element> getIntersectedElements(Element element, List<Element> candidates, ElementId viewId, List<Tuple<ElementId, List<XYZ>>> intersectionPoints)
        {
            var view = element.Document.GetElement(viewId) as View;
            var result = new List<Element>();
            var curve = CurveOf(element);
            foreach (var candidate in candidates)
            {
                if (candidate == null || candidate.Id == element.Id) continue;
                var other = CurveOf(candidate);
                if (curve != null && other != null)
                {
                    if (curve.Intersect(other, out IntersectionResultArray points) != SetComparisonResult.Overlap) continue;
                    result.Add(candidate);
                    if (intersectionPoints != null && points != null)
                    {
                        var list = new List<XYZ>();
                        foreach (IntersectionResult p in points) list.Add(p.XYZPoint);
                        intersectionPoints.Add(new Tuple<ElementId, List<XYZ>>(candidate.Id, list));
                    }
                }
                else if (Overlap(element.get_BoundingBox(view), candidate.get_BoundingBox(view)))
                {
                    result.Add(candidate);
                }
            }
            return result;
        }

        /// <summary>The elements of the categories that the view shows at the point (seen from above).</summary>
        public static List<Element> getIntersectedElements(Document document, XYZ point, List<BuiltInCategory> categories, ElementId viewId)
        {
            var view = document.GetElement(viewId) as View;
            var ids = new HashSet<long>(categories.Select(c => (long)c));
            return new FilteredElementCollector(document).WhereElementIsNotElementType()
                .Where(e => e.Category != null && ids.Contains(e.Category.Id.Value))
                .Where(e =>
                {
                    var box = e.get_BoundingBox(view);
                    return box != null && point.X >= box.Min.X - 1e-6 && point.X <= box.Max.X + 1e-6 && point.Y >= box.Min.Y - 1e-6 && point.Y <= box.Max.Y + 1e-6;
                }).ToList();
        }

        private static Curve CurveOf(Element element) => (element as CurveElement)?.GeometryCurve ?? (element.Location as LocationCurve)?.Curve;

        private static bool Overlap(BoundingBoxXYZ a, BoundingBoxXYZ b)
            => a != null && b != null && a.Min.X <= b.Max.X && b.Min.X <= a.Max.X && a.Min.Y <= b.Max.Y && b.Min.Y <= a.Max.Y;
    }
}
