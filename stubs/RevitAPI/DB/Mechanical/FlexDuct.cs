// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.FlexDuct, written from the add-ins' calls.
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
    public class FlexDuct : MEPCurve
    {
        internal FlexDuct() : base(Domain.DomainHvac) { }
        public IList<XYZ> Points { get; set; } = new List<XYZ>();
        /// <summary>
        /// systemTypeId is ignored in this stub, whereas Revit assigns that system type to the new
        /// flex duct.
        /// </summary>
        public static FlexDuct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, IList<XYZ> points)
        {
            var d = new FlexDuct { typeId = ductTypeId, levelId = levelId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_FlexDuctCurves) };
            d.Place(Line.CreateBound(points[0], points[points.Count - 1])); d.Points = points.ToList();
            return document.AddElement(d);
        }
    }
}
