/*
 * Indexes every IndependentTag in a document by the first local element it tags, so tags can be
 * found, captured and rebuilt per host element. Init, run by the constructor, fills the
 * host-to-tag-ids map from a collector; the map is a snapshot that the other methods do not
 * update. CollectTagsForHostElements returns the indexed tag ids for a set of hosts.
 * CollectTagInfos turns each tag into a TagInfo holding its view, type, leader settings, mode,
 * orientation and head position as an offset from the host's reference point. RecreateElementTag
 * creates a new tag from such a TagInfo and places it by adding that offset to the host's current
 * reference point.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Data;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;


namespace Welvidor.BelviLix.Common.Project
{
    using View = Autodesk.Revit.DB.View;

    using Element = Autodesk.Revit.DB.Element;

    public class DocumentTagContainer
    {
        Document document;
        /// <summary>
        /// Maps a host element id to the ids of the tags whose first tagged local element it is;
        /// hosts without tags have no key.
        /// </summary>
        Dictionary<ElementId, List<ElementId> > hostAndTagListMap;

        public DocumentTagContainer(Document doc)
        {
            document = doc;
            Init();
        }

        public Document Document { get { return document; } }

        public void Init()
        {
            // Rebuilds the map from scratch, so calling Init again drops entries for deleted tags
            // and picks up new ones.
            hostAndTagListMap = new Dictionary<ElementId, List<ElementId>>();
            FilteredElementCollector tagCollector = new FilteredElementCollector(Document);
            IList<Element> tagList = tagCollector.OfClass(typeof(IndependentTag)).ToElements();

            foreach (IndependentTag tag in tagList)
            {
                // Only the first tagged element counts, so a tag that references several elements
                // is indexed under one host; tags with no local tagged element are skipped.
                ElementId hostElemId = tag.GetFirstTaggedLocalElementId();
                if (hostElemId == null)
                {
                    continue;
                }
                List<ElementId>? tagList1 = null;
                if (hostAndTagListMap.TryGetValue(hostElemId, out tagList1))
                {
                    tagList1.Add(tag.Id);
                }
                else
                {
                    tagList1 = new List<ElementId>();
                    tagList1.Add(tag.Id);
                    hostAndTagListMap.Add(hostElemId, tagList1);
                }
              
            }
        }

        public List<ElementId> CollectTagsForHostElements(ICollection<ElementId> hostElementIds)
        {
            List<ElementId> elemIdTagList = new List<ElementId>();
           
            // Intersecting with the map keys drops hosts without tags and collapses duplicate ids;
            // the output follows the set's enumeration order.
            HashSet<ElementId> commonIds = new HashSet<ElementId>(hostElementIds);
            commonIds.IntersectWith(hostAndTagListMap.Keys);

            if (commonIds.Count == 0)
                return elemIdTagList;

            foreach (ElementId id in commonIds)
            {
                elemIdTagList.AddRange(hostAndTagListMap[id]);
            }
            return elemIdTagList;
        }

        public List<TagInfo> CollectTagInfos(ICollection<ElementId> hostElementIds)
        {
            List<TagInfo> tagList = new List<TagInfo>();

            HashSet<ElementId> commonIds = new HashSet<ElementId>(hostElementIds);
            commonIds.IntersectWith(hostAndTagListMap.Keys);

            if (commonIds.Count == 0)
                return tagList;

            foreach (ElementId id in commonIds)
            {
                // Ids that are still indexed but no longer resolve to an element are skipped; the
                // same holds for tags below.
                Element? hostElement = document.GetElement(id);
                if (hostElement == null)
                    continue;

                // Find tags of the given element
                List<ElementId> tags = hostAndTagListMap[id];

                foreach (ElementId tagId in tags)
                {
                    Element? tagElement = document.GetElement(tagId);
                    if (tagElement == null)
                        continue;

                    if (tagElement is IndependentTag indtag)
                    {
                        ElementId hostElemId = indtag.GetFirstTaggedLocalElementId();
                        // The map may be stale, so the tag must still point at this host; tags
                        // without an owner view or with no type are skipped too.
                        if (hostElemId == null || hostElemId != id)
                            continue;

                        if (indtag.OwnerViewId == null || indtag.OwnerViewId == ElementId.InvalidElementId)
                            continue;

                        if (indtag.GetTypeId() == null || indtag.GetTypeId() == ElementId.InvalidElementId)
                            continue;

                        // Mode is category by default; IsMaterialTag is checked last, so it wins
                        // when both flags are set.
                        TagMode tagMode = TagMode.TM_ADDBY_CATEGORY;
                        if (indtag.IsMulticategoryTag)
                            tagMode = TagMode.TM_ADDBY_MULTICATEGORY;
                        if (indtag.IsMaterialTag)
                            tagMode = TagMode.TM_ADDBY_MATERIAL;
                            

                        XYZ? tagArrowHeadPos = indtag.TagHeadPosition;
                        
                        // Example: a host point at (10, 5, 0) and a head at (12, 8, 0) give a
                        // displacement of (2, 3, 0). A host with neither a point nor a curve
                        // location gives the origin, so the displacement is then the head's
                        // absolute position.
                        XYZ displacement = tagArrowHeadPos - elementLocationPoint(hostElement);

                        XYZ? leaderEndPos = null;
                        XYZ? leaderEndPos2 = null;
                        if (indtag.HasLeader)
                        {
                            // The leader end is captured only for a free end condition and the
                            // elbow only when one exists; otherwise both stay null.
                            Reference reference = new Reference(hostElement);
                            if (indtag.LeaderEndCondition == LeaderEndCondition.Free)
                                leaderEndPos = indtag.GetLeaderEndLocation(reference);
                            if (indtag.HasTagLeaderElbow(reference))
                                leaderEndPos2 = indtag.GetLeaderElbowLocation(reference);
                        }

                        TagInfo tagInfo = new TagInfo(ElemId.GetValue(hostElemId), ElemId.GetValue(indtag.OwnerViewId), ElemId.GetValue(indtag.GetTypeId()),
                          indtag.HasLeader, indtag.LeaderEndCondition, tagMode,
                          indtag.TagOrientation, displacement, leaderEndPos, leaderEndPos2);
                        tagList.Add(tagInfo);
                    }
                }
            }

            return tagList;
        }

        /// <summary>
        /// Returns false for an invalid TagInfo, a missing host, or a view id that does not resolve
        /// to a View, and also when changing the type fails, in which case the created tag stays in
        /// the document. If IndependentTag.Create throws, nothing is created and true is still
        /// returned.
        /// </summary>
        public bool RecreateElementTag(ElementId hostElementId, TagInfo tagInfo)
        {
            if (!tagInfo.IsValid())
                return false;

            Element? hostElement = document.GetElement(hostElementId);
            if (hostElement == null)
                return false;

            
            Element? elView = hostElement.Document.GetElement(ElemId.Create(tagInfo.ViewId));
            if (elView == null)
                return false;

            View? viewTag = elView as View;
            if (viewTag == null)
                return false;

            IndependentTag? newTag = null;
            XYZ elementLocation = elementLocationPoint(hostElement);
            try
            {
                // The tag is first created at the host's reference point; its head is moved to the
                // stored offset further down.
                newTag = IndependentTag.Create(hostElement.Document, viewTag.Id, new Reference(hostElement), tagInfo.HasLeader, tagInfo.Mode, tagInfo.Orientation, elementLocation);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                newTag = null;
            }

            if (newTag != null)
            {
                try
                {
                    // When ChangeTypeId returns a valid id, newTag is replaced by the element with
                    // that id; if that element is not an IndependentTag, newTag becomes null and
                    // the property settings below are skipped.
                    ElementId newTagTypeId = newTag.ChangeTypeId(ElemId.Create(tagInfo.TypeId));
                    if (newTagTypeId != ElementId.InvalidElementId)
                    {
                        newTag = hostElement.Document.GetElement(newTagTypeId) as IndependentTag;
                    }
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException)
                {
                    return false;
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    return false;
                }
            }

            if (newTag != null)
            {
                newTag.HasLeader = tagInfo.HasLeader;
                newTag.LeaderEndCondition = tagInfo.LeaderEndCondiction;
                newTag.TagOrientation = tagInfo.Orientation;
                // Adds the stored displacement to the host's current reference point, so a moved
                // host keeps the tag at the same relative spot, e.g. a host now at (20, 5, 0) with
                // displacement (2, 3, 0) puts the head at (22, 8, 0).
                newTag.TagHeadPosition = elementLocation + tagInfo.Displacement;

                if (tagInfo.HasLeader)
                {
                    // Failures while placing the leader end or elbow are swallowed; the tag keeps
                    // its other settings and the method still returns true.
                    try
                    {
                        Reference tagElemReference = new Reference(hostElement);
                        if (tagInfo.LeaderEndCondiction == LeaderEndCondition.Free && tagInfo.LeaderEndLocation != null)
                            newTag.SetLeaderEndLocation(tagElemReference, tagInfo.LeaderEndLocation);
                        if (tagInfo.LeaderElbowLocation != null)
                            newTag.SetLeaderElbowLocation(tagElemReference, tagInfo.LeaderElbowLocation);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                    }
                }

            }
            return true;
        }


        /// <summary>
        /// Reference point that tag offsets are measured from. For a curve it is the start point
        /// of the curve. It is zero when the element has neither
        /// a point nor a curve location.
        /// </summary>
        private XYZ elementLocationPoint(Element elem)
        {   
            LocationPoint? alp = elem.Location as LocationPoint;
            if (alp != null)
                return alp.Point;

            LocationCurve? lc = elem.Location as LocationCurve;
            if (lc != null)
            {
                var lcCurve = lc.Curve;
                return lcCurve.GetEndPoint(0);
            }

            return XYZ.Zero;
        }




    }
}
