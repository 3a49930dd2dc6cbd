// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.CurveElement, written from the add-ins' calls.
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
    public class CurveElement : Element
    {
        internal CurveElement() { }
        public Curve GeometryCurve { get => (Location as LocationCurve)?.Curve; set { if (Location is LocationCurve lc) lc.Curve = value; } }
        public Element LineStyle { get => Document?.GetElement(lineStyleId); set => lineStyleId = value?.Id ?? ElementId.InvalidElementId; }
        internal ElementId lineStyleId = ElementId.InvalidElementId;
        public SketchPlane SketchPlane { get; set; }
        /// <summary>
        /// Every graphics style in the document is returned here, while Revit returns only the line
        /// styles that can be applied to this curve element.
        /// </summary>
        public ICollection<ElementId> GetLineStyleIds() => Document.elements.Values.OfType<GraphicsStyle>().Select(g => g.Id).ToList();
    }
}
