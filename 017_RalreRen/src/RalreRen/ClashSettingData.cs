/*
 * Keeps clash-detection settings for each document, keyed by an int document hash code, in five
 * dictionaries that start null and are created on first use. Getters for configure data, real-time
 * status and closed-workset binding store a default on a miss (a new ConfigureData or false), so
 * reading also writes. The tree-filter and view-range getters store nothing on a miss. Setters
 * replace or add the entry for a key, and the configure-data and tree-filter setters skip null
 * values. The plugin-support methods pull project names and category hash codes out of a
 * TreeFilterCollector's filter map. Most paths call GC.KeepAlive(this) just before returning.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenvaTo;

namespace RalreRen
{
    /// <summary>
    /// All five dictionaries share the same key, so one document's settings are spread across them.
    /// Each must be null-checked before use because none is created until a method needs it.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ClashSettingData
    {
        /// <summary>
        /// The default configured data.
        /// </summary>
        private Dictionary<int, ConfigureData> m_ConfigureDatas = null;

        /// <summary>
        /// Tree filters per document.
        /// </summary>
        private Dictionary<int, TreeFilterCollector> m_TreeFilterCollectors = null;

        /// <summary>
        /// The RealTime status.
        /// </summary>
        private Dictionary<int, bool> m_RealTimeONs = null;

        /// <summary>
        /// Defined whether need to bind the closed Workset of the Document..
        /// </summary>
        private Dictionary<int, bool> m_InculdeClosedWorksets = null;

        /// <summary>
        /// Defined the range of view hard clashes,null or none mean the whole view.
        /// </summary>
        private Dictionary<int, List<long>> m_ViewRangs = null;

        /// <summary>
        /// Returns the stored collector, or null when the dictionary is missing or has no entry for
        /// the key. Unlike GetConfigureData, a miss adds nothing.
        /// </summary>
        public TreeFilterCollector GetTreeFilterCollector(int iDocHashCode)
        {
            if (m_TreeFilterCollectors != null && m_TreeFilterCollectors.ContainsKey(iDocHashCode))
            {
                var result = m_TreeFilterCollectors[iDocHashCode];
                GC.KeepAlive(this);
                return result;
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// A null collector is ignored, so this method cannot clear an entry. A non-null one
        /// replaces any earlier collector for the same key.
        /// </summary>
        public void SetTreeFilterCollector(TreeFilterCollector treeFilterCollector, int iDocHashCode)
        {
            if (treeFilterCollector != null)
            {
                if (m_TreeFilterCollectors == null)
                   m_TreeFilterCollectors = new Dictionary<int, TreeFilterCollector>();

               if(m_TreeFilterCollectors.ContainsKey(iDocHashCode))
               {
                    m_TreeFilterCollectors[iDocHashCode] = treeFilterCollector;
               }
               else
               {
                    m_TreeFilterCollectors.Add(iDocHashCode, treeFilterCollector);
               }
               GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Example: the first call with hash 42 creates a ConfigureData, stores it under 42 and
        /// sets isExisted to false. A second call with 42 returns that same instance and sets
        /// isExisted to true.
        /// </summary>
        public ConfigureData GetConfigureData(int iDocHashCode, ref bool isExisted)
        {
            ConfigureData ret;
            if(m_ConfigureDatas != null && m_ConfigureDatas.ContainsKey(iDocHashCode))
            {
                isExisted = true;
                var result = m_ConfigureDatas[iDocHashCode];
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                // The fresh instance is stored before it is returned, so a caller can fill it in
                // place and later reads see those changes.
                isExisted = false;
                ret = new ConfigureData();
                if (m_ConfigureDatas == null)
                    m_ConfigureDatas = new Dictionary<int, ConfigureData>();

                if(!m_ConfigureDatas.ContainsKey(iDocHashCode))
                {
                    m_ConfigureDatas.Add(iDocHashCode, ret);
                }
                else
                {
                    m_ConfigureDatas[iDocHashCode] = ret;
                }
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// Drops the existed flag but still stores a default ConfigureData on a miss.
        /// </summary>
        public ConfigureData GetConfigureData(int iDocHashCode)
        {
            bool isExisted = false;
            return GetConfigureData(iDocHashCode, ref isExisted);
        }

        /// <summary>
        /// A null configureData is ignored. Otherwise it replaces or adds the entry for the key.
        /// </summary>
        public void SetConfigureData(int iDocHashCode, ConfigureData configureData)
        {
            if(configureData != null)
            {
                if (m_ConfigureDatas == null)
                    m_ConfigureDatas = new Dictionary<int, ConfigureData>();

                if(m_ConfigureDatas.ContainsKey(iDocHashCode))
                {
                    m_ConfigureDatas[iDocHashCode] = configureData;
                }
                else
                {
                    m_ConfigureDatas.Add(iDocHashCode, configureData);
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// On a miss, false is recorded for the key and returned, so after the first read the key
        /// is always present. For example, an unseen hash 7 yields false, and m_RealTimeONs then
        /// holds 7 → false.
        /// </summary>
        public bool GetRealTimeON(int iDocHashCode)
        {
            if(m_RealTimeONs != null && m_RealTimeONs.ContainsKey(iDocHashCode))
            {
                var result = m_RealTimeONs[iDocHashCode];
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                if (m_RealTimeONs == null)
                    m_RealTimeONs = new Dictionary<int, bool>();

                if (!m_RealTimeONs.ContainsKey(iDocHashCode))
                {
                    m_RealTimeONs.Add(iDocHashCode, false);
                }
                else
                {
                    m_RealTimeONs[iDocHashCode] = false;
                }
                var ret = m_RealTimeONs[iDocHashCode];
                GC.KeepAlive(this);
                return ret;
            } 
        }

        /// <summary>
        /// Needs no null check because the value is a bool. It also creates the dictionary if this
        /// is the first real-time setting.
        /// </summary>
        public void SetRealTimeON(int iDocHashCode, bool isRealTimeON)
        {
            if (m_RealTimeONs == null)
                m_RealTimeONs = new Dictionary<int, bool>();

            if (m_RealTimeONs.ContainsKey(iDocHashCode))
            {
                m_RealTimeONs[iDocHashCode] = isRealTimeON;
            }
            else
            {
                m_RealTimeONs.Add(iDocHashCode, isRealTimeON);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A miss returns a new empty list that is not stored, so changes made to it are lost; per
        /// the field's note, an empty range means the whole view. A key stored with a null list
        /// through SetViewRange returns null, not an empty list.
        /// </summary>
        public List<long> GetViewRange(int iDocHashCode)
        {
            if(m_ViewRangs != null && m_ViewRangs.ContainsKey(iDocHashCode))
            {
                var result = m_ViewRangs[iDocHashCode];
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                if (m_ViewRangs == null)
                    m_ViewRangs = new Dictionary<int, List<long>>();

                return new List<long>();
            }
        }

        /// <summary>
        /// ids is not checked, so null can be stored. The dictionary keeps the caller's list
        /// reference.
        /// </summary>
        public void SetViewRange(int iDocHashCode, List<long> ids)
        {
            if (m_ViewRangs == null)
                m_ViewRangs = new Dictionary<int, List<long>>();

            if (m_ViewRangs.ContainsKey(iDocHashCode))
            {
                m_ViewRangs[iDocHashCode] = ids;
            }
            else
            {
                m_ViewRangs.Add(iDocHashCode, ids);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same default-on-miss rule as GetRealTimeON: an unseen key is stored as false and false
        /// is returned.
        /// </summary>
        public bool GetInculdeClosedWorkset(int iDocHashCode)
        {
            if(m_InculdeClosedWorksets != null && m_InculdeClosedWorksets.ContainsKey(iDocHashCode))
            {
                var result = m_InculdeClosedWorksets[iDocHashCode];
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                if (m_InculdeClosedWorksets == null)
                    m_InculdeClosedWorksets = new Dictionary<int, bool>();

                if(!m_InculdeClosedWorksets.ContainsKey(iDocHashCode))
                {
                    m_InculdeClosedWorksets.Add(iDocHashCode, false);
                }
                else
                {
                    m_InculdeClosedWorksets[iDocHashCode] = false;
                }
                var ret = m_InculdeClosedWorksets[iDocHashCode];
                GC.KeepAlive(this);
                return ret;
            }
        }

        /// <summary>
        /// Replaces or adds the flag, creating the dictionary on first use.
        /// </summary>
        public void SetInculdeClosedWorkset(int iDocHashCode, bool isInculdeClosedWorkset)
        {
            if (m_InculdeClosedWorksets == null)
                m_InculdeClosedWorksets = new Dictionary<int, bool>();

            if(m_InculdeClosedWorksets.ContainsKey(iDocHashCode))
            {
                m_InculdeClosedWorksets[iDocHashCode] = isInculdeClosedWorkset;
            }
            else
            {
                m_InculdeClosedWorksets.Add(iDocHashCode, isInculdeClosedWorkset);
            }
            GC.KeepAlive(this);
        }

        #region InterfaceForPlugins Support

        /// <summary>
        /// Static and constant, so callers can query it without an instance.
        /// </summary>
        public static bool IsSupportSoftClash()
        {
            return true;
        }

        public static bool IsDoHardClashFirst()
        {
            return true;
        }

        /// <summary>
        /// Returns null when the collector is null, its m_allFilters is null, or it has no
        /// SelectionProject entry. Otherwise it returns the Project option values from that one
        /// entry.
        /// </summary>
        public List<string> GetProjectsByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            if(treeFilterCollector != null)
            {
                if(treeFilterCollector.m_allFilters != null)
                {
                    if(!treeFilterCollector.m_allFilters.ContainsKey(TreeIndex.SelectionProject))
                    {
                        GC.KeepAlive(this);
                        return null;
                    }
                    var ret = treeFilterCollector.m_allFilters[TreeIndex.SelectionProject].GetValuesByTreeOption(TreeOption.Project);
                    GC.KeepAlive(this);
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// AllToAll reads both the A and B selection groups.
        /// </summary>
        public List<int> GetCategoriesByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            return GetCategoriesByTreeFilterInternal(treeFilterCollector, EnClashDetectionScope.AllToAll);
        }

        /// <summary>
        /// Center reads only the B selection group.
        /// </summary>
        public List<int> GetTargetCategoriesByTreeFilter(TreeFilterCollector treeFilterCollector)
        {
            return GetCategoriesByTreeFilterInternal(treeFilterCollector, EnClashDetectionScope.Center);
        }

        /// <summary>
        /// The scope picks which TreeIndex entries are read: AllToAll gives 10 keys, Center gives
        /// the 6 B keys, and SelectSet gives the 4 A keys. Any other scope except Around reads no
        /// keys and returns an empty list.
        /// </summary>
        private List<int> GetCategoriesByTreeFilterInternal(TreeFilterCollector treeFilterCollector, EnClashDetectionScope clashScope)
        {
            if (treeFilterCollector != null)
            {
                if(treeFilterCollector.m_allFilters != null)
                {
                    // Around returns null before anything is gathered. This differs from an
                    // unlisted scope, which yields an empty list.
                    if (clashScope == EnClashDetectionScope.Around)
                        return null;
                    // hashMap serves as a set, so a category that appears under several keys is
                    // returned once.
                    Dictionary<int, bool> hashMap = new Dictionary<int, bool>();
                    List<TreeIndex> keysesList = new List<TreeIndex>();
                    if (clashScope == EnClashDetectionScope.AllToAll)
                    {
                        keysesList.Add(TreeIndex.SelectionAPiping);
                        keysesList.Add(TreeIndex.SelectionAVentilation);
                        keysesList.Add(TreeIndex.SelectionAElectrical);
                        keysesList.Add(TreeIndex.SelectionAGenericModel);
                        keysesList.Add(TreeIndex.SelectionBPiping);
                        keysesList.Add(TreeIndex.SelectionBVentilation);
                        keysesList.Add(TreeIndex.SelectionBElectrical);
                        keysesList.Add(TreeIndex.SelectionBArchitectural);
                        keysesList.Add(TreeIndex.SelectionBStructural);
                        keysesList.Add(TreeIndex.SelectionBGenericModel);
                    }
                    else if (clashScope == EnClashDetectionScope.Center)
                    {
                        keysesList.Add(TreeIndex.SelectionBPiping);
                        keysesList.Add(TreeIndex.SelectionBVentilation);
                        keysesList.Add(TreeIndex.SelectionBElectrical);
                        keysesList.Add(TreeIndex.SelectionBArchitectural);
                        keysesList.Add(TreeIndex.SelectionBStructural);
                        keysesList.Add(TreeIndex.SelectionBGenericModel);
                    }
                    else if (clashScope == EnClashDetectionScope.SelectSet)
                    {
                        keysesList.Add(TreeIndex.SelectionAPiping);
                        keysesList.Add(TreeIndex.SelectionAVentilation);
                        keysesList.Add(TreeIndex.SelectionAElectrical);
                        keysesList.Add(TreeIndex.SelectionAGenericModel);
                    }
                    // Example: SelectionAPiping gives "12","34" and SelectionBPiping gives
                    // "34","x". The result holds 12 and 34, the repeated 34 is skipped, and "x"
                    // fails conversion.
                    for (int i = 0; i < keysesList.Count; i++)
                    {
                        var key = keysesList[i];
                        if (treeFilterCollector.m_allFilters.ContainsKey(key))
                        {
                            var Categories =  treeFilterCollector.m_allFilters[key].GetValuesByTreeOption(TreeOption.Category);
                            if(Categories != null)
                            {
                                for(int j = 0; j < Categories.Count; j++)
                                {
                                    try
                                    {
                                        // A value Convert.ToInt32 cannot convert throws, and the
                                        // empty catch skips it without stopping the loop.
                                        int iCategoryHashCode = Convert.ToInt32(Categories[j]);
                                        if(hashMap.ContainsKey(iCategoryHashCode))
                                        {
                                            continue;
                                        }
                                        hashMap.Add(iCategoryHashCode, true);
                                    }
                                    catch (Exception e) { }
                                }
                            }
                        }
                    }
                    // Copies the collected keys into a new list, so the caller never sees the
                    // dictionary.
                    List<int> ret = new List<int>();
                    ret.AddRange(hashMap.Keys);
                    GC.KeepAlive(this);
                    return ret;
                }
            }
            return null;
        }

        #endregion InterfaceForPlugins Support
    }
}
