// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilteredElementCollector, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document document;
        private IEnumerable<Element> items;
        public FilteredElementCollector(Document document) { this.document = document; items = document.elements.Values.ToList(); }
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            // In this stub an id that is not a view leaves every non-type element in the
            // collector, whereas Revit throws for an id that is not a usable view.
            var view = document.GetElement(viewId) as View;
            items = items.Where(e => !(e is ElementType) && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId) && (view == null || !e.IsHidden(view)));
        }
        /// <summary>A view can be searched when it is a view of the document that is not a template.</summary>
        public static bool IsViewValidForElementIteration(Document document, ElementId viewId) => document.GetElement(viewId) is View view && !view.IsTemplate;
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) { this.document = document; items = elementIds.Select(document.GetElement).Where(e => e != null).ToList(); }
        private FilteredElementCollector Where(Func<Element, bool> predicate) { items = items.Where(predicate).ToList(); return this; }
        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category != null && e.Category.Id.Value == (long)category);
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category != null && e.Category.Id == categoryId);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsViewIndependent() => Where(e => !e.ViewSpecific);
        public FilteredElementCollector WhereElementIsCurveDriven() => Where(e => e.Location is LocationCurve);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesElement);
        public FilteredElementCollector OwnedByView(ElementId viewId) => Where(e => e.OwnerViewId == viewId);
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude) => Where(e => !idsToExclude.Contains(e.Id));
        public FilteredElementCollector IntersectWith(FilteredElementCollector other) { var ids = new HashSet<ElementId>(other.ToElementIds()); return Where(e => ids.Contains(e.Id)); }
        public FilteredElementCollector UnionWith(FilteredElementCollector other) { items = items.Union(other.items).OrderBy(e => e.Id.Value).ToList(); return this; }
        /// <summary>
        /// In this stub no filter has to be applied first, whereas Revit throws when a collector
        /// with no filter is read.
        /// </summary>
        public IList<Element> ToElements() => items.ToList();
        public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
        public Element FirstElement() => items.FirstOrDefault();
        public ElementId FirstElementId() => items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => items.Count();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(items.ToList());
        public FilteredElementIdIterator GetElementIdIterator() => new FilteredElementIdIterator(items.Select(e => e.Id).ToList());
        public IEnumerator<Element> GetEnumerator() => items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }
}
