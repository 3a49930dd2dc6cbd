/*
 * Turns a structural instance's root install points into property-grid rows, with one category per
 * point keyed by a small integer. ConvertToProperties is the entry point. ConvertToProperty gives
 * each point an ordering key, then emits a base-point row and a connection-mode row for each key.
 * For bolt connections that have a bolt layout it also adds plate and bolt specification rows.
 * When other instances of the same family are selected too, values that differ show the shared
 * multiple-value string. The mode helpers map enum values to localized text, and every method here
 * needs the shared resource manager to be non-null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using BrabeRex;
using BelviLix.Plugins.SH.UI.Views;


namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
	/// Provides convert the InstallPointList to Property.
	/// </summary>
	class CInstallPropertys
    {
        /// <summary>
        /// Install的可用安装方式。
        /// </summary>
        public static string AvailableConnectionModeName = "AvailableConnectionMode";
        /// <summary>
        /// Install的可用孔位排布方式。
        /// </summary>
        public static string AvailableBoltLayoutModeName = "AvailableBoltLayoutMode";
        /// <summary>
        /// Install的基点属性名称。
        /// </summary>
        public static string BasePointName = "BasePoint";
        /// <summary>
        /// Install的排布方向属性名称。
        /// </summary>
        public static string LayoutAngleName = "LayOutAngle";
        /// <summary>
        /// Install的列数属性名称。
        /// </summary>
        public static string ColumnNumName = "ColumnNumber";
        /// <summary>
        /// Install的列间距属性名称。
        /// </summary>
        public static string ColumnSpaName = "ColumnSpace";
        /// <summary>
        /// Install的行数属性名称。
        /// </summary>
        public static string RowNumName = "RowNumber";
        /// <summary>
        /// Install的行间距属性名称。
        /// </summary>
        public static string RowSpaName = "RowSpace";
        /// <summary>
        /// Install的螺栓规格属性名称。
        /// </summary>
        public static string BoltSpeName = "BoltSpe";
        /// <summary>
        /// Install的钢板规格属性名称。
        /// </summary>
        public static string PlateSpeName = "PlateSpe";
        /// <summary>
        /// Install圆形排布的半径属性名称。
        /// </summary>
        public static string CircleRadiusName = "CircleRadius";
        /// <summary>
        /// Install圆形排布的个数属性名称。
        /// </summary>
        public static string CircleCountName = "CircleCount";

        /// <summary>
        /// Convert InstallPointsList to Properties.
        /// </summary>
        /// <param name="shInstance">The SHInstance.</param>
        /// <param name="installPointsList">The Install.</param>
        /// <param name="otherSHList">SHInstance list.</param>
        /// <param name="parentWnd">The window of the parent.</param>
        /// <returns>The Install properties.</returns>
        public static List<Property> ConvertToProperties(SHInstance shInstance, List<ShRootInstallInfo> installPointsList, List<SHInstance> otherSHList, Window parentWnd)
        {
            // A null result means the resource manager is missing or ConvertToProperty failed on
            // null or empty input. An empty list is still possible when every point has connection
            // mode None.
            ResourceManager resource = SHCommonSettings.SHResourceManager;
            if (resource == null)
            {
                return null;
            }

            List<Property> properties = new List<Property>();
            // ConvertToProperty only appends to the list. Rows come out grouped by install key in
            // ascending order, each group holding base point, mode, then plate and bolt rows where
            // they apply.
            if (!ConvertToProperty(shInstance, installPointsList, otherSHList, parentWnd, ref properties))
            {
                return null;
            }

            return properties;
        }

        /// <summary>
        /// Convert Install to Property.
        /// </summary>
        /// <param name="shInstance">The SHInstance.</param>
        /// <param name="shRootInstallInfo">The InstallPointsList.</param>
        /// <param name="otherSHList">SHInstance list.</param>
        /// <param name="parentWnd">The window of the parent.</param>
        /// <param name="properties">The Properties.</param>
        /// <returns>Conver succeeded or failed.</returns>
        private static bool ConvertToProperty(SHInstance shInstance, List<ShRootInstallInfo> shRootInstallInfo, List<SHInstance> otherSHList, Window parentWnd, ref List<Property> properties)
        {
            // Null or empty input counts as failure, which ConvertToProperties turns into a null
            // result.
            if (shRootInstallInfo == null || shRootInstallInfo.Count < 1)
            {
                return false;
            }

            // Checked again because every row's category and display name is read from the
            // resource manager.
            ResourceManager resource = SHCommonSettings.SHResourceManager;
            if (resource == null)
            {
                return false;
            }
            
            // 此零件是否为多选。
            bool bMultipleSelect = false;
            // Multi-select is decided from the first other instance only: it counts when that
            // instance has the same family ID as shInstance. Later entries are not compared here.
            if (otherSHList != null && otherSHList.Count != 0)
            {
                bMultipleSelect = otherSHList[0].FamilyData.ID == shInstance.FamilyData.ID;
            }

            // 按顺序排列。
            SortedList<int, ShRootInstallInfo> newSHRootInstallInfo = new SortedList<int, ShRootInstallInfo>();
            // Keys handed out so far in this pass; the fallback branch below starts from their
            // maximum.
            List<int> rootCodeKeys = new List<int>();
            foreach (ShRootInstallInfo shRootInfo in shRootInstallInfo)
            {
                // Points whose original connection mode is None get no key and produce no rows at
                // all.
                if (shRootInfo.OriConnectionMode == InstallConnectionMode.InstallConnectionNone)
                {
                    continue;
                }

                int code = 0;
                if (shRootInfo.RootCode.Length == 3)
                {
                    // The key is the third character minus the character '0', so a code whose
                    // third character is '4' gets key 4.
                    code = (int)(shRootInfo.RootCode[2] - 48);
                }
                else
                {
                    // Other codes get the next key after the largest one so far, skipping keys that
                    // three-character codes take. For example, keys {3, 1} give 4, and an empty
                    // list gives 1.
                    if (rootCodeKeys.Count > 0)
                    {
                        rootCodeKeys.Sort();
                        // Sorting and then taking the last entry yields the largest key so far.
                        code = rootCodeKeys[rootCodeKeys.Count - 1];
                    }

                    code++;
                    // The check scans the whole input, not only the points already handled. A
                    // later three-character code therefore cannot land on a key given out here.
                    // For example, with largest key 1 and a later code ending in '2', this point
                    // gets 3.
                    while (shRootInstallInfo.Exists(r => r.OriConnectionMode != InstallConnectionMode.InstallConnectionNone
                        && r.RootCode.Length == 3 && (int)(r.RootCode[2] - 48) == code))
                    {
                        code++;
                    }
                }

                // Recorded before insertion so that the next fallback code starts above it.
                rootCodeKeys.Add(code);

                // Keys must be unique: SortedList.Add throws ArgumentException on a duplicate.
                // That happens if two codes share a third digit.
                newSHRootInstallInfo.Add(code, shRootInfo);
            }

            string category = resource.GetString("InstallCategoryName");
            // SortedList enumerates in ascending key order, so the categories appear by key
            // whatever the input order was.
            foreach (KeyValuePair<int, ShRootInstallInfo> installKeyPair in newSHRootInstallInfo)
            {
                ShRootInstallInfo shRootInfo = installKeyPair.Value;
                int iKey = installKeyPair.Key;

                // 安装点是否可编辑。
                bool readOnly = !shRootInfo.m_RootInstallInfo.IsEditablePro;

                string categoryTmp = category;
                // The category is the localized name, a space and the key, so key 2 gives the name
                // followed by " 2". All rows of this point share it.
                categoryTmp = categoryTmp + " " + iKey;

                Point3D basePoint = shRootInfo.Basepoint;

                // 同一根目录在其他构件中的安装信息。
                List<RootInstallInfo> rootInstallList = new List<RootInstallInfo>();
                // Gathers the same root's install info from each other selected instance.
                // Instances that lack this root code are left out, so they cannot force the shared
                // mode to None.
                if (bMultipleSelect)
                {
                    foreach (SHInstance sh in otherSHList)
                    {
                        RootInstallInfo rootInfo = null;
                        // The lookup uses the RootCode string, not the derived key, so the same
                        // root is matched across instances even if their keys would differ.
                        if (sh.InstanceData.InstallPointsList.TryGetValue(shRootInfo.RootCode, out rootInfo))
                        {
                            rootInstallList.Add(rootInfo);
                        }
                    }
                }

                // 基点位置。
                string basePointStr = "";
                // Coordinates are rounded to two decimals, so (1.234, 5, 6.789) shows as (1.23, 5,
                // 6.79). In multi-select the text is replaced by the multiple-value string whether
                // or not the points match.
                basePointStr = "(" + Math.Round(basePoint.X, 2) + ", " + Math.Round(basePoint.Y, 2) + ", " + Math.Round(basePoint.Z, 2) + ")";
                if (bMultipleSelect)
                {
                    basePointStr = CProductPropertys.MultipleValueString();
                }

                // Each property name carries the key as a suffix, for example BasePoint3, so rows
                // of different install points stay distinct.
                Property basePointProp = new Property(BasePointName + iKey, basePointStr, false, true, null);
                basePointProp.Category = categoryTmp;
                basePointProp.DisplayName = resource.GetString("RootCategory");
                // The base point is display only and gets no editor.
                basePointProp.ReadOnly = true;
                properties.Add(basePointProp);

                // 拼接的根目录之间可用的安装方式。
                RootInstallInfo rootInstallInfo = shRootInfo.m_RootInstallInfo;
                // Any other instance whose current mode differs turns the shared mode into None.
                // None then shows no plate or bolt rows.
                InstallConnectionMode availableMode = rootInstallInfo.CurConnectionMode;
                foreach (RootInstallInfo otherRootInfo in rootInstallList)
                {
                    if (otherRootInfo.CurConnectionMode != availableMode)
                    {
                        availableMode = InstallConnectionMode.InstallConnectionNone;
                        break;
                    }
                }

                // The value is stored as the mode's integer, the same form used as the key in
                // modeList below.
                Property availableModeProp = new Property(AvailableConnectionModeName + iKey, (int)availableMode, false, true, null);
                availableModeProp.Category = categoryTmp;
                availableModeProp.DisplayName = resource.GetString("UI_InstallInfo_AvailableConnectionMode");
                Hashtable modeList = new Hashtable();
                // The list holds only the resolved mode, so the combo box offers a single entry
                // and the row is made read only.
                System.Collections.Generic.List<InstallConnectionMode> availableConnectionModeList = new System.Collections.Generic.List<InstallConnectionMode>()
                {
                    availableMode
                };
                foreach (InstallConnectionMode installMode in availableConnectionModeList)
                {
                    // GetInstallConnectionModeStr gives a single space for None, so a selection
                    // with mixed modes shows a blank entry.
                    modeList.Add((Int32)installMode, GetInstallConnectionModeStr(installMode));
                }

                availableModeProp.Converter = new ComboBoxItemTypeConvert(modeList);
                availableModeProp.ReadOnly = availableConnectionModeList.Count == 1;
                properties.Add(availableModeProp);

                // 选择螺栓连接，则显示钢板和螺栓的规格；反之则清除螺栓布置。
                if (availableMode == InstallConnectionMode.InstallConnectionWelding ||
                    availableMode == InstallConnectionMode.InstallConnectionClamp ||
                    availableMode == InstallConnectionMode.InstallConnectionNone)
                {
                    // This writes to the model, not only the grid. Building the rows drops this
                    // instance's bolt layout whenever its own mode is not bolt.
                    if (rootInstallInfo.CurBoltLayout != null
                        && rootInstallInfo.CurConnectionMode != InstallConnectionMode.InstallConnectionBolt)
                    {
                        rootInstallInfo.CurBoltLayout = null;
                    }
                }
                else if (availableMode == InstallConnectionMode.InstallConnectionBolt)
                {
                    // A bolt mode with no layout yields only the base-point and mode rows for this
                    // point.
                    BoltLayout boltLayout = rootInstallInfo.CurBoltLayout;
                    if (boltLayout != null)
                    {
                        // canEdit needs both a plate and a bolt sub-part. It gates the layout
                        // editor on the plate row and picks which editor the bolt row gets.
                        bool canEdit = boltLayout.SteelPlatePartId > 0
                                    && boltLayout.BoltPartId > 0;
                        // 钢板.
                        if (boltLayout.SteelPlatePartId > 0
                            && shInstance.FamilyData.SubPartList.ContainsKey(boltLayout.SteelPlatePartId)
                            && shInstance.GetSubPartPP(boltLayout.SteelPlatePartId) != null)
                        {
                            // A plate row needs a positive part ID that the family lists and that
                            // GetSubPartPP resolves. The spec is taken from instance data first,
                            // else from symbol data, and with neither no plate row is added.
                            if (shInstance.InstanceData.SubPartSpecList.ContainsKey(boltLayout.SteelPlatePartId))
                            {
                                // 构件上已有。
                                string strPlate = shInstance.InstanceData.SubPartSpecList[boltLayout.SteelPlatePartId].Specification;
                                // Another selected instance that lacks the plate part, or has a
                                // different spec, turns the value into the multiple-value string.
                                // The loop stops at the first such case.
                                if (bMultipleSelect)
                                {
                                    foreach (SHInstance otherSH in otherSHList)
                                    {
                                        SubPartSpecProperty subPartSpecProperty = null;
                                        if (otherSH.InstanceData.SubPartSpecList.TryGetValue(boltLayout.SteelPlatePartId, out subPartSpecProperty))
                                        {
                                            if (subPartSpecProperty.Specification != strPlate)
                                            {
                                                strPlate = CProductPropertys.MultipleValueString();
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            strPlate = CProductPropertys.MultipleValueString();
                                            break;
                                        }
                                    }
                                }

                                Property plateSpe = new Property(PlateSpeName + iKey, strPlate, false, true, null);
                                plateSpe.Category = categoryTmp;
                                plateSpe.DisplayName = resource.GetString("UI_InstallInfo_PlateSpe");
                                // The layout editor is attached only when the install point is
                                // editable and both part IDs are set. ReadOnly still follows the
                                // point's editable flag alone.
                                if (!readOnly & canEdit)
                                {
                                    plateSpe.Editor = new UIInstallInfoEditor(shInstance, boltLayout, iKey, parentWnd);
                                }

                                plateSpe.ReadOnly = readOnly;
                                properties.Add(plateSpe);
                            }
                            else if (shInstance.SymbolData.SubPartSpecList.ContainsKey(boltLayout.SteelPlatePartId))
                            {
                                // 添加符号零件。
                                string strPlate = shInstance.SymbolData.SubPartSpecList[boltLayout.SteelPlatePartId].Specification;
                                // Same comparison as above, but against each other instance's
                                // symbol data.
                                if (bMultipleSelect)
                                {
                                    foreach (SHInstance otherSH in otherSHList)
                                    {
                                        SubPartSpecProperty subPartSpecProperty = null;
                                        if (otherSH.SymbolData.SubPartSpecList.TryGetValue(boltLayout.SteelPlatePartId, out subPartSpecProperty))
                                        {
                                            if (subPartSpecProperty.Specification != strPlate)
                                            {
                                                strPlate = CProductPropertys.MultipleValueString();
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            strPlate = CProductPropertys.MultipleValueString();
                                            break;
                                        }
                                    }
                                }

                                Property plateSpe = new Property(PlateSpeName + iKey, strPlate, false, true, null);
                                plateSpe.Category = categoryTmp;
                                plateSpe.DisplayName = resource.GetString("UI_InstallInfo_PlateSpe");
                                // Plate specs taken from symbol data are always shown read only
                                // and get no editor.
                                plateSpe.ReadOnly = true;
                                properties.Add(plateSpe);
                            }
                        }

                        // 螺栓.
                        if (boltLayout.BoltPartId > 0
                            && shInstance.FamilyData.SubPartList.ContainsKey(boltLayout.BoltPartId)
                            && shInstance.GetSubPartPP(boltLayout.BoltPartId) != null)
                        {
                            if (shInstance.InstanceData.SubPartSpecList.ContainsKey(boltLayout.BoltPartId))
                            {
                                // 构件上已有。
                                string strBolt = shInstance.InstanceData.SubPartSpecList[boltLayout.BoltPartId].Specification;
                                // The shown value puts GetBoltNumber()'s result and a '*' before
                                // the spec, so a result of 4 with spec M12 gives 4*M12.
                                strBolt = boltLayout.GetBoltNumber() + "*" + strBolt;
                                if (bMultipleSelect)
                                {
                                    foreach (SHInstance otherSH in otherSHList)
                                    {
                                        SubPartSpecProperty subPartSpecProperty = null;
                                        if (otherSH.InstanceData.SubPartSpecList.TryGetValue(boltLayout.BoltPartId, out subPartSpecProperty))
                                        {
                                            // Other instances are compared using this layout's
                                            // bolt number, so only their spec text can make the
                                            // values differ.
                                            if (boltLayout.GetBoltNumber() + "*" + subPartSpecProperty.Specification != strBolt)
                                            {
                                                strBolt = CProductPropertys.MultipleValueString();
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            strBolt = CProductPropertys.MultipleValueString();
                                            break;
                                        }
                                    }
                                }

                                // ReadOnly starts from the point's editable flag; the branch below
                                // may override it.
                                Property boltSpe = new Property(BoltSpeName + iKey, strBolt, false, true, null);
                                boltSpe.Category = categoryTmp;
                                boltSpe.DisplayName = resource.GetString("UI_InstallInfo_BoltSpe");
                                boltSpe.ReadOnly = readOnly;
                                // Center layouts, and layouts missing a plate or bolt part, get
                                // the plain spec selector instead of the layout editor.
                                if (boltLayout.LayoutMode == BoltLayoutMode.BoltLayoutCenter || !canEdit)
                                {
                                    // The selector is offered when the global setting allows
                                    // changing specs or this bolt's spec is not yet initialized.
                                    // It then sets ReadOnly to false even when the install point
                                    // itself is not editable.
                                    if (SHCommonSettings.CanChangeManuSpec || !shInstance.InstanceData.SubPartSpecList[boltLayout.BoltPartId].IsSpecInit)
                                    {
                                        boltSpe.Editor = new UISelectSpecEditor(shInstance, boltLayout.BoltPartId, null, parentWnd);
                                        boltSpe.ReadOnly = false;
                                    }
                                    else
                                    {
                                        boltSpe.ReadOnly = true;
                                    }
                                }
                                else
                                {
                                    // Other layouts keep ReadOnly from the point's flag and are
                                    // edited through the install-info editor, which also receives
                                    // the key.
                                    boltSpe.Editor = new UIInstallInfoEditor(shInstance, boltLayout, iKey, parentWnd);
                                }

                                properties.Add(boltSpe);
                            }
                            else if (shInstance.SymbolData.SubPartSpecList.ContainsKey(boltLayout.BoltPartId))
                            {
                                // 添加符号零件。
                                string strBolt = shInstance.SymbolData.SubPartSpecList[boltLayout.BoltPartId].Specification;
                                // Bolts taken from symbol data use the same count prefix and
                                // comparison, but their row is always read only.
                                strBolt = boltLayout.GetBoltNumber() + "*" + strBolt;
                                if (bMultipleSelect)
                                {
                                    foreach (SHInstance otherSH in otherSHList)
                                    {
                                        SubPartSpecProperty subPartSpecProperty = null;
                                        if (otherSH.SymbolData.SubPartSpecList.TryGetValue(boltLayout.BoltPartId, out subPartSpecProperty))
                                        {
                                            if (boltLayout.GetBoltNumber() + "*" + subPartSpecProperty.Specification != strBolt)
                                            {
                                                strBolt = CProductPropertys.MultipleValueString();
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            strBolt = CProductPropertys.MultipleValueString();
                                            break;
                                        }
                                    }
                                }

                                Property boltSpe = new Property(BoltSpeName + iKey, strBolt, false, true, null);
                                boltSpe.Category = categoryTmp;
                                boltSpe.DisplayName = resource.GetString("UI_InstallInfo_BoltSpe");
                                boltSpe.ReadOnly = true;
                                properties.Add(boltSpe);
                            }
                        }
                    }
                }
            }

            // Reaching here counts as success even when every point was skipped and nothing was
            // added.
            return true;
        }

        /// <summary>
        /// 获取螺栓排布方式字符串。
        /// </summary>
        /// <param name="boltLayoutMode">螺栓排布方式。</param>
        /// <returns>The str of boltLayoutMode.</returns>
        public static string GetBoltLayoutModeStr(BoltLayoutMode boltLayoutMode)
        {
            // Returns null when the resource manager is missing or when the mode is none of the
            // three handled layouts.
            ResourceManager resource = SHCommonSettings.SHResourceManager;
            if (resource == null)
            {
                return null;
            }

            if (boltLayoutMode == BoltLayoutMode.BoltLayoutCenter)
            {
                return resource.GetString("UI_InstallInfo_BoltCenterLayout");
            }
            else if (boltLayoutMode == BoltLayoutMode.BoltLayoutCircular)
            {
                return resource.GetString("UI_InstallInfo_BoltCircularLayout");
            }
            else if (boltLayoutMode == BoltLayoutMode.BoltLayoutRectanlge)
            {
                return resource.GetString("UI_InstallInfo_BoltRectangleLayout");
            }

            return null;


        }

        /// <summary>
        /// 获取安装方式字符串。
        /// </summary>
        /// <param name="connectionMode">安装方式。</param>
        /// <returns>The str of connectionMode.</returns>
        public static string GetInstallConnectionModeStr(InstallConnectionMode connectionMode)
        {
            ResourceManager resource = SHCommonSettings.SHResourceManager;
            if (resource == null)
            {
                return null;
            }

            if (connectionMode == InstallConnectionMode.InstallConnectionBolt)
            {
                // Each handled mode maps to its own resource key; the connection-mode combo box
                // above shows this text.
                return resource.GetString("UI_InstallInfo_BoltConnection");
            }
            else if (connectionMode == InstallConnectionMode.InstallConnectionWelding)
            {
                return resource.GetString("UI_InstallInfo_WeldingConnection");
            }
            else if (connectionMode == InstallConnectionMode.InstallConnectionClamp)
            {
                return resource.GetString("UI_InstallInfo_ClampConnection");
            }

            // Unhandled modes, None included, map to a single space rather than null; only a
            // missing resource manager gives null.
            return " ";
        }
    }
}
