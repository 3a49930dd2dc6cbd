// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.InsulationLiningBase, written from the add-ins' calls.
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
    public class InsulationLiningBase : Element
    {
        internal InsulationLiningBase() { }
        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
        public double Thickness { get; set; }
        public static ICollection<ElementId> GetInsulationIds(Document document, ElementId elementId) => document.elements.Values.OfType<InsulationLiningBase>().Where(i => i.HostElementId == elementId).Select(i => i.Id).ToList();
    }
}
