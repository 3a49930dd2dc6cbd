// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementFilter, written from the add-ins' calls.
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
    public abstract class ElementFilter : IDisposable
    {
        protected ElementFilter(bool inverted) { Inverted = inverted; }
        public bool Inverted { get; }
        /// <summary>
        /// Always true in this stub, even after Dispose, which does nothing here; Revit reports
        /// false for a disposed object.
        /// </summary>
        public bool IsValidObject => true;
        internal abstract bool Test(Element element);
        public bool PassesElement(Element element) => Test(element) != Inverted;
        public bool PassesFilter(Element element) => PassesElement(element);
        public bool PassesElement(Document document, ElementId elementId) => PassesElement(document.GetElement(elementId));
        public void Dispose() { }
    }
}
