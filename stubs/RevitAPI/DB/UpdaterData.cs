// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UpdaterData, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class UpdaterData : APIObject
    {
        private readonly Document document; private readonly ICollection<ElementId> added, modified, deleted;
        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted) { this.document = document; this.added = added; this.modified = modified; this.deleted = deleted; }
        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added;
        public ICollection<ElementId> GetModifiedElementIds() => modified;
        public ICollection<ElementId> GetDeletedElementIds() => deleted;
        /// <summary>
        /// The change type is ignored: any added or modified id counts, whereas Revit tests that
        /// one change type.
        /// </summary>
        public bool IsChangeTriggered(ElementId id, ChangeType type) => modified.Contains(id) || added.Contains(id);
    }
}
