/*
 * Builds the list of Property objects that a property editor shows for one selected instance,
 * optionally merged with other selected instances, and supplies the localized strings those rows
 * need. ConvertToProperties is the entry point. It first resets the tab-prefixed category labels,
 * then decides whether the other instances count as a multi-selection of the same family. It then
 * fills the list in a fixed order through PositionGroup, ConditionGroup, GeometryGroup,
 * SubpartGroup and PipeinsulationGroup. When values differ across the selection they collapse to
 * MultipleValueString, and SubpartGroup leaves its sub-part rows in the shared static
 * SameSpecPropertyList.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using BrabeRex;
using ZalveZo;
using RenroTix;
using System.Windows;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Holds no instance state: every member is static, so the category labels, the cached
    /// multiple-value text and SameSpecPropertyList are shared by every caller and reflect the most
    /// recent ConvertToProperties run.
    /// </summary>
    class CProductPropertys
    {
        /// <summary>
        /// These category labels stay null until ConvertToProperties assigns them, and they are
        /// rewritten on each call. Their leading tab counts run from five down to one, so in an
        /// ordinal sort Position comes first and the ignore-insulation category last, because a tab
        /// sorts before any printable character.
        /// </summary>
        public static string CategoryPositionParam = null;
        public static string CategoryConditionParam = null;
        public static string CategoryGeometryParam = null;
		public static string CatetorySubPartSpec = null;
        public static string IgnorePipeInsulation = null;

        /// <summary>
        /// Looks up the localized "multiple values" text once and caches it in
        /// _multipleValueString. A null lookup is not cached, so the next call tries again. Callers
        /// compare against and display this exact string.
        /// </summary>
        public static string MultipleValueString()
        {
            if (_multipleValueString == null)
            {
                _multipleValueString = BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_MultipleValueString");
            }

            return _multipleValueString;
        }

        private static string _multipleValueString = null;

        /// <summary>
        /// Returns the UI_Positive or UI_Negative resource text. The normal-relation combo box in
        /// PositionGroup uses it for its two entries, keyed 0 and 1.
        /// </summary>
        public static string GetYesOrNoString(bool bValue)
        {
            System.Resources.ResourceManager rm = BrabeRex.SHCommonSettings.SHResourceManager;

            if (bValue)
                return rm.GetString("UI_Positive");
            else
                return rm.GetString("UI_Negative");
        }

        /// <summary>
        /// Maps each of the five SHRootPointDirection values to its resource text.
        /// </summary>
        public static string GetRootDirectionString(SHRootPointDirection bValue)
        {
            System.Resources.ResourceManager rm = BrabeRex.SHCommonSettings.SHResourceManager;

            switch (bValue)
            {
                case SHRootPointDirection.eRootPointsDirectionBottom:
                    return rm.GetString("UI_RootDirectionBottom");
                case SHRootPointDirection.eRootPointsDirectionTop:
                    return rm.GetString("UI_RootDirectionTop");
                case SHRootPointDirection.eRootPointsDirectionVertical:
                    return rm.GetString("UI_RootDirectionVertical");
                case SHRootPointDirection.eRootPointsDirectionLeft:
                    return rm.GetString("UI_RootDirectionLeft");
                case SHRootPointDirection.eRootPointsDirectionRight:
                    return rm.GetString("UI_RootDirectionRight");
                // Any other enum value yields null, so a combo entry built from such a value would
                // have no text.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Uses the UI_Yes and UI_No keys, not the UI_Positive and UI_Negative keys of
        /// GetYesOrNoString. Only the insulation combo in PipeinsulationGroup calls it.
        /// </summary>
        public static string GetYesOrNoForIgnoreInsulation(bool bValue)
        {
            System.Resources.ResourceManager rm = BrabeRex.SHCommonSettings.SHResourceManager;
            if (bValue)
                return rm.GetString("UI_Yes");
            else
                return rm.GetString("UI_No");
        }

        //获取子件参数组合字符串
        public static string GetSubPartSpecCombineStr(SHSubPartProperty subPart)
        {
            // The sorted set removes order differences, so two sub-parts with the same parameter
            // names produce the same key. For example, keys "L", "D" and "B" give "BDL". The names
            // are joined with no separator.
            SortedSet<string> keySet = new SortedSet<string>();
            foreach (KeyValuePair<string, string> item in subPart.ParametersMap)
            {
                keySet.Add(item.Key);
            }
            // Starts as null, so a sub-part whose ParametersMap is empty returns null.
            // SubpartGroup then leaves it out of SameSpecPropertyList.
            string paramCBData = null;
            foreach (string key in keySet)
            {
                paramCBData += key;
            }
            return paramCBData;
        }

        //获取服务通用的参数列表
        public static Dictionary<string, List<string>> getCommonByAVSymbolInBulk(List<SHSymbolProperty> symboDataList , int partNo)
        {
            // Computes, for sub-part partNo, the parameter values that every symbol in the list
            // allows. The first symbol seeds the result, and each later symbol narrows it. For
            // example, with [10,20,30] and then [20,30,40] for key "D", the result is "D":
            // [20,30]. A key found only in a later symbol is never added, because only the
            // existing keys are checked.
            Dictionary<string, List<string>> commonParams = null;
            for (int i = 0;i< symboDataList.Count;i++)
            {
                SHSymbolProperty symbolData = symboDataList[i];
                Dictionary<string, List<string>> partSpecList = null;
                // A symbol without an entry for partNo leaves partSpecList null, which counts the
                // same as one that has the entry but no list.
                SubPartSpecED subPart = null;
                //获取子件优先参数列表
                if (symbolData.SubPartSpecEDList.TryGetValue(partNo, out subPart))
                {
                    partSpecList = subPart.avPartSpecList;
                }
                // The first symbol's lists are copied into new List instances, so the
                // intersections below never change the symbol's own avPartSpecList. A null value
                // list is kept as null.
                if (i == 0)
                {
                    if (partSpecList != null)
                    {
                        commonParams = new Dictionary<string, List<string>>();
                        foreach (var item in partSpecList)
                        {
                            List<string> itemParams = null;
                            if (item.Value != null)
                            {
                                // Copied here so that later Intersect calls work on a private
                                // list.
                                itemParams = new List<string>(item.Value);
                            }
                            commonParams.Add(item.Key, itemParams);
                        }
                    }
                }
                else
                {
                    // If one side has a list and the other has none, the selection has no common
                    // basis and the method returns null. SubpartGroup does not treat null as
                    // read-only, whereas it does treat an empty dictionary that way.
                    if ((commonParams == null && partSpecList != null) ||
                        (commonParams != null && partSpecList == null))
                    {
                        return null;
                    }

                    if (commonParams != null && partSpecList != null)
                    {
                        // The keys are copied first because entries are removed while iterating;
                        // removing from the live Keys collection would break the enumeration.
                        List<string> keys = commonParams.Keys.ToList();
                        foreach(string key in keys)
                        {
                            // A key missing from any later symbol is dropped from the result.
                            if (!partSpecList.ContainsKey(key))
                            {
                                commonParams.Remove(key);
                            }
                            else
                            {
                                // A null value list in a later symbol leaves that key unchanged.
                                // When the accumulated list is null, the later list replaces it.
                                if (partSpecList[key] != null)
                                {
                                    if (commonParams[key] == null)
                                    {
                                        commonParams[key] = new List<string>(partSpecList[key]);
                                    }
                                    else if (commonParams[key] != null)
                                    {
                                        // Intersect keeps the order of the accumulated list and
                                        // removes duplicates.
                                        commonParams[key] = new List<string>(commonParams[key].Intersect(partSpecList[key]));
                                    }
                                    // A key whose values share nothing is removed, so the final
                                    // result can end up empty, which SubpartGroup reads as no
                                    // common specification.
                                    if (commonParams[key].Count == 0)
                                    {
                                        commonParams.Remove(key);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns null for an empty input list, when the first symbol lacks partNo, or on a
            // null/non-null mismatch.
            return commonParams;
        }

        //获取服务科阿勇的参数值列表
        static private List<string> GetAllParaValueStrs(List<SHInstance> shList,
            string paraName, Property.ValueTypeEnum valueType,string paramFormat)
        {
            // Gathers the distinct formatted values of paraName across shList, in the order first
            // seen. Instances without the parameter are skipped, and Int values are truncated
            // before formatting. It returns null for a null or empty list and an empty list when
            // no instance has the parameter.
            if (shList == null || shList.Count == 0)
                return null;

            List<string> retStrs = new List<string>();
            foreach (SHInstance shData in shList)
            {
                double value = 0.0;
                if (shData.GetParameter(paraName, ref value))
                {
                    string valueStr = null;
                    if (valueType == Property.ValueTypeEnum.Int)
                        valueStr = ((int)value).ToString();
                    else if (valueType == Property.ValueTypeEnum.Double)
                        valueStr = value.ToString(paramFormat);

                    if (valueStr != null && !retStrs.Contains(valueStr))
                    {
                        retStrs.Add(valueStr);
                    }
                }
            }
            return retStrs;
        }

        /// <summary>
        /// Reports whether any instance in shList formats paraName differently from valueStr.
        /// Instances without the parameter are ignored, and a null or empty list never counts as
        /// multiple. Values are compared after formatting, so with "F1" the values 100.04 and
        /// 100.01 both give "100.0" and count as equal.
        /// </summary>
        static private bool IsMutipleParameterValue(string valueStr,List<SHInstance> shList,
            string paraName, Property.ValueTypeEnum valueType, string paramFormat)
        {
            if (shList == null || shList.Count== 0)
                return false;

            foreach (SHInstance shData in shList)
            {
                double value = 0.0;
                if (shData.GetParameter(paraName, ref value))
                {
                    string curValStr = null;
                    if (valueType == Property.ValueTypeEnum.Int)
                        curValStr = ((int)value).ToString();
                    else if (valueType == Property.ValueTypeEnum.Double)
                        curValStr = value.ToString(paramFormat);

                    // Returns on the first mismatch. A value type other than Int or Double leaves
                    // curValStr null, so it never counts as different.
                    if (curValStr != null && curValStr != valueStr)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when the resource manager is missing; otherwise it returns a possibly empty
        /// list. otherSHList only counts as a multi-selection when its first entry shares this
        /// instance's FamilyData.ID. Otherwise, every group receives null and shows this instance
        /// alone.
        /// </summary>
        static public List<Property> ConvertToProperties(
            List<SHRootInfo> selRootInfos,
			SHInstance shInstance,
            MEPDataList mepList,
            Point3D shLocation,
            List<string> readOnlyParams,
            CalculateParentSHData calParentData,
            bool bShowIgnoreInsulation,
            List<SHInstance> otherSHList,
            System.Windows.Window parentWnd)
        {
			System.Resources.ResourceManager rm = BrabeRex.SHCommonSettings.SHResourceManager;
			// The category labels below are only refreshed after this check, so on a null return
			// they keep their previous values.
			if (rm == null)
                return null;

            // The tab counts decide category order in an ordinal sort: more leading tabs sort
            // earlier.
            CategoryPositionParam = "\t\t\t\t\t" + rm.GetString("UI_PositionParam");
            CategoryConditionParam = "\t\t\t\t" + rm.GetString("UI_CondParam");
            CategoryGeometryParam = "\t\t\t" + rm.GetString("UI_GeometryParam");
			CatetorySubPartSpec = "\t\t" + rm.GetString("UI_SubPartSpec");
            IgnorePipeInsulation = "\t" + rm.GetString("UI_IgnoreInsulation");

            bool bNeedMultiple = false;
            if (otherSHList != null && otherSHList.Count != 0)
            {
                // Only the first other instance is compared. The remaining ones are assumed to
                // match it.
                bNeedMultiple = otherSHList[0].FamilyData.ID == shInstance.FamilyData.ID;
            }
            
            // multipleSHList is null unless bNeedMultiple is set, so the groups' multiple-value
            // checks see no other instances for a mixed-family selection.
            List<SHInstance> multipleSHList = otherSHList;


            if (!bNeedMultiple)
            {
                multipleSHList = null;
            }

            // Called before any group reads parameters; its returned dictionary is not used here.
            shInstance.GetAllParameters();

            List<Property> retProperties = new List<Property>();

            // Assembly parts get no position rows at all, including the angle and cut-distance
            // rows that PositionGroup would otherwise add.
            if (!shInstance.IsAssemblyPart())
            {
                // Position Group
                PositionGroup(shInstance, mepList, shLocation, bNeedMultiple, multipleSHList, retProperties);
            }

            //Condition Group
            if (!bNeedMultiple)
            {
                // Condition rows describe a single symbol, so they appear only when there is no
                // multi-selection.
                ConditionGroup(shInstance, retProperties);
            }

            // Geometry Group
            GeometryGroup(shInstance, mepList, readOnlyParams, 
                bNeedMultiple,multipleSHList, retProperties);

			//SubPartSpec Group
            SubpartGroup(selRootInfos, shInstance, calParentData, parentWnd, multipleSHList, retProperties);
			
            // Pipeinsulation Group
            bool bCanSetPipeInsulationInfo = shInstance.MEPPipeNoList != null && shInstance.MEPPipeNoList.Count > 0;
            // Insulation rows need at least one MEP in MEPPipeNoList, no multi-selection, and the
            // caller's flag.
            if (!bNeedMultiple && bCanSetPipeInsulationInfo && bShowIgnoreInsulation)
            {
                PipeinsulationGroup(shInstance, retProperties);
            }

            return retProperties;
        }

        /// <summary>
        /// Adds one combo row, valued 0 or 1, for each insulated pipe, pipe fitting, duct or duct
        /// fitting attached to the instance. Each row is keyed by the MEP Id.
        /// </summary>
        private static void PipeinsulationGroup(SHInstance shInstance, List<Property> retProperties)
        {
            // The loop below enumerates a new dictionary built from MEPPipeNoList rather than the
            // instance's own collection.
            Dictionary<int, MEPModelData> meps = new Dictionary<int, MEPModelData>(shInstance.MEPPipeNoList);
            Dictionary<int, int> clampNoToSubPartNo = new Dictionary<int, int>();

            if (shInstance.FamilyData.SubPartList != null)
            {
                foreach (KeyValuePair<int, SHSubPartProperty> keyPair in shInstance.FamilyData.SubPartList)
                {
                    // Maps each clamp number to the first sub-part key carrying it, so later
                    // sub-parts with the same ClampNo are ignored.
                    if (!clampNoToSubPartNo.ContainsKey(keyPair.Value.ClampNo))
                    {    
                        clampNoToSubPartNo.Add(keyPair.Value.ClampNo, keyPair.Key);
                    }
                }
            }

            foreach (KeyValuePair<int, MEPModelData> mep in meps)
            {
                MEPModelData curMep = mep.Value;
				// MEP data whose Insualthickness is zero or negative gets no row.
				if (curMep.Insualthickness <= 0)
					continue;
                if (curMep is PipeData || curMep is PipeFittingData || curMep is DuctData || curMep is DuctFittingData)
                {
                    // When the family supports insulation on both sides, the value is forced to 1
                    // and true is passed as the constructor's third argument, which GeometryGroup
                    // also fills with its read-only flag.
                    bool bIgoreInsulation = shInstance.FamilyData.SupportInsulation == InsulationType.eBothInsulation;
                    int nclampNo = -1;
                    if (clampNoToSubPartNo.ContainsKey(mep.Key))
                    {
                        nclampNo = clampNoToSubPartNo[mep.Key];
                    }

                    string systemTypeFamN = SHCommonLogic.getMepSystemTypeByGuid(curMep.Id);
                    string propertyName = "";
                    if (!string.IsNullOrEmpty(systemTypeFamN))
                    {
                        propertyName = systemTypeFamN;
                    }
                    // The MEP key is looked up as a clamp number, and the sub-part key it maps to
                    // is shown. For example, MEP key 2 and sub-part 5 with ClampNo 2 give "<system
                    // type>-<UI_SubPart>[5]". Without a match, nclampNo stays -1 and no suffix is
                    // added.
                    if (nclampNo > 0)
                    {
                        string nstr = BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_SubPart");
                        propertyName = propertyName + "-" + nstr + "[" + nclampNo + "]";
                    }
                    // Convert.ToInt16 turns the flag into 0 or 1 to match the Hashtable keys
                    // below.
                    int nIngoreValue = Convert.ToInt16(curMep.bIgoreInsulation);
                    if (bIgoreInsulation)
                    {
                        nIngoreValue = 1;
                    }
                    // Keyed by curMep.Id, so each row identifies the MEP element it applies to.
                    Property property = new Property(curMep.Id, nIngoreValue, bIgoreInsulation);
                    property.Category = CProductPropertys.IgnorePipeInsulation;
                    property.DisplayName = propertyName;
                    Hashtable hashTable1 = new Hashtable();
                    // The combo entries use keys 0 and 1, which line up with nIngoreValue.
                    hashTable1.Add(0, CProductPropertys.GetYesOrNoForIgnoreInsulation(false));
                    hashTable1.Add(1, CProductPropertys.GetYesOrNoForIgnoreInsulation(true));

                    property.Converter = new ComboBoxItemTypeConvert(hashTable1);

                    retProperties.Add(property);
                }
            }
        }

        /// <summary>
        /// Adds one specification row for each editable sub-part that has an entry in the
        /// instance's SubPartSpecList. Sub-parts used by a bolt layout are skipped. The editor
        /// attached depends on whether the sub-part needs manual input, maps to a child instance,
        /// or has an unknown or model file type.
        /// </summary>
        private static void SubpartGroup(List<SHRootInfo> selRootInfos, SHInstance shInstance, CalculateParentSHData calParentData, Window parentWnd,
            List<SHInstance> otherSHList,
            List<Property> retProperties)
        {
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;
            // The static grouping is cleared here, so after the call it holds only this instance's
            // sub-part rows.
            SameSpecPropertyList.Clear();
            foreach (var pair in shInstance.FamilyData.SubPartList)
            {
                int partNo = pair.Key;
                SHSubPartProperty partData = shInstance.GetSubPartPP(partNo);
                // Sub-parts that GetSubPartPP cannot resolve, or whose spec is not editable, get
                // no row.
                if (partData == null || partData.IsSpecEditable == false)
                {
                    continue;
                }
				bool bHasBoltLayout = false;

                // A sub-part serving as the bolt part or steel plate part of any install point's
                // current bolt layout is skipped. One match ends the search.
                foreach (var item in shInstance.InstanceData.InstallPointsList)
                {
                    if (item.Value.CurBoltLayout != null)
                    {
                        if (item.Value.CurBoltLayout.BoltPartId == partNo || item.Value.CurBoltLayout.SteelPlatePartId == partNo)
                        {
                            bHasBoltLayout = true;
                            break;
                        }
                    }
                }
                if (bHasBoltLayout)
                {
                    continue;
                }
                string categoryStr = partNo.ToString();
                string subPartName = SHCommonLogic.getLocalString(shInstance.FamilyData.ManufacturerCode, partData.NameResID);
                if (subPartName == null)
                    subPartName = partData.NameResID;

                // A sub-part without an entry in SubPartSpecList gets no row and is not added to
                // SameSpecPropertyList.
                if (shInstance.InstanceData.SubPartSpecList.ContainsKey(partNo))
                {
                    string str = shInstance.InstanceData.SubPartSpecList[partNo].Specification;
                    if (otherSHList != null)
                    {
                        foreach (var curSHData in otherSHList)
                        {
                            // Any other selected instance that lacks the entry or has a different
                            // specification turns the text into the multiple-value string.
                            if (!curSHData.InstanceData.SubPartSpecList.ContainsKey(partNo) ||
                                curSHData.InstanceData.SubPartSpecList[partNo].Specification != str)
                            {
                                str = MultipleValueString();
                                break;
                            }
                        }
                    }
                    // An empty specification shows the UI_SelectSpec prompt text.
                    if (string.IsNullOrEmpty(str))
                    {
                        str = rm.GetString("UI_SelectSpec");
                    }
                    Property property = new Property(categoryStr, str);
                    property.Category = CatetorySubPartSpec;
                    property.DisplayName = subPartName + " [" + partNo + "]";
                    bool bSubPartInSubSHReadOnly = false;
                    MEPModelData curMepData = null;

                    // A sub-part tied to a clamp whose MEP is present gets that MEP passed to its
                    // editor, and in a multi-selection the row becomes read-only.
                    if (partData.ClampNo > 0 && shInstance.MEPPipeNoList.ContainsKey(partData.ClampNo))
                    {
                        curMepData = shInstance.MEPPipeNoList[partData.ClampNo];
                        if (otherSHList != null)
                            bSubPartInSubSHReadOnly = true;
                    }

                    // Manual-input sub-parts are added with neither an editor nor a read-only
                    // setting.
                    if (partData.IsNeedManualInput())
                    {
                        retProperties.Add(property);
                    }
                    else if (shInstance.PartToSHInstanceList.ContainsKey(partNo))
                    {
                        Dictionary<string, List<string>> commonByAVSymbolInBul = null;
                        if (otherSHList != null)
                        {
                            Dictionary<string, SHSymbolProperty> selSymbolList = new Dictionary<string, SHSymbolProperty>();
                            selSymbolList.Add(shInstance.SymbolData.ID, shInstance.SymbolData);
                            foreach (var curshData in otherSHList)
                            {
                                if (!selSymbolList.ContainsKey(curshData.SymbolData.ID))
                                {
                                    selSymbolList.Add(curshData.SymbolData.ID, curshData.SymbolData);
                                }
                            }
                            // The distinct symbols of the whole selection are intersected for this
                            // sub-part. An empty result means no specification is valid for all of
                            // them, so the row becomes read-only.
                            commonByAVSymbolInBul = getCommonByAVSymbolInBulk(selSymbolList.Values.ToList(), partNo);

                            // A null result leaves the flag unchanged, so only an empty dictionary
                            // makes the row read-only.
                            if (commonByAVSymbolInBul != null && commonByAVSymbolInBul.Count == 0)
                            {
                                bSubPartInSubSHReadOnly = true;
                            }
                        }

                        // For instances and root parts that both pass the SHInstallLogic checks,
                        // the flag is overwritten by the geometric test whenever the root plane is
                        // a beam. A true value set above can therefore become false here.
                        if (SHInstallLogic.JudgeDraritraProduct(shInstance) && SHInstallLogic.JudgeIsDraritraRootPart(shInstance.PartToSHInstanceList[partNo]))
                        {
                            SHInstance curSH = shInstance.PartToSHInstanceList[partNo];
                            PlaneReference plFind = null;
                            bool bLt = false;
                            Vector3D vtLt = new Vector3D(0, 0, 0);
                            if (JudgeRootIsBeamForDraritra(selRootInfos,shInstance, curSH, ref plFind, ref bLt, ref vtLt))
                            {
                                bSubPartInSubSHReadOnly = JudgeRootIsReadOnlyForDraritra(shInstance, plFind, vtLt);
                            }
                        }
                        // The editor is only attached when the row is editable, so a read-only row
                        // never opens the part picker.
                        property.ReadOnly = bSubPartInSubSHReadOnly;
                        if (!bSubPartInSubSHReadOnly)
                        {
                            property.Editor = new Views.UISelectPartEditor(shInstance, partNo, curMepData, parentWnd,
                                calParentData, commonByAVSymbolInBul);
                        }
                        retProperties.Add(property);
                    }
                    else if (partData.GetFileType() == FileType.eUnKnownFile)
                    {
                        property.ReadOnly = bSubPartInSubSHReadOnly;
                        if (!bSubPartInSubSHReadOnly)
                        {
                            // An editor is offered only if settings allow changing the
                            // manufacturer spec or this sub-part's spec has not been initialized
                            // yet. Otherwise, the row is shown without an editor.
                            if (SHCommonSettings.CanChangeManuSpec || !shInstance.InstanceData.SubPartSpecList[partNo].IsSpecInit)
                            {
                                property.Editor = new Views.UISelectSpecEditor(shInstance, partNo, curMepData, parentWnd);

                            }
                        }
                        retProperties.Add(property);
                    }
                    else if (partData.GetFileType() == FileType.eModelFile)
                    {
                        // A blank manufacturer code falls back to the current steel standard. The
                        // literal codes "GB" and "EN" are replaced by the configured steel codes
                        // before the source type is looked up.
                        string manuCode = partData.PartManufacturerCode;
                        if (string.IsNullOrWhiteSpace(manuCode))
                        {
                            manuCode = SHCommonSettings.CurrentSteelStandard;
                        }
                        else if (manuCode == "GB")
                        {
                            manuCode = SHCommonSettings.GBSteelCode;
                        }
                        else if (manuCode == "EN")
                        {
                            manuCode = SHCommonSettings.ENSteelCode;
                        }
                        SHSourceType sourceType = SHCommonLogic.getSteelSourceType(manuCode);
                        // Rule-sourced and choice-sourced steel get different editors. Any other
                        // source type, or a failed permission check, leaves the row without an
                        // editor.
                        if (sourceType == SHSourceType.eRule)
                        {
                            if (SHCommonSettings.CanChangeManuSpec || !shInstance.InstanceData.SubPartSpecList[partNo].IsSpecInit)
                            {
                                property.Editor = new Views.UISelectSteelEditor(shInstance, partNo, parentWnd);
                            }
                        }
                        else if (sourceType == SHSourceType.eChoose)
                        {
                            if (SHCommonSettings.CanChangeManuSpec || !shInstance.InstanceData.SubPartSpecList[partNo].IsSpecInit)
                            {
                                property.Editor = new Views.UISelectManuSteelEditor(shInstance, partNo, curMepData, parentWnd);
                            }
                        }
                        retProperties.Add(property);
                    }
                    //构造子件参数键值
                    string paramCBData = GetSubPartSpecCombineStr(partData);
                    //属性分类列表
                    if (paramCBData != null)
                    {
                        // Rows whose sub-parts share the same set of parameter names are grouped
                        // under one key. This happens for every row built in this iteration,
                        // including a row that none of the branches above added to retProperties.
                        if (!SameSpecPropertyList.ContainsKey(paramCBData))
                        {
                            SameSpecPropertyList.Add(paramCBData, new List<Property>());
                        }
                        SameSpecPropertyList[paramCBData].Add(property);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether the root sub-part row is locked, based on whether the beam leaves room
        /// for the instance. A family with RodNum 1 is never locked.
        /// </summary>
        private static bool JudgeRootIsReadOnlyForDraritra(SHInstance shInstance, PlaneReference plFind, Vector3D vtLt)
        {
            if (shInstance.FamilyData.RodNum == 1)
            {
                return false;
            }
            Dictionary<string, double> shParams = shInstance.GetAllParameters();
            // When AxisY is parallel to the beam direction vector, AxisX is used as the plane's
            // direction instead.
            Vector3D yVect = shInstance.InstancePlacement.AxisY;
            if (SHGeometryUitl.IsParallel(yVect, vtLt))
            {
                yVect = shInstance.InstancePlacement.AxisX;
            }
            Point3D locationPoint = shInstance.InstancePlacement.Location;
            Plane plRect = new Plane(ref locationPoint, ref yVect);
            Point3D pointBeamCenter = new Point3D(0, 0, 0);
            // GetBeamPlaneWidth also fills pointBeamCenter, which is used in the next step.
            double widthBeam = SHInstallLogic.GetBeamPlaneWidth(plFind, vtLt, ref pointBeamCenter);
            Point3D closedPoint = SHGeometryUitl.GetClosedPoint(pointBeamCenter, plRect);
            // Z is flattened to the instance height so that the distance below is measured
            // horizontally.
            closedPoint.Z = locationPoint.Z;
            double moveLength = SHInstallLogic.GetMoveLengthForDraritraRootPart();
            double paramPB = 0;
            if (shParams.ContainsKey(SHPredefinedParam.pB))
            {
                paramPB = shParams[SHPredefinedParam.pB];
            }
            // The row stays editable while clearance remains after subtracting half the beam
            // width, the move length and half of pB. For example, distance 500, width 200, move 50
            // and pB 100 give 500-100-50-50 = 300 > 0, so the row is editable. At distance 150 the
            // result is -50, so it is read-only. A missing pB counts as 0.
            if (SHGeometryUitl.Distance(closedPoint, locationPoint) - widthBeam / 2 - moveLength - paramPB / 2 > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the selected root plane on the same horizontal side as the root part, returns it
        /// in plFind, and reports whether it is a beam. vtLt is set to the reverse of the chosen
        /// local X axis, and the read-only test uses it. bLt is set, but nothing in this method
        /// depends on it.
        /// </summary>
        public static bool JudgeRootIsBeamForDraritra(List<SHRootInfo> selRootInfos, SHInstance shInstance, SHInstance shRootPart, ref PlaneReference plFind, ref bool bLt, ref Vector3D vtLt)
        {
            // This tolerance is passed to the parallel and opposite checks on the horizontal
            // vectors below.
            double vectorPrecision = 0.005;
            Vector3D vtPip = new Vector3D(0, 0, 0);
            if (shInstance.MEPPipeNoList != null && shInstance.MEPPipeNoList.Count > 0)
            {
                // Only the first MEP in enumeration order supplies the direction. With no MEPs,
                // vtPip stays the zero vector.
                foreach (var mep in shInstance.MEPPipeNoList.Values)
                {
                    vtPip = mep.GetMEPNormal();
                    break;
                }
            }
            Vector3D vtX = shInstance.InstancePlacement.AxisX;
            // If AxisX runs along the MEP direction, AxisY is used so that the side vector crosses
            // the MEP.
            if (SHGeometryUitl.IsParallel(vtPip, vtX))
            {
                vtX = shInstance.InstancePlacement.AxisY;
            }
            // vtLt is returned through ref, and JudgeRootIsReadOnlyForDraritra later uses it to
            // choose its plane axis.
            vtLt = new Vector3D(-vtX.X, -vtX.Y, -vtX.Z);
            Point3D pointRoot = shRootPart.InstancePlacement.Location;
            Point3D loctionPoint = shInstance.InstancePlacement.Location;
            plFind = null;
            Plane plRect = new Plane(ref loctionPoint, ref vtPip);
            Point3D crossPoint = SHGeometryUitl.GetClosedPoint(pointRoot, plRect);
            // Only the X and Y components are kept, so heights are ignored when the side is
            // compared.
            Vector3D vecRR = new Vector3D(crossPoint.X - loctionPoint.X, crossPoint.Y - loctionPoint.Y, 0);
            // bLt is true unless the root part lies opposite vtLt within the tolerance.
            if (!SHGeometryUitl.IsOpposite(vecRR, vtLt, vectorPrecision))
            {
                bLt = true;
            }
            else
            {
                bLt = false;
            }
            Dictionary<RootPoint, PlaneReference> dicRootPlane = new Dictionary<RootPoint, PlaneReference>();
            foreach (var item in selRootInfos)
            {
                // Each root point must be unique, because Dictionary.Add throws on a duplicate
                // key. The plane for the currently chosen root type is the one taken.
                dicRootPlane.Add(item.RootPt, item.AvRootPlanes[item.CurRootType]);
            }
            foreach (var parainfo in dicRootPlane.Values)
            {
                Point3D closedPoint = SHGeometryUitl.GetClosedPoint(parainfo.GetOrginalPt(), plRect);
                closedPoint.Z = loctionPoint.Z;
                Vector3D vecCro = new Vector3D(closedPoint.X - loctionPoint.X, closedPoint.Y - loctionPoint.Y, 0);
                // The first plane in enumeration order that lies in the same horizontal direction
                // as the root part (parallel and not opposite) is chosen.
                if (SHGeometryUitl.IsParallel(vecRR, vecCro, vectorPrecision) && !SHGeometryUitl.IsOpposite(vecRR, vecCro, vectorPrecision))
                {
                    plFind = parainfo;
                    break;
                }
            }
            if (plFind != null)
            {
                // Without a matching plane, plFind stays null and the result is false.
                if (plFind.RootType == RootPartType.eBeam)
                    return true;
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Adds one read-only row for each condition of the symbol, showing its ValueDescription.
        /// The display name is the localized description, or the raw resource ID when no
        /// localization is found.
        /// </summary>
        private static void ConditionGroup(SHInstance shInstance, List<Property> retProperties)
        {
            foreach (SHConditionProperty condition in shInstance.SymbolData.ConditionPropertyList)
            {
                Property pa = new Property(condition.Name, condition.ValueDescription, true);
                pa.Category = CategoryConditionParam;
                string str = SHCommonLogic.getLocalString(shInstance.FamilyData.ManufacturerCode, condition.DescriptionResID);
                if (str == null)
                    str = condition.DescriptionResID;

                pa.DisplayName = str;
                retProperties.Add(pa);
            }
        }
        #region parameter group
        /// <summary>
        /// Filled by SubpartGroup and keyed by GetSubPartSpecCombineStr, so sub-parts with the same
        /// parameter names share one list of rows. It is cleared at the start of each SubpartGroup
        /// run.
        /// </summary>
        public static Dictionary<string, List<Property>> SameSpecPropertyList = new Dictionary<string, List<Property>>();

        /// <summary>
        /// Adds a Double row for each instance parameter, which is editable unless forced
        /// read-only, and a read-only row for each hidden symbol parameter. Parameters the instance
        /// cannot return are skipped. All values are formatted to the UI precision and collapse to
        /// the multiple-value string when the selection disagrees.
        /// </summary>
        private static void GeometryGroup(SHInstance shInstance, MEPDataList mepList,
            List<string> readOnlyParams, bool bNeedMultiple, List<SHInstance> otherSHList,
            List<Property> retProperties)
        {
            // With MMPrecInUI set to 1, for example, the format is "F1" and 1234.567 is shown as
            // "1234.6".
            string strFo = string.Format("F{0}", SHCommonSettings.MMPrecInUI);

            // Get all SHInstance Editable parameters
            List<string> instanceParams = new List<string>();
            List<string> symbolHidenParams = new List<string>();

            SHInstallLogic.GetInstancePropertyParameters(shInstance, ref instanceParams, ref symbolHidenParams);

            //屏蔽支吊架角度属性
            if (shInstance.FamilyData.InstallMode == SHInstallMode.eBalustradeMode)
            {
                // PositionGroup builds its own angle rows for balustrade mode, so they are removed
                // from the generic list here.
                if (instanceParams.Contains(SHPredefinedParam.pHorAngle))
                    instanceParams.Remove(SHPredefinedParam.pHorAngle);

                if (instanceParams.Contains(SHPredefinedParam.pVerAngle))
                    instanceParams.Remove(SHPredefinedParam.pVerAngle);
            }

            List<string> paramsFloor = new List<string>();
            // The nine names pFHFloor(2) through pFHFloor(10) are always read-only.
            for (int i = 2; i <= 10; i++)
            {
                paramsFloor.Add(SHPredefinedParam.pFHFloor(i));
            }

            foreach (var para in instanceParams)
            {
                bool bParaReadOnly = false;
                if (readOnlyParams != null && readOnlyParams.Contains(para))
                    bParaReadOnly = true;
                if (paramsFloor.Contains(para)) bParaReadOnly = true;
                // This insulation-floor parameter is locked only when there is exactly one MEP and
                // it has insulation thickness.
                if (para == SHPredefinedParam.pInsulateFloorNo(1, 1) && mepList.Count == 1 && mepList[0].HasInsualthick() == true)
                {
                    bParaReadOnly = true;
                }
                double value = 0.0;
                if (shInstance.GetParameter(para, ref value))
                {
                    string valueStr = value.ToString(strFo);
                    // The same format string is used for both this value and the other instances'
                    // values, so the comparison works on the displayed text.
                    if (IsMutipleParameterValue(valueStr, otherSHList, para, Property.ValueTypeEnum.Double, strFo))
                    {
                        valueStr = MultipleValueString();
                    }
                    // For pLT, pRT and pVT, the display name gets three, two and one leading tabs,
                    // and the match ignores case. In an ordinal sort, these rows then come ahead
                    // of other geometry names in that order.
                    Property property = new Property(para, valueStr, bParaReadOnly);
                    property.ValueType = Property.ValueTypeEnum.Double;
					//new parameters
					if (string.Compare(para, SHPredefinedParam.pLT, true) == 0)
						property.DisplayName = "\t\t\t"+para;
					else if (string.Compare(para, SHPredefinedParam.pRT, true) == 0)
						property.DisplayName = "\t\t" + para;
					else if (string.Compare(para, SHPredefinedParam.pVT, true) == 0)
						property.DisplayName = "\t" + para;
					else
						property.DisplayName = para;

                    property.Category = CategoryGeometryParam;
                    retProperties.Add(property);
                }
            }

            foreach (var para in symbolHidenParams)
            {
                double value = 0.0;
                if (shInstance.GetParameter(para,ref value))
                {
                    string valueStr = value.ToString(strFo);
                    if (IsMutipleParameterValue(valueStr, otherSHList, para, Property.ValueTypeEnum.Double, strFo))
                    {
                        valueStr = MultipleValueString();
                    }
                    // Hidden symbol parameters are always read-only, whatever readOnlyParams
                    // contains. Apart from that, they use the same tab-prefixed names and
                    // multiple-value handling as above.
                    Property property = new Property(para, valueStr, true);
                    property.ValueType = Property.ValueTypeEnum.Double;
                    property.Category = CategoryGeometryParam;
					//new parameters
					if (string.Compare(para, SHPredefinedParam.pLT, true) == 0)
						property.DisplayName = "\t\t\t"+para;
					else if (string.Compare(para, SHPredefinedParam.pRT, true) == 0)
						property.DisplayName = "\t\t" + para;
					else if (string.Compare(para, SHPredefinedParam.pVT, true) == 0)
						property.DisplayName = "\t" + para;
					else
						property.DisplayName = para;

                    retProperties.Add(property);
                }
            }
        }

        /// <summary>
        /// Adds the position rows in order. Distance and the normal relation appear only for single
        /// selections; the balustrade horizontal angle, vertical angle and left/right cut distances
        /// appear whenever the instance has them. The root direction appears for a single,
        /// non-vertical MEP when root points can face any direction.
        /// </summary>
        static void PositionGroup(SHInstance shInstance, MEPDataList mepList, Point3D shLocation, bool bNeedMultiple, List<SHInstance> otherSHList, List<Property> retProperties)
        {
            System.Resources.ResourceManager rm = SHCommonSettings.SHResourceManager;

            string strFo = string.Format("F{0}", SHCommonSettings.MMPrecInUI);
            // Only the first MEP in mepList is used, and it is null when the list is empty.
            MEPModelData mepData = mepList.Count == 0 ? null : mepList[0];

            if (!bNeedMultiple)
            {
                // Add Distanse
                bool bCannotEdit = shInstance.IsSubSH() |
                                    SHCommonLogic.JudgeSHIsSupportFitting(mepData, shInstance);

                // The distance is rounded by formatting it with the UI precision and parsing it
                // back. With "F1", 123.456 becomes 123.5. Both conversions use the current
                // culture.
                double distance = Convert.ToDouble(SHInstallLogic.calulateDistanceMepAndSH(mepData, shLocation).ToString(strFo));
                double maxDistance = SHInstallLogic.calculateMEPLength(mepData);

                // The label shows the allowed range with the MEP length rounded to whole
                // millimetres, while the condition allows values strictly between 0 and that
                // length.
                string pDistDispStr = string.Format("{0} (0-{1} mm)", rm.GetString("MepDistance"), maxDistance.ToString("f0"));
                Property pDistance = new Property(SHCommonSettings.DistanceName, distance, bCannotEdit);
                pDistance.Category = CategoryPositionParam;
                pDistance.DisplayName = pDistDispStr;
                pDistance.Condition = new LogicalAndconditionMatch( new DoubleConditionMatch(Operator.eGreaterThan, 0), new DoubleConditionMatch(Operator.eLessThan, maxDistance));
                pDistance.ConditionStr = "(0-" + maxDistance.ToString("f0") + " )";
                retProperties.Add(pDistance);
            }

            //Normal to pip surface
            if (!bNeedMultiple && shInstance.FamilyData.InstallMode != SHInstallMode.eBalustradeMode && !SHInstallLogic.IsRootPointsAnyDirection(shInstance))
            {
                // The single | evaluates both calls, so JudgeSHIsSupportFitting runs even for a
                // sub instance.
                bool bRelation = true;
                SHCommonLogic.GetSHNormalRelation(shInstance, ref bRelation);
                // bRelation becomes 0 or 1 to match the combo keys built from GetYesOrNoString.
                int nVal = Convert.ToInt16(bRelation);
                Property pNormal = new Property(SHCommonSettings.NormalName, nVal);
                pNormal.Category = CategoryPositionParam;
                pNormal.DisplayName = rm.GetString("UI_SHNormal");
                Hashtable hashTable1 = new Hashtable();
                hashTable1.Add(0, CProductPropertys.GetYesOrNoString(false));
                hashTable1.Add(1, CProductPropertys.GetYesOrNoString(true));
                pNormal.Converter = new ComboBoxItemTypeConvert(hashTable1);
                retProperties.Add(pNormal);
            }            

            //// horizontal angle
            if (!bNeedMultiple && shInstance.FamilyData.InstallMode == SHInstallMode.eBalustradeMode)
            {
                double dHorAngleValue = 0;
                // The horizontal angle is shown only in balustrade mode, for a single selection,
                // when the family shows seismic angles.
                if (shInstance.GetParameter(SHPredefinedParam.pHorAngle, ref dHorAngleValue) && shInstance.FamilyData.bShowSeismicAngle)
                {
                    string horAngleStr = ((int)dHorAngleValue).ToString();
                    if (IsMutipleParameterValue(horAngleStr, otherSHList,
                        SHPredefinedParam.pHorAngle, Property.ValueTypeEnum.Int, null))
                    {
                        horAngleStr = MultipleValueString();
                    }
                    Property pHorizazonalAngle = new Property(SHPredefinedParam.pHorAngle, horAngleStr);
                    pHorizazonalAngle.ValueType = Property.ValueTypeEnum.Int;
                    pHorizazonalAngle.DisplayName = rm.GetString("UI_BracingHorAngle");
                    pHorizazonalAngle.Category = CategoryPositionParam;

                    Hashtable hashtable = new Hashtable();
                    // Without a list of available angles, the only entry is the current truncated
                    // angle. Otherwise each available angle becomes both key and text, and
                    // Hashtable.Add throws if two of them format the same.
                    if (shInstance.AvHorAngleList.Count == 0)
                    {
                        hashtable.Add(((int)dHorAngleValue).ToString(), horAngleStr);
                    }
                    else
                    {
                        for (int i = 0; i < shInstance.AvHorAngleList.Count; i++)
                        {
                            hashtable.Add(shInstance.AvHorAngleList[i].ToString(),
                                shInstance.AvHorAngleList[i].ToString());
                        }
                    }
                    // A combo with only one choice is made read-only.
                    if (hashtable.Count == 1)
                    {
                        pHorizazonalAngle.ReadOnly = true;
                    }
                    pHorizazonalAngle.Converter = new ComboBoxItemTypeConvert(hashtable);
                    retProperties.Add(pHorizazonalAngle);
                }
            }

            double dVerAngleValue = 0;
            if (shInstance.GetParameter(SHPredefinedParam.pVerAngle, ref dVerAngleValue) && shInstance.FamilyData.bShowSeismicAngle)
            {
                double verAngleMin = shInstance.FamilyData.dVerAngMinVal;
                double verAngleMax = shInstance.FamilyData.dVerAngMaxVal;

                // For families that change seismic angles, obtuse values are mirrored: 120 becomes
                // 60. A range with both ends at or above 90, such as 100–150, becomes 30–80. A
                // range that straddles 90 is left as it is.
                if (shInstance.FamilyData.bChangeSeismicAngle)
                {
                    if (dVerAngleValue > 90)
                    {
                        dVerAngleValue = 180 - dVerAngleValue;
                    }
                    if (verAngleMin >= 90 && verAngleMax >= 90)
                    {
                        verAngleMin = 180 - shInstance.FamilyData.dVerAngMaxVal;
                        verAngleMax = 180 - shInstance.FamilyData.dVerAngMinVal;
                    }
                }

                string verAngleStr = ((int)dVerAngleValue).ToString();
                // Other instances' raw angles are truncated and compared with this possibly
                // mirrored value. They are not mirrored themselves.
                if (IsMutipleParameterValue(verAngleStr, otherSHList,
                    SHPredefinedParam.pVerAngle, Property.ValueTypeEnum.Int, null))
                {
                    verAngleStr = MultipleValueString();
                }
                Property pVerticalAngle = new Property(SHPredefinedParam.pVerAngle, verAngleStr);
                pVerticalAngle.ValueType = Property.ValueTypeEnum.Int;
                pVerticalAngle.Category = CategoryPositionParam;

                // A real range gives an inclusive condition and shows it in the label.
                if (verAngleMin < verAngleMax)
                {
                    string strMin = verAngleMin.ToString("F0");
                    string strMax = verAngleMax.ToString("F0");
                    pVerticalAngle.DisplayName = rm.GetString("UI_BracingVerAngle") + "(" + strMin + "-" + strMax + ")";
                    pVerticalAngle.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.eGreaterThanOrEqual, verAngleMin), new DoubleConditionMatch(Operator.eLessThanOrEqual, verAngleMax));
                }
                else if (verAngleMin == verAngleMax)
                {
                    // A fixed angle is shown without a range and locked.
                    pVerticalAngle.DisplayName = rm.GetString("UI_BracingVerAngle");
                    pVerticalAngle.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.eGreaterThanOrEqual, verAngleMin), new DoubleConditionMatch(Operator.eLessThanOrEqual, verAngleMax));
                    pVerticalAngle.ReadOnly = true;
                }
                else
                {
                    // When the family's minimum exceeds its maximum, default ranges apply by
                    // connection type: 10–70 inclusive for limb types, 90–180 exclusive for rod
                    // types, and 0–180 exclusive otherwise.
                    if (shInstance.FamilyData.ConnectType == SHConnectType.eLimbType)
                    {
                        pVerticalAngle.DisplayName = rm.GetString("UI_BracingVerAngle") + "(10-70)";
                        pVerticalAngle.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.eGreaterThanOrEqual, 10), new DoubleConditionMatch(Operator.eLessThanOrEqual, 70));
                    }
                    else if (shInstance.FamilyData.ConnectType == SHConnectType.eRodType)
                    {
                        pVerticalAngle.DisplayName = rm.GetString("UI_BracingVerAngle") + "(90-180)";
                        pVerticalAngle.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.eGreaterThan, 90), new DoubleConditionMatch(Operator.eLessThan, 180));
                    }
                    else
                    {
                        pVerticalAngle.DisplayName = rm.GetString("UI_BracingVerAngle") + "(0-180)";
                        pVerticalAngle.Condition = new LogicalAndconditionMatch(new DoubleConditionMatch(Operator.eGreaterThan, 0), new DoubleConditionMatch(Operator.eLessThan, 180));
                    }
                }
                retProperties.Add(pVerticalAngle);
            }
            //cut distance
            double dLeftCutValue = 0;
            // The left cut row is added only when the instance has pLTDis.
            if (shInstance.GetParameter(SHPredefinedParam.pLTDis, ref dLeftCutValue))
            {
                string dLeftCutStr = dLeftCutValue.ToString(strFo);
                if (IsMutipleParameterValue(dLeftCutStr, otherSHList, SHPredefinedParam.pLTDis, Property.ValueTypeEnum.Double, strFo))
                {
                    dLeftCutStr = MultipleValueString();
                }
                Property pLeftCut = new Property(SHPredefinedParam.pLTDis, dLeftCutStr);
                pLeftCut.ValueType = Property.ValueTypeEnum.Double;

                double leftHeight = 0;
                shInstance.GetParameter(SHPredefinedParam.pLT, ref leftHeight);
                // The cut may grow up to the current cut plus the left height. For example, cut 50
                // and pLT 200 give a maximum of 250, shown as "(pLTDis<250 mm)". Without pLT the
                // height stays 0 and the maximum equals the current cut.
                double cutDistanceMax = dLeftCutValue + leftHeight;
                string strDispName = string.Format("{0}({1}<{2} mm)", rm.GetString("UI_LTDistance"), SHPredefinedParam.pLTDis, cutDistanceMax.ToString("f0"));
                pLeftCut.DisplayName = strDispName;
                pLeftCut.Category = CategoryPositionParam;
                // The condition allows values less than or equal to the maximum, and the same
                // label text serves as the condition string.
                pLeftCut.Condition = new DoubleConditionMatch(Operator.eLessThanOrEqual, cutDistanceMax);
                pLeftCut.ConditionStr = strDispName;
                retProperties.Add(pLeftCut);
            }


            double dRightCutValue = 0;
            // The right cut mirrors the left one, using pRTDis and pRT.
            if (shInstance.GetParameter(SHPredefinedParam.pRTDis, ref dRightCutValue))
            {
                string dRightCutStr = dRightCutValue.ToString(strFo);
                if (IsMutipleParameterValue(dRightCutStr, otherSHList,
                    SHPredefinedParam.pRTDis, Property.ValueTypeEnum.Double, strFo))
                {
                    dRightCutStr = MultipleValueString();
                }
                Property pRightCut = new Property(SHPredefinedParam.pRTDis, dRightCutStr);
                pRightCut.ValueType = Property.ValueTypeEnum.Double;

                double rightHeight = 0;
                shInstance.GetParameter(SHPredefinedParam.pRT, ref rightHeight);
                double cutDistanceMax = dRightCutValue + rightHeight;
                string strDispName = string.Format("{0}({1}<{2} mm)", rm.GetString("UI_RTDistance"), SHPredefinedParam.pRTDis, cutDistanceMax.ToString("f0"));
                pRightCut.DisplayName = strDispName;
                pRightCut.Category = CategoryPositionParam;
                pRightCut.Condition = new DoubleConditionMatch(Operator.eLessThanOrEqual, cutDistanceMax);
                pRightCut.ConditionStr = strDispName;
                retProperties.Add(pRightCut);
            }
            // Rotatable property
            if (!bNeedMultiple && SHInstallLogic.IsRootPointsAnyDirection(shInstance)
                && mepData != null && mepData.bVertical == false)
            {
                // The current direction is stored as an int, matching the int keys of the combo
                // entries below.
                int nDirection = shInstance.InstanceData.RootPointDirection;
                Property pDirect = new Property(SHCommonSettings.RootDirection, nDirection);
                pDirect.Category = CategoryPositionParam;
                pDirect.DisplayName = rm.GetString("UI_SHRootDirection");

                // Four directions are offered. Vertical is not among the choices, though
                // GetRootDirectionString can name it.
                Hashtable hashTable = new Hashtable();
                hashTable.Add((int)SHRootPointDirection.eRootPointsDirectionRight, GetRootDirectionString(SHRootPointDirection.eRootPointsDirectionRight));
                hashTable.Add((int)SHRootPointDirection.eRootPointsDirectionLeft, GetRootDirectionString(SHRootPointDirection.eRootPointsDirectionLeft));
                hashTable.Add((int)SHRootPointDirection.eRootPointsDirectionTop, GetRootDirectionString(SHRootPointDirection.eRootPointsDirectionTop));
                hashTable.Add((int)SHRootPointDirection.eRootPointsDirectionBottom, GetRootDirectionString(SHRootPointDirection.eRootPointsDirectionBottom));
                pDirect.Converter = new ComboBoxItemTypeConvert(hashTable);
                retProperties.Add(pDirect);
            }
        }
        #endregion

    }
}
