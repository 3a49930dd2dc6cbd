using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Every SH instance has one of this. The instance data fill in the XSD along with it's
/// family data and symbol data .
///
///   After initial creation of a new SH instance model in a document this instance object
///   contains the same data as the symbol object of the instance. As the user manipulates
///   the instance parameters, this instance object gets updated.
///
///   When seeking for a specific parameter value called "A", then first check if the
///   "A" exist in the instance parameter dictionary. If not then the type parameter
///   dictionary should also be checked. It does not make much sense to have a parameter
///   both in instance and type objects, so it should be no problem in checking instance
///   first, and then look for type.
/// </summary>

namespace BrabeRex
{
    /// <summary>
    /// SH 实例属性（Instance Property）
    /// 说明：
    /// 1）SH 实例属性：Instance Property | SH instance property
    /// 2）SH 类型属性：Type Property | SH type property
    /// </summary>
    public partial class SHInstance
    {
        /// <summary>
        /// SH 族属性（Family Property）
        /// 说明：SH 族属性
        ///     SH family Property
        /// </summary>
        private SHFamilyProperty m_family;
        /// <summary>
        /// SH 类型（Symbol Property）
        /// 说明：
        ///     Type Property | Symbol Property | Type Label Property
        /// </summary>
        private SHSymbolProperty m_symbol;
        /// <summary>
        /// SH 实例属性（Instance Property）
        /// 说明：SH 实例属性
        /// </summary>
        private SHInstanceProperty m_instance;
        /// <summary>
        /// SH 实例的 ID（Instance ID）
        /// </summary>
        private string m_InstanceID;
        /// <summary>
        /// SH 实例的族实例 ID（SH Link Instance ID）
        ///     巩具式（节点件）：归属为某一族实例
        /// </summary>
        private string m_InstanceLinkId;
        /// <summary>
        /// SH 实例的管线参考（Instance Placement）
        ///     SH 实例——MEP 对象——管线——管点——X/Y/Z
        /// </summary>
        private Placement m_placement;
        /// <summary>
        /// SH 实例的根托架 ID(SH Root Instance ID)
        /// 说明：
        ///     String shID = mShObjectContainer.SearchRootId(mShObject.getShInstance().m_InstanceID);
        /// </summary>
        private string m_RootSHID;
        private string m_AntiSeisParentSHID;
        /// <summary>
        /// 宿主依赖于嵌套族的相关 ID（SH Host SH Ids for Nest Familys）
        ///     因为性能问题，所以特意设计此属性
        ///     Used for CableTrays, Nest to SteelBeam, look at SHPrecalculation.cpp SHPrecalculation::buildRelationship(...)
        ///     Used for Rod in CalAntisesimicCablesupportBrace_Nest.cpp 
        /// </summary>
        private HashSet<string> m_hostSHIdsOfNestSH;
        /// <summary>
        /// 依管和管件归属来建立包含 MEPModelData 的向量类型对象
        /// 说明：
        ///     根据管和管件的部分信息来收集 MEP 数据。
        /// </summary>
        private Dictionary<int, MEPModelData> m_MEPPipeNoList = new Dictionary<int, MEPModelData>();
        private List<int> m_AvHorAngleList = new List<int>();
        private Dictionary<int, SHInstance> m_PartToSHInstanceList = new Dictionary<int, SHInstance>();
        /// <summary>
        /// 根托架信息
        /// </summary>
        private List<ShRootInstallInfo> m_ShRootInstallInfoList;
        public bool LtOrRtIsFromCalcuate = true;

        private int m_isCableNeedInner = -1;
        /// <summary>
        /// Fresh instance holds empty family, symbol and instance property objects, so the data
        /// accessors never start null; the other reference fields stay null until assigned.
        /// </summary>
        public SHInstance()
        {
            m_family = new SHFamilyProperty();
            m_symbol = new SHSymbolProperty();
            m_instance = new SHInstanceProperty();
        }

