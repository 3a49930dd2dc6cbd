// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.IndependentTag, written from the add-ins' calls.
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
    /// <summary>
    /// TagText gives the tagged element's name, not the label text Revit shows on the tag, and the
    /// tag mode passed to Create is ignored.
    /// </summary>
    public class IndependentTag : Element
    {
        internal IndependentTag() { }
        public XYZ TagHeadPosition { get; set; }
        public bool HasLeader { get; set; }
        public TagOrientation TagOrientation { get; set; }
        public ElementId TaggedLocalElementId { get; internal set; } = ElementId.InvalidElementId;
        public ICollection<ElementId> GetTaggedLocalElementIds() => new List<ElementId> { TaggedLocalElementId };
        public string TagText => Document?.GetElement(TaggedLocalElementId)?.Name ?? "";
        public static IndependentTag Create(Document document, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt)
            => document.AddElement(new IndependentTag { OwnerViewId = ownerDBViewId, TaggedLocalElementId = referenceToTag.ElementId, HasLeader = addLeader, TagOrientation = tagOrientation, TagHeadPosition = pnt, location = new LocationPoint(pnt, 0) });
        public static IndependentTag Create(Document document, ElementId symbolId, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagOrientation tagOrientation, XYZ pnt)
        { var t = Create(document, ownerDBViewId, referenceToTag, addLeader, TagMode.TM_ADDBY_CATEGORY, tagOrientation, pnt); t.typeId = symbolId; return t; }
        public LeaderEndCondition LeaderEndCondition { get; set; } = LeaderEndCondition.Attached;
        public bool IsMulticategoryTag { get; internal set; }
        public bool IsMaterialTag { get; internal set; }
        internal readonly Dictionary<ElementId, XYZ> leaderEnds = new Dictionary<ElementId, XYZ>();
        internal readonly Dictionary<ElementId, XYZ> leaderElbows = new Dictionary<ElementId, XYZ>();
        public ElementId GetFirstTaggedLocalElementId() => TaggedLocalElementId;
        public void SetLeaderEnd(Reference referenceTagged, XYZ pnt) => leaderEnds[referenceTagged.ElementId] = pnt;
        public void SetLeaderEndLocation(Reference referenceTagged, XYZ pnt) => leaderEnds[referenceTagged.ElementId] = pnt;
        /// <summary>
        /// Revit throws when the tag has no leader or its leader end is not free; this stub never
        /// checks and falls back to the tag head position.
        /// </summary>
        public XYZ GetLeaderEndLocation(Reference referenceTagged) => leaderEnds.TryGetValue(referenceTagged.ElementId, out var p) ? p : TagHeadPosition;
        public void SetLeaderElbowLocation(Reference referenceTagged, XYZ pnt) => leaderElbows[referenceTagged.ElementId] = pnt;
        public XYZ GetLeaderElbowLocation(Reference referenceTagged) => leaderElbows.TryGetValue(referenceTagged.ElementId, out var p) ? p : null;
        public bool HasTagLeaderElbow(Reference referenceTagged) => leaderElbows.ContainsKey(referenceTagged.ElementId);
    }
}
