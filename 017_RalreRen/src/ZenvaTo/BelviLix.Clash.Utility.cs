/*
 * Keeps in-memory bookkeeping for a clearance analysis drawn in Revit, in maps keyed first by link
 * id and then by object id. It tracks the drawn color region and text note ids per object,
 * expected heights, groupings of sub objects under region objects, cached bounding boxes and
 * areas, and curve loop profiles. Removal methods hand back the drawn element ids so the caller
 * can delete them from the model. Sub objects use a composite id built by
 * ClearanceVirtualInterface: the object id, host link id and host object id joined with "$". Group
 * lookups split that id back apart to match sub objects to their region.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZenvaTo
{

    public class ClearanceAnalysisContainer : IDisposable
    {
        /// <summary>
        /// All five maps are created here and never reassigned, so no method needs to check a field
        /// for null. A null linkId or objectId passed as a dictionary key still throws.
        /// </summary>
        public ClearanceAnalysisContainer()
        {
            m_resultColorRegionList = new Dictionary<string, Dictionary<string, ClearanceDrawElement>>();
            m_regionExpectedHeight = new Dictionary<string, Dictionary<string, double>>();
            m_regionGroupElements = new Dictionary<string, Dictionary<string, List<KeyValuePair<string, string>>>>();
            m_groupElementsCache = new Dictionary<string, Dictionary<string, ElementCache>>(); 
            m_elementProfiles = new Dictionary<string, Dictionary<string, List<CurveLoop>>>();
        }

        /// <summary>
        /// MarshalAs U1 makes the bool cross an interop boundary as a single byte, and each
        /// bool-returning method here carries the same attribute.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool containsObjectIdInDraw(string linkId, string objectId)
        {
            // Both levels must be present. A link registered through addLinkIdInDraw with no
            // objects under it still gives false.
            if (m_resultColorRegionList.ContainsKey(linkId) && m_resultColorRegionList[linkId].ContainsKey(objectId))
            {
                GC.KeepAlive(this);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void addLinkIdInDraw(string linkId)
        {
            if (!m_resultColorRegionList.ContainsKey(linkId))
            {
                m_resultColorRegionList.Add(linkId, new Dictionary<string, ClearanceDrawElement>());
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A null or empty objectId is ignored. The height is only written when the entry is new,
        /// so calling this again for an existing object keeps its first height.
        /// </summary>
        public void addObjectIdInDraw(string linkId, string objectId, double clearHeight)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                GC.KeepAlive(this);
            }
            else
            {
                 Dictionary<string, ClearanceDrawElement> objectIdList = null;
                if (!m_resultColorRegionList.TryGetValue(linkId, out objectIdList))
                {
                    objectIdList = new Dictionary<string, ClearanceDrawElement>();
                    m_resultColorRegionList.Add(linkId, objectIdList);
                }
                ClearanceDrawElement drawElement = null;
                if (!objectIdList.TryGetValue(objectId, out drawElement))
                {
                    drawElement = new ClearanceDrawElement();
                    drawElement.m_clearanceHeight = clearHeight;
                    objectIdList.Add(objectId, drawElement);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Same get-or-create path as the overload above, but the entry's clearance height is left
        /// at whatever ClearanceDrawElement starts with.
        /// </summary>
        public void addObjectIdInDraw(string linkId, string objectId)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                GC.KeepAlive(this);
            }
            else
            {
                Dictionary<string, ClearanceDrawElement> objectIdList = null;
                if (!m_resultColorRegionList.TryGetValue(linkId, out objectIdList))
                {
                    objectIdList = new Dictionary<string, ClearanceDrawElement>();
                    m_resultColorRegionList.Add(linkId, objectIdList);
                }
                ClearanceDrawElement drawElement = null;
                if (!objectIdList.TryGetValue(objectId, out drawElement))
                {
                    drawElement = new ClearanceDrawElement();
                    objectIdList.Add(objectId, drawElement);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Creates the link and object entries if needed, then stores the color region id paired
        /// with its text note id. Any earlier pair with the same region id is dropped first, so a
        /// region is listed once with its latest note.
        /// </summary>
        public  void addColorElementId(string linkId, string objectId, ElementId colorRegionId, ElementId textNoteId)
        {
            ClearanceDrawElement drawElement = null;
            if (string.IsNullOrEmpty(objectId))
            {
                GC.KeepAlive(this);
            }
            else
            {
                Dictionary<string, ClearanceDrawElement> objectIdList = null;
                if (!m_resultColorRegionList.TryGetValue(linkId, out objectIdList))
                {
                    objectIdList = new Dictionary<string, ClearanceDrawElement>();
                    m_resultColorRegionList.Add(linkId, objectIdList);
                }
                drawElement = null;
                if (!objectIdList.TryGetValue(objectId, out drawElement))
                {
                    drawElement = new ClearanceDrawElement();
                    objectIdList.Add(objectId, drawElement);
                }
                // At most one matching pair is removed. The break leaves the loop before the
                // enumerator advances over the changed collection.
                foreach (var ee in drawElement.m_drawElements)
                {
                    if (ee.Key == colorRegionId)
                    {
                        drawElement.m_drawElements.Remove(ee);
                        break;
                    }
                }

                KeyValuePair<ElementId, ElementId> kv = new KeyValuePair<ElementId, ElementId>(colorRegionId, textNoteId);
                drawElement.m_drawElements.Add(kv);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Appends both ids of every stored pair under the link, region id then note id, to
        /// toBeDeletedIds, creating the list if the caller passed null. The ids are appended to
        /// whatever the list already holds. An unknown link leaves the list untouched and returns
        /// false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeLinkIdInDraw(string linkId, ref List<ElementId> toBeDeletedIds)
        {
            if (m_resultColorRegionList.ContainsKey(linkId))
            {
                if (toBeDeletedIds == null)
                {
                    toBeDeletedIds = new List<ElementId>();
                }
                foreach (var kvp in m_resultColorRegionList[linkId])
                {
                    foreach (var idd in kvp.Value.m_drawElements)
                    {
                        ElementId id1 = idd.Key;
                        toBeDeletedIds.Add(id1);
                        ElementId id2 = idd.Value;
                        toBeDeletedIds.Add(id2);
                    }
                }
                // The key was checked above, so Remove returns true here.
                bool retVal = m_resultColorRegionList.Remove(linkId);
                GC.KeepAlive(this);
                return retVal;
            }
            GC.KeepAlive(this);
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool removeObjectIdInDraw(string linkId, string objectId, ref List<ElementId> toBeDeletedIds)
        {
            if (m_resultColorRegionList.ContainsKey(linkId))
            {
                var elements = m_resultColorRegionList[linkId];
                if (elements.ContainsKey(objectId))
                {
                    if (toBeDeletedIds == null)
                    {
                        toBeDeletedIds = new List<ElementId>();
                    }
                    foreach(var idd in elements[objectId].m_drawElements)
                    {
                        ElementId id1 = idd.Key;
                        toBeDeletedIds.Add(id1);
                        ElementId id2 = idd.Value;
                        toBeDeletedIds.Add(id2);
                    }
                    bool retVal = elements.Remove(objectId);
                    GC.KeepAlive(this);
                    return retVal;
                }
            }
            GC.KeepAlive(this);
            return false;
        }

        /// <summary>
        /// Returns the stored instance rather than a copy, so changes the caller makes to it
        /// persist. Returns null when either key is missing.
        /// </summary>
        public ClearanceDrawElement getClearanceDrawData(string linkId, string objectId)
        {
            Dictionary<string, ClearanceDrawElement> objectIds = null;
            if (m_resultColorRegionList.TryGetValue(linkId, out objectIds))
            {
                if (objectIds.ContainsKey(objectId))
                {
                    ClearanceDrawElement drawData = objectIds[objectId];
                    GC.KeepAlive(this);
                    return drawData;
                }                
            }
            GC.KeepAlive(this);
            return null;
        }

        public List<string> linkIdsInDraw()
        {
            // A snapshot of the keys. Links added or removed later do not change the returned
            // list.
            List<string> linkIds = new List<string>(m_resultColorRegionList.Keys);
            GC.KeepAlive(this);
            return linkIds;
        }

        /// <summary>
        /// Each set is a copy of the object keys, so the result does not track later adds or
        /// removes.
        /// </summary>
        public Dictionary<string, HashSet<string>> getAllObjectIdsInDraw()
        {
            Dictionary<string, HashSet<string>> objectIds = new Dictionary<string, HashSet<string>>();
            foreach (var kvp in m_resultColorRegionList)
            {
                string linkId = kvp.Key;
                objectIds.Add(linkId, new HashSet<string>(kvp.Value.Keys));
            }
            GC.KeepAlive(this);
            return objectIds;
        }

        /// <summary>
        /// Returns the live map, so anything the caller changes there changes this container.
        /// </summary>
        public Dictionary<string, Dictionary<string, ClearanceDrawElement>> getResultColorElementList()
        {
            return m_resultColorRegionList;
        }

        /// <summary>
        /// Each entry goes through updateExpectedHeight, so zero or negative heights and empty
        /// object ids in the input are skipped.
        /// </summary>
        public void updateExpectedHeights(Dictionary<string, Dictionary<string, double>> regionExpectedHeight)
        {
            foreach (var kvp1 in regionExpectedHeight)
            {
                foreach (var kvp2 in kvp1.Value)
                {
                    updateExpectedHeight(kvp1.Key, kvp2.Key, kvp2.Value);
                }
            }
            GC.KeepAlive(this);
        }

        public void updateExpectedHeight(string linkId, string objectId, double expectHeight)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                GC.KeepAlive(this);
            }
            else 
            {
                // Only positive heights are stored. Passing 0 does not clear a height that is
                // already stored.
                if (expectHeight > 0.0)
                {
                    Dictionary<string, double> objHeights = null;
                    if (!m_regionExpectedHeight.TryGetValue(linkId, out objHeights))
                    {
                        objHeights = new Dictionary<string, double>();
                        m_regionExpectedHeight.Add(linkId, objHeights);
                    }
                    if (objHeights.ContainsKey(objectId))
                    {
                        objHeights[objectId] = expectHeight;
                    }
                    else
                    {
                        objHeights.Add(objectId, expectHeight);
                    }
                    GC.KeepAlive(this);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getExpectedHeight(string linkId, string objectId, ref double expectHeight)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                GC.KeepAlive(this);
                return false;
            }
            else
            {
                Dictionary<string, double> objHeights = null;
                if (m_regionExpectedHeight.TryGetValue(linkId, out objHeights) && objHeights.TryGetValue(objectId, out expectHeight))
                {
                    GC.KeepAlive(this);
                    return true;
                }
                return false;
            }

        }

        public Dictionary<string, Dictionary<string, double>> getAllExpectedHeights()
        {
            return m_regionExpectedHeight;
        }

        /// <summary>
        /// Returns the live group map: region link id, then region object id, then a list of (sub
        /// link id, sub object id) pairs. Every group query in this class reads what callers put
        /// here.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<KeyValuePair<string,string>>>> getRegionGroups()
        {
            return m_regionGroupElements;
        }

        /// <summary>
        /// Merges region objects and sub objects into one set per link id. For example, region link
        /// "A" object "5" grouping ("B", "7$A$5") gives {"A": {"5"}, "B": {"7$A$5"}}. A link that
        /// is both a region link and a sub link gets both kinds of ids in one set.
        /// </summary>
        public Dictionary<string, HashSet<string>> getAllGroupElements()
        {
            Dictionary<string, HashSet<string>> regionElements = new Dictionary<string, HashSet<string>>();
            HashSet<string> subElements = null;
            HashSet<string> realElements = null;

            foreach (var kvp1 in m_regionGroupElements)
            {
                if (!regionElements.TryGetValue(kvp1.Key, out realElements))
                {
                    realElements = new HashSet<string>();
                    regionElements.Add(kvp1.Key, realElements);
                }

                foreach (var kvp2 in kvp1.Value)
                {
                    if (!realElements.Contains(kvp2.Key))
                    {
                        realElements.Add(kvp2.Key);
                    }

                    foreach (var kvp3 in kvp2.Value)
                    {
                        if (!regionElements.TryGetValue(kvp3.Key, out subElements))
                        {
                            subElements = new HashSet<string>();
                            regionElements.Add(kvp3.Key, subElements);
                        }
                        if (!subElements.Contains(kvp3.Value))
                        {
                            subElements.Add(kvp3.Value);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return regionElements;
        }

        /// <summary>
        /// Same walk as getAllGroupElements, but it collects only the sub pairs, grouped by sub
        /// link id. Region objects with empty lists add nothing.
        /// </summary>
        public Dictionary<string, HashSet<string>> getAllSubElements()
        {
            HashSet<string> subElements = null;
            Dictionary<string, HashSet<string>> regionElements = new Dictionary<string, HashSet<string>>();
            foreach (var kvp1 in m_regionGroupElements)
            {
                foreach (var kvp2 in kvp1.Value)
                {
                    foreach (var kvp3 in kvp2.Value)
                    {
                        if (!regionElements.TryGetValue(kvp3.Key, out subElements))
                        {
                            subElements = new HashSet<string>();
                            regionElements.Add(kvp3.Key, subElements);
                        }
                        if (!subElements.Contains(kvp3.Value))
                        {
                            subElements.Add(kvp3.Value);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
            return regionElements;
        }

        /// <summary>
        /// Returns the stored list itself, or null when the link or object has no group.
        /// </summary>
        public List<KeyValuePair<string, string>> getSubElements(string linkId, string ojectId)
        {
            List<KeyValuePair<string, string>> kvps = null;
            Dictionary<string, List<KeyValuePair<string, string>>> regionGroup = null;
            if (m_regionGroupElements.TryGetValue(linkId, out regionGroup))
            {
                regionGroup.TryGetValue(ojectId, out kvps);
            }
            GC.KeepAlive(this);
            return kvps;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool containSubObject(string sublinkId, string subrealOjectId)
        {
            foreach (var kvp1 in m_regionGroupElements)
            {
                foreach (var kvp2 in kvp1.Value)
                {
                    foreach (var kvp3 in kvp2.Value)
                    {
                        // This compares the real id part of the stored sub id for equality. For
                        // example, "7" matches a stored "7$3$42" but not "17$3$42".
                        if (sublinkId == kvp3.Key && ClearanceVirtualInterface.ToRealObjectId(kvp3.Value) == subrealOjectId)
                        {
                            GC.KeepAlive(this);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getRegionElementFromGroup(string sublinkId, string subojectId, ref string regionlinkId, ref string regionbojectId)
        {
            if (!ClearanceVirtualInterface.IsVirtualElement(subojectId))
            {
                GC.KeepAlive(this);
                return false;
            }
            foreach (var kvp1 in m_regionGroupElements)
            {
                foreach (var kvp2 in kvp1.Value)
                {
                    foreach (var kvp3 in kvp2.Value)
                    {
                        if (sublinkId == kvp3.Key && subojectId == kvp3.Value)
                        {
                            regionlinkId = kvp1.Key;
                            regionbojectId = kvp2.Key;
                            GC.KeepAlive(this);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool updateRevitElementCache(string linkId, string realobjectId, XYZ minPt, XYZ maxPt, double area)
        {
            Dictionary<string, ElementCache> elementCaches = null;
            if (m_groupElementsCache.TryGetValue(linkId, out elementCaches))
            {
                ElementCache elementCache = null;
                if (elementCaches.TryGetValue(realobjectId, out elementCache))
                {
                    // same, do not have to update.
                    if (Math.Abs(elementCache.m_minPt.X - minPt.X) < 1e-6 && 
                        Math.Abs(elementCache.m_minPt.Y - minPt.Y) < 1e-6 && 
                        Math.Abs(elementCache.m_minPt.Z - minPt.Z) < 1e-6 && 
                        Math.Abs(elementCache.m_maxPt.X - maxPt.X) < 1e-6 &&
                        Math.Abs(elementCache.m_maxPt.Y - maxPt.Y) < 1e-6 &&
                        Math.Abs(elementCache.m_maxPt.Z - maxPt.Z) < 1e-6 &&
                        Math.Abs(elementCache.m_area - area) < 1e-6)
                    {
                        GC.KeepAlive(this);
                        return false;
                    }
                    // The XYZ references passed in are stored directly, replacing the old ones.
                    elementCache.m_minPt = minPt;
                    elementCache.m_maxPt = maxPt;
                    elementCache.m_area = area;
                }
                else
                {
                    ElementCache eccComp = new ElementCache();
                    eccComp.m_minPt = minPt;
                    eccComp.m_maxPt = maxPt;
                    eccComp.m_area = area;
                    elementCaches.Add(realobjectId, eccComp);
                }
            }
            else
            {
                ElementCache ecc = new ElementCache();
                ecc.m_minPt = minPt;
                ecc.m_maxPt = maxPt;
                ecc.m_area = area;

                Dictionary<string, ElementCache> elementCache1 = new Dictionary<string, ElementCache>();
                elementCache1.Add(realobjectId, ecc);

                m_groupElementsCache.Add(linkId, elementCache1);
            }
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getRevitElementCache(string linkId, string realobjectId, ref XYZ minPt, ref XYZ maxPt, ref double area)
        {
            Dictionary<string, ElementCache> elementCaches = null;
            if (m_groupElementsCache.TryGetValue(linkId, out elementCaches))
            {
                ElementCache elementCache = null;
                if (elementCaches.TryGetValue(realobjectId, out elementCache))
                {
                    minPt = elementCache.m_minPt;
                    maxPt = elementCache.m_maxPt;
                    area = elementCache.m_area;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears every stored profile for every link.
        /// </summary>
        public void clearElementProfile()
        {
            m_elementProfiles.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Stores the caller's list reference, so later changes to that list show through
        /// getElementProfile. An existing entry for the object is replaced.
        /// </summary>
        public void updateElementProfile(string linkId, string ojectId, List<CurveLoop> profiles)
        {
            Dictionary<string, List<CurveLoop>> eProfile = null;
            if (m_elementProfiles.TryGetValue(linkId, out eProfile))
            {
                eProfile[ojectId] = profiles;
            }
            else
            {
                eProfile = new Dictionary<string, List<CurveLoop>>();
                eProfile.Add(ojectId, profiles);
                m_elementProfiles.Add(linkId, eProfile);
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool getElementProfile(string linkId, string ojectId, List<CurveLoop> profiles)
        {
            List<CurveLoop> tempProfiles = null;
            Dictionary<string, List<CurveLoop>> eProfile = null;
            if (m_elementProfiles.TryGetValue(linkId, out eProfile))
            {
                if (eProfile.TryGetValue(ojectId, out tempProfiles))
                {
                    if (profiles != null && tempProfiles != null)
                    {
                        profiles.AddRange(tempProfiles);
                    }
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        public Dictionary<string, Dictionary<string, List<CurveLoop>>> copyAllProfiles()
        {
            // A shallow copy: the outer map is new, but the inner per-link maps and their lists
            // are the same objects, so edits to them affect this container.
            return new Dictionary<string, Dictionary<string, List<CurveLoop>>>(m_elementProfiles);
        }

        /// <summary>
        /// disposing is true when called from the public Dispose.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        /// <summary>
        /// Runs the disposing path, then SuppressFinalize tells the runtime not to finalize this
        /// object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        private void releaseResources()
        {
        }

        /// <summary>
        /// Link id, then object id, then the drawn color region and text note ids for that object.
        /// </summary>
        private Dictionary<string, Dictionary<string, ClearanceDrawElement>> m_resultColorRegionList;
        /// <summary>
        /// Link id, then object id, then expected height. Only positive values are ever stored.
        /// </summary>
        private Dictionary<string, Dictionary<string, double>> m_regionExpectedHeight;
        /// <summary>
        /// Region link id, then region object id, then (sub link id, composite sub object id)
        /// pairs.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<KeyValuePair<string, string>>>> m_regionGroupElements;

        /// <summary>
        /// Link id, then real object id, then the cached bounding box corners and area used to
        /// detect geometry changes.
        /// </summary>
        private Dictionary<string, Dictionary<string, ElementCache>> m_groupElementsCache;

        /// <summary>
        /// Link id, then object id, then the curve loops stored as that object's profile.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<CurveLoop>>> m_elementProfiles;
    }

}

namespace ZenvaTo
{
    /// <summary>
    /// Convert Id to other format      
    /// </summary> 
    public class ClearanceVirtualInterface
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsVirtualElement(string objectId)
        {
            return objectId.Contains("$");
        }

        /// <summary>
        /// Joins the three parts as object$hostLink$hostObject. For example, ("3", "42", "7") gives
        /// "7$3$42", which ParseHostObjectId splits back into "3" and "42".
        /// </summary>
        public static string ToVirtualObjectId(string hostLinkId, string hostObjectId, string objectId)
        {
            string seperator = "$";
            return objectId + seperator + hostLinkId + seperator + hostObjectId;
        }

        public static string ToRealObjectId(string objectId)
        {
            // The test is index > 0, so an id starting with "$", such as "$3$42", is returned
            // whole. An id without "$" is also returned unchanged.
            int index = objectId.IndexOf('$');
            if (index > 0)
            {
                return objectId.Substring(0, index);
            }
            return objectId;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ParseHostObjectId(string objectId, ref string hostLinkId, ref string hostObjectId)
        {
            // Exactly three parts are required, so "7$3" fails, and so does any id whose parts
            // themselves contain "$". On failure the ref arguments are left as they were.
            string[] elementInfo = objectId.Split('$');
            if (elementInfo != null && elementInfo.Length == 3)
            {
                hostLinkId = elementInfo[1];
                hostObjectId = elementInfo[2];
                return true;
            }
            return false;
        }
    }
}
