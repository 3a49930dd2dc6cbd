/*
 * Builds and edits, per manufacturer, the clamp family and anchor clamp family chosen for each
 * pipe system type, and saves those choices when the dialog is accepted. The constructor loads
 * every manufacturer's matching clamp families and works out starting selections from two XML
 * configs. Those selections live in per-manufacturer lists keyed by manufacturer code. The four
 * DataTables bound to the view only ever hold the current manufacturer's rows. On a manufacturer
 * or tab switch, edited cells are copied back into the lists before the tables are refilled. The
 * two converters at the end turn a clamp ID into its description by searching a DataView.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using BelviLix.Plugins.SH.UI.Common;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;
using libxl;
using ZalveZo;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Converters;
using System.Windows.Controls;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// One grid row: the pipe system type, its display text (prefixed with "*" for priority types)
    /// and the selected clamp ID. The clamp grid and the anchor grid both use it.
    /// </summary>
    class ClampGridData
    {
        public String PipeSystemShow { get; set; }
        public String PipeSystemType { get; set; }
        public String ClampGUID { get; set; }
    }
    /// <summary>
    /// One clamp family offered for a manufacturer. ClampImage is never null; it is an empty array
    /// when no preview could be read.
    /// </summary>
    class ClampData
    {
        public String ClampGUID { get; set; }
        public String ClampName { get; set; }
        public String ClampDesc { get; set; }
        public byte[] ClampImage { get; set; }
    }

    class InstallClampSettingVM : CBaseViewModel
    {
        /// <summary>
        /// Column names shared by every DataTable here and by the converters below. Rows are read,
        /// written and searched by these names, so renaming one breaks the binding and the lookups.
        /// </summary>
        public static readonly string ClampGUIDStr = "ClampGUID";
        public static readonly string ClampNameStr = "ClampName";
        public static readonly string ClampDescStr = "ClampDesc";
        public static readonly string ClampImageStr = "ClampImage";
        public static readonly string PipeSystemTypeStr = "PipeSystemType";
        public static readonly string PipeSystemShowStr = "PipeSystemShow";

        /// <summary>
        /// Set in Window_Loaded and null before it. The EndEdit calls and the Close calls are
        /// skipped while it is null.
        /// </summary>
        System.Windows.Window m_installWnd;
        /// <summary>
        /// Read only by initSetting, where it picks the starting tab.
        /// </summary>
        SHUsageFlag m_uFlag;

        int m_tabIndex;
        /// <summary>
        /// Backs ProviderComCanUse. Only the ClampSettingTabIndex setter raises a change
        /// notification for it.
        /// </summary>
        public bool m_bIsProviderComEnable = true;
        public int ClampSettingTabIndex
        {
            get { return m_tabIndex; }
            // Tab 0 enables the manufacturer combo. Any other tab disables it and resets the
            // selection to the first manufacturer. It goes through the CurrentManufacturer
            // setter, so pending edits are copied back before the tables are refilled.
            set
            {
                m_tabIndex = value;
                if (m_tabIndex == 0)
                {
                    m_bIsProviderComEnable = true;
                }
                else
                {
                    m_bIsProviderComEnable = false;
                    if (m_ManufacturerList.Count > 0)
                    {
                        CurrentManufacturer = m_ManufacturerList[0];
                        // The CurrentManufacturer setter only stores the new value and never
                        // refills the tables, so this call is what shows the first manufacturer's
                        // rows.
                        UpdateToDataTable();
                    }
                }
                OnPropertyChanged("ProviderComCanUse");
            }
        }

        /// <summary>
        /// The setter writes the field without raising PropertyChanged, so the view is not told of
        /// the change.
        /// </summary>
        public bool ProviderComCanUse
        {
            get { return m_bIsProviderComEnable; }
            set { m_bIsProviderComEnable = value; }
        }


        /// <summary>
        /// Finds, for each library manufacturer, the clamp families that match a fixed filter. A
        /// manufacturer is skipped when no local name maps to its code, when it has no QPD name, or
        /// when the query fails or finds nothing. Each one that passes is added both to
        /// m_ManufacturerList, which sets the combo order, and to m_manuClampDatas under its code.
        /// initGridData relies on that second list to check the saved IDs.
        /// </summary>
        private void initClampData()
        {
            // Conditions passed to GetAllSHFamilyFromQPD, one per condition key. Inside an entry,
            // a LogicalOrconditionMatch accepts either of its two values, for example a supply or
            // a return system.
            Dictionary<string, ConditionMatch> fici = new Dictionary<string, ConditionMatch>();
            ConditionMatch sys = new LogicalOrconditionMatch(new IntConditionMatch(Operator.EQUALS, (int)SHSystemType.SUPPLY_SYSTEM),
                   new IntConditionMatch(Operator.EQUALS, (int)SHSystemType.RETURN_SYSTEM));

            fici.Add(SHConditionKey.SYTEMTYPEKEY, sys);
            fici.Add(SHConditionKey.SYTEMSHAPETYPEKEY, new IntConditionMatch(Operator.EQUALS, (int)SHSystemShapeType.RECTANGLE));
            ConditionMatch dirShape = new LogicalOrconditionMatch(new IntConditionMatch(Operator.EQUALS, (int)SHSystemDirectionType.HORIZONTAL),
                    new IntConditionMatch(Operator.EQUALS, (int)SHSystemDirectionType.VERTICAL));
            fici.Add(SHConditionKey.SYSTEMDIRTYPEKEY, dirShape);
            var mode = new LogicalOrconditionMatch(new IntConditionMatch(Operator.EQUALS, (int)SHInstallMode.WALL_MOUNTED),
                   new IntConditionMatch(Operator.EQUALS, (int)SHInstallMode.CEILING_HANGING));
            fici.Add(SHConditionKey.INSTALLMODEKEY, mode);
            var sizeType = new LogicalOrconditionMatch(new IntConditionMatch(Operator.EQUALS, (int)SHSupportType.SIDE),
                           new IntConditionMatch(Operator.EQUALS, (int)SHSupportType.TOP));
            fici.Add(SHConditionKey.CONNECTTYPE, sizeType);
            // Compared as an integer with EQUALS_OR_GREATER, so any flag value at or above
            // CLAMP_EFFECT passes.
            fici.Add(SHConditionKey.FunctionSupportFlag, new IntConditionMatch(Operator.EQUALS_OR_GREATER, (int)SHSupportFlags.CLAMP_EFFECT));
            fici.Add(SHConditionKey.MEPCOUNTKEY, new IntConditionMatch(Operator.EQUALS_OR_GREATER, 1));

            List<SHManufacturer> manuList1 = new List<SHManufacturer>();
            List<SHManufacturer> manuList2 = new List<SHManufacturer>();
            // Manufacturers with any other SourceType are left out. Each group is sorted with
            // SHManufacturer's own ordering, and the LIBRARY group is placed ahead of the
            // LIBRARY_NEW group.
            foreach (KeyValuePair<string, SHManufacturer> item in SHCommonSettings.ManuCodeToManufacturerData)
            {
                if (item.Value.SourceType == SHSourceType.LIBRARY)
                {
                    manuList1.Add(item.Value);
                }
                if (item.Value.SourceType == SHSourceType.LIBRARY_NEW)
                {
                    manuList2.Add(item.Value);
                }
            }
            manuList1.Sort();
            manuList2.Sort();
            manuList1.AddRange(manuList2);

            foreach (SHManufacturer manu in manuList1)
            {
                string manuCode = manu.CodeGUID;
                string localManu = null;
                // Reverse lookup: LocalManufacturerToCode maps a display name to a code. The first
                // name whose code matches becomes the combo text.
                foreach (KeyValuePair<string, string> item in SHCommonSettings.LocalManufacturerToCode)
                {
                    if (item.Value == manuCode)
                    {
                        localManu = item.Key;
                        break;
                    }
                }
                if (localManu == null)
                {
                    continue;
                }
                string qpdName = SHCommonSettings.GetQPDNameByManufacturer(manuCode);
                if (qpdName != null)
                {
                    string qpdFullName =  SHCommonSettings.SHQPDFullName(qpdName);
                    string qshFullName =  SHCommonSettings.SHQSHFullName(qpdName);
                    SHFamilyList result = null;
                    // The && keeps result.Count from being read when the call fails and result may
                    // still be null.
                    if (SHInstallLogic.GetAllSHFamilyFromQPD(qpdFullName, qshFullName, fici, ref result) && result.Count > 0)
                    {
                        ComboxData comboxData = new ComboxData(localManu, manuCode);
                        // A manufacturer joins the combo only when it has at least one matching
                        // family. That way every combo entry also has a key in m_manuClampDatas.
                        m_ManufacturerList.Add(comboxData);

                        List<ClampData> clampList = new List<ClampData>();
                        foreach (SHFamily family in result)
                        {
                            ClampData data = new ClampData();
                            data.ClampGUID = family.FamilyData.ID;
                            data.ClampName = family.FamilyData.Code;
                            data.ClampDesc = SHCommonLogic.getLocalString(family.FamilyData.ManufacturerCode, family.FamilyData.DescriptionResID);
                            // Falls back to the raw resource ID when no localized text exists.
                            if (data.ClampDesc == null)
                            {
                                data.ClampDesc = family.FamilyData.DescriptionResID;
                            }

                            // A preview that is missing or that throws gives an empty image. One
                            // bad preview therefore does not stop the others from loading.
                            byte[] imageData = null;
                            try
                            {
                                List<byte> image = new List<byte>();
                                if (SHInstallLogic.GetFamilyPreviewFromQSH(qpdName, family.FamilyData.ID, ref image))
                                {
                                    imageData = image.ToArray();
                                }
                                else
                                {
                                    imageData = new byte[0];
                                }
                            }
                            catch
                            {
                                imageData = new byte[0];
                            }

                            data.ClampImage = imageData;
                            clampList.Add(data);
                        }
                        m_manuClampDatas.Add(manuCode, clampList);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the order of the pipe system types, then works out a clamp ID and an anchor clamp
        /// ID for each manufacturer and type. Each ID is taken first from the history config by
        /// type name, then from the default config by the type's integer classification. A missing
        /// anchor ID falls back to the clamp ID. An ID that is not in the manufacturer's clamp list
        /// is replaced by the last clamp in that list. For example, history clamp "A" with no
        /// anchor gives anchor "A"; if the list is [X, Y], both become "Y".
        /// </summary>
        private void initGridData(List<string> prioritySystemTypes)
        {
            // Either config may come back null. The code checks both, and a null config is simply
            // not used as a source.
            XMLClampConfig config = XMLClampConfig.Deserialize(SHCommonSettings.SHClampConfigFileName());
            XMLClampConfig sysConfig = XMLClampConfig.Deserialize(XMLClampConfig.GetHistoryConfigFile());
            Dictionary<string, int> allSystemType = SHCommonLogic.GetPipeSystemTypesInculdeLink();
            if (prioritySystemTypes != null && prioritySystemTypes.Count > 0)
            {
                foreach (string key in prioritySystemTypes)
                {
                    // Priority types that are unknown or repeated are skipped. The known ones go
                    // first, in the order given, and all remaining types follow.
                    if (allSystemType.ContainsKey(key) && !m_systems.ContainsKey(key)){
                        m_systems.Add(key,allSystemType[key]);
                    }
                }
                foreach (KeyValuePair<string, int> item in allSystemType)
                {
                    if (!m_systems.ContainsKey(item.Key))
                    {
                        m_systems.Add(item.Key, item.Value);
                    }
                }
            }
            else
            {
                // Without priority types, m_systems is the very dictionary returned, not a copy.
                m_systems = allSystemType;
            }
            foreach (ComboxData manu in m_ManufacturerList)
            {
                List<ClampGridData> gridDatas = new List<ClampGridData>();
                List<ClampGridData> gridAnchorDatas = new List<ClampGridData>();

                var manufacturerCode = manu.Value;
                
                XMLManufacturer manufacturerConfig = null;
                if (config != null)
                {
                    manufacturerConfig = config.GetXMLManufacturer(manufacturerCode);
                }

                XMLManufacturer manufacturerSysConfig = null;
                if (sysConfig != null)
                {
                    manufacturerSysConfig = sysConfig.GetXMLManufacturer(manufacturerCode);
                }

                foreach (KeyValuePair<string, int> item in m_systems)
                {
                    ClampGridData data = new ClampGridData();
                    data.PipeSystemType = item.Key;
                    data.PipeSystemShow = data.PipeSystemType;
                    // The "*" marks a priority type only in the display column. PipeSystemType
                    // stays unmarked, since UpdateFromDataTable matches on it and OnOkClicked
                    // saves it.
                    if (prioritySystemTypes != null && prioritySystemTypes.Contains(data.PipeSystemType))
                    {
                        data.PipeSystemShow = "*"+data.PipeSystemType;
                    }
                    string clampId = "";
                    string anchorClampID = "";
                    if (manufacturerSysConfig != null)
                    {
                        clampId = manufacturerSysConfig.GetClampIdByType(item.Key);
                        anchorClampID = manufacturerSysConfig.GetAnchorClampIdByType(item.Key);
                        // An empty anchor in the history config takes the clamp ID. Once the
                        // history config sets it, the default config is never asked for the
                        // anchor.
                        if (string.IsNullOrEmpty(anchorClampID))
                        {
                            anchorClampID = clampId;
                        }
                    }
                    if (manufacturerConfig != null && string.IsNullOrEmpty(clampId))
                    {
                        clampId = manufacturerConfig.GetClampIdByClassification(item.Value);
                    }
                    // Reached only when neither source has given an anchor yet. This happens when
                    // the history config has no entry for the manufacturer or returned empty IDs.
                    if (manufacturerConfig != null && string.IsNullOrEmpty(anchorClampID))
                    {
                        anchorClampID = manufacturerConfig.GetAnchorClampIdByClassification(item.Value);
                        if (string.IsNullOrEmpty(anchorClampID))
                        {
                            anchorClampID = clampId;
                        }
                    }

                    // An empty clamp ID is kept as empty. Only a non-empty ID that does not match
                    // this manufacturer's clamps is replaced.
                    if (!string.IsNullOrEmpty(clampId))
                    {
                        bool bHasSame = false;
                        if (m_manuClampDatas.ContainsKey(manufacturerCode))
                        {
                            foreach (ClampData clampItem in m_manuClampDatas[manufacturerCode])
                            {
                                if (clampItem.ClampGUID == clampId)
                                {
                                    bHasSame = true;
                                    break;
                                }
                            }
                        }

                        if (!bHasSame)
                        {
                            // Clears the ID when no manufacturer has any clamps. Otherwise it
                            // takes this manufacturer's last clamp. If this manufacturer has no
                            // list, the ID is left unchanged.
                            if (m_manuClampDatas.Count == 0)
                            {
                                clampId = "";
                            }
                            else
                            {
                                if (m_manuClampDatas.ContainsKey(manufacturerCode) && m_manuClampDatas[manufacturerCode].Count > 0)
                                {
                                    var index = m_manuClampDatas[manufacturerCode].Count - 1;
                                    clampId = m_manuClampDatas[manufacturerCode][index].ClampGUID;
                                }
                            }
                        }
                    }

                    data.ClampGUID = clampId;
                    gridDatas.Add(data);

                    ClampGridData anchordata = new ClampGridData();
                    anchordata.PipeSystemType = item.Key;
                    anchordata.PipeSystemShow = anchordata.PipeSystemType;
                    if (prioritySystemTypes != null && prioritySystemTypes.Contains(anchordata.PipeSystemType))
                    {
                        anchordata.PipeSystemShow = "*" + anchordata.PipeSystemType;
                    }
                    // An anchor row is added only for a non-empty anchor ID. The anchor grid can
                    // therefore have fewer rows than the clamp grid.
                    if (!string.IsNullOrEmpty(anchorClampID))
                    {
                        bool bHasSame = false;
                        if (m_manuClampDatas.ContainsKey(manufacturerCode))
                        {
                            foreach (ClampData clampItem in m_manuClampDatas[manufacturerCode])
                            {
                                if (clampItem.ClampGUID == anchorClampID)
                                {
                                    bHasSame = true;
                                    break;
                                }
                            }
                        }

                        if (!bHasSame)
                        {
                            if (m_manuClampDatas.Count == 0)
                            {
                                anchorClampID = "";
                            }
                            else
                            {
                                if (m_manuClampDatas.ContainsKey(manufacturerCode) && m_manuClampDatas[manufacturerCode].Count > 0)
                                {
                                    var index = m_manuClampDatas[manufacturerCode].Count - 1;
                                    anchorClampID = m_manuClampDatas[manufacturerCode][index].ClampGUID;
                                }
                            }
                        }
                        anchordata.ClampGUID = anchorClampID;
                        gridAnchorDatas.Add(anchordata);
                    }
                }

                m_manuClampGridDatas.Add(manufacturerCode, gridDatas);
                // A manufacturer with no anchor rows gets no key in m_manuClampGridAnchorDatas.
                // UpdateToDataTable and OnOkClicked both check for that key.
                if(gridAnchorDatas.Count > 0)
                {
                    m_manuClampGridAnchorDatas.Add(manufacturerCode, gridAnchorDatas);
                }
            }
        }

        /// <summary>
        /// Creates the clamp combo table (ID, name, description, image bytes) and the clamp grid
        /// table (type, display text, clamp ID). It must run before UpdateToDataTable, which clears
        /// and fills these instances.
        /// </summary>
        private void initDataTable()
        {
            m_ClampComboxDataList = new DataTable();

            DataColumn dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampGUIDStr;
            m_ClampComboxDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampNameStr;
            m_ClampComboxDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampDescStr;
            m_ClampComboxDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.Byte[]");
            dataColumn.ColumnName = ClampImageStr;
            m_ClampComboxDataList.Columns.Add(dataColumn);

            m_curGridDatas = new DataTable();

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = PipeSystemTypeStr;
            m_curGridDatas.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = PipeSystemShowStr;
            m_curGridDatas.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampGUIDStr;
            m_curGridDatas.Columns.Add(dataColumn);
        }
        /// <summary>
        /// Same layout as initDataTable, but separate instances for the anchor tab. This lets each
        /// grid and its combo bind their own tables.
        /// </summary>
        private void initDataTableForAnchor()
        {
            m_ClampComboxAnchorDataList = new DataTable();

            DataColumn dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampGUIDStr;
            m_ClampComboxAnchorDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampNameStr;
            m_ClampComboxAnchorDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampDescStr;
            m_ClampComboxAnchorDataList.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.Byte[]");
            dataColumn.ColumnName = ClampImageStr;
            m_ClampComboxAnchorDataList.Columns.Add(dataColumn);

            m_curGridAnchorDatas = new DataTable();

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = PipeSystemTypeStr;
            m_curGridAnchorDatas.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = PipeSystemShowStr;
            m_curGridAnchorDatas.Columns.Add(dataColumn);

            dataColumn = new DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = ClampGUIDStr;
            m_curGridAnchorDatas.Columns.Add(dataColumn);
        }
        /// <summary>
        /// Clears all four tables in place and refills them from the lists of
        /// m_currentManufacturer, then notifies the view. Any cell edit not yet copied back by
        /// UpdateFromDataTable is lost, which is why the CurrentManufacturer setter copies back
        /// first. m_currentManufacturer must not be null here.
        /// </summary>
        private void UpdateToDataTable()
        {
            m_curGridDatas.Clear();
            if (m_manuClampGridDatas.ContainsKey(m_currentManufacturer.Value))
            {
                foreach (ClampGridData item in m_manuClampGridDatas[m_currentManufacturer.Value])
                {
                    DataRow rowItem = m_curGridDatas.NewRow();
                    rowItem[PipeSystemTypeStr] = item.PipeSystemType;
                    rowItem[PipeSystemShowStr] = item.PipeSystemShow;
                    rowItem[ClampGUIDStr] = item.ClampGUID;
                    m_curGridDatas.Rows.Add(rowItem);
                }
            }

            m_curGridAnchorDatas.Clear();
            if (m_manuClampGridAnchorDatas.ContainsKey(m_currentManufacturer.Value))
            {
                foreach (ClampGridData item in m_manuClampGridAnchorDatas[m_currentManufacturer.Value])
                {
                    DataRow rowItem = m_curGridAnchorDatas.NewRow();
                    rowItem[PipeSystemTypeStr] = item.PipeSystemType;
                    rowItem[PipeSystemShowStr] = item.PipeSystemShow;
                    rowItem[ClampGUIDStr] = item.ClampGUID;
                    m_curGridAnchorDatas.Rows.Add(rowItem);
                }
            }

            // Both combo tables are filled from the same clamp list, so the anchor tab offers the
            // same clamps as the clamp tab.
            m_ClampComboxDataList.Clear();
            if (m_manuClampDatas.ContainsKey(m_currentManufacturer.Value))
            {
                foreach (ClampData item in m_manuClampDatas[m_currentManufacturer.Value])
                {
                    DataRow rowItem = m_ClampComboxDataList.NewRow();

                    rowItem[ClampNameStr] = item.ClampName;
                    rowItem[ClampGUIDStr] = item.ClampGUID;
                    rowItem[ClampDescStr] = item.ClampDesc;
                    rowItem[ClampImageStr] = item.ClampImage;

                    m_ClampComboxDataList.Rows.Add(rowItem);
                }
            }

            m_ClampComboxAnchorDataList.Clear();
            if (m_manuClampDatas.ContainsKey(m_currentManufacturer.Value))
            {
                foreach (ClampData item in m_manuClampDatas[m_currentManufacturer.Value])
                {
                    DataRow rowItem = m_ClampComboxAnchorDataList.NewRow();

                    rowItem[ClampNameStr] = item.ClampName;
                    rowItem[ClampGUIDStr] = item.ClampGUID;
                    rowItem[ClampDescStr] = item.ClampDesc;
                    rowItem[ClampImageStr] = item.ClampImage;

                    m_ClampComboxAnchorDataList.Rows.Add(rowItem);
                }
            }

            OnPropertyChanged("GridDatas");
            OnPropertyChanged("GridAnchorDatas");
            OnPropertyChanged("ClampComboxDataList");
            OnPropertyChanged("ClampComboxAnchorDataList");
        }

        /// <summary>
        /// These tables hold only the current manufacturer's rows. The lasting selections are in
        /// the dictionaries below.
        /// </summary>
        DataTable m_ClampComboxDataList;
        DataTable m_ClampComboxAnchorDataList;
        DataTable m_curGridDatas;
        DataTable m_curGridAnchorDatas;

        /// <summary>
        /// All three dictionaries are keyed by manufacturer code (ComboxData.Value).
        /// m_manuClampDatas holds the clamps on offer; the other two hold the chosen clamp and
        /// anchor clamp IDs for each type.
        /// </summary>
        Dictionary<string, List<ClampData>> m_manuClampDatas = new Dictionary<string, List<ClampData>>();
        Dictionary<string, List<ClampGridData>> m_manuClampGridDatas = new Dictionary<string, List<ClampGridData>>();
        Dictionary<string, List<ClampGridData>> m_manuClampGridAnchorDatas = new Dictionary<string, List<ClampGridData>>();

        /// <summary>
        /// The selected combo item. Its Value is the key used for every lookup in the dictionaries
        /// above.
        /// </summary>
        ComboxData m_currentManufacturer;
        /// <summary>
        /// Maps each pipe system type name to its integer classification, which the default config
        /// is searched by. Its enumeration order sets the row order.
        /// </summary>
        Dictionary<string, int> m_systems = new Dictionary<string, int>();

        /// <summary>
        /// The order matters. initClampData fills the manufacturer and clamp lists that
        /// initGridData checks against, and both tables must exist before UpdateToDataTable. The
        /// current manufacturer is assigned to the field directly, skipping the setter's copy-back
        /// while the tables are still empty.
        /// </summary>
        private void initSetting(string curManuGUID, List<string> prioritySystemTypes)
        {
            initClampData();
            initGridData(prioritySystemTypes);
            initDataTable();
            initDataTableForAnchor();
            // Starts with the first manufacturer and switches to the one whose code equals
            // curManuGUID. For example, with [M1, M2, M3] and M3's code, M3 is selected; with no
            // match, or a null or empty GUID, M1 stays.
            foreach (ComboxData item in m_ManufacturerList)
            {
                if (m_currentManufacturer == null)
                {
                    m_currentManufacturer = item;
                }
                else
                {
                    if (!string.IsNullOrEmpty(curManuGUID) && item.Value == curManuGUID)
                    {
                        m_currentManufacturer = item;
                    }
                }
            }
            if (m_currentManufacturer != null)
            {
                UpdateToDataTable();
            }

            // Writes the field, not the property, so the setter's combo handling does not run here
            // and ProviderComCanUse keeps its starting value.
            if (m_uFlag == SHUsageFlag.SH_CLAMP_ANCHOR)
            {
                m_tabIndex = 1;
            }
            else
            {
                m_tabIndex = 0;
            }
            OnPropertyChanged("ClampSettingTabIndex");
        }

        /// <summary>
        /// Assigning replaces the table that UpdateToDataTable later clears and fills. Reading
        /// returns that same instance.
        /// </summary>
        public DataTable ClampComboxDataList
        {
            set
            {
                m_ClampComboxDataList = value;
                OnPropertyChanged("ClampComboxDataList");
            }
            get
            {
                return m_ClampComboxDataList;
            }
        }
        public DataTable ClampComboxAnchorDataList
        {
            set
            {
                m_ClampComboxAnchorDataList = value;
                OnPropertyChanged("ClampComboxAnchorDataList");
            }
            get
            {
                return m_ClampComboxAnchorDataList;
            }
        }
        public DataTable GridDatas
        {
            set
            {
                m_curGridDatas = value;
                OnPropertyChanged("GridDatas");
            }
            get
            {
                return m_curGridDatas;
            }
        }

        public DataTable GridAnchorDatas
        {
            set
            {
                m_curGridAnchorDatas = value;
                OnPropertyChanged("GridAnchorDatas");
            }
            get
            {
                return m_curGridAnchorDatas;
            }
        }

        List<ComboxData> m_ManufacturerList = new List<ComboxData>();
        /// <summary>
        /// The setter first commits any cell still being edited in both grids, then copies the
        /// tables back into the outgoing manufacturer's lists, and only after that stores the new
        /// value. The copy-back is keyed on m_currentManufacturer, so it must run before the
        /// assignment. It does not refill the tables; Manu_SelectionChanged or the tab setter does
        /// that.
        /// </summary>
        public ComboxData CurrentManufacturer
        {
            set
            {
                if (m_installWnd != null)
                {
                    InstallClampSetting installClampSetting = m_installWnd as InstallClampSetting;
                    installClampSetting.grid.CurrentContext.EndEdit();
                    installClampSetting.grid2.CurrentContext.EndEdit();
                }
                UpdateFromDataTable();
                m_currentManufacturer = value;
                OnPropertyChanged("CurrentManufacturer");
            }
            get
            {
                return m_currentManufacturer;
            }
        }
        public List<ComboxData> ManufacturerList
        {
            set
            {
                m_ManufacturerList = value;
                OnPropertyChanged("ManufacturerList");
            }
            get
            {
                return m_ManufacturerList;
            }
        }

        /// <summary>
        /// For each stored row, finds the table row with the same PipeSystemType and copies its
        /// ClampGUID back. Matching is by type rather than by position, so sorting the grid does
        /// not matter. An empty clamp table, or no entry for the manufacturer, returns before the
        /// anchor rows are copied as well.
        /// </summary>
        private void UpdateFromDataTable()
        {
            if (m_curGridDatas.Rows.Count == 0)
            {
                return;
            }
            if (!m_manuClampGridDatas.ContainsKey(m_currentManufacturer.Value))
            {
                return;
            }
            foreach (ClampGridData item in m_manuClampGridDatas[m_currentManufacturer.Value])
            {
                foreach (DataRow rowItem in m_curGridDatas.Rows)
                {
                    string pipeSystemType = (string)rowItem[PipeSystemTypeStr];
                    string clampGUID = (string)rowItem[ClampGUIDStr];
                    if (pipeSystemType == item.PipeSystemType)
                    {
                        item.ClampGUID = clampGUID;
                        break;
                    }
                }
            }

            if (m_curGridAnchorDatas.Rows.Count == 0)
            {
                return;
            }
            if (!m_manuClampGridAnchorDatas.ContainsKey(m_currentManufacturer.Value))
            {
                return;
            }

            foreach (ClampGridData item in m_manuClampGridAnchorDatas[m_currentManufacturer.Value])
            {
                foreach (DataRow rowItem in m_curGridAnchorDatas.Rows)
                {
                    string pipeSystemType = (string)rowItem[PipeSystemTypeStr];
                    string clampGUID = (string)rowItem[ClampGUIDStr];
                    if (pipeSystemType == item.PipeSystemType)
                    {
                        item.ClampGUID = clampGUID;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// All loading happens here, before the window exists, so m_installWnd is still null.
        /// </summary>
        public InstallClampSettingVM(string curManuGUID, List<string> prioritySystemTypes, SHUsageFlag uFlag = SHUsageFlag.NONE)
        {
            m_uFlag = uFlag;
            initSetting(curManuGUID, prioritySystemTypes);
        }

        /// <summary>
        /// Refills the tables for whatever m_currentManufacturer now holds. Copying back the
        /// previous manufacturer's edits is done in the CurrentManufacturer setter, not here.
        /// </summary>
        public void Manu_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_currentManufacturer == null)
            {
                return;
            }
            UpdateToDataTable();
        }

        #region Button操作

        /// <summary>
        /// Keeps the window so the handlers below can commit grid edits and close it.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as System.Windows.Window;
        }

        /// <summary>
        /// Commits the pending edits, closes the window with true, and copies the visible tables
        /// back. It then writes the selections of every manufacturer, not just the one shown, to
        /// the history config file. That is the same file initGridData reads first, so these
        /// choices win the next time the dialog opens.
        /// </summary>
        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            if(m_installWnd!=null)
            {
                InstallClampSetting installClampSetting = m_installWnd as InstallClampSetting;
                installClampSetting.grid.CurrentContext.EndEdit();
                installClampSetting.grid2.CurrentContext.EndEdit();
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }

            UpdateFromDataTable();
            XMLClampConfig config = new XMLClampConfig();
            foreach (ComboxData comboxData in m_ManufacturerList)
            {
                string manufacturerCode = comboxData.Value;
                string localManu = comboxData.ShowName;
                // Only manufacturers with both a clamp list and grid rows are saved.
                if (m_manuClampGridDatas.ContainsKey(manufacturerCode) && m_manuClampDatas.ContainsKey(manufacturerCode))
                {
                    XMLManufacturer manufacturerConfig = new XMLManufacturer();
                    manufacturerConfig.ManufacturerCode = manufacturerCode;
                    manufacturerConfig.ManufacturerDesc = localManu;

                    foreach (ClampGridData item in m_manuClampGridDatas[manufacturerCode])
                    {
                        XMLClamp clamp = new XMLClamp();
                        clamp.PipeSystemType = item.PipeSystemType;
                        clamp.ClampID = item.ClampGUID;

                        // ClampName stays unset when the ID matches no clamp, for example an empty
                        // ID.
                        foreach (ClampData clampItem in m_manuClampDatas[manufacturerCode])
                        {
                            if (clampItem.ClampGUID == item.ClampGUID)
                            {
                                clamp.ClampName = clampItem.ClampName;
                                break;
                            }
                        }

                        if (m_manuClampGridAnchorDatas.ContainsKey(manufacturerCode))
                        {
                            // Every non-matching row scanned before the match sets AnchorClampID
                            // to null, and the matching row then sets the ID and name. A type with
                            // no anchor row ends up with null, or keeps XMLClamp's default when
                            // the manufacturer has no anchor entry at all.
                            foreach (ClampGridData clampAnchorItem in m_manuClampGridAnchorDatas[manufacturerCode])
                            {
                                if (string.Equals(item.PipeSystemType,clampAnchorItem.PipeSystemType))
                                {
                                    clamp.AnchorClampID = clampAnchorItem.ClampGUID;
                                    foreach (ClampData clampItem in m_manuClampDatas[manufacturerCode])
                                    {
                                        if (clampItem.ClampGUID == clampAnchorItem.ClampGUID)
                                        {
                                            clamp.AnchorClampName = clampItem.ClampName;
                                            break;
                                        }
                                    }

                                    break;
                                }
                                else
                                {
                                    clamp.AnchorClampID = null;
                                }
                            }
                        }
                        manufacturerConfig.Clamps.Add(clamp);
                    }
                    config.Manufacturers.Add(manufacturerConfig);
                }
            }

            XMLClampConfig.Serialize(config, XMLClampConfig.GetHistoryConfigFile());
        }

        /// <summary>
        /// Closes the window with false and saves nothing. Edits live only in this view model.
        /// </summary>
        public void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            var res = SHCommonSettings.SHResourceManager;
            if(m_installWnd!=null)
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }

        #endregion

    }

    /// <summary>
    /// Xceed foreign key converter that shows a clamp's description in place of its ID. It sorts
    /// the DataView by ValuePath because DataView.Find searches the sort column. It returns the key
    /// itself when no row matches or the items source is not a DataView. Setting Sort changes the
    /// row order for anything else bound to that view.
    /// </summary>
    public class ClampForeignKeyConverter : ForeignKeyConverter
    {
        public override object GetValueFromKey(object key, ForeignKeyConfiguration description)
        {
            if (key == null)
                return null;

            if (key == null)
                return null;
            System.Data.DataView dataView = description.ItemsSource as System.Data.DataView;
            if (dataView != null)
            {
                dataView.Sort = description.ValuePath;
                var clampIndex = dataView.Find(key);
                if (clampIndex < 0)
                    return key;

                return dataView[clampIndex][InstallClampSettingVM.ClampDescStr];
            }
            else
                return key;
        }
    }

    /// <summary>
    /// Same ID-to-description lookup, but the DataView comes from the converter parameter and is
    /// always sorted by ClampGUIDStr. A missing row gives null, not the key. ConvertBack always
    /// returns null, so the binding only works one way.
    /// </summary>
    public class NameConverter : System.Windows.Data.IValueConverter
    {
        object System.Windows.Data.IValueConverter.Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            System.Data.DataView dataView = parameter as System.Data.DataView;
            if (dataView == null)
                return null;
            dataView.Sort = InstallClampSettingVM.ClampGUIDStr;
            var clampIndex = dataView.Find(value);
            if (clampIndex < 0)
                return null;

            return dataView[clampIndex][InstallClampSettingVM.ClampDescStr];
        }

        object System.Windows.Data.IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
