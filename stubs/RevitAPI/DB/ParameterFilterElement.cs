// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ParameterFilterElement, written from the add-ins' calls.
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
    public class ParameterFilterElement : FilterElement
    {
        internal ParameterFilterElement() { }
        internal readonly List<ElementId> categories = new List<ElementId>();
        public ICollection<ElementId> GetCategories() => categories.ToList();
        public void SetCategories(ICollection<ElementId> categories) { this.categories.Clear(); this.categories.AddRange(categories); }
        /// <summary>
        /// Accepts a name already used by another filter, which Revit rejects with an exception.
        /// </summary>
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories)
        { var f = new ParameterFilterElement { name = name }; f.categories.AddRange(categories); return document.AddElement(f); }
        public static ParameterFilterElement Create(Document document, string name, ICollection<ElementId> categories, ElementFilter elementFilter)
        { var f = Create(document, name, categories); f.filter = elementFilter; return f; }
        internal ElementFilter filter;
        public ElementFilter GetElementFilter() => filter;
        public bool SetElementFilter(ElementFilter elementFilter) { filter = elementFilter; return true; }
    }
}
