// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Revision, written from the add-ins' calls.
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
    public class Revision : Element
    {
        internal Revision() { }
        public string Description { get; set; } = "";
        public string RevisionDate { get; set; } = "";
        public int SequenceNumber { get; internal set; }
        public static Revision Create(Document document) { var r = new Revision { SequenceNumber = document.elements.Values.OfType<Revision>().Count() + 1 }; return document.AddElement(r); }
        public static IList<ElementId> GetAllRevisionIds(Document document) => document.elements.Values.OfType<Revision>().OrderBy(r => r.SequenceNumber).Select(r => r.Id).ToList();
    }
}
