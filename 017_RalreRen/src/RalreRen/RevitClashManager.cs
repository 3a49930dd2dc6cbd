using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// The clash engine of the documents: per document a clash database (the native element and pair
    /// containers and the broad phase over them), the elements it holds, and the settings the dialogs
    /// keep per document. The elements of selection A are tested against those of selection B: the broad
    /// phase sweeps and prunes over their boxes, the narrow phase measures each candidate pair.
    /// </summary>
    public partial class RevitClashManager
    {
        /// <summary>
        /// The family name that direct shapes are listed under in the selection trees.
        /// </summary>
        public static string m_familyNameForDirectShape;

        private static RevitClashManager m_instance;

        /// <summary>
        /// One clash element: where it comes from, and to which selection it belongs (1: A, 2: B, 3: both).
        /// </summary>
        private class ClashItem
        {
            public string m_linkId;
            public string m_objectId;
            public int m_group;
            public ClashDiscipline m_discipline;
        }

        private class DocumentClashes
        {
            public ClashDatabase m_database;
            public List<ClashItem> m_items = new List<ClashItem>();
            public Dictionary<string, int> m_itemIndex = new Dictionary<string, int>();
            public Dictionary<long, string> m_eleIdToUniqueId = new Dictionary<long, string>();
        }

        private readonly ClashSettingData m_clashSettingData = new ClashSettingData();
        private readonly ClearanceSettingData m_clearanceSettingData = new ClearanceSettingData();
        private readonly Dictionary<int, DocumentClashes> m_documents = new Dictionary<int, DocumentClashes>();

        public RevitClashManager()
        {
        }

        /// <summary>
        /// The manager of the clash test; the clearance analysis makes its own.
        /// </summary>
        public static RevitClashManager GetClashManager()
        {
            if (m_instance == null)
            {
                m_instance = new RevitClashManager();
            }
            return m_instance;
        }

        public ClashSettingData GetClashSettingData()
        {
            return m_clashSettingData;
        }

        public ClearanceSettingData GetClearanceSettingData()
        {
            return m_clearanceSettingData;
        }

        /// <summary>
        /// The clearance bookkeeping of the document: drawn regions and expected heights.
        /// </summary>
        private ClearanceAnalysisContainer GetClearanceContainer(Document doc)
        {
            DocumentClashes clashes;
            if (!m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                clashes = new DocumentClashes { m_database = new ClashDatabase(doc) };
                m_documents[doc.GetHashCode()] = clashes;
            }
            return clashes.m_database.m_clearanceAnalysisContainer;
        }

        /// <summary>
        /// Redraws the colour regions and height texts of the changed regions and removes those of the
        /// deleted ones, coloured by the document's clearance settings.
        /// </summary>
        public void UpdateColorRegionAndHeightText(Document doc, Dictionary<string, List<string>> updatedRegions, Dictionary<string, List<string>> deletedRegions,
            Dictionary<string, Dictionary<string, double>> regionClearanceHeight, bool startTransaction)
        {
            ClearanceConfigureData config = m_clearanceSettingData.GetConfigureData(doc.GetHashCode()) ?? new ClearanceConfigureData();
            ClearanceDrawInterface.UpdateColorRegionAndHeightText(doc, updatedRegions, deletedRegions, regionClearanceHeight,
                GetClearanceContainer(doc), config.m_colorRegionValues, startTransaction);
        }

        /// <summary>
        /// Keeps the regions' expected heights in the model and in the clearance bookkeeping.
        /// </summary>
        public void StoreExpectHeightToRevit(Document doc, Dictionary<string, Dictionary<string, double>> expectedHeights)
        {
            ClearanceRegionSchema.StoreRegionDatasToRevit(doc, expectedHeights);
            GetClearanceContainer(doc).updateExpectedHeights(expectedHeights);
        }

        public void SetProgressOperation(IProgressOperation progress)
        {
            ProgressManager.GetInstance().SetNarrowProgress(progress);
        }

        public bool IsInitialized(Document doc)
        {
            return doc != null && m_documents.ContainsKey(doc.GetHashCode());
        }

        /// <summary>
        /// Builds the document's clash database and runs the clash test. With objects (link id, RevitCommon.CurrentProjectId for
        /// the host model, to element unique ids) and onlyObjects, only those elements are tested; either way
        /// the elements of selection A against those of selection B, by the categories the selection trees name.
        /// </summary>
        public void UpdateDatabase(Document doc, Dictionary<string, HashSet<string>> objects, bool bIsRealTime, bool bIsClearance, bool bShowProgress, bool onlyObjects)
        {
            RemoveDatabase(doc);
            DocumentClashes clashes = new DocumentClashes();
            clashes.m_database = new ClashDatabase(doc);
            m_documents[doc.GetHashCode()] = clashes;

            HashSet<int> groupA, groupB;
            GetSelectionCategories(doc, out groupA, out groupB);
            ProgressManager progress = ProgressManager.GetInstance();
            progress.ProgressStart();
            try
            {
                foreach (KeyValuePair<string, Document> source in GetDocuments(doc))
                {
                    Transform transform = GetLinkTransform(doc, source.Key);
                    foreach (Element element in new FilteredElementCollector(source.Value).WhereElementIsNotElementType().ToElements())
                    {
                        int group;
                        if (onlyObjects)
                        {
                            HashSet<string> ids;
                            group = objects != null && objects.TryGetValue(source.Key, out ids) && ids.Contains(element.UniqueId) ? GetGroup(element, groupA, groupB) : 0;
                        }
                        else
                        {
                            group = GetGroup(element, groupA, groupB);
                        }
                        if (group != 0)
                        {
                            AddElement(clashes, source.Key, element, transform, group);
                        }
                    }
                }
                RunClashTest(doc, clashes);
            }
            finally
            {
                progress.ProgressClose();
            }
        }

        /// <summary>
        /// Builds the database from the settings the document already has.
        /// </summary>
        public void UpdateDatabaseWithoutSetting(Document doc, bool bShowProgress)
        {
            UpdateDatabase(doc, null, false, false, bShowProgress, false);
        }

        public void RemoveDatabase(Document doc)
        {
            DocumentClashes clashes;
            if (doc != null && m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                clashes.m_database.Dispose();
                m_documents.Remove(doc.GetHashCode());
            }
        }

        /// <summary>
        /// Whether the two elements clash in the document's database, and whether hard.
        /// </summary>
        public unsafe bool IsClashed(Document doc, string linkId1, string objectId1, string linkId2, string objectId2, ref bool bIsHardClash)
        {
            foreach (SingleClash clash in GetClashes(doc))
            {
                bool same = clash.m_linkId1 == linkId1 && clash.m_objectId1 == objectId1 && clash.m_linkId2 == linkId2 && clash.m_objectId2 == objectId2;
                bool swapped = clash.m_linkId1 == linkId2 && clash.m_objectId1 == objectId2 && clash.m_linkId2 == linkId1 && clash.m_objectId2 == objectId1;
                if (same || swapped)
                {
                    bIsHardClash = clash.m_bHardClash;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The clashes of the document that involve one of the given elements (all of them without a
        /// selection), each with the point where its elements meet.
        /// </summary>
        public List<SingleClash> GetClashDataBySelectedObjects(Document doc, Dictionary<string, HashSet<string>> objects)
        {
            List<SingleClash> clashes = GetClashes(doc).Where(c => objects == null || Contains(objects, c.m_linkId1, c.m_objectId1) || Contains(objects, c.m_linkId2, c.m_objectId2)).ToList();
            // The report places each issue where its two elements meet.
            foreach (SingleClash clash in clashes)
            {
                clash.m_viewPoint = GetClashCenterPoint(doc, clash.m_linkId1, clash.m_objectId1, clash.m_linkId2, clash.m_objectId2);
            }
            return clashes;
        }

        /// <summary>
        /// Brings the database up to a change of the host model: the elements of all three lists leave it,
        /// and those still in the document and in a selection come back with their new geometry. The
        /// changed elements are returned by link id (the host model is RevitCommon.CurrentProjectId).
        /// </summary>
        public void ClashDealRealTime(Document doc, ICollection<ElementId> ids1, ICollection<ElementId> ids2, ICollection<ElementId> ids3, bool bIsClearance,
            List<string> relatedLinks, Dictionary<string, List<string>> mapLinkIdToEleIds)
        {
            DocumentClashes clashes;
            if (doc == null || !m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                return;
            }
            HashSet<int> groupA, groupB;
            GetSelectionCategories(doc, out groupA, out groupB);
            foreach (ElementId id in ids1.Concat(ids2).Concat(ids3).Distinct())
            {
                Element element = doc.GetElement(id);
                string uniqueId = element != null ? element.UniqueId : null;
                if (uniqueId == null && !clashes.m_eleIdToUniqueId.TryGetValue(id.IntegerValue, out uniqueId))
                {
                    continue;
                }
                RemoveElement(clashes, RevitCommon.CurrentProjectId, uniqueId);
                if (element != null)
                {
                    int group = GetGroup(element, groupA, groupB);
                    if (group != 0)
                    {
                        AddElement(clashes, RevitCommon.CurrentProjectId, element, Transform.Identity, group);
                    }
                }
                string host = RevitCommon.CurrentProjectId;
                if (relatedLinks != null && !relatedLinks.Contains(host))
                {
                    relatedLinks.Add(host);
                }
                if (mapLinkIdToEleIds != null)
                {
                    if (!mapLinkIdToEleIds.ContainsKey(host))
                    {
                        mapLinkIdToEleIds.Add(host, new List<string>());
                    }
                    mapLinkIdToEleIds[host].Add(uniqueId);
                }
            }
            RunClashTest(doc, clashes);
        }

        /// <summary>
        /// Forgets the unique ids kept for elements that are gone.
        /// </summary>
        public void RemoveEleIdToUnqueIdCache(Document doc, ICollection<ElementId> ids)
        {
            DocumentClashes clashes;
            if (doc != null && m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                foreach (ElementId id in ids)
                {
                    clashes.m_eleIdToUniqueId.Remove(id.IntegerValue);
                }
            }
        }

        private static bool Contains(Dictionary<string, HashSet<string>> objects, string linkId, string objectId)
        {
            HashSet<string> ids;
            return objects.TryGetValue(linkId, out ids) && ids.Contains(objectId);
        }

        /// <summary>
        /// The clashes in the database: each pair once, the element of the lower number first.
        /// </summary>
        private unsafe List<SingleClash> GetClashes(Document doc)
        {
            List<SingleClash> result = new List<SingleClash>();
            DocumentClashes clashes;
            if (doc == null || !m_documents.TryGetValue(doc.GetHashCode(), out clashes))
            {
                return result;
            }
            ClashPairContainer* pairs = clashes.m_database.m_clashPairList;
            long count = Module1.ClashPairCount(pairs);
            for (long i = 0; i < count; i++)
            {
                ClashPair* pair = Module1.ClashPairAt(pairs, i);
                ClashItem a = clashes.m_items[Module1.ClashPairElementIndex(pair, 0)];
                ClashItem b = clashes.m_items[Module1.ClashPairElementIndex(pair, 1)];
                result.Add(new SingleClash
                {
                    m_linkId1 = a.m_linkId, m_objectId1 = a.m_objectId,
                    m_linkId2 = b.m_linkId, m_objectId2 = b.m_objectId,
                    m_bHardClash = Module1.ClashPairType(pair) == 1,
                });
            }
            return result;
        }

        /// <summary>
        /// The categories of selection A (the SelectionA trees) and of selection B (the SelectionB trees);
        /// without trees, the MEP disciplines against every discipline.
        /// </summary>
        private void GetSelectionCategories(Document doc, out HashSet<int> groupA, out HashSet<int> groupB)
        {
            groupA = new HashSet<int>();
            groupB = new HashSet<int>();
            TreeFilterCollector collector = m_clashSettingData.GetTreeFilterCollector(doc.GetHashCode());
            if (collector == null || collector.m_allFilters == null)
            {
                foreach (KeyValuePair<BuiltInCategory, List<ClashDiscipline>> pair in RevitCategory.RevitCateToDisciplines)
                {
                    if (pair.Value.Any(d => d == ClashDiscipline.Ventilation || d == ClashDiscipline.Piping || d == ClashDiscipline.Electrical))
                    {
                        groupA.Add((int)pair.Key);
                    }
                    groupB.Add((int)pair.Key);
                }
                return;
            }
            foreach (KeyValuePair<TreeIndex, TreeFilter> pair in collector.m_allFilters)
            {
                string name = pair.Key.ToString();
                HashSet<int> group = name.StartsWith("SelectionA") ? groupA : name.StartsWith("SelectionB") ? groupB : null;
                List<string> categories = group == null ? null : pair.Value.GetValuesByTreeOption(TreeOption.Category);
                if (categories == null)
                {
                    continue;
                }
                foreach (string category in categories)
                {
                    int value;
                    if (int.TryParse(category, out value))
                    {
                        group.Add(value);
                    }
                }
            }
        }

        private static int GetGroup(Element element, HashSet<int> groupA, HashSet<int> groupB)
        {
            if (element.Category == null)
            {
                return 0;
            }
            int category = element.Category.Id.IntegerValue;
            return (groupA.Contains(category) ? 1 : 0) | (groupB.Contains(category) ? 2 : 0);
        }

        /// <summary>
        /// The host model (RevitCommon.CurrentProjectId) and every loaded link, by the link instance's unique id.
        /// </summary>
        private static Dictionary<string, Document> GetDocuments(Document doc)
        {
            Dictionary<string, Document> documents = new Dictionary<string, Document>();
            documents.Add(RevitCommon.CurrentProjectId, doc);
            foreach (Element link in new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).ToElements())
            {
                Document linkDoc = ((RevitLinkInstance)link).GetLinkDocument();
                if (linkDoc != null)
                {
                    documents.Add(link.UniqueId, linkDoc);
                }
            }
            return documents;
        }

        private static Transform GetLinkTransform(Document doc, string linkId)
        {
            RevitLinkInstance link = linkId == RevitCommon.CurrentProjectId ? null : doc.GetElement(linkId) as RevitLinkInstance;
            return link == null ? Transform.Identity : link.GetTotalTransform();
        }

        private unsafe void AddElement(DocumentClashes clashes, string linkId, Element element, Transform transform, int group)
        {
            ClashPrimitives* primitives = RevitCommon.CalculateClashPrimitives(element, transform);
            if (primitives == null)
            {
                return;
            }
            List<ClashDiscipline> disciplines = RevitCategory.GetDisciplineListByCategory((BuiltInCategory)element.Category.Id.IntegerValue);
            ClashItem item = new ClashItem
            {
                m_linkId = linkId,
                m_objectId = element.UniqueId,
                m_group = group,
                m_discipline = disciplines != null && disciplines.Count > 0 ? disciplines[0] : ClashDiscipline.Other,
            };
            int index = clashes.m_items.Count;
            clashes.m_items.Add(item);
            clashes.m_itemIndex[linkId + ":" + element.UniqueId] = index;
            if (linkId == RevitCommon.CurrentProjectId)
            {
                clashes.m_eleIdToUniqueId[element.Id.IntegerValue] = element.UniqueId;
            }
            Module1.ElementContainerAdd(clashes.m_database.m_clashElementList, index, group, primitives);
        }

        private unsafe void RemoveElement(DocumentClashes clashes, string linkId, string objectId)
        {
            int index;
            if (clashes.m_itemIndex.TryGetValue(linkId + ":" + objectId, out index))
            {
                Module1.ElementContainerRemove(clashes.m_database.m_clashElementList, clashes.m_database.m_clashPairList, index);
                clashes.m_itemIndex.Remove(linkId + ":" + objectId);
            }
        }

        /// <summary>
        /// Broad phase over the element boxes grown by the largest soft tolerance, then the narrow phase
        /// of each candidate pair with the soft tolerance of the pair's A element; clear pairs are dropped.
        /// </summary>
        private unsafe void RunClashTest(Document doc, DocumentClashes clashes)
        {
            ConfigureData config = m_clashSettingData.GetConfigureData(doc.GetHashCode()) ?? new ConfigureData();
            double expand = config.m_bIsSupportSoftClash ? new[] { config.m_softClashToleranceOfVentilation, config.m_softClashToleranceOfPiping,
                config.m_softClashToleranceOfConduit, config.m_softClashToleranceOfElectrical_a, 0 }.Max() : 0;
            ClashDatabase database = clashes.m_database;
            long candidates = Module1.BroadPhaseRun(database.m_broadphaseInterface, expand);
            ProgressManager progress = ProgressManager.GetInstance();
            progress.ProgressAddNewRange((int)candidates, 1.0);
            for (long i = 0; i < candidates; i++)
            {
                ClashPair* pair = Module1.ClashPairAt(database.m_clashPairList, i);
                ClashItem a = clashes.m_items[Module1.ClashPairElementIndex(pair, 0)];
                ClashItem b = clashes.m_items[Module1.ClashPairElementIndex(pair, 1)];
                ClashItem mep = (a.m_group & 1) != 0 ? a : b;
                double soft = mep.m_discipline == ClashDiscipline.Ventilation ? config.m_softClashToleranceOfVentilation
                    : mep.m_discipline == ClashDiscipline.Piping ? config.m_softClashToleranceOfPiping
                    : mep.m_discipline == ClashDiscipline.Electrical ? config.m_softClashToleranceOfElectrical_a : 0;
                int type = Module1.NarrowPhaseTest(pair, config.m_hardClashTolerance, soft, config.m_bIsSupportSoftClash ? 1 : 0);
                if (type == 1) progress.IncrementHardClash();
                else if (type == 2) progress.IncrementSoftClash();
                progress.ProgressIncrementStable();
            }
            Module1.ClashPairContainerCompact(database.m_clashPairList);
        }
    }
}
