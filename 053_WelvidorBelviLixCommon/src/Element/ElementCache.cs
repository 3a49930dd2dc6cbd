/*
 * Holds Revit elements keyed by ElementId, gathered from any IElementProvider, and acts as a
 * provider itself. When an element's id is already present, adding it again is ignored, so the
 * first element seen for that id stays. Removal reports whether anything was taken out. Elements
 * exposes the live dictionary values, so adding or removing while enumerating them throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Common.Element
{
    public class ElementCache : IElementProvider
    {
        private readonly Dictionary<ElementId, Autodesk.Revit.DB.Element> elemDict;

        public ElementCache()
        {
            elemDict = new Dictionary<ElementId, Autodesk.Revit.DB.Element>();
        }

        public ElementCache(IElementProvider ep)
            : this()
        {
            AddElements(ep);
        }

        public IEnumerable<Autodesk.Revit.DB.Element> Elements
        {
            get { return elemDict.Values; }
        }

        public void AddElements(IElementProvider ep)
        {
            if (ep == null)
                throw new ArgumentNullException("ep");

            foreach (Autodesk.Revit.DB.Element e in ep.Elements)
                AddElement(e);
        }

        public void AddElement(Autodesk.Revit.DB.Element e)
        {
            if (e == null) 
                throw new ArgumentNullException("elist");

            // Skipping ids already present keeps Dictionary.Add from throwing on a duplicate key.
            if (!HasElement(e))
                elemDict.Add(e.Id, e);
        }

        public void ClearElements()
        {
            elemDict.Clear();
        }

        /// <summary>
        /// Tests every cached element against filter and returns the matches as a new list, so
        /// later changes to the cache do not alter it. The order follows dictionary enumeration.
        /// </summary>
        public List<Autodesk.Revit.DB.Element> ElementsByFilter(IElementFilter filter)
        {
            IEnumerable<Autodesk.Revit.DB.Element> res =
                Elements.Where(delegate(Autodesk.Revit.DB.Element e) { return filter.AllowsElement(e); });
            return res.ToList();
        }

        public bool HasElement(ElementId eid)
        {
            return elemDict.ContainsKey(eid);
        }

        public bool HasElement(Autodesk.Revit.DB.Element e)
        {
            return elemDict.ContainsKey(e.Id);
        }

        public bool RemoveElement(ElementId eid)
        {
            // Returns true only when the id was cached. Removing an absent id returns false and
            // changes nothing.
            if (HasElement(eid))
            {
                elemDict.Remove(eid);
                return true;
            }
            return false;
        }

        public bool RemoveElement(Autodesk.Revit.DB.Element e)
        {
            return RemoveElement(e.Id);
        }
    }
}
