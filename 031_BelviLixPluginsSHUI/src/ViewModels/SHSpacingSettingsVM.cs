/*
 * Edits support spacing values for one MEP system through a WPF dialog. The constructor flattens a
 * nested dictionary (support system ID, then material ID, then a list of spacing records) into one
 * DataTable, and a DataView filtered to the current system/material pair feeds the grid. The
 * combo-box handlers change that pair and rewrite the filter, while add, copy, delete and recover
 * change rows of the shared table rather than the dictionary. On OK, pending grid edits are
 * committed, SetSupportSpacingInfo rebuilds the dictionary from every table row, and the result is
 * written out through SHCommonLogic. Every filter expression is built from m_curSupportSystem and
 * m_curSupportMaterial.
 */
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;
using Xceed.Wpf.DataGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using ComboBox = System.Windows.Controls.ComboBox;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Data context for the SHSpacingSettings window. The public methods with event-handler
    /// signatures take control events, and buttons reach the four ICommand properties.
    /// </summary>
    public class SHSpacingSettingsVM : CBaseViewModel
    {
        /// <summary>
        /// Window this model serves. Its SupportSpacingGrid is used to commit in-progress edits
        /// before rows are read or removed, and cmbMaterial is reset when the system changes.
        /// </summary>
        BelviLix.Plugins.SH.UI.Views.SHSpacingSettings m_wd;
        DataRowView m_selectedData;
        /// <summary>
        /// Rows chosen in the grid, rebuilt on every selection change. Add copies element 0, and
        /// Delete's CanExecute depends on this being non-empty.
        /// </summary>
        ObservableCollection<DataRowView> m_selectedItemsSupport;
        /// <summary>
        /// Used only to pick the defaults branch on recovery and the save target on OK. It never
        /// enters a filter expression.
        /// </summary>
        int m_curMepSystem;
        /// <summary>
        /// IDs of the displayed pair. Every RowFilter and Select expression is built from them, so
        /// they must match the combo selection.
        /// </summary>
        int m_curSupportSystem;
        int m_curSupportMaterial;
        ObservableCollection<SupportSystem> m_supportSystem;
        ObservableCollection<SupportMaterial> m_supportMaterial;
        /// <summary>
        /// Materials met anywhere in the dictionary, across all systems. Copy resolves names here,
        /// and SetSupportSpacingInfo maps material IDs back to names with it.
        /// </summary>
        List<SupportMaterial> m_allSupportMaterial;
        DataView m_supportSpacingView;
        /// <summary>
        /// Holds "HorDiameter ASC" and is used only by Table.Select in Add and Recover; the view
        /// itself has no sort. The column is a string column, so ordering is textual, e.g. "100"
        /// sorts before "25".
        /// </summary>
        string m_supportViewSort;
        RelayCommand m_onOkButton;
        RelayCommand m_onCopyButton;
        RelayCommand m_onAddButton;
        RelayCommand m_onDeleteButton;

        /// <summary>
        /// Assigned once in InitSupportSpacingDataView. Later changes alter its RowFilter and Table
        /// instead of replacing the view.
        /// </summary>
        public DataView SupportSpacingDataView
        {
            get
            { return m_supportSpacingView; }
            set
            {
                m_supportSpacingView = value;
                OnPropertyChanged("SupportSpacingDataView");
            }
        }

        public ObservableCollection<DataRowView> SelectedItemsSupport
        {
            get { return m_selectedItemsSupport; }
            set { m_selectedItemsSupport = value; }
        }

        public ObservableCollection<SupportSystem> SupportSystemList
        {
            get { return m_supportSystem; }
            set
            {
                m_supportSystem = value; OnPropertyChanged("SupportSystemList");
            }
        }

        public ObservableCollection<SupportMaterial> SupportMaterialList
        {
            get { return m_supportMaterial; }
            set { m_supportMaterial = value; OnPropertyChanged("SupportMaterialList"); }
        }
        /// <summary>
        /// Working nested dictionary: support system ID maps to material ID, which maps to a
        /// spacing list. It is the constructor's argument until SetSupportSpacingInfo swaps in a
        /// rebuilt instance.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> m_supportSpacingDict;
        SupportSystem m_selectedSystem;
        SupportMaterial m_selectedMaterial;
        public SupportSystem CurSupportSystem
        {
            get { return m_selectedSystem; }
            set { m_selectedSystem = value; OnPropertyChanged("CurSupportSystem"); }
        }

        public SupportMaterial CurSupportMaterial
        {
            get { return m_selectedMaterial; }
            set { m_selectedMaterial = value; OnPropertyChanged("CurSupportMaterial"); }
        }


        /// <summary>
        /// Order matters. InitSupportSpacingDataView builds the system and material lists and
        /// selections, and InitAllSupportMaterialList then reads the same dictionary. The Delete
        /// command is enabled only while grid rows are selected.
        /// </summary>
        public SHSpacingSettingsVM(BelviLix.Plugins.SH.UI.Views.SHSpacingSettings wnd, Dictionary<int, Dictionary<int, List<SHSupportSpacing>>> SHSpacingDict,
            int curMepSystem, int curSystem, int curMaterial)
        {
            m_wd = wnd;
            m_curMepSystem = curMepSystem;
            m_supportSpacingDict = SHSpacingDict;
            m_curSupportSystem = curSystem;
            m_curSupportMaterial = curMaterial;
            InitSupportSpacingDataView();
            InitAllSupportMaterialList();
            m_onOkButton = new RelayCommand(param => this.OkCommandExecute());
            m_onCopyButton = new RelayCommand(param => this.CopyCommandExecute());
            m_onAddButton = new RelayCommand(param => this.AddCommandExecute());
            m_onDeleteButton = new RelayCommand(param => this.DeleteCommandExecute(), param => this.CanDeleteCommand());
        }

        /// <summary>
        /// Adds a SupportMaterial for each material entry of every system, named from that entry's
        /// first spacing record; an entry with an empty list throws on [0]. A null dictionary
        /// leaves the list empty.
        /// </summary>
        void InitAllSupportMaterialList()
        {
            m_allSupportMaterial = new List<SupportMaterial>();
            if (m_supportSpacingDict == null)
                return;
            List<int> materialIDList = new List<int>();
            foreach (var systemSpacingDict in m_supportSpacingDict)
            {
                foreach (var materialSpacingEntry in systemSpacingDict.Value)
                {
                    if (materialIDList.Contains(materialSpacingEntry.Key))
                        continue;
                    SupportMaterial material = new SupportMaterial();
                    material.MaterialId = materialSpacingEntry.Key;
                    material.LocalName = materialSpacingEntry.Value[0].Material;
                    m_allSupportMaterial.Add(material);
                }
            }

        }
        /// <summary>
        /// Builds the nine-column table. Diameter is stored as text in both HorDiameter and
        /// VerDiameter, and spacing values are doubles. When the dictionary is null or empty, the
        /// lists and the view stay unset.
        /// </summary>
        void InitSupportSpacingDataView()
        {
            DataTable table = new DataTable();
            DataColumn column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = SpacingTableKey.Settings_GUID;
            table.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = SpacingTableKey.SupportSpacing_SHSystem;
            table.Columns.Add(column);//SupportSystem

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = SpacingTableKey.SupportSpacing_Material;//SupportMaterial
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = SpacingTableKey.SupportSpacing_HorDiameter;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = SpacingTableKey.SupportSpacing_HorSpacing;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = SpacingTableKey.SupportSpacing_HorInsSpacing;
            table.Columns.Add(column);


            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = SpacingTableKey.SupportSpacing_VerDiameter;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = SpacingTableKey.SupportSpacing_VerSpacing;
            table.Columns.Add(column);

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = SpacingTableKey.SupportSpacing_VerInsSpacing;
            table.Columns.Add(column);

            //fill datatable with value
            if (m_supportSpacingDict != null && m_supportSpacingDict.Count > 0)
            {
                // The setters raise PropertyChanged so the combos rebind. SupportMaterialList must
                // be assigned here because the material loop below adds through its backing field.
                SupportMaterialList = new ObservableCollection<SupportMaterial>();
                SupportSystemList = new ObservableCollection<SupportSystem>();
                List<int> systemIDList = new List<int>();
                // Adds one row per spacing record. A system is listed once, on its first material
                // entry, named by that entry's first record, and the one matching curSystem
                // becomes the selection through the field, so no notification is raised.
                foreach (var spacingIter in m_supportSpacingDict)
                {

                    foreach (var data in spacingIter.Value)
                    {
                        foreach (var singleSpacing in data.Value)
                        {
                            DataRow dataRow = table.NewRow();
                            dataRow[SpacingTableKey.SupportSpacing_SHSystem] = spacingIter.Key;
                            dataRow[SpacingTableKey.SupportSpacing_Material] = data.Key;
                            dataRow[SpacingTableKey.Settings_GUID] = singleSpacing.Guid;
                            dataRow[SpacingTableKey.SupportSpacing_HorDiameter] = singleSpacing.Diameter;
                            dataRow[SpacingTableKey.SupportSpacing_HorSpacing] = singleSpacing.HorSpacing;
                            dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing] = singleSpacing.HorInsSpacing;
                            dataRow[SpacingTableKey.SupportSpacing_VerDiameter] = singleSpacing.Diameter;
                            dataRow[SpacingTableKey.SupportSpacing_VerSpacing] = singleSpacing.VerSpacing;
                            dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing] = singleSpacing.VerInsSpacing;
                            table.Rows.Add(dataRow);
                        }

                        if (systemIDList.Contains(spacingIter.Key))
                            continue;
                        SupportSystem supportSystem = new SupportSystem();
                        supportSystem.SystemId = spacingIter.Key;
                        supportSystem.LocalName = data.Value[0].System;
                        SupportSystemList.Add(supportSystem);
                        systemIDList.Add(spacingIter.Key);
                        if (m_curSupportSystem == supportSystem.SystemId)
                        {
                            m_selectedSystem = supportSystem;
                        }
                    }
                }

                //初始化combox
                foreach (var item in m_supportSpacingDict[m_curSupportSystem])
                {
                    // The material combo lists only materials of the current system. The indexer
                    // above throws KeyNotFoundException if the constructor's curSystem is not a
                    // key.
                    SupportMaterial material = new SupportMaterial();
                    material.MaterialId = item.Key;
                    material.LocalName = item.Value[0].Material;
                    m_supportMaterial.Add(material);
                    if (m_curSupportMaterial == material.MaterialId)
                    {
                        m_selectedMaterial = material;
                    }
                }

                // Filter for the current pair; for example, system 3 and material 5 give "SHSystem
                // = '3' AND Material = 5". The same format is rebuilt wherever the pair changes.
                string selectstring = string.Format("{0} = '{1}' AND {2} = {3}", SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem, SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);
                m_supportViewSort = string.Format("{0} ASC", SpacingTableKey.SupportSpacing_HorDiameter);
                SupportSpacingDataView = new DataView(table, selectstring, null, DataViewRowState.CurrentRows);
            }
        }


        public System.Windows.Input.ICommand OkCommand
        {
            get
            { return m_onOkButton; }
        }
        public System.Windows.Input.ICommand OnCommandCopy
        {
            get
            {
                return m_onCopyButton;
            }
        }
        public System.Windows.Input.ICommand OnCommandAdd
        {
            get
            { return m_onAddButton; }
        }

        public System.Windows.Input.ICommand OnCommandDelete
        {
            get
            { return m_onDeleteButton; }
        }

        /// <summary>
        /// Commits the grid's in-progress edit first so the last typed cell is in the table. It
        /// then rebuilds the dictionary from all rows, not only the filtered ones, and writes it
        /// for m_curMepSystem.
        /// </summary>
        public void OkCommandExecute()
        {
            m_wd.SupportSpacingGrid.CurrentContext.EndEdit();

            SetSupportSpacingInfo();

            //save to qpd
            SHCommonLogic.writeSHSupportSpacingToQPD(m_curMepSystem, m_supportSpacingDict);
        }


        /// <summary>
        /// Shows AddSHSpacing to get a system name and a material name, then resolves each to an
        /// ID, creating a new ID when the name is unknown. If both names exist and already hold
        /// spacings, the view only switches to that pair. Otherwise the rows of the pair shown
        /// before the dialog are copied under the new pair with one fresh Guid, added to both the
        /// table and the dictionary, and the filter moves to the new pair. Any dialog result other
        /// than true leaves everything unchanged.
        /// </summary>
        public void CopyCommandExecute()
        {


            AddSHSpacing addSpacingFrm = new AddSHSpacing();
            AddSHSpacingVM cview = new AddSHSpacingVM(addSpacingFrm);
            addSpacingFrm.Owner = m_wd;
            addSpacingFrm.DataContext = cview;
            //弹出对话框需要输入
            var result = addSpacingFrm.ShowDialog();

            if (result != true)
                return;

            string solutionName = cview.SolutionName;
            string materialName = cview.MaterialName;

            int solutionID = -1;
            //从列表中找对应的solutionID
            foreach (SupportSystem systemSetting in m_supportSystem)
            {
                if (systemSetting.LocalName == solutionName)
                {
                    solutionID = systemSetting.SystemId;
                    CurSupportSystem = systemSetting;
                }
            }

            //更新QPD下的ID
            var exists = false;
            // exists is true here when the system name was not found. The ID starts at 1 and is
            // passed by ref to getMaxSpacingQlgID; the value it leaves becomes the new system ID,
            // which is registered with QLGIn and appended to the combo list.
            if (solutionID == -1)
            {
                exists = true;
                solutionID = 1;
                SHCommonLogic.getMaxSpacingQlgID(ref solutionID);
                SHCommonLogic.QLGIn(solutionID, solutionName, solutionName);

                //update list
                SupportSystem supportSystem = new SupportSystem();
                supportSystem.SystemId = solutionID;
                supportSystem.LocalName = solutionName;
                SupportSystemList.Add(supportSystem);
                CurSupportSystem = supportSystem;
            }

            int materialID = -1;
            SupportMaterial supportMaterial = null;
            // Names are matched across all systems and the first match is copied into a new
            // object, so it is not the same instance as any combo item.
            foreach (SupportMaterial materialSetting in m_allSupportMaterial)
            {
                if (materialSetting.LocalName == materialName)
                {
                    SupportMaterial tempMaterial = new SupportMaterial();
                    tempMaterial.MaterialId = materialSetting.MaterialId;
                    tempMaterial.LocalName = materialSetting.LocalName;
                    materialID = materialSetting.MaterialId;
                    supportMaterial = tempMaterial;
                    break;
                }
            }

            //更新QPD下的ID
            bool materialExists = false;
            // Uses the same creation path for an unknown material, and materialExists is true when
            // the name was new. The new material joins m_allSupportMaterial so
            // SetSupportSpacingInfo can name it later.
            if (materialID == -1)
            {
                materialExists = true;
                materialID = 1;
                SHCommonLogic.getMaxSpacingQlgID(ref materialID);
                SHCommonLogic.QLGIn(materialID, materialName, materialName);

                //update list
                SupportMaterial material = new SupportMaterial();
                material.MaterialId = materialID;
                material.LocalName = materialName;
                supportMaterial = material;
                m_allSupportMaterial.Add(material);

            }

            // For a new system the material combo shows only the chosen material. For a known
            // system, the material is appended unless its ID is already listed.
            if (exists)
            {
                SupportMaterialList.Clear();
                SupportMaterialList.Add(supportMaterial);
            }
            else
            {
                bool existsInSupportMaterialList = false;
                foreach (SupportMaterial materialTemp in SupportMaterialList)
                {
                    if (materialTemp.MaterialId == supportMaterial.MaterialId)
                    {
                        existsInSupportMaterialList = true;
                        break;
                    }
                }

                if (!existsInSupportMaterialList)
                {
                    SupportMaterialList.Add(supportMaterial);
                }
            }
            // Both branches above leave an item with this ID in the list, so First finds it.
            CurSupportMaterial = SupportMaterialList.First(m => m.MaterialId == supportMaterial.MaterialId);


            // When the system and material are both known and already have an entry, only the pair
            // and the filter change and no rows are copied. For example, names matching system 2
            // and material 7 that already has spacings just display (2, 7).
            if (!exists && !materialExists)
            {
                if (m_supportSpacingDict.ContainsKey(solutionID))
                {
                    var materialSpacingDict = m_supportSpacingDict[solutionID];
                    if (materialSpacingDict.ContainsKey(materialID))
                    {
                        m_curSupportSystem = solutionID;
                        m_curSupportMaterial = materialID;
                        SupportSpacingDataView.RowFilter = string.Format("{0} = '{1}' AND {2} = {3}",
                            SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
                            SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);
                        return;
                    }
                }
            }




            // Takes 32 uppercase hex digits and cuts them to 30. One value is shared by all copied
            // rows.
            string guid = System.Guid.NewGuid().ToString("N").ToUpper().Substring(0, 30);

            // m_curSupportSystem and m_curSupportMaterial still hold the pair displayed before the
            // dialog, so that pair is the copy source and must be present in the dictionary. For
            // example, showing (3, 5) and entering an existing system with ID 3 plus a new
            // material given ID 12 copies every (3, 5) record to (3, 12).
            var copiedSpacings = m_supportSpacingDict[m_curSupportSystem][m_curSupportMaterial];
            List<SHSupportSpacing> newSpacings = new List<SHSupportSpacing>();
            foreach (var supportSpacing in copiedSpacings)
            {
                SHSupportSpacing singleSpacing = new SHSupportSpacing();
                singleSpacing.Guid = guid;
                singleSpacing.Diameter = supportSpacing.Diameter;
                // Names come from the selections set above, not from the source records.
                singleSpacing.Material = CurSupportMaterial.LocalName;
                singleSpacing.System = CurSupportSystem.LocalName;

                singleSpacing.HorSpacing = supportSpacing.HorSpacing;
                singleSpacing.HorInsSpacing = supportSpacing.HorInsSpacing;
                singleSpacing.VerSpacing = supportSpacing.VerSpacing;
                singleSpacing.VerInsSpacing = supportSpacing.VerInsSpacing;

                newSpacings.Add(singleSpacing);

                DataRow dataRow = SupportSpacingDataView.Table.NewRow();
                dataRow[SpacingTableKey.SupportSpacing_SHSystem] = solutionID;
                dataRow[SpacingTableKey.SupportSpacing_Material] = materialID;
                dataRow[SpacingTableKey.Settings_GUID] = singleSpacing.Guid;
                dataRow[SpacingTableKey.SupportSpacing_HorDiameter] = singleSpacing.Diameter;
                dataRow[SpacingTableKey.SupportSpacing_HorSpacing] = singleSpacing.HorSpacing;
                dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing] = singleSpacing.HorInsSpacing;
                dataRow[SpacingTableKey.SupportSpacing_VerDiameter] = singleSpacing.Diameter;
                dataRow[SpacingTableKey.SupportSpacing_VerSpacing] = singleSpacing.VerSpacing;
                dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing] = singleSpacing.VerInsSpacing;

                SupportSpacingDataView.Table.Rows.Add(dataRow);
            }

            //update dict
            if (m_supportSpacingDict.ContainsKey(solutionID))
            {
                var materialSpacingDict = m_supportSpacingDict[solutionID];
                if (materialSpacingDict.ContainsKey(materialID))
                {
                    materialSpacingDict[materialID].AddRange(newSpacings);
                }
                else
                {
                    materialSpacingDict.Add(materialID, newSpacings);
                }
            }
            else
            {
                m_supportSpacingDict.Add(solutionID, new Dictionary<int, List<SHSupportSpacing>>());
                m_supportSpacingDict[solutionID].Add(materialID, newSpacings);
            }

            // The new pair becomes current, so the filter shows only the copies.
            m_curSupportSystem = solutionID;
            m_curSupportMaterial = materialID;

            var rowfilterstring = string.Format("{0} = '{1}' AND {2} = {3}",
 SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
 SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);
            SupportSpacingDataView.RowFilter = rowfilterstring;
        }

        /// <summary>
        /// With no selection, adds a row to the current pair that copies system, material and Guid
        /// from the pair's first row in sort order and sets every value to 0; nothing is added when
        /// the pair has no rows. With a selection, duplicates the first selected row, Guid
        /// included. Neither path touches the dictionary.
        /// </summary>
        public void AddCommandExecute()
        {
            if (m_selectedItemsSupport == null || m_selectedItemsSupport.Count == 0)
            {
                var selectstring = string.Format("{0} = '{1}' AND {2} = {3}",
            SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
            SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);
                // Table.Select searches the whole table with the same expression the view uses.
                DataRow[] foundRows = m_supportSpacingView.Table.Select(selectstring, m_supportViewSort);
                if (foundRows == null || foundRows.Length == 0)
                    return;

                DataRow selectedRow = foundRows.FirstOrDefault();

                DataRow dataRow = m_supportSpacingView.Table.NewRow();
                dataRow[SpacingTableKey.SupportSpacing_SHSystem] = selectedRow[SpacingTableKey.SupportSpacing_SHSystem];
                dataRow[SpacingTableKey.SupportSpacing_Material] = selectedRow[SpacingTableKey.SupportSpacing_Material];
                dataRow[SpacingTableKey.Settings_GUID] = selectedRow[SpacingTableKey.Settings_GUID] as string;
                dataRow[SpacingTableKey.SupportSpacing_HorDiameter] = 0;
                dataRow[SpacingTableKey.SupportSpacing_HorSpacing] = 0;
                dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing] = 0;
                dataRow[SpacingTableKey.SupportSpacing_VerDiameter] = 0;
                dataRow[SpacingTableKey.SupportSpacing_VerSpacing] = 0;
                dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing] = 0;

                SupportSpacingDataView.Table.Rows.Add(dataRow);
                return;
            }
            // Only the first selected item is used, even if several are selected.
            DataRowView selectData = m_selectedItemsSupport[0];
            DataRow row = selectData.Row;
            if (row == null)
            {
                return;
            }

            DataRow newRow = m_supportSpacingView.Table.NewRow();
            newRow[SpacingTableKey.SupportSpacing_SHSystem] = row[SpacingTableKey.SupportSpacing_SHSystem];
            newRow[SpacingTableKey.SupportSpacing_Material] = row[SpacingTableKey.SupportSpacing_Material];
            newRow[SpacingTableKey.Settings_GUID] = row[SpacingTableKey.Settings_GUID] as string;
            newRow[SpacingTableKey.SupportSpacing_HorDiameter] = row[SpacingTableKey.SupportSpacing_HorDiameter];
            newRow[SpacingTableKey.SupportSpacing_HorSpacing] = row[SpacingTableKey.SupportSpacing_HorSpacing];
            newRow[SpacingTableKey.SupportSpacing_HorInsSpacing] = row[SpacingTableKey.SupportSpacing_HorInsSpacing];
            newRow[SpacingTableKey.SupportSpacing_VerDiameter] = row[SpacingTableKey.SupportSpacing_VerDiameter];
            newRow[SpacingTableKey.SupportSpacing_VerSpacing] = row[SpacingTableKey.SupportSpacing_VerSpacing];
            newRow[SpacingTableKey.SupportSpacing_VerInsSpacing] = row[SpacingTableKey.SupportSpacing_VerInsSpacing];

            SupportSpacingDataView.Table.Rows.Add(newRow);
        }

        /// <summary>
        /// CanExecute for Delete is true only while the grid has reported selected rows.
        /// </summary>
        public bool CanDeleteCommand()
        {
            return m_selectedItemsSupport != null && m_selectedItemsSupport.Count > 0;
        }

        /// <summary>
        /// Asks for confirmation in a Windows Forms Yes/No box with resource texts, and No returns
        /// with nothing removed. The loop ends after its first pass, so one row, the first
        /// selected, is taken out of the table. The dictionary changes only on OK.
        /// </summary>
        public void DeleteCommandExecute()
        {
            m_wd.SupportSpacingGrid.CurrentContext.EndEdit();

            var pManager = SHCommonSettings.SHResourceManager;
            if (System.Windows.Forms.MessageBox.Show(pManager.GetString("Warning_DeleteSpacing"), pManager.GetString("UI_WaringTitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            if (m_selectedItemsSupport == null || m_selectedItemsSupport.Count == 0)
                return;

            foreach (var rowView in m_selectedItemsSupport)
            {
                m_supportSpacingView.Table.Rows.Remove(rowView.Row);
                break;
            }
        }
        /// <summary>
        /// Stores the row whose edit begins. e.Item is cast directly, so only DataRowView items are
        /// expected.
        /// </summary>
        public void SupportSpacingDataView_EditBeginning(object sender, DataGridItemEventArgs e)
        {
            DataRowView dataRowView = (System.Data.DataRowView)e.Item;
            m_selectedData = dataRowView;
        }

        /// <summary>
        /// Replaces the displayed pair's rows with the defaults from readSupportSpacingQPD(true),
        /// whose result is keyed by MEP system, then support system, then material. If any key
        /// level is missing, it returns with the table unchanged. Rows of other pairs are not
        /// touched.
        /// </summary>
        public void SupportOnRecoverAllRowClicked(object sender, RoutedEventArgs e)
        {
            m_wd.SupportSpacingGrid.CurrentContext.EndEdit();

            var pManager = SHCommonSettings.SHResourceManager;
            if (System.Windows.Forms.MessageBox.Show(pManager.GetString("Warning_RecoverSpacing"), pManager.GetString("UI_WaringTitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            //get default spacing value
            var systemMaterialSpacingDictCompany = SHCommonLogic.readSupportSpacingQPD(true);

            if (!systemMaterialSpacingDictCompany.ContainsKey(m_curMepSystem))
                return;
            var systemMaterialSpacingCompany = systemMaterialSpacingDictCompany[m_curMepSystem];
            if (!systemMaterialSpacingCompany.ContainsKey(m_curSupportSystem))
                return;
            var materialSpacingDictCompany = systemMaterialSpacingCompany[m_curSupportSystem];
            if (!materialSpacingDictCompany.ContainsKey(m_curSupportMaterial))
                return;

            // The defaults list is copied, so the loop below iterates this copy rather than the
            // returned list object.
            var listCompany = new List<SHSupportSpacing>(materialSpacingDictCompany[m_curSupportMaterial]);

            //先过滤当前显示出来的值，把表格中这些值清除了
            string rowfilterstring = string.Format("{0} = '{1}' AND {2} = {3}",
             SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
             SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);

            // The matches are collected into an array first, so removing them does not disturb the
            // enumeration.
            DataRow[] foundRows = m_supportSpacingView.Table.Select(rowfilterstring, m_supportViewSort);
            foreach (var foundRow in foundRows)
            {
                m_supportSpacingView.Table.Rows.Remove(foundRow);
            }

            //最后把公司的默认值重新更新到表格中
            foreach (var spacing in listCompany)
            {
                DataRow dataRow = m_supportSpacingView.Table.NewRow();

                dataRow[SpacingTableKey.SupportSpacing_SHSystem] = m_curSupportSystem;
                dataRow[SpacingTableKey.SupportSpacing_Material] = m_curSupportMaterial;
                dataRow[SpacingTableKey.Settings_GUID] = spacing.Guid;
                dataRow[SpacingTableKey.SupportSpacing_HorDiameter] = spacing.Diameter;
                dataRow[SpacingTableKey.SupportSpacing_HorSpacing] = spacing.HorSpacing;
                dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing] = spacing.HorInsSpacing;
                dataRow[SpacingTableKey.SupportSpacing_VerDiameter] = spacing.Diameter;
                dataRow[SpacingTableKey.SupportSpacing_VerSpacing] = spacing.VerSpacing;
                dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing] = spacing.VerInsSpacing;

                SupportSpacingDataView.Table.Rows.Add(dataRow);
            }


            m_supportSpacingView.RowFilter = rowfilterstring;


            m_wd.SupportSpacingGrid.CurrentContext.EndEdit();
        }

        /// <summary>
        /// When a different system is picked, refills the material combo from that system's
        /// dictionary entry, makes its first material current and filters to it. The system must be
        /// a key with at least one material, or the indexer or [0] throws. Picking the same system
        /// changes nothing.
        /// </summary>
        public void SupportSystemComboBox_DropDownClosed(object sender, EventArgs e)
        {
            int value = (((sender as ComboBox).SelectedValue) as SupportSystem).SystemId;
            if (value == m_curSupportSystem)
                return;

            m_curSupportSystem = value;
            //过滤Material
            SupportMaterialList.Clear();
            var materialSpacing = m_supportSpacingDict[m_curSupportSystem];
            foreach (var item in materialSpacing)
            {
                SupportMaterial material = new SupportMaterial();
                material.MaterialId = item.Key;
                material.LocalName = item.Value[0].Material;
                SupportMaterialList.Add(material);
            }

            m_curSupportMaterial = SupportMaterialList[0].MaterialId; ;

            var rowfilterstring = string.Format("{0} = '{1}' AND {2} = {3}",
                SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
               SpacingTableKey.SupportSpacing_Material, m_supportMaterial[0].MaterialId);
            SupportSpacingDataView.RowFilter = rowfilterstring;
            // Aligns the material combo with the current material, which was changed here in code.
            m_wd.cmbMaterial.SelectedIndex = 0;
        }

        /// <summary>
        /// Makes the picked material current and refilters, keeping the system part as it is.
        /// </summary>
        public void SupportMaterialComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            m_curSupportMaterial = (comboBox.SelectedValue as SupportMaterial).MaterialId;
            var rowfilterstring = string.Format("{0} = '{1}' AND {2} = {3}",
                SpacingTableKey.SupportSpacing_SHSystem, m_curSupportSystem,
               SpacingTableKey.SupportSpacing_Material, m_curSupportMaterial);
            SupportSpacingDataView.RowFilter = rowfilterstring;

        }

        /// <summary>
        /// Rebuilds the selection on each change by clearing it and adding the selected items of
        /// every context in e.SelectionInfos. The collection stays null until the first selection
        /// event.
        /// </summary>
        public void SupportSpacingDataView_SelectionChanged(object sender, DataGridSelectionChangedEventArgs e)
        {
            if (m_selectedItemsSupport == null)
            {
                m_selectedItemsSupport = new ObservableCollection<DataRowView>();
            }
            m_selectedItemsSupport.Clear();
            foreach (SelectionInfo info in e.SelectionInfos)
            {
                foreach (DataRowView data in info.DataGridContext.SelectedItems)
                {
                    m_selectedItemsSupport.Add(data);
                }
            }
        }

        /// <summary>
        /// Folds every table row, including rows of pairs not on screen, into a new nested
        /// dictionary keyed by system ID and then material ID, with records in table row order.
        /// Names are looked up by ID in m_allSupportMaterial and m_supportSystem, and an ID with no
        /// entry leaves the name null. It returns true on every path that completes.
        /// </summary>
        public bool SetSupportSpacingInfo()
        {
            var retSupportSpacing = new Dictionary<int, Dictionary<int, List<SHSupportSpacing>>>();

            foreach (DataRow dataRow in m_supportSpacingView.Table.Rows)
            {
                int systemId = (int)dataRow[SpacingTableKey.SupportSpacing_SHSystem];
                int materialId = (int)dataRow[SpacingTableKey.SupportSpacing_Material];
                var spacing = new SHSupportSpacing();
                spacing.Guid = dataRow[SpacingTableKey.Settings_GUID] as string;
                foreach (var item in m_allSupportMaterial)
                {
                    if (item.MaterialId == materialId)
                    {
                        spacing.Material = item.LocalName;
                        break;
                    }
                }

                foreach (var item in m_supportSystem)
                {
                    if (item.SystemId == systemId)
                    {
                        spacing.System = item.LocalName;
                        break;
                    }
                }

                // Diameter is read from HorDiameter only, and VerDiameter is not read back.
                spacing.Diameter = dataRow[SpacingTableKey.SupportSpacing_HorDiameter] as string;
                // An empty spacing cell reads as 0.0.
                if (dataRow[SpacingTableKey.SupportSpacing_HorSpacing] is DBNull || (dataRow[SpacingTableKey.SupportSpacing_HorSpacing] as string) == "")
                {
                    spacing.HorSpacing = 0.0;
                }
                else
                {
                    spacing.HorSpacing = (double)dataRow[SpacingTableKey.SupportSpacing_HorSpacing];
                }

                // These three columns treat only DBNull as 0.0.
                spacing.HorInsSpacing = dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing] is DBNull ? 0.0 : (double)dataRow[SpacingTableKey.SupportSpacing_HorInsSpacing];
                spacing.VerSpacing = dataRow[SpacingTableKey.SupportSpacing_VerSpacing] is DBNull ? 0.0 : (double)dataRow[SpacingTableKey.SupportSpacing_VerSpacing];
                spacing.VerInsSpacing = dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing] is DBNull ? 0.0 : (double)dataRow[SpacingTableKey.SupportSpacing_VerInsSpacing];


                if (retSupportSpacing.ContainsKey(systemId))
                {
                    var currentMaterialSpacing = retSupportSpacing[systemId];
                    if (currentMaterialSpacing.ContainsKey(materialId))
                    {
                        currentMaterialSpacing[materialId].Add(spacing);
                    }
                    else
                    {
                        List<SHSupportSpacing> singleSpacing = new List<SHSupportSpacing>();
                        singleSpacing.Add(spacing);
                        currentMaterialSpacing.Add(materialId, singleSpacing);
                    }
                }
                else
                {
                    retSupportSpacing.Add(systemId, new Dictionary<int, List<SHSupportSpacing>>());
                    var currentMaterialSpacing = retSupportSpacing[systemId];
                    currentMaterialSpacing.Add(materialId, new List<SHSupportSpacing>());
                    currentMaterialSpacing[materialId].Add(spacing);
                }
            }

            // Clear empties the dictionary object given to the constructor, so any other holder of
            // that reference sees it empty. The field then points at the new dictionary, which
            // OkCommandExecute writes.
            m_supportSpacingDict.Clear();
            m_supportSpacingDict = retSupportSpacing;

            return true;
        }

    }

}
