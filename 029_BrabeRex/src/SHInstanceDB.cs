using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace BrabeRex
{
    /// <summary>
    /// Snapshot of the last pipe drag: the MEP id, the moved end point and the fixed end point.
    /// </summary>
    public class DraggedMEPData
    {
        public String MEPId;
        public Point3D ChangedPoint;
        public Point3D UnchangedPoint;
    }
    /// @brief see SHInstanceDB.
    /// he following are all terms that relates to contentAppObjectCallback(), which is located in the SHDocument.
    /// MEP                         The object point to the MEP in the document
    /// SH                          The object point to the SH in the document.
    /// MEPModelTable               A table that holds basic information about a MEP, such as unique id, position, size, etc.
    /// SHObjectTable               A table that holds basic information about a SH, such as unique id, position, size, etc.
    /// Document                    Belvilix document.
    /// PipePostion                 Pipe position?
    /// SysPanelID                  System panel ID.
    /// NoneGraphicApp              非图形 
    class DBData
    {
        /// Remarks
        ///     一个 ID 对应一个 SH 单件或 SH 标签
        public Dictionary<string, SHInstance> UniqueIdToInstance;                 // 根据 UniqueId 去获得 SHInstance， UniqueId string -> SHInstance
        /// <summary>
        /// These maps are shared by reference with the caller of NewDBData, so changes on either
        /// side are seen by both.
        /// </summary>
        public Dictionary<long, string> ElementIdToUniqueId;                      // 根据 LongId 去获得 UniqueId， int -> UniqueId, 类似Plannto中的含义
        public Dictionary<long, string> ElementIdToElementState;                  // id and element's state. resolve the issue that belviLix UI cannot response Undo or Redo event.
        public Dictionary<long, Line3D> ElementId2MEPCurve;                       // Element's id and MEP's locaiton curve , used to match the s2s conversion relation in update event.
        public Dictionary<long, Line3D> ElementId2FittingCurve;                   // Element's id and fittinjgs's locaiton curve, used to match the s2s conversion relation in update event.
    }
    /// summary
    ///     每个 SH 对应 SH 仓库中一个 SHInstance 对象
    ///     每个 SH 在文档中有其唯一的 ID（UniqueId）
    /// 
    /// remarks
    ///     Shortcuts:
    ///     sh      SH object.
    ///     SH instance/sh inst/sh in SH object.
    /// 
    ///  This class handles the additon and removal of SH objects to/from the  readonly mDocDataVector, each SH
    ///  object has it own unique id tag that is generated when first added to the Document ( see contentAppObjectCalback(...) )
    ///
    ///  This unique id tag is later on also added to the sh item when posted to the xml file.
    ///
    ///  Remember this class does not alway know about UI input of selected object, it must be
    ///  updated on before use*/
    public class SHInstanceDB
    {
        /// <summary>
        /// One DBData per open document, keyed by the document hash code passed to every method.
        /// </summary>
        private Dictionary<int, DBData> m_dbData;                                           // hashCode -> DBData
        /// <summary>
        /// Static, so the last dragged pipe is shared across all documents, not kept per document.
        /// </summary>
        private static DraggedMEPData m_LastDraggedMEP = null;
        static SHInstanceDB m_db = null;

        public static DraggedMEPData LastDraggedMEP
        {
            get
            {
                return m_LastDraggedMEP;
            }

            set
            {
                m_LastDraggedMEP = value;
            }
        }

        /// <summary>
        /// Private constructor; the single instance is only reached through GetDB.
        /// </summary>
        private SHInstanceDB()
        {
            if (null == m_dbData)
            {
                m_dbData = new Dictionary<int, DBData>();
            }
        }

        /// <summary>
        /// Lazily created singleton; the null check has no lock, so first use must not race between
        /// threads.
        /// </summary>
        public static SHInstanceDB GetDB()
        {
            if (null == m_db)
            {
                m_db = new SHInstanceDB();
            }
            return m_db;
        }

        public bool IsExistedDocument(int hashCode)
        {
            return m_dbData.ContainsKey(hashCode);
        }

        /// <summary>
        /// Dictionary.Add throws if the hash code is already registered; check with
        /// IsExistedDocument first.
        /// </summary>
        public void NewDBData(int hashCode, Dictionary<string, SHInstance> uniqueIdToInstance
            , Dictionary<long, string> elementIdToUniqueId
            , Dictionary<long, string> elementIdToElementState
            , Dictionary<long, Line3D> eleID2MEPLocationCurve
            , Dictionary<long, Line3D> eleID2FittingLocationCurve)
        {
            DBData dbData = new DBData();
            dbData.UniqueIdToInstance = uniqueIdToInstance;
            dbData.ElementIdToUniqueId = elementIdToUniqueId;
            dbData.ElementIdToElementState = elementIdToElementState;
            dbData.ElementId2MEPCurve = eleID2MEPLocationCurve;
            dbData.ElementId2FittingCurve = eleID2FittingLocationCurve;
            m_dbData.Add(hashCode, dbData);
        }

        public void UpdateElementState(int hashCode, long eleIdInt, string eleState, ref bool bHasUpdate)
        {
            // bHasUpdate is true only when a new element is recorded or its state string changes;
            // an unknown document gives false.
            bHasUpdate = false;
            // 更新元素ID与状态之间的映射
            if (m_dbData.ContainsKey(hashCode))
            {
                DBData dbData = m_dbData[hashCode];
                if (dbData.ElementIdToElementState.ContainsKey(eleIdInt))
                {
                    if (dbData.ElementIdToElementState[eleIdInt] != eleState)
                    {
                        dbData.ElementIdToElementState[eleIdInt] = eleState;
                        bHasUpdate = true;
                    }
                }
                else
                {
                    dbData.ElementIdToElementState.Add(eleIdInt, eleState);
                    bHasUpdate = true;
                }
            }
        }
        /// <summary>
        /// Both maps are upserted, so re-adding an element id or unique id replaces the old entry;
        /// an unknown document is ignored without notice.
        /// </summary>
        public void AddSHInstance(int hashCode, long eleId, string id, SHInstance sh)
        {
            // 注意此处添加元素会导致SH仓库中UniqueId对应的SHInstance信息与AllUniqueId和AllRootUniqueId需要同步更新
            // 暂时考虑通过在添加完SH时重新调用SHInstanceDB::createLogical..更新相关缓存信息
            if (m_dbData.ContainsKey(hashCode))
            {
                DBData dbData = m_dbData[hashCode];
                // update the element id to unique id.
                if (dbData.ElementIdToUniqueId.ContainsKey(eleId))
                {
                    dbData.ElementIdToUniqueId[eleId] = id;
                }
                else
                {
                    dbData.ElementIdToUniqueId.Add(eleId, id);
                }
                // update the UniqueIdToInstance for XML generation.
                if (dbData.UniqueIdToInstance.ContainsKey(id))
                {
                    dbData.UniqueIdToInstance[id] = sh;
                }
                else
                {
                    dbData.UniqueIdToInstance.Add(id, sh);
                }
            }
        }
        /// <summary>Removes the support of that unique id, with its element id entry.</summary>
        public void RemoveSHInstance(int hashCode, string id)
        {
            if (id == null || !m_dbData.ContainsKey(hashCode))
                return;
            DBData dbData = m_dbData[hashCode];
            foreach (long eleId in dbData.ElementIdToUniqueId.Where(kv => kv.Value == id).Select(kv => kv.Key).ToList())
                dbData.ElementIdToUniqueId.Remove(eleId);
            dbData.UniqueIdToInstance.Remove(id);
        }

        public void RemoveSHInstance(int hashCode, long eleId)
        {
            // 注意此处移除元素会导致SH仓库中UniqueId对应的SHInstance信息与AllUniqueId和AllRootUniqueId需要同步更新
            // 暂时考虑通过在删除完SH时重新调用SHInstanceDB::createLogical..更新相关缓存信息
            if (m_dbData.ContainsKey(hashCode))
            {
                DBData dbData = m_dbData[hashCode];
                // Only elements registered through ElementIdToUniqueId can be removed; the
                // instance is found through that mapping, not by unique id directly.
                if (dbData.ElementIdToUniqueId.ContainsKey(eleId))
                {
                    string id = dbData.ElementIdToUniqueId[eleId];
                    dbData.ElementIdToUniqueId.Remove(eleId);
                    if (dbData.UniqueIdToInstance.ContainsKey(id))
                    {
                        dbData.UniqueIdToInstance.Remove(id);
                    }
                }
            }
        }
        /// <summary>
        /// The live dictionary is returned, not a copy, so callers' changes alter the stored
        /// document data; an unknown document throws.
        /// </summary>
        public Dictionary<string, SHInstance> GetAllSHInDocument(int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                return m_dbData[hashCode].UniqueIdToInstance;
            }
            else
            {
                Debug.Assert(m_dbData.ContainsKey(hashCode));
                throw new SHPluginException(SHCommonSettings.SHResourceManager.GetString("NotFindFileInSHDB"));
            }
        }
        public Dictionary<long, string> GetAllUinqueIdInDocument(int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                return m_dbData[hashCode].ElementIdToUniqueId;
            }
            else
            {
                Debug.Assert(m_dbData.ContainsKey(hashCode));
                throw new SHPluginException(SHCommonSettings.SHResourceManager.GetString("NotFindFileInSHDB"));
            }
        }
        public Dictionary<long, Line3D> GetAllMEPCurvesInDocument(int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                return m_dbData[hashCode].ElementId2MEPCurve;
            }
            else
            {
                Debug.Assert(m_dbData.ContainsKey(hashCode));
                throw new SHPluginException(SHCommonSettings.SHResourceManager.GetString("NotFindFileInSHDB"));
            }
        }

        public Dictionary<long, Line3D> GetAllFittingCurvesInDocument(int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                return m_dbData[hashCode].ElementId2FittingCurve;
            }
            else
            {
                Debug.Assert(m_dbData.ContainsKey(hashCode));
                throw new SHPluginException(SHCommonSettings.SHResourceManager.GetString("NotFindFileInSHDB"));
            }
        }

        public void ClearSH(int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                m_dbData.Remove(hashCode);  // 清理掉MagiMaterialDB
            }
        }

        /// <summary>
        /// Returns null for an unknown document or id instead of throwing.
        /// </summary>
        public SHInstance GetSHInstanceById(string id, int hashCode)
        {
            if (m_dbData.ContainsKey(hashCode))
            {
                Dictionary<string, SHInstance> shList = m_dbData[hashCode].UniqueIdToInstance;
                if (shList.ContainsKey(id))
                {
                    return shList[id];
                }
            }
            return null;
        }

        /// <summary>
        /// 根据ID查找SH，如果找到，同时获取组合部件信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public SHInstance GetSHInstanceIncludePartById(string id, int hashCode)
        {
            // Returns the same instance object, but for an assembly root its PartToSHInstanceList
            // is filled with its part instances.
            var retSHInstance = GetSHInstanceById(id, hashCode);
            if (retSHInstance == null)
                return null;

            Dictionary<string, SHInstance> localShList = new Dictionary<string, SHInstance>();

            SHInstance shInstance = GetSHInstanceById(id, hashCode);
            var assemblyRelationInfo = shInstance.InstanceData.getAssemblyRootSHRelationship();
            // Only the root and its direct children are put in localShList, so the child search
            // below only finds relations among these.
            if (assemblyRelationInfo != null && assemblyRelationInfo.ChildrenIds.Count > 0)
            {
                localShList.Add(id, shInstance);
                foreach (var childId in assemblyRelationInfo.ChildrenIds)
                {
                    var childInstance = SHInstanceDB.GetDB().GetSHInstanceById(childId, hashCode);
                    if (childInstance != null)
                    {
                        localShList.Add(childId, childInstance);
                    }
                }

                Queue<SHInstance> needChangedSHStack = new Queue<SHInstance>();
                SHInstance changedShInfo = retSHInstance;
                needChangedSHStack.Enqueue(changedShInfo);
                while (needChangedSHStack.Count > 0)
                {
                    changedShInfo = needChangedSHStack.Dequeue();
                    var chilrenIds = getChildSHIds(changedShInfo.InstanceID, localShList);
                    foreach (var childId in chilrenIds)
                    {
                        var childInstance = GetSHInstanceById(childId, hashCode);
                        // Only children with a positive part number are attached and walked
                        // further; deeper parts are reached level by level through the queue.
                        if (childInstance != null && childInstance.InstanceData.PartNo > 0)
                        {
                            // The indexer below sets the entry anyway, so an existing entry is
                            // simply replaced with the current child.
                            if (changedShInfo.PartToSHInstanceList.ContainsKey(childInstance.InstanceData.PartNo) == false)
                            {
                                changedShInfo.PartToSHInstanceList.Add(childInstance.InstanceData.PartNo, childInstance);
                            }
                            changedShInfo.PartToSHInstanceList[childInstance.InstanceData.PartNo] = childInstance;
                            needChangedSHStack.Enqueue(childInstance);
                        }
                    }
                }
            }

            return retSHInstance;
        }

        public bool IsSelfIdSameWithInstanceId(string id, int hashCode)
        {
            // A missing id gives null here and throws on the next line.
            SHInstance info = GetSHInstanceById(id, hashCode);
            AssemblingSHRelationship assemblingRelation = info.InstanceData.getAssemblingRelationship();
            if (assemblingRelation != null)
            {
                return (id == assemblingRelation.SelfId);
            }

            IntegratedRootSHRelationship rootRelation = info.InstanceData.getIntegratedRootSHRelationship();
            if (rootRelation != null)
            {
                return (id == rootRelation.SelfId);
            }

            // Only the first MEP relationship is checked; with no relationships of any kind the
            // result is true.
            var rmepList = info.InstanceData.getRelationshipWithMep();
            foreach (var rmep in rmepList)
            {
                return (id == rmep.SHId);
            }

            return true;
        }

        //	 The following are static member methods. They provide the defualt behaviors when operating on the
        //	 global mDocDataVector object. The reason for having them as static members is that they follow the singleton
        //	 pattern of implementation, making sure that only one instance of this class is available.

        /// 判断 ID 对应的 SHInstance 类对象是否存在
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsSH(string id, int hashCode)
        {
            // Throws rather than returning false when the document is not registered, so the null
            // check is reached only if a null dictionary was stored.
            var shList = GetDB().GetAllSHInDocument(hashCode);
            if (shList == null)
                return false;
            return shList.ContainsKey(id);
        }
        /// <summary>
        /// 根据 ID 来查找其根 ID
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="shList"></param>
        /// <returns></returns>
        public static String getRootSHId(String searchId, Dictionary<String, SHInstance> shList)
        {
            System.Diagnostics.Debug.Assert(shList != null);
            HashSet<string> assemblyRootIds = null;
            return Module1.FindTopAssemblingId(searchId, shList, assemblyRootIds);       // 参数 assemblyRootIds 的值为 null
        }
        public static String getRootSHId(String searchId, int hashCode)
        {
            Dictionary<String, SHInstance> shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            System.Diagnostics.Debug.Assert(shList != null);
            HashSet<string> assemblyRootIds = null;
            return Module1.FindTopAssemblingId(searchId, shList, assemblyRootIds);
        }
        /// <summary>
        /// 根据 ID 来查找相关 SH 范围内的各个 SH 的 ID
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="shList"></param>
        /// <returns></returns>
        public static HashSet<string> getAllRelatedSH(String searchId, Dictionary<String, SHInstance> shList)
        {
            // When searchId is not in the list, the related set is taken from the container's
            // regen tree over all known ids instead.
            if (shList == null)
                return null;

            if (shList.ContainsKey(searchId))
            {
                return Module1.GetIntegratedGroupIds(searchId, shList);
            }
            // 如果 shList 的 key 不包含 searchId
            HashSet<string> shIdsInContainer = new HashSet<string>(shList.Keys);
            RegenSHObjectContainerWrapper shContainer = new RegenSHObjectContainerWrapper(shList, shIdsInContainer);
            return shContainer.GetRegenTreeAllIds(searchId);
        }
        /// <summary>
        /// Unlike the dictionary overload, there is no fallback for an id missing from the
        /// document.
        /// </summary>
        public static HashSet<string> getAllRelatedSH(String searchId, int hashCode)
        {
            var shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            return Module1.GetIntegratedGroupIds(searchId, shList);
        }
        public static HashSet<string> getAllRelatedSHIncludeAssemblyPart(String searchId, Dictionary<String, SHInstance> shList)
        {
            var retList = getAllRelatedSH(searchId, shList);
            HashSet<string> allAssemblyPartIds = new HashSet<string>();
            // Every assembly root among the related supports adds all its part ids, so the result
            // covers whole assemblies.
            foreach (var retId in retList)
            {
                if (shList.ContainsKey(retId) && shList[retId].IsAssemblyRootPart() == true)
                {
                    var partIds = SHInstanceDB.getAllAssemblyPartIds(retId, shList);
                    allAssemblyPartIds.UnionWith(partIds);
                }
            }
            retList.UnionWith(allAssemblyPartIds);
            return retList;
        }
        public static HashSet<string> getAllRelatedSHIncludeAssemblyPart(String searchId, int hashCode)
        {
            var shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            return getAllRelatedSHIncludeAssemblyPart(searchId, shList);
        }
        /// <summary>
        /// 查找指定SH相关的所有潜在父SH
        /// ！注意！
        /// 该接口存在较大性能问题，优先通过指定范围缩小查找范围查找，必要时查找整个图纸模型。
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="hashCode"></param>
        /// <returns></returns>
        public static HashSet<string> getAllAvailableRootSH(String searchId, int hashCode)
        {
            var shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            if (shList == null)
                return null;
            // Available parents are the related supports minus the support's own descendants and
            // itself, so a support cannot be placed under its own subtree.
            var retList = Module1.GetIntegratedGroupIds(searchId, shList);
            RegenSHObjectContainerWrapper shContainer = new RegenSHObjectContainerWrapper(shList, retList);
            var descendantIds = shContainer.SearchDescendantIds(searchId);
            retList.ExceptWith(descendantIds);
            retList.Remove(searchId);
            return retList;
        }
        /// <summary>
        /// 获取所有组合部件的 ID
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="shList"></param>
        /// <returns></returns>
        public static HashSet<string> getAllAssemblyPartIds(String searchId, Dictionary<String, SHInstance> shList)
        {
            return Module1.GetAssemblyGroupIds(searchId, shList);
        }
        public static HashSet<string> getAllAssemblyPartIds(String searchId, int hashCode)
        {
            var shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            return Module1.GetAssemblyGroupIds(searchId, shList);
        }
        /// <summary>
        /// 获取组合部件的根 SH 的 ID
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="shList"></param>
        /// <returns></returns>
        public static String getAssemblyRootSHId(String searchId, Dictionary<String, SHInstance> shList)
        {
            return Module1.FindAssemblyRootId(searchId, shList);
        }
        public static String getAssemblyRootSHId(String searchId, int hashCode)
        {
            var shList = SHInstanceDB.GetDB().GetAllSHInDocument(hashCode);
            return Module1.FindAssemblyRootId(searchId, shList);
        }
        public static HashSet<string> getChildSHIds(String searchId, Dictionary<String, SHInstance> shList)
        {
            // Searches children across every support in the list; cost grows with the list size.
            HashSet<string> shIdsInContainer = new HashSet<string>(shList.Keys);
            RegenSHObjectContainerWrapper shContainer = new RegenSHObjectContainerWrapper(shList, shIdsInContainer);
            return shContainer.SearchChildrenIds(searchId);
        }
    }

    /// <summary>
    /// Carries the inputs for computing a parent support: section plane, chosen root info, pipe
    /// data, outer pipe point, relation mode, symbol specifications per key, and candidate root
    /// ids.
    /// </summary>
    public class CalculateParentSHData
    {
        public Plane m_selSecPlane;
        public List<SHRootInfo> m_selRootInfos;
        public MEPDataList m_pipeDatas;
        public Point3D m_outPipePt;
        public bool m_IsSHNormalRelation;
        public Dictionary<string, Dictionary<int, string>> m_AllSymbolSpecs;
        public List<string> m_avRootSHIds;

        public CalculateParentSHData(Plane selSecPlane, List<SHRootInfo> selRootInfos, MEPDataList pipeDatas, Point3D outPipePt, bool IsSHNormalRelation, Dictionary<string, Dictionary<int, string>> AllSymbolSpecs, List<string> avRootSHIds)
        {
            m_selSecPlane = selSecPlane;
            m_selRootInfos = selRootInfos;
            m_pipeDatas = pipeDatas;
            m_outPipePt = outPipePt;
            m_IsSHNormalRelation = IsSHNormalRelation;
            m_AllSymbolSpecs = AllSymbolSpecs;
            m_avRootSHIds = avRootSHIds;
        }
    }
}
