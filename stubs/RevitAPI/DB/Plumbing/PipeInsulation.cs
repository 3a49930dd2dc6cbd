// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.PipeInsulation, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeInsulation : InsulationLiningBase
    {
        internal PipeInsulation() { }
        public static PipeInsulation Create(Document document, ElementId pipeOrContentElementId, ElementId pipeInsulationTypeId, double Thickness)
            => document.AddElement(new PipeInsulation { HostElementId = pipeOrContentElementId, typeId = pipeInsulationTypeId, Thickness = Thickness, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_PipeInsulations) });
    }
}
