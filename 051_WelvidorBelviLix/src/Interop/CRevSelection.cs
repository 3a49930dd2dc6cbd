// BelviLix element and calculation layer (Welvidor.BelviLix): picking elements through the user interface, limited by an element filter and using what was selected beforehand.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix
{
    public partial class CRevSelection : IDisposable
    {
        public CRevSelection(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        public UIDocument uiDocument { get; }

        public Document document => uiDocument.Document;

        public CRevElementFilter filter { get; set; } = new CRevElementFilter();

        /// <summary>The prompt shown while picking.</summary>
        public string statusBarTip { get; set; } = string.Empty;

        /// <summary>The elements selected beforehand that pass the filter.</summary>
        public List<Element> checkPreSelection() => uiDocument.Selection.GetElementIds().Select(id => document.GetElement(id)).Where(e => e != null && filter.AllowElement(e)).ToList();

        public List<Element> checkPreSelection(List<Element> selectedElements)
        {
            selectedElements.Clear();
            selectedElements.AddRange(checkPreSelection());
            return selectedElements;
        }

        /// <summary>One element: one selected beforehand (when allowed and there is exactly one), else one the user picks; null when the user presses ESC.</summary>
        public Element selectElement(bool usePreSelection = false, string tip = null)
        {
            if (usePreSelection)
            {
                var pre = checkPreSelection();
                if (pre.Count == 1) return pre[0];
            }
            Reference reference;
            try { reference = uiDocument.Selection.PickObject(ObjectType.Element, filter, tip ?? statusBarTip); }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { return null; }
            return reference == null ? null : document.GetElement(reference);
        }

        /// <summary>Elements: those selected beforehand (when allowed and there are any), else those the user picks; null when the user presses ESC.</summary>
        public List<Element> selectElements(bool usePreSelection = true, string tip = null)
        {
            if (usePreSelection)
            {
                var pre = checkPreSelection();
                if (pre.Count > 0) return pre;
            }
            IList<Reference> references;
            try { references = uiDocument.Selection.PickObjects(ObjectType.Element, filter, tip ?? statusBarTip); }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { return null; }
            return references.Select(r => document.GetElement(r)).Where(e => e != null).ToList();
        }

        public List<Element> selectElements(PreSelectionMode mode, string tip = null)
        {
            var elements = selectElements(mode != PreSelectionMode.NoPreSel, tip);
            if (mode == PreSelectionMode.ActiveView && elements != null && document.ActiveView != null)
                elements = elements.Where(e => !e.ViewSpecific || e.OwnerViewId == document.ActiveView.Id).ToList();
            return elements;
        }

        public Reference selectReference() => uiDocument.Selection.PickObject(ObjectType.Element, filter, statusBarTip);

        public List<Reference> selectReferences() => uiDocument.Selection.PickObjects(ObjectType.Element, filter, statusBarTip)?.ToList();

        /// <summary>An element of a duct network (one with a duct connector) that passes the filter, to start the network from; null for any other element.</summary>
        public Element selectDuctNetwork(bool usePreSelection)
        {
            var element = selectElement(usePreSelection);
            return element != null && new CRevElement(element).endConnectors.Any(c => c.connector.Domain == Domain.DomainHvac) ? element : null;
        }

        /// <summary>A point the user picks in the active view; null when the user presses ESC.</summary>
        public static XYZ selectPoint(UIDocument uiDocument, string prompt)
        {
            try
            {
                return uiDocument.Selection.PickPoint(prompt);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// An element the user picks at a point, with the point and the picked reference; null when the pick is cancelled.
        /// </summary>
        public Element selectElementSmart(ref XYZ position, ref Reference faceReference)
        {
            try
            {
                faceReference = uiDocument.Selection.PickObject(ObjectType.PointOnElement, filter, statusBarTip);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                faceReference = null;
            }
            position = faceReference?.GlobalPoint;
            return faceReference == null ? null : document.GetElement(faceReference);
        }

        /// <summary>
        /// A point the user picks on an element that passes the filter, which tells the connector nearest it; with the pre-selection
        /// allowed and one element selected beforehand, that element is taken without a point. False when nothing was picked.
        /// </summary>
        public bool selectConnector(bool usePreSelection, ref Reference reference)
        {
            reference = null;
            if (usePreSelection)
            {
                var pre = checkPreSelection();
                if (pre.Count == 1)
                    reference = new Reference(pre[0]);
            }
            if (reference == null)
                reference = uiDocument.Selection.PickObject(ObjectType.PointOnElement, filter, statusBarTip);
            return reference != null;
        }

        public void Dispose()
        {
        }
    }
}
