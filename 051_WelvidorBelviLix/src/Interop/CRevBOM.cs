// BelviLix element and calculation layer (Welvidor.BelviLix): the bill of materials' model queries: the selection-area masses and the elements inside them, and parameter values as text.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public static class CRevBOM
    {
        /// <summary>A problem of the model that the user must be told about.</summary>
        public class CUserMessageException : Exception
        {
            public CUserMessageException(string message) : base(message)
            {
            }
        }

        /// <summary>The masses of the model by name; throws CUserMessageException when two share a name.</summary>
        public static IList<FamilyInstance> getAllMassesSortedByName(Document document)
        {
            var masses = Masses(document);
            if (getDuplicatedMassInstances(masses).Count > 0)
                throw new CUserMessageException(CRevString.localStr(0, "Some selection areas have the same name."));
            return masses.OrderBy(m => m.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The masses whose name another mass has too.</summary>
        public static List<FamilyInstance> getDuplicatedMassInstances(List<FamilyInstance> masses)
            => masses.GroupBy(m => m.Name, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).SelectMany(g => g).ToList();

        /// <summary>
        /// The elements of the categories (of the given ones, when a list is given) whose location
        /// lies in the box of a mass with one of the names.
        /// </summary>
        public static List<Element> findElements(Document document, List<BuiltInCategory> categories, List<Element> elements, List<string> massNames)
        {
            var boxes = Masses(document).Where(m => massNames.Contains(m.Name)).Select(m => m.get_BoundingBox(null)).Where(b => b != null).ToList();
            var ids = new HashSet<long>(categories.Select(c => (long)c));
            var candidates = elements ?? new FilteredElementCollector(document).WhereElementIsNotElementType().ToList();
            return candidates.Where(e => e.Category != null && ids.Contains(e.Category.Id.Value))
                .Where(e => Point(e) is XYZ p && boxes.Any(b => p.X >= b.Min.X && p.X <= b.Max.X && p.Y >= b.Min.Y && p.Y <= b.Max.Y && p.Z >= b.Min.Z && p.Z <= b.Max.Z))
                .ToList();
        }

        /// <summary>A parameter's value as the user reads it: text, the value in display units, or the name of the element it points to.</summary>
        public static string getParameterValue(Document document, Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.String: return parameter.AsString() ?? string.Empty;
                case StorageType.ElementId: return document.GetElement(parameter.AsElementId())?.Name ?? string.Empty;
                default: return parameter.AsValueString() ?? string.Empty;
            }
        }

        private static List<FamilyInstance> Masses(Document document)
            => new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Mass).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

        /// <summary>The element's location point, or the middle of its curve.</summary>
        private static XYZ Point(Element element)
            => (element.Location as LocationPoint)?.Point ?? ((element.Location as LocationCurve)?.Curve is Curve c ? (c.GetEndPoint(0) + c.GetEndPoint(1)) / 2 : null);
    }
}
