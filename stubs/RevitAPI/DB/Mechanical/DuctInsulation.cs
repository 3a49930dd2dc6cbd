// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.DuctInsulation, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctInsulation : InsulationLiningBase
    {
        internal DuctInsulation() { }
        /// <summary>
        /// Stores the host and thickness unchecked, whereas Revit throws for an element that cannot
        /// take duct insulation.
        /// </summary>
        public static DuctInsulation Create(Document document, ElementId ductOrContentElementId, ElementId ductInsulationTypeId, double Thickness)
            => document.AddElement(new DuctInsulation { HostElementId = ductOrContentElementId, typeId = ductInsulationTypeId, Thickness = Thickness, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_DuctInsulations) });
    }
}