        #region 属性相关
        public SHFamilyProperty FamilyData
        {
            get
            {
                return m_family;
            }
            set
            {
                m_family = value;
            }
        }
        public SHSymbolProperty SymbolData
        {
            get
            {
                return m_symbol;
            }
            set
            {
                m_symbol = value;
            }
        }
        public SHInstanceProperty InstanceData
        {
            get
            {
                return m_instance;
            }
            set
            {
                m_instance = value;
            }
        }
        public string InstanceID
        {
            get
            {
                return m_InstanceID;
            }
            set
            {
                m_InstanceID = value;
            }
        }
        public string InstanceLinkId
        {
            get
            {
                return m_InstanceLinkId;
            }

            set
            {
                m_InstanceLinkId = value;
            }
        }
        /// <summary>
        /// 管点和管径
        /// </summary>
        public Placement InstancePlacement
        {
            get
            {
                return m_placement;
            }

            set
            {
                m_placement = value;
            }
        }
        public string RootSHID
        {
            get
            {
                return m_RootSHID;
            }
            set
            {
                m_RootSHID = value;
            }
        }
        public string AntiSeisParentSHID
        {
            get
            {
                return m_AntiSeisParentSHID;
            }
            set
            {
                m_AntiSeisParentSHID = value;
            }
        }
        public HashSet<string> HostSHIdsOfNestSH
        {
            get
            {
                return m_hostSHIdsOfNestSH;
            }
            set
            {
                m_hostSHIdsOfNestSH = value;
            }
        }
        public Dictionary<int, MEPModelData> MEPPipeNoList
        {
            get
            {
                return m_MEPPipeNoList;
            }
            set
            {
                m_MEPPipeNoList = value;
            }
        }
        public List<int> AvHorAngleList
        {
            get
            {
                return m_AvHorAngleList;
            }
            set
            {
                m_AvHorAngleList = value;
            }
        }

        public Dictionary<int, SHInstance> PartToSHInstanceList
        {
            get
            {
                return m_PartToSHInstanceList;
            }
            set
            {
                m_PartToSHInstanceList = value;
            }
        }
        public List<ShRootInstallInfo> ShRootInstallInfoList
        {
            get
            {
                return m_ShRootInstallInfoList;
            }

            set
            {
                m_ShRootInstallInfoList = value;
            }
        }
        #endregion

        /// <summary>
        /// 获得 SH 族名称（Family Name）
        /// </summary>
        /// <returns></returns>
        public string GetFamilyName()
        {
            // Family name is the fixed prefix plus the family code in upper case, e.g. code "ab12"
            // gives "MCSH-AB12"; a null code throws here.
            return "MCSH-" + m_family.Code.ToUpper();
        }
        /// <summary>
        /// 获得 SH 类型名称（Type Name）
        /// </summary>
        /// <returns></returns>
        public string GetFamilySymbolName()
        {
            return m_symbol.Name;
        }
        /// <summary>
        /// 获得 SH 部分件的属性（Part Property）
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public SHSubPartProperty GetSubPartPP(int partNo)
        {
            // Part family code lookup order: first an attached part instance in
            // PartToSHInstanceList, then the family's own sub-part list; null is passed on when
            // neither knows the part number.
            string partFamilyCode = null;
            if (PartToSHInstanceList.ContainsKey(partNo))
            {
                partFamilyCode = PartToSHInstanceList[partNo].m_family.Code;
            }

            // A blank code from the attached part instance also falls through to the family's
            // sub-part entry.
            if (string.IsNullOrWhiteSpace(partFamilyCode) && m_family.SubPartList.ContainsKey(partNo))
            {
                partFamilyCode = m_family.SubPartList[partNo].PartFamily;
            }

            return m_family.GetSHSubPartPro(partNo, partFamilyCode);
        }
        /// <summary>
        /// 获得 SH 部分件的规格（Part Specification）
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public SubPartSpecProperty GetSubPartSpecPP(int partNo)
        {
            // Instance-level specs win over symbol-level specs for the same part number; null is
            // returned when neither holds it.
            SubPartSpecProperty partSpecProperty = null;
            if (m_instance.SubPartSpecList.ContainsKey(partNo))
            {
                partSpecProperty = m_instance.SubPartSpecList[partNo];
            }else if (m_symbol.SubPartSpecList.ContainsKey(partNo))
            {
                partSpecProperty = m_symbol.SubPartSpecList[partNo];
            }

            return partSpecProperty;
        }
        /// <summary>
        /// 根据参数名称获取参数值
        /// </summary>
        /// <param name="paraName">参数名称</param>
        /// <param name="ret">参数值</param>
        /// <returns></returns>
        public bool GetParameter(string paraName, ref double ret)
        {
            // Type parameters are checked before instance parameters, so a name present in both
            // returns the type value; ret is left untouched when false is returned.
            if (m_symbol.TypeParameters.ContainsKey(paraName))
            {
                ret = m_symbol.TypeParameters[paraName];
                return true;
            }
            else if (m_instance.InstanceParameters.ContainsKey(paraName))
            {
                ret = m_instance.InstanceParameters[paraName];
                return true;
            }

            return false;
        }
        /// <summary>
        /// 移除其中一个参数
        /// </summary>
        /// <param name="paraName"></param>
        public void RemoveParameter(string paraName)
        {
            // Removes the name from both dictionaries, so no copy of it stays behind; an absent
            // name is ignored.
            m_symbol.TypeParameters.Remove(paraName);
            m_instance.InstanceParameters.Remove(paraName);
        }
        /// <summary>
        /// All parameters by name, the type value standing over the instance value as in
        /// GetParameter.
        /// </summary>
        public Dictionary<string, double> GetAllParameters()
        {
            Dictionary<string, double> allParams = new Dictionary<string, double>(m_instance.InstanceParameters);
            foreach (var typeParam in m_symbol.TypeParameters)
                allParams[typeParam.Key] = typeParam.Value;
            return allParams;
        }

