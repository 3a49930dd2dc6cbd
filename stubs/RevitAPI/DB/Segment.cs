// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Segment, written from the add-ins' calls.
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
    public class Segment : Element
    {
        internal Segment() { }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public double Roughness { get; set; }
        public ICollection<MEPSize> GetSizes() => sizes.ToList();
        public void AddSize(MEPSize size) => sizes.Add(size);
        internal readonly List<MEPSize> sizes = new List<MEPSize>();
    }
}
