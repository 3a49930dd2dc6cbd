// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DocumentSet, written from the add-ins' calls.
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
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class DocumentSet : APIObject, IEnumerable
    {
        private readonly List<Document> items = new List<Document>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Document item) { if (items.Contains(item)) return false; items.Add(item); return true; }
        public bool Contains(Document item) => items.Contains(item);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
