// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Reference, written from the add-ins' calls.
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
    public class Reference : APIObject
    {
        public Reference(Element element) { ElementId = element.Id; element_ = element; }
        private readonly Element element_;
        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; internal set; } = ElementId.InvalidElementId;
        public XYZ GlobalPoint { get; internal set; }
        public UV UVPoint { get; internal set; }
        public ElementReferenceType ElementReferenceType { get; internal set; } = ElementReferenceType.REFERENCE_TYPE_NONE;
        public string ConvertToStableRepresentation(Document document) => element_.UniqueId;
        /// <summary>
        /// An unknown representation gives null here, while Revit throws an exception when the
        /// string cannot be parsed.
        /// </summary>
        public static Reference ParseFromStableRepresentation(Document document, string representation) { var e = document.GetElement(representation); return e == null ? null : new Reference(e); }
        public Reference CreateLinkReference(RevitLinkInstance linkInstance) => new Reference(linkInstance) { LinkedElementId = ElementId };
    }
}
