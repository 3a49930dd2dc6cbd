// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Events.DocumentChangedEventArgs, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : RevitAPISingleEventArgs
    {
        private readonly Document document; private readonly ICollection<ElementId> added, modified, deleted;
        internal DocumentChangedEventArgs(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted, IList<string> transactionNames)
        { this.document = document; this.added = added; this.modified = modified; this.deleted = deleted; this.transactionNames = transactionNames; }
        private readonly IList<string> transactionNames;
        public Document GetDocument() => document;
        public ICollection<ElementId> GetAddedElementIds() => added;
        public ICollection<ElementId> GetModifiedElementIds() => modified;
        public ICollection<ElementId> GetDeletedElementIds() => deleted;
        public IList<string> GetTransactionNames() => transactionNames;
        public UndoOperation Operation { get; internal set; } = UndoOperation.TransactionCommitted;
    }
}
