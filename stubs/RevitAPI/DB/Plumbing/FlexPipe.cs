// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.FlexPipe, written from the add-ins' calls.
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
    public class FlexPipe : MEPCurve
    {
        internal FlexPipe() : base(Domain.DomainPiping) { }
        public IList<XYZ> Points { get; set; } = new List<XYZ>();
        public FlexPipeType FlexPipeType => Document?.GetElement(typeId) as FlexPipeType;
        /// <summary>
        /// The systemTypeId argument is never used, so the flex pipe gets no system type here,
        /// unlike Revit, which assigns it.
        /// </summary>
        public static FlexPipe Create(Document document, ElementId systemTypeId, ElementId pipeTypeId, ElementId levelId, IList<XYZ> points)
        {
            var p = new FlexPipe { typeId = pipeTypeId, levelId = levelId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_FlexPipeCurves) };
            p.Place(Line.CreateBound(points[0], points[points.Count - 1])); p.Points = points.ToList();
            return document.AddElement(p);
        }
    }
}
