/*
 * Backs a dialog for choosing and editing the steel section of one sub-part of an SH instance. The
 * constructor settles on one manufacturer code and loads that code's section family, filtered to
 * the sizes the part allows. It fills per-code maps with rows, column headers, titles and a backup
 * copy keyed by specification. SteelDataList, TitleList, HeaderList and the commands all reach
 * these maps through m_selectedSTLCode. Delete, copy, restore, import and cell edits set
 * m_modifiedFlag, which OK, double-click, select and export check before validating, writing the
 * family back or closing the window. Selecting a row rebuilds the preview geometry and the
 * property-grid info.
 */
namespace BelviLix.Plugins.SH.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows;
    using System.Windows.Controls;
    using System.Resources;
    using System.Collections.ObjectModel;
    using BelviLix.Plugins.SH.UI.Views;
    using BrabeRex;
    using ZalveZo;
    using System.Windows.Forms;
    using libxl;
    using System.Diagnostics.Contracts;
    using MessageBox = System.Windows.Forms.MessageBox;
    using DataGrid = System.Windows.Controls.DataGrid;
    using TextBox = System.Windows.Controls.TextBox;

    internal partial class SelectSteelVM : CBaseViewModel
    {
        /// <summary>
        /// Dialog caption read from resources; it is also the caption of most message boxes this
        /// view model shows.
        /// </summary>
        public string title { get; set; }
        public string newBtnName { get; set; }
        public string delteBtnName { get; set; }
        public string copyBtnName { get; set; }
        public string restoreBtnName { get; set; }
        public string OkBtnName { get; set; }
        public string CancelBtnName { get; set; }
        public string ExportBtnName { get; set; }
        public string ImportBtnName { get; set; }

        /// <summary>
        /// partNo chooses the sub-part whose properties and allowed specifications are used; a
        /// non-empty specName preselects the first row whose Specification matches it.
        /// </summary>
        public SelectSteelVM(SHInstance parentSH, int partNo, string specName)
        {
            m_subPartProperty = parentSH.GetSubPartPP(partNo);

            // 设置界面标题及各按钮
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            title = resManager.GetString("UI_SelectSteelDlgTitle");
            newBtnName = resManager.GetString("UI_SelectSteelDlgNewBtn");
            delteBtnName = resManager.GetString("UI_SelectSteelDlgDelBtn");
            copyBtnName = resManager.GetString("UI_SelectSteelDlgCopyBtn");
            restoreBtnName = resManager.GetString("UI_SelectSteelDlgRestoreDef");
            OkBtnName = resManager.GetString("UI_DlgOk");
            CancelBtnName = resManager.GetString("UI_DlgCancel");
            ExportBtnName = resManager.GetString("UI_SelectSteelDlgExportBtn");
            ImportBtnName = resManager.GetString("UI_SelectSteelDlgImportBtn");

            // Maps manufacturer code to library file name; a code must be a key here before its
            // section data can be loaded below.
            Dictionary<string, string> allManuCodeToSteelPaths = SHCommonSettings.SteelManuCodeToQSTLName;
            Dictionary<string, string> candidateManuCodeToSteelPaths = new Dictionary<string, string>();
            string strPartManuCode = m_subPartProperty.PartManufacturerCode;
            // An inserted part keeps its own code. If the code is a library key, it is used
            // directly. Otherwise it is searched for among the values of the code-to-name table,
            // and a match gives the code key to use.
            if (m_subPartProperty.IsPartManuCodeInit) // 部件已经插入
            {
                if (allManuCodeToSteelPaths.ContainsKey(strPartManuCode)) // 当前标准型钢包含部件厂商编码
                {
                    candidateManuCodeToSteelPaths.Add(strPartManuCode, allManuCodeToSteelPaths[strPartManuCode]);
                    m_selectedSTLCode = strPartManuCode;
                }
                else if (SHCommonSettings.SteelManuCodeToName.Values.Contains(strPartManuCode)) // 供应商导入
                {
                    // Takes the first entry whose name equals the part's code. The selected code
                    // is set even when that key has no library entry, and in that case no
                    // candidate is added and nothing is loaded for it.
                    foreach (KeyValuePair<string, string> item in SHCommonSettings.SteelManuCodeToName)
                    {
                        if (item.Value == strPartManuCode) // 找到对应的编码
                        {
                            if (allManuCodeToSteelPaths.ContainsKey(item.Key))
                            {
                                candidateManuCodeToSteelPaths.Add(item.Key, allManuCodeToSteelPaths[item.Key]);
                            }

                            m_selectedSTLCode = item.Key;
                            break;
                        }
                    }
                }

                // Neither lookup matched, so the part's raw code is shown in a warning and becomes
                // the only list entry. The constructor then returns before loading data, building
                // the backup or creating any command.
                if (null == m_selectedSTLCode)
                {
                    MessageBox.Show(resManager.GetString("UI_NoSteelStd") + " " + strPartManuCode, title);

                    m_STLCodeList.Add(strPartManuCode);
                    m_selectedSTLCode = strPartManuCode;
                    return;
                }
            }
            else // 部件未插入，优先以用户设定的为准；
            {
                // A part that is not inserted prefers its own code, then the global current
                // standard, then the first library key. Example: with keys {A, B}, part code C and
                // current standard B, B is chosen and becomes the only candidate.
                if (allManuCodeToSteelPaths.ContainsKey(strPartManuCode))
                {
                    m_selectedSTLCode = strPartManuCode;
                }
                else if (allManuCodeToSteelPaths.ContainsKey(SHCommonSettings.CurrentSteelStandard))
                {
                    m_selectedSTLCode = SHCommonSettings.CurrentSteelStandard;
                }
                else
                {
                    m_selectedSTLCode = allManuCodeToSteelPaths.Keys.ToList()[0];
                }
                candidateManuCodeToSteelPaths.Add(m_selectedSTLCode, allManuCodeToSteelPaths[m_selectedSTLCode]);
            }

            // Every branch above adds at most one candidate, so the loop below loads at most one
            // family.
            m_STLCodeList = candidateManuCodeToSteelPaths.Keys.ToList();
            foreach (KeyValuePair<string, string> item in candidateManuCodeToSteelPaths)
            {
                ObservableCollection<SHSteelSymbolProperty> steelDataList = new ObservableCollection<SHSteelSymbolProperty>();
                SHSteelFamily steelFamilyAndSymbol = null;
                string manuCode = item.Key;
                // A blank key is loaded using the current standard's code, but its results are
                // stored under the blank key itself, so later lookups by m_selectedSTLCode still
                // find them.
                if (string.IsNullOrWhiteSpace(manuCode))
                {
                    manuCode = SHCommonSettings.CurrentSteelStandard;
                }
                // If loading fails, this code gets no entry in any per-code map.
                if (SHCommonLogic.getSteelSectionDatas(manuCode, m_subPartProperty.PartFamily, ref steelFamilyAndSymbol))
                {
                    /// 筛选出符合规格的型材
                    if (parentSH.SymbolData.SubPartSpecEDList != null)
                    {
                        // Keeps only the sizes the sub-part's spec rules allow for this family
                        // code. SymbolDataList is replaced by the filtered dictionary, so the
                        // family stored in m_manuCodeToSteelFamily, which Select and Export pass
                        // to writeSteelSectionDatas, holds only those sizes.
                        Dictionary<int, SubPartSpecED> subPartSpecEDList = parentSH.SymbolData.SubPartSpecEDList;
                        if (subPartSpecEDList.ContainsKey(partNo)) 
                        {
                            SubPartSpecED subpartSpecED = subPartSpecEDList[partNo];
                            Dictionary<string, SHSteelSymbolProperty> avaiableSteelData = new Dictionary<string, SHSteelSymbolProperty>();
                            Dictionary<string, SHSteelSymbolProperty> allSteelData = steelFamilyAndSymbol.SymbolDataList;
                            string famliyCode = steelFamilyAndSymbol.FamilyData.Code;
                            foreach (KeyValuePair<string, SHSteelSymbolProperty> steelSymbol in allSteelData)
                            {
                                if (subpartSpecED.IsAvailableSpec(famliyCode, steelSymbol.Key))
                                {
                                    avaiableSteelData.Add(steelSymbol.Key, steelSymbol.Value);
                                }
                            }
                            steelFamilyAndSymbol.SymbolDataList = avaiableSteelData;
                        }
                    }

                    foreach (KeyValuePair<string, SHSteelSymbolProperty> symbolData in steelFamilyAndSymbol.SymbolDataList)
                    {
                        steelDataList.Add(symbolData.Value);
                    }
                    // The family, the rows, the titles and the headers are all stored under
                    // item.Key, so every per-code map shares the same key.
                    m_manuCodeToSteelFamily.Add(item.Key, steelFamilyAndSymbol);
                    m_manuCodeToSteelDataList.Add(item.Key, steelDataList);

                    // 添加列标题
                    Dictionary<string, string> paramAndDescs = SHCommonLogic.GetQmdParamAndDescs(steelFamilyAndSymbol.FamilyData.QmodelBufferFine);
                    // Titles are the parameter descriptions of the family's fine model. Each
                    // header is named by its parameter, shows "name description" as text and uses
                    // a double-typed cell.
                    m_manuCodeTotitleList.Add(item.Key, paramAndDescs.Values.ToList());
                    ObservableCollection<ColumnHeaderDef> tmpHeaderList = new ObservableCollection<ColumnHeaderDef>();
                    foreach (KeyValuePair<string, string> pad in paramAndDescs)
                    {
                        tmpHeaderList.Add(new ColumnHeaderDef { Name = pad.Key, Description = pad.Key + " " + pad.Value, TypeDesc = ColumnHeaderType.CB_Double });
                    }
                    m_manuCodeToHeaderList.Add(item.Key, tmpHeaderList);
                }
            }

            // index counts the rows before the match, so it ends at the matching row's position.
            // Example: rows X, Y, Z with specName Y give index 1. Setting SelectedSteel builds the
            // preview and info first, and setting the index selects the same row again.
            int index = 0;
            if (!string.IsNullOrEmpty(specName))
            {
                foreach (SHSteelSymbolProperty tmpSteelSymbol in SteelDataList)
                {
                    if (tmpSteelSymbol.Specification == specName)
                    {
                        SelectedSteel = tmpSteelSymbol;
                        SelectedSymbolIndex = index;
                        break;
                    }
                    index++;
                }
            }

            // Builds a deep backup for each code, keyed by specification. Each entry is a new
            // symbol object with the ID and name copied and a new parameter dictionary, so later
            // edits to the visible rows can be compared against it. When two rows share a
            // specification, only the first is kept.
            foreach (KeyValuePair<string, ObservableCollection<SHSteelSymbolProperty>> item in m_manuCodeToSteelDataList)
            {
                string manucode = item.Key;
                ObservableCollection<SHSteelSymbolProperty> steelDataList = item.Value;

                // 生成一个用来进行修改的HashTable(key：specification, value:SHSteelSymbolProperty)
                Dictionary<string, SHSteelSymbolProperty> tmp = new Dictionary<string, SHSteelSymbolProperty>();
                foreach (SHSteelSymbolProperty symbol in steelDataList)
                {
                    SHSteelSymbolProperty newSymbol = new SHSteelSymbolProperty();
                    newSymbol.ID = symbol.ID;
                    newSymbol.Specification = symbol.Specification;
                    newSymbol.ParaValues = new Dictionary<string, double>();
                    foreach (KeyValuePair<string, double> paraValue in symbol.ParaValues)
                    {
                        newSymbol.ParaValues.Add(paraValue.Key, paraValue.Value);
                    }
                    if (!tmp.ContainsKey(newSymbol.Specification))
                    {
                        tmp.Add(newSymbol.Specification, newSymbol);
                    }
                }
                m_bakManuCodeToSteelDataList.Add(manucode, tmp);

                // Rebuilt on each pass from the values of the sub-part's parameter map.
                // invalidSteelExist later reads each of these names from every row's values.
                m_partParameters = new List<string>();
                foreach (KeyValuePair<string, string> partParameter in m_subPartProperty.ParametersMap)
                {
                    m_partParameters.Add(partParameter.Value);
                }
            }

            // Delete, copy and select are enabled only while a row is selected; restore, export
            // and import always report true.
            m_DeleteCommand = new RelayCommand(param => this.DeleteCommandExecute(), param => this.CanDelete());

            m_CopyCommand = new RelayCommand(param => this.CopyCommandExecute(), param => this.CanCopy());

            m_RestoreCommand = new RelayCommand(param => this.RestoreCommandExecute(), param => this.CanRestore());

            m_SelectCommand = new RelayCommand(param => this.OnSelectCommandExecute(), param => this.CanSelect());

            m_ExportCommand = new RelayCommand(param => this.ExportCommandExecute(), param => this.CanExport());

            m_ImportCommand = new RelayCommand(param => this.ImportCommandExecute(), param => this.CanImport());

            // A freshly loaded library counts as unchanged and not yet validated.
            m_modifiedFlag = false;
            m_duplicateSpecExist = false;
            m_invalidParamValueExist = false;
        }
        private PropertyManageCls m_steelInfoProperties = null;
        private CSteelGeometry m_pGeom = null;
        private int m_selectedSymbolIndex = 0;
        // subPart的属性
        private SHSubPartProperty m_subPartProperty;
        // 型材符号
        private SHSteelSymbolProperty m_selectedSteelData;

        /// <summary>
        /// Per-code maps filled by the constructor and read through m_selectedSTLCode, so that code
        /// must be a key in each of them before the list properties are used.
        /// </summary>
        private Dictionary<string, SHSteelFamily> m_manuCodeToSteelFamily = new Dictionary<string, SHSteelFamily>();
        private Dictionary<string, ObservableCollection<ColumnHeaderDef>> m_manuCodeToHeaderList = new Dictionary<string, ObservableCollection<ColumnHeaderDef>>();
        private Dictionary<string, ObservableCollection<SHSteelSymbolProperty>> m_manuCodeToSteelDataList = new Dictionary<string, ObservableCollection<SHSteelSymbolProperty>>();
        /// <summary>
        /// Backup copies keyed by specification. Cell edits use them to catch duplicate names and
        /// to find which parameter value changed.
        /// </summary>
        private Dictionary<string, Dictionary<string, SHSteelSymbolProperty>> m_bakManuCodeToSteelDataList = new Dictionary<string, Dictionary<string, SHSteelSymbolProperty>>();
        private Dictionary<string, List<string>> m_manuCodeTotitleList = new Dictionary<string, List<string>>();
        /// <summary>
        /// The code the dialog works on; it keys every per-code map and names the file that restore
        /// and export use.
        /// </summary>
        private string m_selectedSTLCode;
        private List<string> m_STLCodeList = new List<string>();
        /// <summary>
        /// Rows of the selected code. The dictionary indexer throws KeyNotFoundException if that
        /// code has no loaded entry.
        /// </summary>
        public ObservableCollection<SHSteelSymbolProperty> SteelDataList
        {
            get
            {
                return m_manuCodeToSteelDataList[m_selectedSTLCode];
            }
            set
            {
                // Reference comparison, so a change is raised only when a different collection
                // instance is assigned.
                if (m_manuCodeToSteelDataList[m_selectedSTLCode] != value)
                {
                    m_manuCodeToSteelDataList[m_selectedSTLCode] = value;
                    this.OnPropertyChanged("SteelDataList");
                }
            }
        }

        // 型材标题
        public List<string> TitleList
        {
            get
            {
                return m_manuCodeTotitleList[m_selectedSTLCode];
            }
            set
            {
                if (m_manuCodeTotitleList[m_selectedSTLCode] != value)
                {
                    m_manuCodeTotitleList[m_selectedSTLCode] = value;
                    this.OnPropertyChanged("TitleList");
                }
            }
        }

        // !< 标题列列表
        public ObservableCollection<ColumnHeaderDef> HeaderList
        {
            get
            {
                return m_manuCodeToHeaderList[m_selectedSTLCode];
            }
            set
            {
                // Unlike the two list properties above, this setter raises a change even when the
                // same instance is assigned.
                m_manuCodeToHeaderList[m_selectedSTLCode] = value;
                this.OnPropertyChanged("HeaderList");
            }
        }

        public List<string> StandardSteelList
        {
            get
            {
                // A one-item list holding the display name of the selected code; the indexer
                // throws if that code is not in the name table.
                return new List<string> { SHCommonSettings.SteelManuCodeToName[m_selectedSTLCode] };
            }
        }

        /// Symbol属性
        public SHSteelSymbolProperty SelectedSteel
        {
            get
            {
                return m_selectedSteelData;
            }
            set
            {
                // The field is set first because resetGeometry and InitSteelPPInfo both read it.
                // With null, resetGeometry returns early and keeps the old preview, while
                // InitSteelPPInfo replaces the info object without raising SteelInfo.
                m_selectedSteelData = value;
                resetGeometry(true);
                InitSteelPPInfo();

                this.OnPropertyChanged("SelectedSteel");
            }
        }

        public string SelectedStandardSteel
        {
            get
            {
                // Gives null when the selected code has no display name, for example the raw part
                // code kept by the constructor's fallback.
                if (SHCommonSettings.SteelManuCodeToName.ContainsKey(m_selectedSTLCode))
                {
                    return SHCommonSettings.SteelManuCodeToName[m_selectedSTLCode];
                }
                return null;
            }

            set
            {
                string strSTLName = value;
                // Reverse lookup by display name. An unknown name leaves the code unchanged, but
                // the change is still raised.
                foreach (KeyValuePair<string, string> item in SHCommonSettings.SteelManuCodeToName)
                {
                    if (strSTLName == item.Value)
                    {
                        m_selectedSTLCode = item.Key;
                        break;
                    }
                }
                this.OnPropertyChanged("SelectedStandardSteel");
            }
        }

        #region "New Command"
        // New 命令暂不开放
        public bool CanNew()
        {
            return true;
        }

        #endregion

        #region "Delete Command"
        public ICommand DeleteCommand
        {
            get
            {
                return m_DeleteCommand;
            }
        }
        private RelayCommand m_DeleteCommand;

        /// <summary>
        /// After a Yes confirmation, removes the selected row from three places: the family, keyed
        /// by ID; the visible list, by reference; and the backup, by specification name. It then
        /// clears the selection.
        /// </summary>
        public void DeleteCommandExecute()
        {
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            if (MessageBox.Show(resManager.GetString("UI_SelectSteelDeleteItem"), resManager.GetString("UI_SelectSteelDeleteTitle"), System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }

            // The name is read before removal because the backup is keyed by it.
            string specName = m_selectedSteelData.Specification;
            m_manuCodeToSteelFamily[m_selectedSTLCode].SymbolDataList.Remove(m_selectedSteelData.ID);
            m_manuCodeToSteelDataList[m_selectedSTLCode].Remove(m_selectedSteelData);
            m_bakManuCodeToSteelDataList[m_selectedSTLCode].Remove(specName);

            // Clears the preview source and refreshes the info grid, since the removed row no
            // longer exists.
            this.SelectedSteel = null;

            m_modifiedFlag = true;
        }

        public bool CanDelete()
        {
            return (null != m_selectedSteelData);
        }
        #endregion

        #region "Copy Command"
        public ICommand CopyCommand
        {
            get
            {
                return m_CopyCommand;
            }
        }
        private RelayCommand m_CopyCommand;

        /// <summary>
        /// Clones the selected row twice: one copy goes to the family and the visible list, and a
        /// separate object goes to the backup so later edits can be compared against it. Both share
        /// the new ID.
        /// </summary>
        public void CopyCommandExecute()
        {
            if (null == m_selectedSteelData)
            {
                return;
            }

            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            // The new name is the old specification, a space and the localized resource text
            // "New". If that name is taken, a counter from 0 is appended. Example, with resource
            // text N: if "S1 N" is taken, try "S1 N0", then "S1 N1".
            string specName = m_selectedSteelData.Specification + " " + resManager.GetString("New");
            string specName_copy = specName;
            int specCntIndex = 0;
            // Name uniqueness is checked against the visible rows only.
            Dictionary<string, SHSteelSymbolProperty> tmpHash = new Dictionary<string, SHSteelSymbolProperty>();
            foreach (SHSteelSymbolProperty sp in SteelDataList)
            {
                if (!tmpHash.ContainsKey(sp.Specification))
                {
                    tmpHash.Add(sp.Specification, sp);
                }
            }
            while (tmpHash.ContainsKey(specName))
            {
                specName = string.Format("{0}{1}", specName_copy, specCntIndex++);
            }
            SHSteelSymbolProperty newSteel = null;
            SHSteelSymbolProperty newBakSteel = null;
            SHInstallLogic.CreateSteelSymbol(m_selectedSteelData, ref newSteel);
            SHInstallLogic.CreateSteelSymbol(m_selectedSteelData, ref newBakSteel);

            // specification作为字符串而不是int型；
            newSteel.Specification = specName;
            newBakSteel.Specification = specName;

            // Gives the backup copy the same ID, so both objects refer to one section; the family
            // dictionary is keyed by this ID.
            newBakSteel.ID = newSteel.ID;
            m_manuCodeToSteelFamily[m_selectedSTLCode].SymbolDataList.Add(newSteel.ID, newSteel);
            m_manuCodeToSteelDataList[m_selectedSTLCode].Add(newSteel);
            m_bakManuCodeToSteelDataList[m_selectedSTLCode].Add(newBakSteel.Specification, newBakSteel);
            // Selecting the copy shows its preview and info at once.
            this.SelectedSteel = newSteel;

            m_modifiedFlag = true;
        }

        public bool CanCopy()
        {
            return (null != m_selectedSteelData);
        }
        #endregion

        #region "Restore Command"
        public ICommand RestoreCommand
        {
            get
            {
                return m_RestoreCommand;
            }
        }
        private RelayCommand m_RestoreCommand;

        /// <summary>
        /// Replaces the selected code's rows with those from a default file: the library's full
        /// path name with "bak" appended. Example: if the full name is D/a.qstl, it reads
        /// D/a.qstlbak.
        /// </summary>
        public void RestoreCommandExecute()
        {
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            // Without resources no prompt can be shown, so nothing is restored.
            if (null == resManager)
            {
                return;
            }

            if (MessageBox.Show(resManager.GetString("UI_RestoreDefStlLibOrNot"), resManager.GetString("UI_RestoreDefTitle"), System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return;
            }
            string sourFullName = SHCommonSettings.SHQSTLFullName(SHCommonSettings.GetQSTLNameByManufacturer(m_selectedSTLCode));
            string defSteelFile = sourFullName + "bak";
            // If there is no default file, nothing changes and no message is shown. If the file
            // exists but fails to load, the rows stay as they are, yet the selection is cleared
            // and the library is marked modified.
            if (File.Exists(defSteelFile))
            {
                SHSteelFamily steelFamilyAndSymbol = null;
                if (SHCommonLogic.getSteelSectionDatasByPath(defSteelFile, m_subPartProperty.PartFamily, ref steelFamilyAndSymbol))
                {
                    m_manuCodeToSteelFamily[m_selectedSTLCode] = steelFamilyAndSymbol;
                    // Clears and refills the same collection instance, so the bound collection
                    // object stays the same and only its contents change.
                    m_manuCodeToSteelDataList[m_selectedSTLCode].Clear();
                    foreach (KeyValuePair<string, SHSteelSymbolProperty> symbolData in steelFamilyAndSymbol.SymbolDataList)
                    {
                        m_manuCodeToSteelDataList[m_selectedSTLCode].Add(symbolData.Value);
                    }
                }

                this.SelectedSteel = null;

                m_modifiedFlag = true;
            }
        }

        public bool CanRestore()
        {
            return true;
        }
        #endregion

        #region "Select Command"
        public ICommand SelectCommand
        {
            get
            {
                return m_SelectCommand;
            }
        }
        private RelayCommand m_SelectCommand;

        public void OnSelectCommandExecute()
        {
            // Writes the selected code's family only when something changed and the last
            // validation found neither a duplicate name nor an invalid value. Those two flags are
            // set by invalidSteelExist and duplicateSpecNameExist.
            if (!m_modifiedFlag || m_duplicateSpecExist || m_invalidParamValueExist)
            {
                return;
            }

            SHCommonLogic.writeSteelSectionDatas(null, m_manuCodeToSteelFamily[m_selectedSTLCode]);
        }

        public bool CanSelect()
        {
            return (null != m_selectedSteelData);
        }
        #endregion

        #region "Export Command"
        public ICommand ExportCommand
        {
            get
            {
                return m_ExportCommand;
            }
        }
        private RelayCommand m_ExportCommand;

        /// <summary>
        /// Asks for a target .qstl path, writes any pending changes to the library, then copies the
        /// library file to that path. The modified flag is cleared only after a successful copy.
        /// </summary>
        public void ExportCommandExecute()
        {
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            string selectedPath = null;
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "QSTL file|*.qstl";
                saveFileDialog.FileName = m_selectedSTLCode + ".qstl";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                // A cancelled dialog returns here, so selectedPath is always set past this block.
                DialogResult retVal = saveFileDialog.ShowDialog();
                if (retVal != DialogResult.OK)
                {
                    return;
                }
                selectedPath = saveFileDialog.FileName.ToString();
            }

            if (null == selectedPath)
            {
                MessageBox.Show(resManager.GetString("UI_EmptySelectedPath"), resManager.GetString("UI_WaringTitle"));
                return;
            }

            string dir = Path.GetDirectoryName(selectedPath);
            // The permission warning is built before the try so both access-related catches can
            // show it with the target folder.
            string warnwno = string.Format(resManager.GetString("Warning_NoWriteAccess"), dir);

            try
            {
                if (m_modifiedFlag)
                {
                    SHCommonLogic.writeSteelSectionDatas(null, m_manuCodeToSteelFamily[m_selectedSTLCode]);
                }
                // File.Copy without overwrite throws IOException when the destination exists, so
                // an existing target is deleted first.
                if (File.Exists(selectedPath))
                {
                    File.Delete(selectedPath);
                }
                // The source is the QSTL file of the selected code, or of CurrentSteelStandard when
                // the code is blank. If that file is absent, the method returns without a message.
                string exportCode = string.IsNullOrWhiteSpace(m_selectedSTLCode) ? SHCommonSettings.CurrentSteelStandard : m_selectedSTLCode;
                string defFileName = SHCommonSettings.SHQSTLFullName(SHCommonSettings.GetQSTLNameByManufacturer(exportCode));
                if (!File.Exists(defFileName))
                {
                    return;
                }
                File.Copy(defFileName, selectedPath);
                MessageBox.Show(string.Format(resManager.GetString("UI_SelectSteelExportSucc"), selectedPath), title);
                m_modifiedFlag = false;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(warnwno, title);
            }
            catch (System.Security.SecurityException)
            {
                MessageBox.Show(warnwno, title);
            }
            catch (Exception)
            {
                MessageBox.Show(resManager.GetString("UI_SelectSteelExportFailed"), title);
            }
}

        public bool CanExport()
        {
            return true;
        }
        #endregion

        #region "Import Command"
        public ICommand ImportCommand
        {
            get
            {
                return m_ImportCommand;
            }
        }
        private RelayCommand m_ImportCommand;

        /// <summary>
        /// Loads a user-chosen .qstl file for the part's family and replaces the selected code's
        /// family and visible rows with its contents. The library file is not written here; the
        /// change is only marked as modified.
        /// </summary>
        public void ImportCommandExecute()
        {
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            string selectedPath = null;
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.Filter = "QSTL file|*.qstl";
                openFileDialog.RestoreDirectory = true;
                openFileDialog.FilterIndex = 1;
                // If the dialog is cancelled, selectedPath stays null. Path.GetDirectoryName(null)
                // then returns null and File.Exists(null) returns false, so the method ends
                // without a message.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    selectedPath = openFileDialog.FileName.ToString();
                    if (null == selectedPath || !File.Exists(selectedPath))
                    {
                        return;
                    }
                }
            }

            string dir = Path.GetDirectoryName(selectedPath);
            string warnwno = string.Format(resManager.GetString("Warning_NoWriteAccess"), dir);

            try
            {
                if (File.Exists(selectedPath))
                {
                    SHSteelFamily steelFamilyAndSymbol = null;
                    // If the file cannot be parsed for this family, nothing changes and no message
                    // is shown.
                    if (SHCommonLogic.getSteelSectionDatasByPath(selectedPath, m_subPartProperty.PartFamily, ref steelFamilyAndSymbol))
                    {
                        m_manuCodeToSteelFamily[m_selectedSTLCode] = steelFamilyAndSymbol;
                        m_manuCodeToSteelDataList[m_selectedSTLCode].Clear();
                        foreach (KeyValuePair<string, SHSteelSymbolProperty> symbolData in steelFamilyAndSymbol.SymbolDataList)
                        {
                            m_manuCodeToSteelDataList[m_selectedSTLCode].Add(symbolData.Value);
                        }
                        this.SelectedSteel = null;

                        m_modifiedFlag = true;

                        // 导入成功
                        MessageBox.Show(resManager.GetString("UI_SelectSteelImportSucc"), title);
                    }
                }
            }
            catch (UnauthorizedAccessException )
            {
                MessageBox.Show(warnwno, title);
            }
            catch (System.Security.SecurityException )
            {
                MessageBox.Show(warnwno, title);
            }
            catch (Exception)
            {
                MessageBox.Show(resManager.GetString("UI_SelectSteelImportFailed"), title);
            }
        }

        public bool CanImport()
        {
            return true;
        }
        #endregion
        #region "Steel Info"
        public PropertyManageCls SteelInfo
        {
            get
            {
                return m_steelInfoProperties;
            }
            private set
            {
                m_steelInfoProperties = value;
                this.OnPropertyChanged("SteelInfo");
            }
        }

        public CSteelGeometry PreviewGeometry
        {
            get
            {
                return m_pGeom;
            }
            private set
            {
                m_pGeom = value;
                this.OnPropertyChanged("PreviewGeometry");
            }
        }

        public int SelectedSymbolIndex
        {
            get
            {
                return m_selectedSymbolIndex;
            }
            // Values outside the row range, such as -1, are stored but leave SelectedSteel
            // unchanged.
            set
            {
                m_selectedSymbolIndex = value;
                if ((m_selectedSymbolIndex >= 0) && (m_selectedSymbolIndex < SteelDataList.Count))
                {
                    SelectedSteel = SteelDataList[m_selectedSymbolIndex];
                }
            }
        }

        /// <summary>
        /// Rebuilds the preview from the family's fine model. It disposes the old 3D and 2D
        /// geometries, gives each view its own stream over ToArray of the fine buffer, applies
        /// every parameter of the selected row to both views, and raises PreviewGeometry. restZoom
        /// is passed on to the new geometry.
        /// </summary>
        private void resetGeometry(bool restZoom = false)
        {
            // The indexer throws if the selected code was never loaded; a null family or no
            // selected row leaves the preview as it was.
            SHSteelFamily steelFamilyAndSymbol = m_manuCodeToSteelFamily[m_selectedSTLCode];
            if (steelFamilyAndSymbol == null || m_selectedSteelData == null)
            {
                return;
            }
            SHSteel tmpSteel = new SHSteel();
            tmpSteel.FamilyData = steelFamilyAndSymbol.FamilyData;
            tmpSteel.SymbolData = m_selectedSteelData;
            if (m_pGeom != null)
            {
                m_pGeom.Geometry3D.Dispose();
                m_pGeom.Geometry2D.Dispose();
            }

            m_pGeom = new CSteelGeometry();
            m_pGeom.RestZoom = restZoom;
            MemoryStream msFine = new MemoryStream(tmpSteel.FamilyData.QmodelBufferFine.ToArray());
            m_pGeom.Geometry3D.setQModel(ref msFine);
            m_pGeom.Geometry3D.useOriginalPictureOrigin();
            MemoryStream msPlainFull = new MemoryStream(tmpSteel.FamilyData.QmodelBufferFine.ToArray());
            m_pGeom.Geometry2D.setQModel(ref msPlainFull);
            m_pGeom.Geometry2D.useOriginalPictureOrigin();
            // PREV is set on the 2D view only and before the row's parameters, so a row parameter
            // with the same name would replace it.
            m_pGeom.Geometry2D.setQmodelParameterValue("PREV", 1);

            foreach (KeyValuePair<string, double> paraValue in tmpSteel.SymbolData.ParaValues)
            {
                m_pGeom.Geometry3D.setQmodelParameterValue(paraValue.Key, paraValue.Value);
                m_pGeom.Geometry2D.setQmodelParameterValue(paraValue.Key, paraValue.Value);
            }

            m_pGeom.ShSteel = tmpSteel;
            this.OnPropertyChanged("PreviewGeometry");
        }

        private void InitSteelPPInfo()
        {
            SHSteelSymbolProperty steelsymbol = this.SelectedSteel;
            m_steelInfoProperties = new PropertyManageCls();
            // Hooks the grid callback so edits to listed section values can mark the library
            // modified.
            m_steelInfoProperties.PropertyValueChanged = new PropertyChanged(resetSteelInfoByPropertyGrid);
            if (steelsymbol != null)
            {
                foreach (Property item in CSteelPropertys.ConvertToProperties(steelsymbol))
                {
                    m_steelInfoProperties.Add(item);
                }
                // SteelInfo is raised only when a row exists; with no row, the field holds an
                // empty list without notifying.
                this.OnPropertyChanged("SteelInfo");
            }
        }

        /// <summary>
        /// Only changes to the listed section values mark the library modified. Names are matched
        /// by substring, so any property name containing one of them counts.
        /// </summary>
        /// <summary>
        /// Takes a section's edited sizes: every size must be a positive number, or the edit is
        /// refused (false) and the caller puts the old value back.
        /// </summary>
        private bool resetSectionData(SHSteelSymbolProperty symbol)
        {
            // Example: values {10, 0.5} pass, while {10, 0} or one NaN fail; an empty dictionary
            // passes.
            foreach (double value in symbol.ParaValues.Values)
            {
                if (double.IsNaN(value) || double.IsInfinity(value) || value <= 0)
                    return false;
            }
            return true;
        }

        private void resetSteelInfoByPropertyGrid(Property property)
        {
            // 根据指标进行判断是否修改Flag置为true
            if (property.Name.Contains(CSteelPropertys.SectionAreaName)
                || property.Name.Contains(CSteelPropertys.SectionSyName)
                || property.Name.Contains(CSteelPropertys.SectionSzName)
                || property.Name.Contains(CSteelPropertys.SectionIyName)
                || property.Name.Contains(CSteelPropertys.SectionIzName)
                || property.Name.Contains(CSteelPropertys.SectionTwName)
                || property.Name.Contains(CSteelPropertys.SectionTfName)
                || property.Name.Contains(CSteelPropertys.UnitWeightName))
            {
                m_modifiedFlag = true;
            }
        }
        #endregion

        /// 型材修改
        public void SteelData_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // 防止单击也被算做更改
            if (!this.isManualEditCommit)
            {
                // CommitEdit can raise this event again for the same row. The flag makes that
                // nested call skip this block, and the commit lets the bound row hold the edited
                // values before they are read below.
                isManualEditCommit = true;
                DataGrid grid = (DataGrid)sender;
                grid.CommitEdit(DataGridEditingUnit.Row, true);
                isManualEditCommit = false;
            }

            // Rows that are not section symbols, such as a placeholder row, are ignored.
            SHSteelSymbolProperty selectedSymbol = e.Row.Item as SHSteelSymbolProperty;
            if (selectedSymbol == null)
            {
                return;
            }

            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            string tmpstr = resManager.GetString("UI_Specification");

            // 如果是Specification的修改
            if (String.Compare(e.Column.Header.ToString(), tmpstr) == 0)
            {
                // The Specification column is found by comparing its header with the localized
                // UI_Specification text, and the new name is read from the editing TextBox.
                var textbox = e.EditingElement as TextBox;
                string nextSpecification = textbox.Text;
                string specification = selectedSymbol.Specification;
                // Empty or unchanged text is ignored. A name already in the backup is refused with
                // a warning, and the method returns without changing the backup or the flag.
                if (selectedSymbol.Specification != nextSpecification && nextSpecification != "")
                {
                    if (m_bakManuCodeToSteelDataList[m_selectedSTLCode].ContainsKey(nextSpecification))
                    {
                        MessageBox.Show(resManager.GetString("Warning_DuplicateSpecName"), resManager.GetString("UI_WaringTitle"));
                        return;
                    }
                    selectedSymbol.Specification = nextSpecification;
                    // Moves the backup entry from the old key to the new one and renames it, so
                    // later lookups by Specification still find it; reselecting the row refreshes
                    // the preview and info.
                    if (m_bakManuCodeToSteelDataList[m_selectedSTLCode].ContainsKey(specification))
                    {
                        SHSteelSymbolProperty tmpProperty = m_bakManuCodeToSteelDataList[m_selectedSTLCode][specification];
                        tmpProperty.Specification = nextSpecification;
                        m_bakManuCodeToSteelDataList[m_selectedSTLCode].Add(nextSpecification, tmpProperty);
                        m_bakManuCodeToSteelDataList[m_selectedSTLCode].Remove(specification);
                        this.SelectedSteel = selectedSymbol;
                    }
                    m_modifiedFlag = true;
                }
            }
            else
            {

                // 在输入各项参数数值时才会引发选择改变，进行几何面的刷新
                if (m_bakManuCodeToSteelDataList[m_selectedSTLCode].ContainsKey(selectedSymbol.Specification))
                {
                    SHSteelSymbolProperty symbol = selectedSymbol;
                    // Raises a change of the index property so bindings reread it after the edit.
                    OnPropertyChanged("SelectedSymbolIndex");

                    SHSteelSymbolProperty bakSymbol = m_bakManuCodeToSteelDataList[m_selectedSTLCode][selectedSymbol.Specification];
                    // 修改记录
                    if (symbol.ParaValues.Count == bakSymbol.ParaValues.Count)
                    {
                        // Compares each backed-up value with the row's current value. The first
                        // difference above 0.0001 is handled and the method returns, so one edit
                        // commits at most one parameter. Example: backup 10.0 and row 10.00005
                        // count as unchanged, while row 12 is handled.
                        foreach (KeyValuePair<string, double> bakSymDat in bakSymbol.ParaValues)
                        {
                            string paraName = bakSymDat.Key;
                            double curValue = bakSymDat.Value;
                            if (symbol.ParaValues.ContainsKey(paraName))
                            {
                                double nextValue = symbol.ParaValues[paraName];
                                if (Math.Abs(nextValue - curValue) > 0.0001)
                                {
                                    m_modifiedFlag = true;
                                    // If any value in the row is not a positive finite number,
                                    // only this changed parameter is put back. The backup then
                                    // takes the row's value, new or restored, and reselecting
                                    // refreshes the preview and info.
                                    if (!resetSectionData(symbol))
                                    {
                                        symbol.ParaValues[paraName] = curValue;
                                        MessageBox.Show(resManager.GetString("UI_ValueNotInRange"));
                                    }

                                    bakSymbol.ParaValues[paraName] = symbol.ParaValues[paraName];
                                    this.SelectedSteel = symbol;
                                    return;
                                }
                            }
                            else
                            {
                                // A parameter missing from the row, or a count mismatch below,
                                // marks the library modified without syncing the backup.
                                m_modifiedFlag = true;
                                return;
                            }
                        }
                    }
                    else
                    {
                        m_modifiedFlag = true;
                        return;
                    }
                }
                else
                {
                    // The row's specification has no backup entry, so the edit is only recorded as
                    // a change.
                    m_modifiedFlag = true;
                }
            }
        }

        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stores the window so OK and double-click can close it, and centers it in the work
            // area. Example: a work area of 1920x1040 and a window of 800x600 give Left 560 and
            // Top 220.
            m_installWnd = sender as Window;

            //屏幕的工作区域
            System.Windows.Rect workArea = System.Windows.SystemParameters.WorkArea;
            //布局屏幕中心
            if (m_installWnd != null)
            {
                m_installWnd.Left = (workArea.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workArea.Height - m_installWnd.Height) / 2;
            }
        }

        /// <summary>
        /// Sets m_duplicateSpecExist to whether any two rows share a Specification, using
        /// case-sensitive ordinal matching, and stops at the first repeat.
        /// </summary>
        private bool duplicateSpecNameExist()
        {
            Dictionary<string, SHSteelSymbolProperty> tmpHash = new Dictionary<string, SHSteelSymbolProperty>();
            foreach (SHSteelSymbolProperty sp in SteelDataList)
            {
                if (!tmpHash.ContainsKey(sp.Specification))
                {
                    tmpHash.Add(sp.Specification, sp);
                }
                else
                {
                    m_duplicateSpecExist = true;
                    return true;
                }
            }
            m_duplicateSpecExist = false;
            return false;
        }

        /// <summary>
        /// Checks rows in order: first for a duplicate name, then for any part parameter whose
        /// absolute value is under 0.01. The first failure sets only its own flag, fills warning
        /// and returns true. Both flags are cleared only when every row passes. Example: 0.005
        /// fails, while -0.5 passes this check.
        /// </summary>
        private bool invalidSteelExist(ref string warning)
        {
            ResourceManager resManager = SHCommonSettings.SHResourceManager;
            string integrityCheckWarn = resManager.GetString("Warning_DuplicateSpecName");
            string valueCheckWarn = resManager.GetString("SteelUI_Warning_InvalidValue");
            Dictionary<string, SHSteelSymbolProperty> tmpHash = new Dictionary<string, SHSteelSymbolProperty>();
            foreach (SHSteelSymbolProperty sp in SteelDataList)
            {
                // 1. 重名判断
                if (!tmpHash.ContainsKey(sp.Specification))
                {
                    tmpHash.Add(sp.Specification, sp);
                }
                else
                {
                    m_duplicateSpecExist = true;
                    warning = integrityCheckWarn;
                    return true;
                }

                // 2. 零值判断
                foreach (string partParameter in m_partParameters)
                {
                    // Every row must have each part parameter name as a key, or the dictionary
                    // indexer throws KeyNotFoundException.
                    if (Math.Abs(sp.ParaValues[partParameter]) < 0.01)
                    {
                        m_invalidParamValueExist = true;
                        warning = valueCheckWarn;
                        return true;
                    }
                }
            }
            m_duplicateSpecExist = false;
            m_invalidParamValueExist = false;
            return false;
        }
        /// <summary>
        /// Validates only when something changed. On failure it shows the warning and keeps the
        /// dialog open; on success it sets DialogResult to true and closes. This handler does not
        /// call OnSelectCommandExecute.
        /// </summary>
        public void OnOkClicked(object sender, RoutedEventArgs e)
        {
            string warning = "";
            if (m_modifiedFlag && invalidSteelExist(ref warning))
            {
                ResourceManager resManager = SHCommonSettings.SHResourceManager;
                MessageBox.Show(warning, resManager.GetString("UI_WaringTitle"));
                return;
            }
            

            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }

        public void SteelData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DataGrid dataGrid = sender as DataGrid;
                // With no current column, the index is -1, which fails the first-column check
                // below.
                int curindex = (dataGrid != null && dataGrid.CurrentCell.Column != null) ? dataGrid.CurrentCell.Column.DisplayIndex : -1;
                // Acts only on a double-click with exactly one selected row, keyboard focus inside
                // the grid and the current cell in the first displayed column.
                if (dataGrid == null || dataGrid.SelectedItems == null || dataGrid.SelectedItems.Count != 1 || !dataGrid.IsKeyboardFocusWithin || curindex != 0)
                {
                    return;
                }

                if (m_installWnd == null)
                {
                    return;
                }

                string warning = "";
                if (m_modifiedFlag && invalidSteelExist(ref warning))
                {
                    ResourceManager resManager = SHCommonSettings.SHResourceManager;
                    MessageBox.Show(warning, resManager.GetString("UI_WaringTitle"));
                    return;
                }
                // After validating as OK does, it writes the family and closes with true, so a
                // double-click both selects and saves.
                OnSelectCommandExecute();
    
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }

        /// <summary>
        /// Exposes m_modifiedFlag to code outside the view model, for example after the dialog
        /// closes.
        /// </summary>
        public bool GetModifedFlag()
        {
            return m_modifiedFlag;
        }

        /// <summary>
        /// Set by copy, delete, restore, import and section edits; cleared only by the constructor
        /// and by a successful export.
        /// </summary>
        private bool m_modifiedFlag;
        /// <summary>
        /// Results of the last validation; OnSelectCommandExecute refuses to write while either is
        /// true.
        /// </summary>
        private bool m_duplicateSpecExist;
        private List<string> m_partParameters;
        private bool m_invalidParamValueExist;

        #region 事件处理
        /// <summary>
        /// Re-entrance guard for the row commit in SteelData_CellEditEnding.
        /// </summary>
        private bool isManualEditCommit = false;
        /// <summary>
        /// Null until Window_Loaded runs; while null, OK and double-click cannot close the dialog.
        /// </summary>
        private Window m_installWnd;
        #endregion
    }
}
