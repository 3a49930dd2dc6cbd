// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LinkElementId, written from the add-ins' calls.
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
    public class LinkElementId : IEquatable<LinkElementId>
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }
        public LinkElementId(ElementId linkInstanceId, ElementId linkedElementId) { LinkInstanceId = linkInstanceId; LinkedElementId = linkedElementId; HostElementId = ElementId.InvalidElementId; }
        public ElementId HostElementId { get; }
        public ElementId LinkInstanceId { get; } = ElementId.InvalidElementId;
        public ElementId LinkedElementId { get; } = ElementId.InvalidElementId;
        public bool Equals(LinkElementId other) => other != null && other.HostElementId == HostElementId && other.LinkInstanceId == LinkInstanceId && other.LinkedElementId == LinkedElementId;
        public override bool Equals(object obj) => Equals(obj as LinkElementId);
        public override int GetHashCode() => HostElementId.GetHashCode() ^ LinkedElementId.GetHashCode();
    }
}
