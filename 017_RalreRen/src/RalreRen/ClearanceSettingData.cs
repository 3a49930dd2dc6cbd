/*
 * Keeps clearance-analysis settings for each Int32 hash code key: a tree filter collector, a
 * configure data object, a per-level check-status map, and on/off flags for real-time mode and for
 * room, space and region checking. Each setting has its own dictionary, created only when first
 * needed, so every accessor tests it for null first. A getter asked about an unknown key stores a
 * default and returns it, so later reads see that value until a setter replaces it. The default is
 * a configure object read from an XML file or a new one, an empty map, false or true. Helper
 * methods turn a tree filter collector, or the stored flags, into lists of project values or
 * integer category IDs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// class ClearanceSettingData
    /// </summary>
    public class ClearanceSettingData
    {
        #region Public methods

        /// <summary>
        /// get treefiltercollector form hash code
        /// </summary>
        public TreeFilterCollector GetTreeFilterCollector(Int32 iDocHashCode)
        {
            // Returns null both when nothing was ever stored and when this key has no collector;
            // unlike most other getters here, no default is created.
            if (null != m_TreeFilterCollectors && m_TreeFilterCollectors.ContainsKey(iDocHashCode))
                return m_TreeFilterCollectors[iDocHashCode];
            else
                return null;
        }

        /// <summary>
        /// set treefiltercollctor
        /// </summary>
        public void SetTreeFilterCollector(TreeFilterCollector treeFilterCollector, Int32 iDocHashCode)
        {
            // A null collector is ignored, so it can't clear an existing entry; an existing key is
            // overwritten and a new one is added.
            if (null != treeFilterCollector)
            {
                if (null == m_TreeFilterCollectors)
                    m_TreeFilterCollectors = new Dictionary<Int32, TreeFilterCollector>();

                if (m_TreeFilterCollectors.ContainsKey(iDocHashCode))
                    m_TreeFilterCollectors[iDocHashCode] = treeFilterCollector;
                else
                    m_TreeFilterCollectors.Add(iDocHashCode, treeFilterCollector);
            }
        }

        /// <summary>
        /// get clearance configure data from configure xml
        /// and you can see whether the given configure is existed in form
        /// </summary>
        public ClearanceConfigureData GetConfigureData(Int32 iDocHashCode, ref Boolean isExisted)
        {
            // A cache hit sets isExisted to true and returns the stored instance itself, so
            // changes the caller makes to it are seen by later calls.
            if (null != m_clearanceConfigureData && m_clearanceConfigureData.ContainsKey(iDocHashCode))
            {
                isExisted = true;
                return m_clearanceConfigureData[iDocHashCode];
            }
            else
            {
                // On a miss the flag is false and settings come from the XML file; if the folder
                // or file is absent or deserialization fails, a default-constructed object is used
                // instead.
                isExisted = false;

                ClearanceConfigureData configureData = LoadConfigureDataFromFile();

                if (null == configureData)
                {
                    configureData = new ClearanceConfigureData();
                }

                // The result is cached under the key, so the file is read only on the first
                // request for that key.
                if (null == m_clearanceConfigureData)
                    m_clearanceConfigureData = new Dictionary<Int32, ClearanceConfigureData>();
                if (!m_clearanceConfigureData.ContainsKey(iDocHashCode))
                    m_clearanceConfigureData.Add(iDocHashCode, configureData);
                else
                    m_clearanceConfigureData[iDocHashCode] = configureData;

                return configureData;
            }
        }

        /// <summary>
        /// get clearance configure data from configure xml
        /// </summary>        
        public ClearanceConfigureData GetConfigureData(Int32 iDocHashCode)
        {
            // Convenience overload for callers that don't need to know whether the data was
            // already cached; the flag is discarded.
            Boolean isExisted = new Boolean();
            return GetConfigureData(iDocHashCode, ref isExisted);
        }

        
        /// <summary>
        /// set configure data
        /// </summary>        
        public void SetConfigureData(Int32 iDocHashCode, ClearanceConfigureData clearanceConfigureData)
        {
            // Null is ignored, so this can't remove a key's configure data; otherwise the given
            // object replaces or adds the entry.
            if (null != clearanceConfigureData)
            {
                if (null == m_clearanceConfigureData)
                    m_clearanceConfigureData = new Dictionary<Int32, ClearanceConfigureData>();
                if (m_clearanceConfigureData.ContainsKey(iDocHashCode))
                    m_clearanceConfigureData[iDocHashCode] = clearanceConfigureData;
                else
                    m_clearanceConfigureData.Add(iDocHashCode, clearanceConfigureData);
            }
        }

         
        /// <summary>
        /// LoadConfigureDataFromFile
        /// </summary>        
        public ClearanceConfigureData LoadConfigureDataFromFile()
        {
            try
            {
                // The folder is a fixed subfolder of the current user's roaming application-data
                // folder, and the file name comes from
                // ClearanceConfigureData.ConfigureDataFileName.
                string folderLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                string configPath = string.Format("{0}\\BelviLix Group\\Clearance analysis\\", folderLocation);

                // configPath ends in a backslash; cutting at the last backslash drops just that
                // trailing separator, so the folder itself is checked.
                if (System.IO.Directory.Exists(configPath.Substring(0, configPath.LastIndexOf("\\"))))
                {
                    string configFile = string.Format("{0}{1}", configPath, ClearanceConfigureData.ConfigureDataFileName);

                    if (System.IO.File.Exists(configFile))
                    {
                        ClearanceConfigureData configureData = null;
                        // The deserializer fills configureData through the ref argument and
                        // reports success; when it reports failure, whatever was filled in is
                        // dropped and null is returned.
                        Boolean isGetConfigureSucceed = XMLTreeFilterAndConfig_Clearance.DeserializeConfigureData(
                            configFile, ref configureData);

                        if (isGetConfigureSucceed)
                            return configureData;
                    }
                }
                // A missing folder or file yields null, and any exception from the path lookup or
                // deserialization is caught and also yields null, so callers only need to handle
                // null.
                return null;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// get floor tree filter data
        /// </summary>        
        public Dictionary<String, Boolean> GetFloorSettingData(Int32 iDocHashCode)
        {
            // Unlike the configure getter, a miss stores a new empty map instead of reading a
            // file; the returned map is the stored instance, so level entries added to it become
            // that key's settings.
            if (null != m_levelIdAndCheckStatusDicts && m_levelIdAndCheckStatusDicts.ContainsKey(iDocHashCode))
                return m_levelIdAndCheckStatusDicts[iDocHashCode];
            else
            {
                if (null == m_levelIdAndCheckStatusDicts)
                    m_levelIdAndCheckStatusDicts = new Dictionary<Int32, Dictionary<String, Boolean>>();

                Dictionary<String, Boolean> levelIdAndCheckStatusDict = new Dictionary<string, bool>();

                if (!m_levelIdAndCheckStatusDicts.ContainsKey(iDocHashCode))
                    m_levelIdAndCheckStatusDicts.Add(iDocHashCode, levelIdAndCheckStatusDict);
                else
                    m_levelIdAndCheckStatusDicts[iDocHashCode] = levelIdAndCheckStatusDict;

                return levelIdAndCheckStatusDict;
            }
        }

        /// <summary>
        /// set floor tree filter data
        /// </summary>       
        public void SetFloorSettingData(Int32 iDocHashCode, Dictionary<String, Boolean> levelIdAndCheckStatusDict)
        {
            // Null is ignored; a non-null map is stored by reference, replacing any previous map
            // for the key.
            if (null != levelIdAndCheckStatusDict)
            {
                if (null == m_levelIdAndCheckStatusDicts)
                    m_levelIdAndCheckStatusDicts = new Dictionary<Int32, Dictionary<String, Boolean>>();
                if (m_levelIdAndCheckStatusDicts.ContainsKey(iDocHashCode))
                    m_levelIdAndCheckStatusDicts[iDocHashCode] = levelIdAndCheckStatusDict;
                else
                    m_levelIdAndCheckStatusDicts.Add(iDocHashCode, levelIdAndCheckStatusDict);
            }
        }


        /// <summary>
        /// get real time on
        /// </summary>
        public Boolean GetRealTimeON(Int32 iDocHashCode)
        {
            // Real-time mode defaults to false for a key never set, and that default is stored so
            // the key then exists.
            if (null != m_RealTimeONs && m_RealTimeONs.ContainsKey(iDocHashCode))
                return m_RealTimeONs[iDocHashCode];
            else
            {
                if (null == m_RealTimeONs)
                    m_RealTimeONs = new Dictionary<Int32, Boolean>();
                if (!m_RealTimeONs.ContainsKey(iDocHashCode))
                    m_RealTimeONs.Add(iDocHashCode, false);
                else
                    m_RealTimeONs[iDocHashCode] = false;

                return m_RealTimeONs[iDocHashCode];
            }
        }

        /// <summary>
        /// set real time on
        /// </summary>        
        public void SetRealTimeON(Int32 iDocHashCode, Boolean isRealTimeON)
        {
            // There is no null guard here because the value is a Boolean; any value replaces or
            // adds the entry.
            if (null == m_RealTimeONs)
                m_RealTimeONs = new Dictionary<Int32, Boolean>();
            if (m_RealTimeONs.ContainsKey(iDocHashCode))
                m_RealTimeONs[iDocHashCode] = isRealTimeON;
            else
                m_RealTimeONs.Add(iDocHashCode, isRealTimeON);
        }


        /// <summary>
        /// get is room checked
        /// </summary>
        public Boolean GetRoomChecked(Int32 iDocHashCode)
        {
            // Room checking defaults to true on first read, as do space and region checking below;
            // the default is stored under the key.
            if (null != m_isRoomCheckeds && m_isRoomCheckeds.ContainsKey(iDocHashCode))
                return m_isRoomCheckeds[iDocHashCode];
            else
            {
                if (null == m_isRoomCheckeds)
                    m_isRoomCheckeds = new Dictionary<Int32, Boolean>();
                if (!m_isRoomCheckeds.ContainsKey(iDocHashCode))
                    m_isRoomCheckeds.Add(iDocHashCode, true);
                else
                    m_isRoomCheckeds[iDocHashCode] = true;

                return m_isRoomCheckeds[iDocHashCode];
            }
        }

        /// <summary>
        /// set is room checked
        /// </summary>       
        public void SetRoomChecked(Int32 iDocHashCode, Boolean isRoomChecked)
        {
            if (null == m_isRoomCheckeds)
                m_isRoomCheckeds = new Dictionary<Int32, Boolean>();
            if (m_isRoomCheckeds.ContainsKey(iDocHashCode))
                m_isRoomCheckeds[iDocHashCode] = isRoomChecked;
            else
                m_isRoomCheckeds.Add(iDocHashCode, isRoomChecked);
        }

        /// <summary>
        /// get is space checked
        /// </summary>
        public Boolean GetSpaceChecked(Int32 iDocHashCode)
        {
            if (null != m_isSpaceCheckeds && m_isSpaceCheckeds.ContainsKey(iDocHashCode))
                return m_isSpaceCheckeds[iDocHashCode];
            else
            {
                if (null == m_isSpaceCheckeds)
                    m_isSpaceCheckeds = new Dictionary<Int32, Boolean>();
                if (!m_isSpaceCheckeds.ContainsKey(iDocHashCode))
                    m_isSpaceCheckeds.Add(iDocHashCode, true);
                else
                    m_isSpaceCheckeds[iDocHashCode] = true;

                return m_isSpaceCheckeds[iDocHashCode];
            }
        }

        /// <summary>
        /// set is space checked
        /// </summary>        
        public void SetSpaceChecked(Int32 iDocHashCode, Boolean isSpaceChecked)
        {
            if (null == m_isSpaceCheckeds)
                m_isSpaceCheckeds = new Dictionary<Int32, Boolean>();
            if (m_isSpaceCheckeds.ContainsKey(iDocHashCode))
                m_isSpaceCheckeds[iDocHashCode] = isSpaceChecked;
            else
                m_isSpaceCheckeds.Add(iDocHashCode, isSpaceChecked);
        }

        /// <summary>
        /// get is region checked
        /// </summary>
        public Boolean GetRegionChecked(Int32 iDocHashCode)
        {
            if (null != m_isRegionCheckeds && m_isRegionCheckeds.ContainsKey(iDocHashCode))
                return m_isRegionCheckeds[iDocHashCode];
            else
            {
                if (null == m_isRegionCheckeds)
                    m_isRegionCheckeds = new Dictionary<Int32, Boolean>();
                if (!m_isRegionCheckeds.ContainsKey(iDocHashCode))
                    m_isRegionCheckeds.Add(iDocHashCode, true);
                else
                    m_isRegionCheckeds[iDocHashCode] = true;

                return m_isRegionCheckeds[iDocHashCode];
            }
        }

        /// <summary>
        /// set is region checked
        /// </summary>       
        public void SetRegionChecked(Int32 iDocHashCode, Boolean isRegionChecked)
        {
            if (null == m_isRegionCheckeds)
                m_isRegionCheckeds = new Dictionary<Int32, Boolean>();
            if (m_isRegionCheckeds.ContainsKey(iDocHashCode))
                m_isRegionCheckeds[iDocHashCode] = isRegionChecked;
            else
                m_isRegionCheckeds.Add(iDocHashCode, isRegionChecked);
        }

        /// <summary>
        /// is current tree filter support soft clash
        /// </summary>
        public static Boolean IsSupportSoftClash()
        {
            // Returns a constant true and reads no state, so the answer never depends on a
            // document or tree filter.
            return true;
        }

        /// <summary>
        /// is do hard clash firsrt
        /// </summary>
        public static Boolean IsDoHardClashFirst()
        {
            // Also a constant true with no inputs.
            return true;
        }


        /// <summary>
        /// 获取treefilter中选择的Project集合
        /// </summary>        
        public List<String> GetProjectsByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            // Returns null if the collector, its filter map or its SelectionProject entry is
            // missing; otherwise returns the project filter's TreeOption.Project list directly,
            // without checking it.
            if (null != treeFilterCollector)
            {
                if (null != treeFilterCollector.m_allFilters)
                {
                    if (!treeFilterCollector.m_allFilters.ContainsKey(TreeIndex.SelectionProject))
                    {
                        return null;
                    }

                    return treeFilterCollector.m_allFilters[TreeIndex.SelectionProject].GetValuesByTreeOption(TreeOption.Project);
                }
            }

            return null;
        }

        /// <summary>
        /// 获取两栏中CategoryId的全集
        /// </summary>        
        public List<Int32> GetCategoriesByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            // Full scope collects category IDs from both the A and the B selection trees.
            return GetCategoriesByTreeFilterInternal(treeFilterCollector, EnClashDetectionScope.ecds_Full);
        }

        /// <summary>
        /// Get target categories
        /// </summary>        
        public List<Int32> GetTargetCategoriesByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            // Only the six B selection trees are read for target categories.
            return GetCategoriesByTreeFilterInternal(treeFilterCollector, EnClashDetectionScope.ecds_only_b);
        }

        /// <summary>
        /// get source categories
        /// </summary>        
        public List<Int32> GetSourceCategories(Int32 iDocHashCode)
        {
            // The list is built from the three stored flags, and each one defaults to true through
            // its getter, so an unset key yields rooms, MEP spaces and detail components.
            List<Int32> list = new List<Int32>();

            if (GetRoomChecked(iDocHashCode))
            {
                list.Add((Int32)BuiltInCategory.OST_Rooms);
            }
            if (GetSpaceChecked(iDocHashCode))
            {
                list.Add((Int32)BuiltInCategory.OST_MEPSpaces);
            }
            if (GetRegionChecked(iDocHashCode))
            {
                list.Add((Int32)BuiltInCategory.OST_DetailComponents);
            }
            // -1 is appended unconditionally after the flags, so the list always ends with -1 and
            // is never empty; with all three flags false it is just [-1].
            list.Add(-1);                
            
            return list;
        }


      
        #endregion //Public methods


        #region Private methods

        /// <summary>
        /// GetCategoriesByTreeFilterInternal
        /// </summary>        
        private List<Int32> GetCategoriesByTreeFilterInternal(TreeFilterCollector treeFilterCollector,
            EnClashDetectionScope clashScope)
        {
            // A null collector or filter map, or the None scope, yields null rather than an empty
            // list.
            if (null == treeFilterCollector || null == treeFilterCollector.m_allFilters)
                return null;

            if (EnClashDetectionScope.ecds_None == clashScope)
                return null;

            Dictionary<Int32, Boolean> dictCategoryIDs = new Dictionary<Int32, Boolean>();

            List<TreeIndex> selectionIndex = new List<TreeIndex>();

            // Full scope reads three A trees (piping, ventilation, electrical) plus the same six B
            // trees used by the B-only scope.
            if (EnClashDetectionScope.ecds_Full == clashScope)
            {
                selectionIndex.Add(TreeIndex.SelectionAPiping);
                selectionIndex.Add(TreeIndex.SelectionAVentilation);
                selectionIndex.Add(TreeIndex.SelectionAElectrical);

                selectionIndex.Add(TreeIndex.SelectionBPiping);
                selectionIndex.Add(TreeIndex.SelectionBVentilation);
                selectionIndex.Add(TreeIndex.SelectionBElectrical);
                selectionIndex.Add(TreeIndex.SelectionBOther);
                selectionIndex.Add(TreeIndex.SelectionBArchitectural);
                selectionIndex.Add(TreeIndex.SelectionBStructural);
            }
            else if (EnClashDetectionScope.ecds_only_b == clashScope)
            {
                selectionIndex.Add(TreeIndex.SelectionBPiping);
                selectionIndex.Add(TreeIndex.SelectionBVentilation);
                selectionIndex.Add(TreeIndex.SelectionBElectrical);
                selectionIndex.Add(TreeIndex.SelectionBOther);
                selectionIndex.Add(TreeIndex.SelectionBArchitectural);
                selectionIndex.Add(TreeIndex.SelectionBStructural);
            }
            else if (EnClashDetectionScope.ecds_selectionb == clashScope)
            {
                // ecds_selectionb yields null here; any scope matching none of the branches leaves
                // the index list empty, so an empty list is returned.
                return null;
            }

            for (int dwIndex = 0; dwIndex < selectionIndex.Count; dwIndex++)
            {
                TreeIndex currectidx = selectionIndex[dwIndex];
                // Trees absent from the collector are skipped, and so are trees whose Category
                // value list is null.
                if (!treeFilterCollector.m_allFilters.ContainsKey(currectidx))
                {
                    continue;
                }

                List<String> values = treeFilterCollector.m_allFilters[currectidx].GetValuesByTreeOption(TreeOption.Category);

                if (null == values)
                {
                    continue;
                }

                for (Int32 dw = 0; dw < values.Count; dw++)
                {
                    try
                    {
                        // Each value is parsed as an integer; text that isn't a number or is
                        // outside Int32 range throws and is skipped by the empty catch, so one bad
                        // entry doesn't stop the rest. A null string converts to 0 without
                        // throwing.
                        Int32 categoryID = Convert.ToInt32(values[dw]);

                        // The dictionary works as a set: an ID chosen in several trees appears
                        // once, e.g. values "20", "20" and "x" across two trees give the single ID
                        // 20.
                        if (dictCategoryIDs.ContainsKey(categoryID))
                        {
                            continue;
                        }

                        dictCategoryIDs.Add(categoryID, true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }

            List<Int32> ret = new List<Int32>();
            // Keys are copied into a new list, so the caller can change the result without
            // touching the working dictionary.
            ret.AddRange(dictCategoryIDs.Keys);

            return ret;
        }

        #endregion // Private methods

      
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClearanceSettingData()
        {
            // Every dictionary starts null and is created by the first write or defaulting read,
            // which is why each accessor tests for null first.
            m_clearanceConfigureData = null;
            m_TreeFilterCollectors = null;
            m_levelIdAndCheckStatusDicts = null;
            m_RealTimeONs = null;
            m_isRoomCheckeds = null;
            m_isSpaceCheckeds = null;
            m_isRegionCheckeds = null;
        }

        #endregion


        #region Member varables

        /// <summary>
        /// clearance配置数据类
        /// </summary>
        private Dictionary<Int32, ClearanceConfigureData> m_clearanceConfigureData;

        /// <summary>
        /// TreeFilterCollector
        /// </summary>
        private Dictionary<Int32, TreeFilterCollector> m_TreeFilterCollectors;

        /// <summary>
        ///  m_levelIdAndCheckStatusDicts
        /// </summary>
        private Dictionary<Int32, Dictionary<String, Boolean>> m_levelIdAndCheckStatusDicts;

        /// <summary>
        /// m_RealTimeONs
        /// </summary>
        private Dictionary<Int32, Boolean> m_RealTimeONs;

        /// <summary>
        /// m_isRoomChecked
        /// </summary>
        private Dictionary<Int32, Boolean> m_isRoomCheckeds;

        /// <summary>
        /// m_isSpaceChecked
        /// </summary> 
        private Dictionary<Int32, Boolean> m_isSpaceCheckeds;


        /// <summary>
        /// m_isRegionChecked
        /// </summary>  
        private Dictionary<Int32, Boolean> m_isRegionCheckeds;

        #endregion
    }
}
