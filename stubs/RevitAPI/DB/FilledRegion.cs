// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilledRegion, written from the add-ins' calls.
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
    public class FilledRegion : Element
    {
        internal FilledRegion() { }
        /// <summary>
        /// This stub drops the boundaries argument, so GetBoundaries stays empty, whereas Revit
        /// builds the region from those loops.
        /// </summary>
        public static FilledRegion Create(Document document, ElementId typeId, ElementId viewId, IList<CurveLoop> boundaries)
            => document.AddElement(new FilledRegion { typeId = typeId, OwnerViewId = viewId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_DetailComponents) });
        internal IList<CurveLoop> boundaries = new List<CurveLoop>();
        public IList<CurveLoop> GetBoundaries() => boundaries;
    }
}