        /// <summary>
        /// Adds the parts of this assembly root (PartToSHInstanceList) to shList.
        /// </summary>
        public void GetAllAssemblyParts(ref List<SHInstance> shList)
        {
            shList.AddRange(m_PartToSHInstanceList.Values);
        }

        /*************************************
        * Add parameters to the instance object. Clients must make sure to protect for parameter
        * duplications. If the parameter already exist the value would be overwritten.
        */
        public void AddInstanceParameter(string paraName, double val)
        {
            // Indexer assignment adds a new name or overwrites an existing one without error.
            m_instance.InstanceParameters[paraName] = val;
        }
        /// 函数体实现较繁琐，尤其 UserDef2 部分。
        public void SetOutParams(Dictionary<string, double> outParams)
        {
            // Null or empty input leaves every parameter and specification unchanged.
            if (outParams == null || outParams.Count == 0)
            {
                return;
            }

            // 参数名 (Parameter) 赋值
            foreach (var outParam in outParams)
            {
                // Only names already held by the type or instance dictionaries are updated;
                // unknown output names are not added here, though they are still used for
                // placeholders below.
                if (m_symbol.TypeParameters.ContainsKey(outParam.Key))
                    m_symbol.TypeParameters[outParam.Key] = outParam.Value;
                else if (m_instance.InstanceParameters.ContainsKey(outParam.Key))
                    m_instance.InstanceParameters[outParam.Key] = outParam.Value;
            }

            // 参数名 (Parameter) 赋值
            foreach (var subPartSpecProperty in m_instance.SubPartSpecList)
            {
                var subSpecValue = subPartSpecProperty.Value;
                // Only specifications whose UserDef2 holds a "[" placeholder are rewritten.
                if ((string.IsNullOrEmpty(subSpecValue.UserDef2))
                    || (!subSpecValue.UserDef2.Contains("[")))
                {
                    continue;
                }

                // Two strings are built: orgUserDef2 gets placeholders replaced by bare values and
                // becomes the Specification, while newUserDef2 keeps the brackets with the value
                // recorded as "[name,value]" so the template can be re-run later.
                var newUserDef2 = subSpecValue.UserDef2;
                var orgUserDef2 = newUserDef2;

                // Splitting on "[" leaves each placeholder body at the start of a piece, e.g.
                // "L=[A,10]mm" gives "L=" and "A,10]mm"; pieces without a "]" after at least one
                // character are skipped.
                var paramInfoList = newUserDef2.Split(new char[] { '[' });
                for (int i = 0; i < paramInfoList.Length; i++)
                {
                    string paramInfoDesc = paramInfoList[i];
                    if (string.IsNullOrWhiteSpace(paramInfoDesc))
                        continue;

                    int endSignIndex = paramInfoDesc.IndexOf(']');
                    if (endSignIndex <= 0)
                        continue;

                    var paramInfo = paramInfoDesc.Substring(0, endSignIndex);
                    var splitParamInfo = paramInfo.Split(new char[] { ',' });
                    // The text before the comma is the parameter name; the text after it, if any,
                    // is the value last written and serves as the fallback.
                    var paramName = splitParamInfo[0];
                    var useParmValue = "";
                    if (splitParamInfo.Length > 1)
                    {
                        useParmValue = splitParamInfo[1];
                    }

                    //  get param value
                    double paramValue = -1;
                    // Value lookup order is type parameter, instance parameter, then the output
                    // dictionary; with none of these the stored fallback text is used, and with no
                    // fallback either the placeholder is left as is.
                    if (m_symbol.TypeParameters.ContainsKey(paramName))
                    {
                        paramValue = m_symbol.TypeParameters[paramName];
                    }
                    else if (m_instance.InstanceParameters.ContainsKey(paramName))
                    {
                        paramValue = m_instance.InstanceParameters[paramName];
                    }
                    else if (outParams.ContainsKey(paramName))
                    {
                        paramValue = outParams[paramName];
                    }
                    else if (!string.IsNullOrWhiteSpace(useParmValue))
                    {

                    }
                    else
                    {
                        continue;
                    }

                    // 取得 置换前字符串

                    var replceText = useParmValue;
                    // Values are rounded up to whole numbers: 12.0 gives "12", 12.000005 still
                    // gives "12" because of the 0.00001 tolerance, and 12.3 gives "13". A negative
                    // value keeps the fallback text, since -1 marks "not found".
                    if (paramValue >= 0)
                    {
                        int paramValueInt = (int)paramValue;
                        double paramValueInt64 = paramValueInt;
                        if ((paramValue >= paramValueInt64) && ((paramValue - paramValueInt64) < 0.00001))
                        {
                            replceText = "" + paramValueInt;
                        }
                        else
                        {
                            replceText = "" + (paramValueInt + 1);
                        }
                    }
                    // 更新 UserDef2
                    orgUserDef2 = orgUserDef2.Replace("[" + paramInfo + "]", replceText);
                    // Each placeholder is replaced in both strings by its exact bracketed text, so
                    // repeated identical placeholders are all replaced at once.
                    newUserDef2 = newUserDef2.Replace("[" + paramInfo + "]", "[" + paramName + "," + replceText + "]");
                }
                // 如果参数发生变化，设置新的差异
                if (orgUserDef2 != subSpecValue.UserDef2)
                {
                    subSpecValue.Specification = orgUserDef2;
                    subSpecValue.UserDef2 = newUserDef2;
                }
            }
        }
        public bool IsAssemblyPart()
        {
            // A positive part number marks a part inside an assembly; zero means a standalone or
            // root support.
            return m_instance.PartNo > 0 ? true : false;
        }
        public bool IsAssemblyRootPart()
        {
            // Only an instance with part number 0 can be an assembly root, and its family must
            // also say so.
            if (m_instance.PartNo == 0)
                return m_family.isAssemblyRootPart();                                   // 如果该 SH 的 SHSourceType 为 AssemblingRootComponent
            return false;
        }
        public bool IsRootSH()
        {
            // A support counts as root only while its instance holds an integrated root
            // relationship.
            IntegratedRootSHRelationship relationInfo = m_instance.getIntegratedRootSHRelationship(); // 如果存在被连接（THEN）的关系
            return relationInfo != null ? true : false;
        }
        public bool IsSubSH()
        {
            // Exact type comparison, so subclasses of AssemblingSHRelationship do not count.
            foreach (var relationshipIter in m_instance.Relationships)       // 如果 relationshipIter 的类型为 AssemblingSHRelationship
                if (relationshipIter.GetType() == typeof(AssemblingSHRelationship))
                    return true;

            return false;
        }
        public bool IsGenericSH()
        {
            return m_family.SourceType == SHSourceType.Generic ? true : false;      // 如果该 SH 的 SHSourceType 的类型为 Generic
        }
        /// <summary>
        /// 判断某一未被消除的 MEP 是否为该 SH 间接或直接所依赖的
        /// 说明：
        ///     示例：管段 <--- 管件 <--- SH
        /// </summary>
        /// <param name="relatedMepIds"></param>
        /// <returns></returns>
        public bool IsChildOfMEP(HashSet<string> relatedMepIds)
        {
            // Only direct MEP links with no link instance ID are matched, so references through a
            // family instance are ignored.
            var relationsWithMepList = m_instance.getRelationshipWithMep();
            foreach (var relationMep in relationsWithMepList)
            {
                if (string.IsNullOrEmpty(relationMep.LinkInstanceID) &&          // 如果 X 不是归属为某一族实例（Family Instance）
                    relatedMepIds.Contains(relationMep.MEPModelId))              // X 在 饱线/put1 中
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches on NotifyID rather than MEPModelId and, unlike the set overload, also counts
        /// links that go through a family instance.
        /// </summary>
        public bool IsChildOfMEP(string mepId)
        {
            var relationsWithMepList = m_instance.getRelationshipWithMep();
            foreach (var relationMep in relationsWithMepList)
            {
                if (relationMep.NotifyID() == mepId)
                {
                    return true;
                }
            }
            return false;
        }
        public HashSet<string> GetAllMEPIdsExceptReferenceMEP()
        {
            HashSet<string> mepList = new HashSet<string>();
            var relationsWithMepList = m_instance.getRelationshipWithMep();
            foreach (var relationMep in relationsWithMepList)
            {
                // Links through a family instance are left out; a duplicate MEP id is kept once by
                // the set.
                if (string.IsNullOrEmpty(relationMep.LinkInstanceID))
                {
                    mepList.Add(relationMep.MEPModelId);
                }
            }
            return mepList;
        }
        public bool IsChildOfStructure(string structureID)
        {
            var relationsWithMepList = m_instance.getRelationshipWithStructure();
            foreach (var relationMep in relationsWithMepList)
            {
                if (relationMep.NotifyID() == structureID)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>Clears the instance data with the current root-info setting, removing no root codes.</summary>
        public void ClearInstanceData()
        {
            ClearInstanceData(SHCommonSettings.IsOriginalRootInfo, null);
        }

        public void ClearInstanceData(bool isOriginalRootInfo, List<string> removedRootCodes)
        {
            // Without original root info every root plane is dropped; with it only the filtered
            // set is kept. Relationships are cleared in both cases.
            if (isOriginalRootInfo == false)
            {
                m_instance.RootPlanes.Clear();
            }
            else
            {
                var shInsPro = m_instance;
                shInsPro.RootPlanes = RemoveSomeRootPlanes(shInsPro.RootPlanes, removedRootCodes);
            }
            m_instance.Relationships.Clear();

            // An assembly root also clears the relationships and root planes of all its parts, so
            // parts never keep links their root has lost.
            if (IsAssemblyRootPart())
            {
                List<SHInstance> shList = new List<SHInstance>();
                GetAllAssemblyParts(ref shList);
                foreach (var shinfo in shList)
                {
                    shinfo.m_instance.Relationships.Clear();

                    if (isOriginalRootInfo == false)
                    {
                        shinfo.m_instance.RootPlanes.Clear();
                    }
                    else
                    {
                        var shInsPro = shinfo.m_instance;
                        shInsPro.RootPlanes = RemoveSomeRootPlanes(shInsPro.RootPlanes, removedRootCodes);
                    }
                }
            }

        }
        public bool IsCalByInnerBox()
        {
            // Result is computed once and cached in m_isCableNeedInner (-1 not yet known, 0 no, 1
            // yes); later parameter changes do not refresh it.
            if (m_isCableNeedInner < 0)
            {
                var shParams = GetAllParameters();
                // Either inner width or inner height being present is enough to use the inner box.
                if ((!shParams.ContainsKey(SHPredefinedParam.pBIn)) &&
                    (!shParams.ContainsKey(SHPredefinedParam.pHIn)))
                {
                    m_isCableNeedInner = 0;
                }
                else
                {
                    m_isCableNeedInner = 1;
                }
            }

            return m_isCableNeedInner == 1;
        }

        public bool IsInstalledOnSteelBeam()
        {
            // Checks for the steel beam parameter on every call; unlike IsCalByInnerBox nothing is
            // cached.
            var shParams = GetAllParameters();
            if (shParams != null &&
                shParams.ContainsKey(SHPredefinedParam.pB_T))
            {
                return true;
            }

            return false;
        }

        private Dictionary<string, PlaneReference> RemoveSomeRootPlanes(Dictionary<string, PlaneReference> rootPlanes, List<string> remainedRootCodes)
        {
            // A null dictionary is returned as null rather than replaced by an empty one.
            if (rootPlanes == null)
                return rootPlanes;
            // Removals go to a copy because the loop walks the original; removing from the
            // dictionary being enumerated would throw.
            var updatedRootPlanes = new Dictionary<string, PlaneReference>(rootPlanes);
            foreach (var rootPlane in rootPlanes)
            {
                // Non-user-defined planes are always dropped; user-defined planes are dropped only
                // when their code is in the given list.
                if (rootPlane.Value.RootType != RootPartType.UserDefined)
                {
                    updatedRootPlanes.Remove(rootPlane.Key);    // 如果是默认的root板件，则删除
                }
                else if ((remainedRootCodes != null) && (remainedRootCodes.Contains(rootPlane.Key)))
                {
                    updatedRootPlanes.Remove(rootPlane.Key);  // 如果在保留列表中，则删除
                }
            }
            return updatedRootPlanes;
        }

    }
}
