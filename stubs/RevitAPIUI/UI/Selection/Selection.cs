// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Selection.Selection, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// Answers picks from the static Picks queue instead of a user: the ObjectType and snap
    /// settings are ignored, so every pick yields a whole element. When no allowed pick is left,
    /// the pick ends with OperationCanceledException, as Esc does in Revit.
    /// </summary>
    public class Selection
    {
        private readonly UIDocument uiDocument;
        private List<ElementId> selected = new List<ElementId>();
        /// <summary>The ids that the next picks answer with, in order (the host runner's --pick list).</summary>
        internal static readonly Queue<ElementId> Picks = new Queue<ElementId>();
        internal Selection(UIDocument uiDocument) { this.uiDocument = uiDocument; }
        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            selected = elementIds.ToList();
            // the host retitles its Modify tab after the selection, which add-ins watch as a selection signal
            var modify = Autodesk.Windows.ComponentManager.Ribbon.FindTab("Modify");
            if (modify != null) modify.Title = selected.Count == 0 ? "Modify" : "Modify | " + selected.Count;
        }
        public IList<Reference> GetReferences() => selected.Select(id => new Reference(uiDocument.Document.GetElement(id))).ToList();
        public void SetReferences(IList<Reference> references) => selected = references.Select(r => r.ElementId).ToList();
        /// <summary>Where a pick of the element lands: its location point, the middle of its location curve, or the middle of its box.</summary>
        private static XYZ PickPoint(Element e)
        {
            if (e.Location is LocationPoint lp) return lp.Point;
            if (e.Location is LocationCurve lc) return lc.Curve.Evaluate(0.5, true);
            var box = e.get_BoundingBox(null);
            return box == null ? null : (box.Min + box.Max) / 2;
        }
        private Reference Next(ISelectionFilter filter, string prompt)
        {
            StandInLog.Write("pick: " + prompt);
            while (Picks.Count > 0)
            {
                var e = uiDocument.Document.GetElement(Picks.Dequeue());
                if (e != null && (filter == null || filter.AllowElement(e))) return new Reference(e) { GlobalPoint = PickPoint(e) };
            }
            throw Escape();
        }
        /// <summary>With no pick left the user turns to the open modeless window; what is done there sends Esc, which ends the pick.</summary>
        private static Exception Escape()
        {
            Type.GetType("System.Windows.Window, PresentationFramework")?.GetMethod("UserTurn")?.Invoke(null, null);
            return new Autodesk.Revit.Exceptions.OperationCanceledException();
        }
        public Reference PickObject(ObjectType objectType) => Next(null, "");
        public Reference PickObject(ObjectType objectType, string statusPrompt) => Next(null, statusPrompt);
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter) => Next(selectionFilter, "");
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) => Next(selectionFilter, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, "");
        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter) => PickObjects(objectType, selectionFilter, "");
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            StandInLog.Write("pick several: " + statusPrompt);
            if (Picks.Count == 0) throw Escape();
            var list = new List<Reference>();
            // One call empties the whole queue, whereas in Revit the user keeps picking until
            // Finish, so a later pick in the same run is cancelled.
            while (Picks.Count > 0)
            {
                var e = uiDocument.Document.GetElement(Picks.Dequeue());
                if (e != null && (selectionFilter == null || selectionFilter.AllowElement(e))) list.Add(new Reference(e));
            }
            return list;
        }
        /// <summary>The preselected references stay picked, with the picks added.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected)
        {
            var list = new List<Reference>(pPreSelected ?? new List<Reference>());
            list.AddRange(PickObjects(objectType, selectionFilter, statusPrompt));
            return list;
        }
        public IList<Element> PickElementsByRectangle() => PickElementsByRectangle(null, "");
        public IList<Element> PickElementsByRectangle(string statusPrompt) => PickElementsByRectangle(null, statusPrompt);
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter) => PickElementsByRectangle(selectionFilter, "");
        public IList<Element> PickElementsByRectangle(ISelectionFilter selectionFilter, string statusPrompt) => PickObjects(ObjectType.Element, selectionFilter, statusPrompt).Select(r => uiDocument.Document.GetElement(r)).ToList();
        /// <summary>A box between two picked points.</summary>
        public PickedBox PickBox(PickBoxStyle style) => PickBox(style, "");
        public PickedBox PickBox(PickBoxStyle style, string statusPrompt) => new PickedBox(PickPoint(statusPrompt), PickPoint(statusPrompt));
        public XYZ PickPoint() => PickPoint("");
        public XYZ PickPoint(string statusPrompt)
        {
            var r = Next(null, statusPrompt);
            var e = uiDocument.Document.GetElement(r);
            if (e.Location is LocationPoint lp) return lp.Point;
            if (e.Location is LocationCurve lc) return lc.Curve.Evaluate(0.5, true);
            // An element with neither a location point nor a location curve cancels the pick,
            // whereas Revit returns the clicked point.
            throw new Autodesk.Revit.Exceptions.OperationCanceledException();
        }
        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt) => PickPoint(statusPrompt);
        public XYZ PickPoint(ObjectSnapTypes snapSettings) => PickPoint("");
    }
}
