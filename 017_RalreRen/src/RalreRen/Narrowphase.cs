/*
 * Supports pairwise element checks across Revit documents. It caches solid bounding-box lists by
 * link id and object id, and pairs MEP connectors with the lines, arcs or planar faces of a
 * fitting's geometry. It also decides whether two elements are related by hosting, insulation
 * hosting, a related-id set or a clearance group. Related-id sets are built lazily into
 * m_shIdToRelatedIds and reused across calls. Clearance group queries read m_regionGroupElements,
 * which stays null (so they answer false or null) until SetClearanceDatas supplies it. The four
 * native map pointers belong to the instance and are freed and nulled by Dispose through
 * ReleaseNativeMaps.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ElectricalAnalysis;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using msclr;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RalreRen
{
    internal partial class Narrowphase : IDisposable
    {
        public Document m_curRevitDoc1;
        public Element m_curRevitEle1;
        public Document m_curRevitDoc2;
        public Element m_curRevitEle2;
        private Dictionary<string, Document> m_documentList;
        private Dictionary<string, Transform> m_transformList;
        /// <summary>
        /// Solid cache keyed first by link id, then by object id; UpdateEleSolidCache creates the
        /// inner dictionary on demand and overwrites an existing entry for the same pair.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<SolidBoundingBox>>> m_eleSolidList;
        /// <summary>
        /// Native allocations owned by this instance; each is released and set to null in
        /// ReleaseNativeMaps, so a null pointer means there is nothing to free.
        /// </summary>
        private unsafe NativeLayouts.NativeInsulationMap* m_docEleToInsulation;
        private unsafe NativeLayouts.NativeSymbolBoxList* m_docSymbolBoxList;
        private unsafe NativeLayouts.NativeProfileList* m_docFloorCeilingProfiles;
        private unsafe NativeLayouts.NativeProfileList* m_docWallProfiles;
        /// <summary>
        /// Cache from an element UniqueId to the UniqueIds related to it, filled by
        /// TestBelviLixSHRelation; an empty set is stored when the lookup finds nothing, so that id
        /// is never looked up again.
        /// </summary>
        private Dictionary<string, System.Collections.Generic.HashSet<string>> m_shIdToRelatedIds;
        private List<Level> m_allLevelsSortedbyHeight;
        private List<BoundingBoxXYZ> m_roofAndFloorBoundingBoxList;
        private double m_lowestOffsetForFallFloor;

        private static double TouchToleranceL = 0.00328;
        private static double TouchToleranceN = 0.000328;
        private static double TouchTolForVolume = 0.000000000035287552;

        /// <summary>
        /// Largest projection distance at which GetMatchOfConnectorAndPlanarFace treats a connector
        /// origin as lying on a face.
        /// </summary>
        private static double DoubleTolerance = 0.000001;

        private Dictionary<int, System.Collections.Generic.HashSet<string>> m_docAndIgnoredElementsMap;
        private Document m_mainDocument;

        /// <summary>
        /// Keeps the given references rather than copying them, so later changes the caller makes
        /// to these collections are seen here; passing null for regionGroupElements turns the
        /// clearance group checks off.
        /// </summary>
        public void SetClearanceDatas(List<Level> allLevelsSortedbyHeight, List<BoundingBoxXYZ> roofBoundingBoxList, double lowestOffsetForFallFloor,
            Dictionary<string, Dictionary<string, List<KeyValuePair<string, string>>>> regionGroupElements)
        {
            m_allLevelsSortedbyHeight = allLevelsSortedbyHeight;
            m_roofAndFloorBoundingBoxList = roofBoundingBoxList;
            m_lowestOffsetForFallFloor = lowestOffsetForFallFloor;
            m_regionGroupElements = regionGroupElements;
        }

        /// <summary>
        /// Frees each native map that is set, first through its destroy routine and then
        /// Module1.delete, and nulls the field so a second call skips it; the four blocks are
        /// independent, so one null field does not stop the others from being released.
        /// </summary>
        private unsafe void ReleaseNativeMaps()
        {
            {
                NativeLayouts.NativeInsulationMap* local = m_docEleToInsulation;
                if (local != null)
                {
                    NativeLayouts.NativeInsulationMap* p = local;
                    Module1.DestroyInsulationMap((NativeLayouts.Record16Bytes88*)p, (NativeLayouts.NativeInsulationMapBase*)p);
                    Module1.delete(p, 0x10UL);
                    m_docEleToInsulation = null;
                }
            }
            {
                NativeLayouts.NativeSymbolBoxList* local = m_docSymbolBoxList;
                if (local != null)
                {
                    NativeLayouts.NativeSymbolBoxList* p = local;
                    Module1.DestroySymbolBoxList((NativeLayouts.Record16Bytes94*)p, (NativeLayouts.NativeSymbolBoxListBase*)p);
                    Module1.delete(p, 0x10UL);
                    m_docSymbolBoxList = null;
                }
            }

            {
                NativeLayouts.NativeProfileList* local = m_docFloorCeilingProfiles;
                if (local != null)
                {
                    NativeLayouts.NativeProfileList* p = local;
                    Module1.DestroyProfileList((NativeLayouts.Record16Bytes90*)p, (NativeLayouts.NativeProfileListBase*)p);
                    Module1.delete(p, 0x10UL);
                    m_docFloorCeilingProfiles = null;
                }
            }
            {
                NativeLayouts.NativeProfileList* local = m_docWallProfiles;
                if (local != null)
                {
                    NativeLayouts.NativeProfileList* p = local;
                    Module1.DestroyProfileList((NativeLayouts.Record16Bytes90*)p, (NativeLayouts.NativeProfileListBase*)p);
                    Module1.delete(p, 0x10UL);
                    m_docWallProfiles = null;
                }
            }
        }

        /// <summary>
        /// Stores or replaces the list for the pair of ids, giving a new link id a fresh inner
        /// dictionary first; every path that returns gives true.
        /// </summary>
        public bool UpdateEleSolidCache(string linkeId, string objectId, List<SolidBoundingBox> solidList)
        {
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<SolidBoundingBox>> eles = null;
            if (m_eleSolidList.ContainsKey(linkeId))
            {
                eles = m_eleSolidList[linkeId];
            }
            else
            {
                eles = new Dictionary<string, System.Collections.Generic.List<SolidBoundingBox>>();
                m_eleSolidList[linkeId] = eles;
            }
            if (!eles.ContainsKey(objectId))
            {
                eles.Add(objectId, solidList);
            }
            else
            {
                eles[objectId] = solidList;
            }
            // Keeps this instance reachable until the cache update has finished.
            GC.KeepAlive(this);

            return true;
        }

        /// <summary>
        /// Reads back a list stored by UpdateEleSolidCache; a missing link id or object id gives
        /// null, the same answer as a stored null list.
        /// </summary>
        public List<SolidBoundingBox> GetEleSolidCache(string linkeId, string objectId)
        {
            List<SolidBoundingBox> result = null;
            Dictionary<string, System.Collections.Generic.List<SolidBoundingBox>> eles = null;
            if (m_eleSolidList.TryGetValue(linkeId, out eles))
            {
                result = null;
                if (eles.TryGetValue(objectId, out result))
                {
                    GC.KeepAlive(this);
                    
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects lines and arcs from inside the fitting's nested geometry instances, read at
        /// coarse detail with non-visible objects included. Geometry that is not inside a
        /// GeometryInstance, and curves of other kinds, are skipped. A null fitting gives null
        /// rather than an empty list.
        /// </summary>
        private List<Curve> GetCurvesOfFittingInCoarseDetailLevel(FamilyInstance pFittingInstance, ref bool bHasArc)
        {
            if (null == pFittingInstance)
            {
                return null;
            }

            Options option = new Options();
            option.ComputeReferences = true;
            option.DetailLevel = ViewDetailLevel.Coarse;
            option.IncludeNonVisibleObjects = true;

            List<Curve> result = new List<Curve>();

            foreach (GeometryObject item in pFittingInstance.get_Geometry(option))
            {
                GeometryInstance instance = item as GeometryInstance;

                if (null != instance)
                {
                    foreach (GeometryObject obj in instance.GetInstanceGeometry())
                    {
                        Line line = obj as Line;

                        if (null != line)
                        {
                            result.Add(line);
                        }
                        else
                        {
                            Arc arc = obj as Arc;

                            if (null != arc)
                            {
                                result.Add(arc);
                                // The flag is only ever set to true, so the caller must start it
                                // at false to learn whether any arc was found.
                                bHasArc = true;
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// For each connector, records the first bound curve that ends at the connector origin and
        /// runs along the connector's Z axis in either direction. The break after each Add gives a
        /// connector at most one entry, but one curve can serve several connectors, and connectors
        /// with no match are left out of the result.
        /// </summary>
        private Dictionary<Connector, KeyValuePair<Curve, bool>> GetMatchOfConnectorAndCurve(ConnectorSet connectors, List<Curve> curveList)
        {
            Curve curve;

            Dictionary<Connector, KeyValuePair<Curve, bool>> result = new Dictionary<Connector, KeyValuePair<Curve, bool>>();
            XYZ yAxisP, yAxisN, p, origin, basisZ;
            foreach (Connector connector3 in connectors)
            {
                Transform coordinateSystem = connector3.CoordinateSystem;

                origin = coordinateSystem.Origin;
                basisZ = coordinateSystem.BasisZ;

                var iter = curveList.GetEnumerator();

                for (; iter.MoveNext();)
                {
                    curve = iter.Current;

                    // End points are read only from bound curves; unbound ones are passed over.
                    if (!curve.IsBound)
                    {
                        continue;
                    }

                    XYZ endPoint0 = curve.GetEndPoint(0);
                    XYZ endPoint1 = curve.GetEndPoint(1);
                    Line line = curve as Line;
                    Arc arc = curve as Arc;

                    if (null != line)
                    {
                        XYZ direction = line.Direction;
                        // Lines qualify only when parallel or antiparallel to the connector Z
                        // axis; e.g. Z = (0,0,1) accepts direction (0,0,-1) but rejects (1,0,0).
                        if (!basisZ.IsAlmostEqualTo(direction) && !basisZ.IsAlmostEqualTo(-direction))
                        {
                            continue;
                        }

                        // For a line the flag is true when the origin sits at the start point and
                        // false when it sits at the end point.
                        if (origin.IsAlmostEqualTo(endPoint0))
                        {
                            var itemToAdd = new KeyValuePair<Curve, bool>(curve, true);
                            result.Add(connector3, itemToAdd);
                            break;
                        }

                        // An aligned line that touches the origin at neither end moves on to the
                        // next curve.
                        if (!origin.IsAlmostEqualTo(endPoint1))
                        {
                            continue;
                        }

                        var itemToAdd3 = new KeyValuePair<Curve, bool>(curve, false);
                        result.Add(connector3, itemToAdd3);
                        break;
                    }
                    else
                    {
                        if (null != arc)
                        {
                            // For an arc, the tangent at the touching endpoint is the arc normal
                            // crossed with the unit radial vector from the centre; e.g. normal
                            // (0,0,1) and radial (1,0,0) give tangent (0,1,0), which must match
                            // the connector Z axis up to sign.
                            XYZ center = arc.Center;
                            XYZ normal = arc.Normal;

                            if (origin.IsAlmostEqualTo(endPoint0))
                            {
                                p = endPoint0.Subtract(center);
                                p = p.Normalize();

                                yAxisP = normal.CrossProduct(p);
                                yAxisP = yAxisP.Normalize();

                                if (!basisZ.IsAlmostEqualTo(yAxisP) && !basisZ.IsAlmostEqualTo(-yAxisP))
                                {
                                    continue;
                                }

                                var itemToAdd = new KeyValuePair<Curve, bool>(curve, true);
                                result.Add(connector3, itemToAdd);

                                break;
                            }
                            else
                            {
                                // When the origin is at the end point, the same tangent test uses
                                // that end's radial vector, and the stored flag here is also true.
                                if (origin.IsAlmostEqualTo(endPoint1))
                                {
                                    p = endPoint1.Subtract(center);
                                    p = p.Normalize();

                                    yAxisN = normal.CrossProduct(p);
                                    yAxisN = yAxisN.Normalize();

                                    if (!basisZ.IsAlmostEqualTo(yAxisN) && !basisZ.IsAlmostEqualTo(-yAxisN))
                                    {
                                        continue;
                                    }
                                    var itemToAdd2 = new KeyValuePair<Curve, bool>(curve, true);
                                    result.Add(connector3, itemToAdd2);

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Pairs each connector with the first unused face whose normal points the same way as the
        /// connector Z axis, with opposite normals not accepted, and onto which the connector
        /// origin projects within DoubleTolerance. The dictionary is created on the first match, so
        /// the result is null, not empty, when no connector matches.
        /// </summary>
        private Dictionary<Connector, PlanarFace> GetMatchOfConnectorAndPlanarFace(ConnectorSet connectors, List<PlanarFace> planarFaceList)
        {
            PlanarFace item;
            Dictionary<Connector, PlanarFace> result = null;
            List<PlanarFace> usedFaces = new List<PlanarFace>();
            foreach (Connector connector3 in connectors)
            {
                Transform coordinateSystem = connector3.CoordinateSystem;

                int count = planarFaceList.Count;

                for (int index = 0; index < count; index++)
                {
                    item = planarFaceList[index];

                    // A face already paired with an earlier connector is skipped, so each face
                    // serves at most one connector.
                    if (usedFaces.Contains(item))
                    {
                        continue;
                    }

                    if (coordinateSystem.BasisZ.IsAlmostEqualTo(item.FaceNormal))
                    {
                        // A null projection result counts as no match.
                        IntersectionResult result2 = item.Project(coordinateSystem.Origin);

                        if (result2 != null && result2.Distance < DoubleTolerance)
                        {
                            if (result == null)
                            {
                                result = new Dictionary<Connector, PlanarFace>();
                            }

                            result.Add(connector3, item);
                            usedFaces.Add(item);
                            break;
                        }
                    }
                }
            }

            GC.KeepAlive(this);

            return result;
        }

        /// <summary>
        /// Maps the profile type to a numeric code: Round 1, Rectangular 2, Oval 3, and any other
        /// value 4.
        /// </summary>
        private int GetShapeTypeValue(ConnectorProfileType connectorProfileType)
        {
            if (connectorProfileType == ConnectorProfileType.Round)
            {
                return 1;
            }
            else
            {
                if (connectorProfileType == ConnectorProfileType.Rectangular)
                {
                    return 2;
                }
                else if (connectorProfileType == ConnectorProfileType.Oval)
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
        }

        /// <summary>
        /// True when either element hosts the other. The FamilyInstance check compares the exact
        /// runtime type, so subclasses of FamilyInstance are not tested. The insulation check
        /// accepts only types whose direct base class is InsulationLiningBase.
        /// </summary>
        private bool TestHosted(Element revitEle1, Element revitEle2)
        {
            if (revitEle1.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                FamilyInstance familyInstance = revitEle1 as FamilyInstance;
                Element host = familyInstance.Host;
                if (host != null && host.Id == revitEle2.Id)
                {
                    GC.KeepAlive(this);
                    
                    return true;
                }
            }

            if (revitEle2.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                FamilyInstance familyInstance = revitEle2 as FamilyInstance;
                Element host = familyInstance.Host;

                if (host != null && host.Id == revitEle1.Id)
                {
                    GC.KeepAlive(this);
                    
                    return true;
                }
            }

            if (revitEle1.GetType().BaseType == typeof(Autodesk.Revit.DB.InsulationLiningBase))
            {
                InsulationLiningBase insulationLiningBase = revitEle1 as InsulationLiningBase;

                if (insulationLiningBase.HostElementId == revitEle2.Id)
                {
                    GC.KeepAlive(this);
                    
                    return true;
                }
            }

            if (revitEle2.GetType().BaseType == typeof(Autodesk.Revit.DB.InsulationLiningBase))
            {
                InsulationLiningBase insulationLiningBase = revitEle2 as InsulationLiningBase;

                if (insulationLiningBase.HostElementId == revitEle1.Id)
                {
                    GC.KeepAlive(this);
                    
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false when an element that passes RevitCommon.IsBelviLixSH has the other
        /// element's given UniqueId in its related-id set, and true otherwise. The sets come from
        /// m_shIdToRelatedIds, which RevitCommon.GetBelviLixSHRelatedIds is asked to fill for ids
        /// not cached yet.
        /// </summary>
        private bool TestBelviLixSHRelation(Element revitEle1, string curEleUniqueId1, Document curRevitDoc1, Element revitEle2, string curEleUniqueId2, Document curRevitDoc2)
        {
            FamilyInstance sh1 = null;
            HashSet<string> sh1Set = null;
            if (revitEle1.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                sh1 = revitEle1 as FamilyInstance;

                if (RevitCommon.IsBelviLixSH(sh1))
                {
                    if (m_shIdToRelatedIds.ContainsKey(sh1.UniqueId))
                    {
                        // 기존에 sh에 연결된 relatedId가 있는 경우.
                        sh1Set = m_shIdToRelatedIds[sh1.UniqueId];
                    }
                    else
                    {
                        // sh에 연결된 relatedId를 구한다.
                        RevitCommon.GetBelviLixSHRelatedIds(curRevitDoc1, sh1.UniqueId, m_shIdToRelatedIds);

                        if (m_shIdToRelatedIds.ContainsKey(sh1.UniqueId))
                        {
                            // 다시 relatedId가 있는 경우.
                            sh1Set = m_shIdToRelatedIds[sh1.UniqueId];
                        }
                        else
                        {
                            // 연결이 없는 경우.
                            sh1Set = new HashSet<string>();
                            m_shIdToRelatedIds.Add(sh1.UniqueId, sh1Set);
                        }
                    }
                }
            }

            HashSet<string> sh2Set = null;
            if (revitEle2.GetType() == typeof(Autodesk.Revit.DB.FamilyInstance))
            {
                var sh2 = revitEle2 as FamilyInstance;

                if (RevitCommon.IsBelviLixSH(sh2))
                {
                    if (m_shIdToRelatedIds.ContainsKey(sh2.UniqueId))
                    {
                        sh2Set = m_shIdToRelatedIds[sh2.UniqueId];
                    }
                    else
                    {
                        // The lookup uses the second element's own document, since the two
                        // elements are passed with separate documents.
                        RevitCommon.GetBelviLixSHRelatedIds(curRevitDoc2, sh2.UniqueId, m_shIdToRelatedIds);
                    
                        if (m_shIdToRelatedIds.ContainsKey(sh2.UniqueId))
                        {
                            sh2Set = m_shIdToRelatedIds[sh2.UniqueId];
                        }
                        else
                        {
                            sh2Set = new HashSet<string>();
                            m_shIdToRelatedIds.Add(sh2.UniqueId, sh2Set);
                        }
                    }
                }
            }

            // A match in either direction is enough; e.g. element 1 failing IsBelviLixSH while
            // element 2's set holds curEleUniqueId1 still gives false.
            if ((sh1Set != null && sh1Set.Contains(curEleUniqueId2)) || (sh2Set != null && sh2Set.Contains(curEleUniqueId1)))
            {
                GC.KeepAlive(this);

                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Converts the native clash element through Module1.ToClashPrimitives and passes the
        /// result to the overload that takes it; a null pointer gives null without that call.
        /// </summary>
        private unsafe List<SolidBoundingBox> GetClashSolidBoundingBox(ZenvaTo.ClashElement* clashEle, Element revitEle, Transform linkTrans, [MarshalAs(UnmanagedType.U1)] bool bCanCreate)
        {
            if (clashEle != null)
            {
                GC.KeepAlive(this);
                return GetClashSolidBoundingBox(Module1.ToClashPrimitives(clashEle), revitEle, linkTrans, bCanCreate);
            }
            return null;
        }

        /// <summary>
        /// Clearance groups map a link id, then a region object id, to a list of (link id, element
        /// id) member pairs; supplied by SetClearanceDatas and null until then.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<KeyValuePair<string, string>>>> m_regionGroupElements;

        /// <summary>
        /// Two-level lookup in m_regionGroupElements; gives null when the map is unset or either
        /// key is absent.
        /// </summary>
        private List<KeyValuePair<string, string>> GetSubGroupElements(string linkId, string ojectId)
        {
            Dictionary<string, Dictionary<string, List<KeyValuePair<string, string>>>> regionGroupElements = m_regionGroupElements;

            List<KeyValuePair<string, string>> list;
            if (null != regionGroupElements
                && regionGroupElements.TryGetValue(linkId, out Dictionary<string, List<KeyValuePair<string, string>>> values)
                && values.TryGetValue(ojectId, out list))
            {
                GC.KeepAlive(this);

                return list;
            }

            GC.KeepAlive(this);

            return null;
        }

        /// <summary>
        /// A그룹에 포함된 요소가 B그룹에 포함되는지를 알려준다.
        /// </summary>
        private bool IsClearanceGroup(string sourceLinkUniqueId, string sourceEleUniqueId,
            string otherLinkUniqueId, string otherEleUniqueId)
        {
            // Without group data no pair counts as a clearance group.
            if (null != m_regionGroupElements)
            {
                string originalLinkUniqueId = sourceLinkUniqueId;
                string originalEleUniqueId = sourceEleUniqueId;

                // A virtual element is first mapped to the region that lists it; if no region
                // does, the source ids are used as they are, because the locals start as copies of
                // them.
                if (ZenvaTo.ClearanceVirtualInterface.IsVirtualElement(sourceEleUniqueId))
                {
                    GetRegionElementFromGroup(sourceLinkUniqueId, sourceEleUniqueId, ref originalLinkUniqueId, ref originalEleUniqueId);
                }

                List<KeyValuePair<string, string>> list = GetSubGroupElements(originalLinkUniqueId, originalEleUniqueId);
                if (list != null)
                {
                    // Scans the region's members in order; the first one whose link equals
                    // otherLinkUniqueId and whose id passes the test makes the answer true.
                    foreach (KeyValuePair<string, string> current in list)
                    {
                        if (current.Key == otherLinkUniqueId && current.Value.Contains(otherEleUniqueId))
                        {
                            GC.KeepAlive(this);
                            
                            return true;
                        }
                    }
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Reverse lookup that finds the region whose member list holds exactly (sublinkId,
        /// subojectId) and writes that region's link id and object id to the ref parameters. The
        /// ref values stay untouched when nothing matches or the id is not virtual.
        /// m_regionGroupElements must be set before the call, which IsClearanceGroup checks.
        /// </summary>
        private bool GetRegionElementFromGroup(string sublinkId, string subojectId, ref string regionlinkId, ref string regionbojectId)
        {
            if (!ZenvaTo.ClearanceVirtualInterface.IsVirtualElement(subojectId))
            {
                GC.KeepAlive(this);
                
                return false;
            }

            foreach (KeyValuePair<string, Dictionary<string, List<KeyValuePair<string, string>>>> current in m_regionGroupElements)
            {
                foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> current2 in current.Value)
                {
                    foreach (KeyValuePair<string, string> current3 in current2.Value)
                    {
                        if (sublinkId == current3.Key && subojectId == current3.Value)
                        {
                            // If the pair is listed under several regions, the first match in
                            // dictionary enumeration order wins.
                            regionlinkId = current.Key;
                            regionbojectId = current2.Key;
                            GC.KeepAlive(this);
                            
                            return true;
                        }
                    }
                }
            }

            GC.KeepAlive(this);

            return false;
        }

        /// <summary>
        /// Native maps are released only on the explicit dispose path; with disposing false nothing
        /// happens.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseNativeMaps();
            }
        }

        /// <summary>
        /// Releases the native maps and suppresses finalization; a second call finds the pointers
        /// already null and frees nothing.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
