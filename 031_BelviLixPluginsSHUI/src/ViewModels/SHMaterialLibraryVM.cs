/*
 * Backs a material library window with three editable tables: material densities split into five
 * lists (pipe, pipe medium, pipe insulation, duct, duct insulation), duct thickness rows grouped
 * under named types, and electrical unit mass rows grouped under named types. The constructor
 * loads each table from its own config file and keeps only entries whose language matches
 * SHCommonSettings.CurrentLanguage. A tree in the view sets TabIndex, which picks the density list
 * that the add and delete buttons act on. The two type selectors swap the visible row collection
 * out of a name-to-rows dictionary. Saving first ends pending grid edits, then writes the
 * current-language entries and re-appends the other-language entries read back from the same file,
 * and finally closes the window with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Text;
using BelviLix.Plugins.SH.UI.Views;
using QuanoZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Holds every editable collection of the window and the window reference itself, so the view
    /// calls its public handlers directly and binds to its properties.
    /// </summary>
    internal class SHMaterialLibraryVM : CBaseViewModel
    {
        /// <summary>
        /// Starts at 3, so before the tree selects anything, both the add and the delete handler
        /// act on DuctDatas.
        /// </summary>
        private int m_tabIndex = 3;
        /// <summary>
        /// The three loads are independent, and each reads its own file. The density load always
        /// leaves five non-null collections. The other two leave an empty type list and a null row
        /// list when their file yields null.
        /// </summary>
        public SHMaterialLibraryVM()
        {
            InitializeDensityTable();
            InitDuctThicknessTable();
            InitElectricalUnitMassTable();
        }

        /// <summary>
        /// Keeps the sender as the window that later owns the child dialogs and is closed on save,
        /// then centres it on the work area. For example, a work area 1920 wide and a window 800
        /// wide give Left = (1920 - 800) / 2 = 560. If the sender is not a Window, the field stays
        /// null, so saving neither ends grid edits nor closes anything.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
            Rect rc = System.Windows.SystemParameters.WorkArea;
            if (m_installWnd != null)
            {
                m_installWnd.Left = (rc.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (rc.Height - m_installWnd.Height) / 2;

                m_installWnd.Activate();
            }

        }

        #region Tab
        /// <summary>
        /// Selects the density list for the add and delete buttons: 0 pipe, 1 pipe medium, 2 pipe
        /// insulation, 3 duct, 4 duct insulation. Any other value makes both buttons fall back to
        /// the pipe list.
        /// </summary>
        public int TabIndex
        {
            get
            {
                return m_tabIndex;
            }
            set
            {
                m_tabIndex = value;
                OnPropertyChanged("TabIndex");
            }
        }
        /// <summary>
        /// Only tree items that carry a Tag change the tab, so items without one leave the current
        /// target list in place. The Tag text must parse as an int, or int.Parse throws.
        /// </summary>
        public void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem treeCurrentItem = (TreeViewItem)((TreeView)sender).SelectedItem;

            if (treeCurrentItem.Tag != null)
            {
                TabIndex = int.Parse(treeCurrentItem.Tag.ToString());
            }
        }
        #endregion

        #region GridDatas

        /// <summary>
        /// Bound to the selected row of the pipe grid. The value -1 means no row is selected, and
        /// the delete handler checks for it before RemoveAt.
        /// </summary>
        public int SelectPipeGridIndex
        {
        	get { return m_selectPipeGridIndex; }
            set
            {
                m_selectPipeGridIndex = value;
                OnPropertyChanged("SelectPipeGridIndex");
            }
        }

        public int SelectPipeMediumIndex
        {
        	get { return m_selectPipeMediumIndex; }
            set
            {
                m_selectPipeMediumIndex = value;
                OnPropertyChanged("SelectPipeMediumIndex");
            }
        }

        public int SelectPipeInsulationIndex
        {
        	get { return m_selectPipeInsulationIndex; }
            set
            {
                m_selectPipeInsulationIndex = value;
                OnPropertyChanged("SelectPipeInsulationIndex");
            }
        }

        public int SelectDuctGridIndex
        {
        	get { return m_selectDuctGridIndex; }
            set
            {
                m_selectDuctGridIndex = value;
                OnPropertyChanged("SelectDuctGridIndex");
            }
        }

        public int SelectDuctInsulationIndex
        {
        	get { return m_selectDuctInsulationIndex; }
            set
            {
                m_selectDuctInsulationIndex = value;
                OnPropertyChanged("SelectDuctInsulationIndex");
            }
        }

        /// <summary>
        /// InitializeDensityTable assigns the backing fields of these five collections directly,
        /// without raising change notifications. Code that reloads them must raise the
        /// notifications itself, as RestoreDefaultDensityData does.
        /// </summary>
        public ObservableCollection<XMLMaterial> PipeGridDatas
        {
            get
            {
                return m_PipeGridDatas;
            }
            set
            {
                m_PipeGridDatas = value;
                OnPropertyChanged("PipeGridDatas");
            }
        }

        public ObservableCollection<XMLMaterial> PipeMediumDatas
        {
            get
            {
                return m_PipeMediumDatas;
            }
            set
            {
                m_PipeMediumDatas = value;
                OnPropertyChanged("PipeMediumDatas");
            }
        }

        public ObservableCollection<XMLMaterial> PipeInsulationDatas
        {
            get
            {
                return m_PipeInsulationDatas;
            }
            set
            {
                m_PipeInsulationDatas = value;
                OnPropertyChanged("PipeInsulationDatas");
            }
        }

        public ObservableCollection<XMLMaterial> DuctDatas
        {
            get
            {
                return m_DuctDatas;
            }
            set
            {
                m_DuctDatas = value;
                OnPropertyChanged("DuctDatas");
            }
        }

        public ObservableCollection<XMLMaterial> DuctInsulationDatas
        {
            get
            {
                return m_DuctInsulationDatas;
            }
            set
            {
                m_DuctInsulationDatas = value;
                OnPropertyChanged("DuctInsulationDatas");
            }
        }

        /// <summary>
        /// A null result means the file could not be read. The collections are then left
        /// empty.
        /// </summary>
        private void InitializeDensityTable()
        {
            List<XMLDenTem> DensityTemplates = SHDenComfig.GetAllDenTemplates(SHCommonSettings.SHDensitylConfigFileName());
            if (DensityTemplates == null)
            {
                DensityTemplates = new List<XMLDenTem>();
            }

            InitializeDensityTable(DensityTemplates);
        }

        /// <summary>
        /// Creates five new collections on every call, so a reload discards all unsaved edits. A
        /// template whose language differs from the current one is skipped. Templates that share a
        /// material type append into the same list, and a template whose type matches none of the
        /// five keys is dropped. For example, two current-language pipe templates with 3 and 2
        /// materials give PipeGridDatas 5 entries.
        /// </summary>
        private void InitializeDensityTable(List<XMLDenTem> DensityTemplates)
        {
            m_PipeGridDatas = new ObservableCollection<XMLMaterial>();
            m_PipeMediumDatas = new ObservableCollection<XMLMaterial>();
            m_PipeInsulationDatas = new ObservableCollection<XMLMaterial>();
            m_DuctDatas = new ObservableCollection<XMLMaterial>();
            m_DuctInsulationDatas = new ObservableCollection<XMLMaterial>();

            if (DensityTemplates != null)
            {
                foreach (XMLDenTem denTem in DensityTemplates)
                {
                    if (XMLDenTem.ConvertToEnum(denTem.Language) != SHCommonSettings.CurrentLanguage)
                    {
                        continue;
                    }

                    // The material type key decides the target list. Note that the branch order
                    // here (pipe, insulation, medium) differs from the collection order, which
                    // does not matter because each key maps to exactly one list.
                    if (denTem.MaterialType == TK.LOAD_PIPE_MATERIAL_KEY)
                    {
                        foreach (XMLMaterial material in denTem.Materials)
                        {
                            m_PipeGridDatas.Add(material);
                        }
                    }
                    else if (denTem.MaterialType == TK.LOAD_PIPE_INSULATION_MATERIAL_KEY)
                    {
                        foreach (XMLMaterial material in denTem.Materials)
                        {
                            m_PipeInsulationDatas.Add(material);
                        }
                    }
                    else if (denTem.MaterialType == TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY)
                    {
                        foreach (XMLMaterial material in denTem.Materials)
                        {
                            m_PipeMediumDatas.Add(material);
                        }
                    }
                    else if (denTem.MaterialType == TK.LOAD_DUCT_MATERIAL_KEY)
                    {
                        foreach (XMLMaterial material in denTem.Materials)
                        {
                            m_DuctDatas.Add(material);
                        }
                    }
                    else if (denTem.MaterialType == TK.LOAD_DUCT_INSULATION_MATERIAL_KEY)
                    {
                        foreach (XMLMaterial material in denTem.Materials)
                        {
                            m_DuctInsulationDatas.Add(material);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the names already in the target list and passes them to AddDensityVM. If the
        /// dialog returns true, the handler appends a material built from the dialog's name and
        /// density. The id is a new GUID in "N" format, which is 32 hex digits without hyphens.
        /// </summary>
        public void ButtonDensitylAdd_Click(object sender, EventArgs e)
        {
            // This initial value is what the switch leaves in place when m_tabIndex is outside 0
            // to 4.
            ObservableCollection<XMLMaterial> materials = PipeGridDatas;
            switch (m_tabIndex)
            {
                case 0: materials = PipeGridDatas; break;
                case 1: materials = PipeMediumDatas; break;
                case 2: materials = PipeInsulationDatas; break;
                case 3: materials = DuctDatas; break;
                case 4: materials = DuctInsulationDatas; break;
            }

            List<string> materialNameList = new List<string>();
            foreach (XMLMaterial name in materials)
            {
                materialNameList.Add(name.Name);
            }

            AddDensity addDensity = new AddDensity();
            AddDensityVM AddDensityModel = new AddDensityVM(materialNameList, addDensity);
            // Setting Owner to the stored window keeps the dialog tied to the library window.
            // ShowDialog blocks until the dialog closes, so the model is read only after the user
            // has finished.
            addDensity.Owner = m_installWnd;

            addDensity.DataContext = AddDensityModel;
            bool? bFlag = addDensity.ShowDialog();

            if (bFlag.Value)
            {
                Guid guid = Guid.NewGuid();
                materials.Add(new XMLMaterial(guid.ToString("N"), AddDensityModel.Name, AddDensityModel.Density));
            }
        }

        /// <summary>
        /// Removes the row at the bound selection index of the active tab's list. A -1 index,
        /// meaning no selection, removes nothing. The default branch mirrors the add handler's
        /// fallback to the pipe list for out-of-range tab values.
        /// </summary>
        public void ButtonDensityDelete_Click(object sender, EventArgs e)
        {
            switch (m_tabIndex)
            {
                case 0:
                    if (SelectPipeGridIndex >= 0)
                    {
                        PipeGridDatas.RemoveAt(SelectPipeGridIndex);
                    }
                    break;

                case 1:
                    if (SelectPipeMediumIndex >= 0)
                    {
                        PipeMediumDatas.RemoveAt(SelectPipeMediumIndex);
                    }
                    break;

                case 2:
                    if (SelectPipeInsulationIndex >= 0)
                    {
                        PipeInsulationDatas.RemoveAt(SelectPipeInsulationIndex);
                    }
                    break;

                case 3:
                    if (SelectDuctGridIndex >= 0)
                    {
                        DuctDatas.RemoveAt(SelectDuctGridIndex);
                    }
                    break;

                case 4:
                    if (SelectDuctInsulationIndex >= 0)
                    {
                        DuctInsulationDatas.RemoveAt(SelectDuctInsulationIndex);
                    }
                    break;

                default:
                    if (SelectPipeGridIndex >= 0)
                    {
                        PipeGridDatas.RemoveAt(SelectPipeGridIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Always writes one template for each of the five types, even an empty one, so the
        /// current-language entries in the file are replaced as a whole. The templates go in the
        /// order pipe, pipe insulation, pipe medium, duct, duct insulation.
        /// </summary>
        private void SaveDensityData()
        {
            List<XMLDenTem> newAllTemplate = new List<XMLDenTem>();

            XMLDenTem pipeTemp = new XMLDenTem();
            pipeTemp.MaterialType = TK.LOAD_PIPE_MATERIAL_KEY;
            pipeTemp.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
            pipeTemp.Materials = m_PipeGridDatas.ToList<XMLMaterial>();
            newAllTemplate.Add(pipeTemp);

            XMLDenTem pipeInsulationTemp = new XMLDenTem();
            pipeInsulationTemp.MaterialType = TK.LOAD_PIPE_INSULATION_MATERIAL_KEY;
            pipeInsulationTemp.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
            pipeInsulationTemp.Materials = m_PipeInsulationDatas.ToList<XMLMaterial>();
            newAllTemplate.Add(pipeInsulationTemp);

            XMLDenTem pipeMediumTemp = new XMLDenTem();
            pipeMediumTemp.MaterialType = TK.LOAD_PIPE_MEDIUM_MATERIAL_KEY;
            pipeMediumTemp.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
            pipeMediumTemp.Materials = m_PipeMediumDatas.ToList<XMLMaterial>();
            newAllTemplate.Add(pipeMediumTemp);

            XMLDenTem ductTemp = new XMLDenTem();
            ductTemp.MaterialType = TK.LOAD_DUCT_MATERIAL_KEY;
            ductTemp.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
            ductTemp.Materials = m_DuctDatas.ToList<XMLMaterial>();
            newAllTemplate.Add(ductTemp);

            XMLDenTem ductInsulationTemp = new XMLDenTem();
            ductInsulationTemp.MaterialType = TK.LOAD_DUCT_INSULATION_MATERIAL_KEY;
            ductInsulationTemp.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
            ductInsulationTemp.Materials = m_DuctInsulationDatas.ToList<XMLMaterial>();
            newAllTemplate.Add(ductInsulationTemp);

            // The file is read again at save time, and only its other-language templates are
            // appended, so they survive unchanged. If this read yields null, the file is written
            // with the current-language templates alone.
            List<XMLDenTem> OldTemplates = SHDenComfig.GetAllDenTemplates(SHCommonSettings.SHDensitylConfigFileName());
            if (OldTemplates != null)
            {
                foreach (XMLDenTem denTem in OldTemplates)
                {
                    if (XMLDenTem.ConvertToEnum(denTem.Language) != SHCommonSettings.CurrentLanguage)
                    {
                        newAllTemplate.Add(denTem);
                    }
                }
            }

            SHDenComfig.SaveMaterialTemplates(newAllTemplate, SHCommonSettings.SHDensitylConfigFileName());
        }

        /// <summary>
        /// Reads the backup file. If that read yields null, the lists in memory are kept as they
        /// are. Otherwise the lists are rebuilt, and the five notifications are raised because the
        /// overload assigned the fields without going through the setters, so the grids would still
        /// show the old collections. Nothing is written to disk until a save.
        /// </summary>
        private void RestoreDefaultDensityData()
        {
            List<XMLDenTem> DensityTemplates = SHDenComfig.GetAllDenTemplates(SHCommonSettings.SHDensitylConfigBakFileName());
            if (DensityTemplates == null)
            {
                return;
            }

            InitializeDensityTable(DensityTemplates);

            OnPropertyChanged("PipeGridDatas");
            OnPropertyChanged("PipeMediumDatas");
            OnPropertyChanged("PipeInsulationDatas");
            OnPropertyChanged("DuctDatas");
            OnPropertyChanged("DuctInsulationDatas");
        }

        #endregion

        #region DuctThickness
        /// <summary>
        /// Holds the type names of the current language, in file order, followed by the names added
        /// later. The field is created once and cleared on reload rather than replaced, so the
        /// bound list keeps the same instance.
        /// </summary>
        public ObservableCollection<string> ThicknessTypeList
        {
            get
            {
                return m_ThicknessTypeList;
            }
            set
            {
                m_ThicknessTypeList = value;
                OnPropertyChanged("ThicknessTypeList");
            }
        }

        /// <summary>
        /// Besides notifying, the setter swaps DuctThicknessList to the selected type's rows and
        /// sorts them. Code assigns this property, rather than the field, whenever it needs that
        /// refresh.
        /// </summary>
        public string SelectThicknessType
        {
            get
            {
                return m_SelectThicknessType;
            }
            set
            {
                m_SelectThicknessType = value;
                OnPropertyChanged("SelectThicknessType");

                UpdateThicknessSettingByType();
                SortThicknessData();
            }
        }

        public ObservableCollection<DuctThicknessData> DuctThicknessList
        {
            get
            {
                return m_DuctThicknessList;
            }
            set
            {
                m_DuctThicknessList = value;
                OnPropertyChanged("DuctThicknessList");
            }
        }

        /// <summary>
        /// The row delete handler matches rows by Shape, MinDiameter and MaxDiameter, not by
        /// reference, and uses this item as the pattern.
        /// </summary>
        public DuctThicknessData SelectedThicknessItem
        {
            get
            {
                return m_SelectedThicknessItem;
            }
            set
            {
                m_SelectedThicknessItem = value;
                OnPropertyChanged("SelectedThicknessItem");
            }
        }

        /// <summary>
        /// Clears the type list and the dictionary in place, and resets the selection and row list
        /// through their fields, so no notification is raised here. The first current-language
        /// template becomes the selected type, and its rows become the visible list. If two
        /// current-language templates share a name, Dictionary.Add throws.
        /// </summary>
        private void InitDuctThicknessTable(XMLDuctThicknessConfig allConfig)
        {
            m_ThicknessTypeList.Clear();
            m_typeToDuctThicknessItems.Clear();
            m_DuctThicknessList = null;
            m_SelectThicknessType = null;

            foreach (XMLDuctThickness ductThickness in allConfig.Templates)
            {
                if (XMLDenTem.ConvertToEnum(ductThickness.Language) == SHCommonSettings.CurrentLanguage)
                {
                    m_ThicknessTypeList.Add(ductThickness.Name);

                    ObservableCollection<DuctThicknessData> dataItems = new ObservableCollection<DuctThicknessData>();
                    foreach (XMLDuctThicknessItem thickness in ductThickness.ThicknessList)
                    {
                        // Each file item is wrapped in a DuctThicknessData. Grid edits therefore
                        // change these wrappers, and SaveThicknessData builds new items from them.
                        dataItems.Add(new DuctThicknessData(thickness));
                    }
                    m_typeToDuctThicknessItems.Add(ductThickness.Name, dataItems);

                    if (m_SelectThicknessType == null)
                    {
                        m_SelectThicknessType = ductThickness.Name;
                        m_DuctThicknessList = dataItems;
                    }
                }
            }
        }

        /// <summary>
        /// If the config yields null, the field initializers remain in effect: an empty type list
        /// and a null row list. The row buttons then return early.
        /// </summary>
        private void InitDuctThicknessTable()
        {
            XMLDuctThicknessConfig allConfig = XMLDuctThicknessConfig.Deserialize(SHCommonSettings.SHDuctThicknessConfigFileName());
            if (allConfig == null)
            {
                return;
            }

            InitDuctThicknessTable(allConfig);
        }

        private void RestoreDefaultThicknessData()
        {
            XMLDuctThicknessConfig allConfig = XMLDuctThicknessConfig.Deserialize(SHCommonSettings.SHDuctThicknessConfigBakFileName());
            if (allConfig == null)
            {
                return;
            }
            // InitDuctThicknessTable only set fields. Assigning the property to itself raises the
            // notifications, points DuctThicknessList at the dictionary entry and sorts it. If the
            // backup has no current-language template, the selection and the row list both become
            // null.
            InitDuctThicknessTable(allConfig);
            SelectThicknessType = m_SelectThicknessType;
        }

        /// <summary>
        /// Clears the visible list first, so a selected name with no dictionary entry shows no rows
        /// instead of the previous type's rows. The setter is used so the grid is notified.
        /// </summary>
        private void UpdateThicknessSettingByType()
        {
            DuctThicknessList = null;

            if (m_SelectThicknessType == null || m_typeToDuctThicknessItems.Count == 0)
            {
                return;
            }

            if (m_typeToDuctThicknessItems.ContainsKey(m_SelectThicknessType))
            {
                DuctThicknessList = m_typeToDuctThicknessItems[m_SelectThicknessType];
            }
        }

        /// <summary>
        /// The new type starts with copies of the rows of the type selected now, or with no rows
        /// if none is selected. The dialog gets the existing names, and its result must not be
        /// among them, because Dictionary.Add below throws on a duplicate key.
        /// </summary>
        public void ButtonAddThicknessType_Click(object sender, EventArgs e)
        {
            AddName addNameWindow = new AddName();
            List<string> nameList = new List<string>(m_ThicknessTypeList);

            AddNameVM AddNameModel = new AddNameVM(SelectThicknessType, nameList, addNameWindow);
            addNameWindow.Owner = m_installWnd;

            addNameWindow.DataContext = AddNameModel;
            bool? bFlag = addNameWindow.ShowDialog();

            if (bFlag.Value)
            {
                m_ThicknessTypeList.Add(AddNameModel.Name);

                var dataItems = new ObservableCollection<DuctThicknessData>();
                if (SelectThicknessType != null && m_typeToDuctThicknessItems.ContainsKey(m_SelectThicknessType))
                {
                    foreach (DuctThicknessData item in m_typeToDuctThicknessItems[m_SelectThicknessType])
                    {
                        // New DuctThicknessData objects are made here, so editing the new type's
                        // rows leaves the source type's rows unchanged.
                        dataItems.Add(new DuctThicknessData(item.Shape, item.MinDiameter, item.MaxDiameter, item.Thickness));
                    }
                }
                m_typeToDuctThicknessItems.Add(AddNameModel.Name, dataItems);

                // The property setter already switches the visible rows to the new copies and
                // sorts them. The call that follows sets the same collection again.
                SelectThicknessType = AddNameModel.Name;

                UpdateThicknessSettingByType();
            }
        }

        /// <summary>
        /// Does nothing when no type is selected or only one type remains, so the list cannot be
        /// emptied by this button. After a removal the first remaining name is selected. For
        /// example, with types A, B, C and B selected, A and C remain and A is shown.
        /// </summary>
        public void ButtonDeleteThicknessType_Click(object sender, EventArgs e)
        {
            if (m_SelectThicknessType == null || m_ThicknessTypeList.Count == 1)
            {
                return;
            }

            m_typeToDuctThicknessItems.Remove(m_SelectThicknessType);
            m_ThicknessTypeList.Remove(m_SelectThicknessType);
            SelectThicknessType = m_ThicknessTypeList[0];

            UpdateThicknessSettingByType();
        }

        /// <summary>
        /// Requires a visible row list. The dialog receives that list, and the new row is built
        /// from its shape, diameters (cast to int) and thickness. The row is inserted at the top
        /// and then sorted, so its final position follows DuctThickSortComparer.
        /// </summary>
        public void ButtonAddThicknessRow_Click(object sender, EventArgs e)
        {
            if (DuctThicknessList == null)
            {
                return;
            }

            AddDuctThickness addDuctThickness = new AddDuctThickness();

            AddDuctThicknessVM addDuctThicknessVM = new AddDuctThicknessVM(DuctThicknessList, addDuctThickness);
            addDuctThickness.Owner = m_installWnd;

            addDuctThickness.DataContext = addDuctThicknessVM;
            bool? bFlag = addDuctThickness.ShowDialog();

            if (bFlag.Value)
            {
                DuctThicknessList.Insert(0, new DuctThicknessData(addDuctThicknessVM.Shape, (int)addDuctThicknessVM.MinDiameter, 
                    (int)addDuctThicknessVM.MaxDiameter, addDuctThicknessVM.Thickness));

                SortThicknessData();
            }
        }

        /// <summary>
        /// Removes the first row whose Shape, MinDiameter and MaxDiameter equal the selected
        /// item's; Thickness is not compared. The return right after Remove stops the foreach,
        /// which would otherwise throw when it advances over the modified collection.
        /// </summary>
        public void ButtonDeleteThicknessRow_Click(object sender, EventArgs e)
        {
            if (DuctThicknessList == null)
            {
                return;
            }

            if (m_SelectedThicknessItem != null)
            {
                foreach (DuctThicknessData thickness in DuctThicknessList)
                {
                    if (thickness.Shape == m_SelectedThicknessItem.Shape &&
                        thickness.MinDiameter == m_SelectedThicknessItem.MinDiameter &&
                        thickness.MaxDiameter == m_SelectedThicknessItem.MaxDiameter)
                    {
                        DuctThicknessList.Remove(thickness);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Types are written in the order of the type list. A name without a dictionary entry is
        /// skipped. Every row is converted back to an XMLDuctThicknessItem. Other-language
        /// templates are then re-read from the file on disk and appended, so they are kept.
        /// </summary>
        private void SaveThicknessData()
        {
            List<XMLDuctThickness> ductThicknessList = new List<XMLDuctThickness>();
            foreach (string type in m_ThicknessTypeList)
            {
                if (m_typeToDuctThicknessItems.ContainsKey(type))
                {
                    XMLDuctThickness ductThickness = new XMLDuctThickness();
                    ductThickness.Name = type;
                    ductThickness.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
                    ductThickness.ThicknessList = new List<XMLDuctThicknessItem>();
                    foreach (DuctThicknessData data in m_typeToDuctThicknessItems[type])
                    {
                        ductThickness.ThicknessList.Add(new XMLDuctThicknessItem(data.Shape, data.MinDiameter, data.MaxDiameter, data.Thickness));
                    }
                    ductThicknessList.Add(ductThickness);
                }
            }

            XMLDuctThicknessConfig oldAllConfig = XMLDuctThicknessConfig.Deserialize(SHCommonSettings.SHDuctThicknessConfigFileName());
            if (oldAllConfig != null)
            {
                foreach (XMLDuctThickness ductThickness in oldAllConfig.Templates)
                {
                    if (XMLDuctThickness.ConvertToEnum(ductThickness.Language) != SHCommonSettings.CurrentLanguage)
                    {
                        ductThicknessList.Add(ductThickness);
                    }
                }
            }

            // Save
            XMLDuctThicknessConfig allConfig = new XMLDuctThicknessConfig();
            allConfig.Templates = ductThicknessList;
            XMLDuctThicknessConfig.Serialize(allConfig, SHCommonSettings.SHDuctThicknessConfigFileName());
        }

        /// <summary>
        /// Sorts a copy, then clears and refills the same collection. This way the grid binding and
        /// the dictionary entry keep referring to one instance. A null or empty list is left alone.
        /// </summary>
        private void SortThicknessData()
        {
            if (m_DuctThicknessList == null || m_DuctThicknessList.Count == 0)
            {
                return;
            }

            List<DuctThicknessData> sortList = new List<DuctThicknessData>(m_DuctThicknessList);
            sortList.Sort(new DuctThickSortComparer());
            m_DuctThicknessList.Clear();
            foreach (DuctThicknessData data in sortList)
            {
                m_DuctThicknessList.Add(data);
            }
        }
        #endregion

        #region Electrical Unit Mass
        public ObservableCollection<string> UnitMassTypeList
        {
            get
            {
                return m_UnitMassTypeList;
            }
            set
            {
                m_UnitMassTypeList = value;
                OnPropertyChanged("UnitMassTypeList");
            }
        }

        /// <summary>
        /// Works like SelectThicknessType: besides notifying, it swaps UnitMassValueList to the
        /// selected type's rows and sorts them.
        /// </summary>
        public string SelectUnitMassType
        {
            get
            {
                return m_SelectUnitMassType;
            }
            set
            {
                m_SelectUnitMassType = value;
                OnPropertyChanged("SelectUnitMassType");

                UpdateUnitMassSettingByType();
                SortUnitMassData();
            }
        }

        public ObservableCollection<XMLElectricalUnitMassItem> UnitMassValueList
        {
            get
            {
                return m_UnitMassValueList;
            }
            set
            {
                m_UnitMassValueList = value;
                OnPropertyChanged("UnitMassValueList");
            }
        }

        /// <summary>
        /// Used as the pattern for row delete, which matches rows on Width and Height only.
        /// </summary>
        public XMLElectricalUnitMassItem SelectedUnitMassItem
        {
            get
            {
                return m_SelectedUnitMassItem;
            }
            set
            {
                m_SelectedUnitMassItem = value;
                OnPropertyChanged("SelectedUnitMassItem");
            }
        }

        /// <summary>
        /// Mirrors InitDuctThicknessTable: it clears in place, resets the selection fields without
        /// notification, selects the first current-language type, and throws on a duplicate
        /// current-language name.
        /// </summary>
        private void InitElectricalUnitMassTable(XMLElectricalUnitMassConfig allConfig)
        {
            m_UnitMassTypeList.Clear();
            m_typeToElectricalUnitMassItems.Clear();
            m_UnitMassValueList = null;
            m_SelectUnitMassType = null;

            foreach (XMLElectricalUnitMass unitMassItem in allConfig.Templates)
            {
                if (XMLDenTem.ConvertToEnum(unitMassItem.Language) == SHCommonSettings.CurrentLanguage)
                {
                    m_UnitMassTypeList.Add(unitMassItem.Name);

                    ObservableCollection<XMLElectricalUnitMassItem> dataItems = new ObservableCollection<XMLElectricalUnitMassItem>();
                    foreach (XMLElectricalUnitMassItem unitMass in unitMassItem.UnitMassList)
                    {
                        // Unlike the thickness table, the loaded item objects themselves go into
                        // the collection. Grid edits therefore change the same objects that
                        // SaveUnitMassData writes.
                        dataItems.Add(unitMass);
                    }
                    m_typeToElectricalUnitMassItems.Add(unitMassItem.Name, dataItems);

                    if (m_SelectUnitMassType == null)
                    {
                        m_SelectUnitMassType = unitMassItem.Name;
                        m_UnitMassValueList = dataItems;
                    }
                }
            }
        }

        /// <summary>
        /// A null config leaves the empty type list and the null row list, and the row buttons then
        /// return early.
        /// </summary>
        private void InitElectricalUnitMassTable()
        {
            XMLElectricalUnitMassConfig allConfig = XMLElectricalUnitMassConfig.Deserialize(SHCommonSettings.SHElectricalUnitConfigFileName());
            if (allConfig == null)
            {
                return;
            }

            InitElectricalUnitMassTable(allConfig);
        }

        private void RestoreDefaultUnitMassData()
        {
            XMLElectricalUnitMassConfig allConfig = XMLElectricalUnitMassConfig.Deserialize(SHCommonSettings.SHElectricalUnitConfigBakFileName());
            if (allConfig == null)
            {
                return;
            }

            InitElectricalUnitMassTable(allConfig);
            // Self-assignment through the property raises the notifications and loads and sorts
            // the selected type's rows, which the field-only init skipped.
            SelectUnitMassType = m_SelectUnitMassType;
        }

        /// <summary>
        /// Clears first so that an unknown type shows no rows. The setter is used so the grid is
        /// notified.
        /// </summary>
        private void UpdateUnitMassSettingByType()
        {
            UnitMassValueList = null;

            if (m_SelectUnitMassType == null || m_typeToElectricalUnitMassItems.Count == 0)
            {
                return;
            }

            if (m_typeToElectricalUnitMassItems.ContainsKey(m_SelectUnitMassType))
            {
                UnitMassValueList = m_typeToElectricalUnitMassItems[m_SelectUnitMassType];
            }
        }

        /// <summary>
        /// The dialog receives the current type names and the selected name. On true, the new name
        /// is added, and the rows of the type selected now are copied through the item copy
        /// constructor, or none if no type is selected. Dictionary.Add throws if the returned name
        /// already exists as a key.
        /// </summary>
        public void ButtonAddUnitMassType_Click(object sender, EventArgs e)
        {
            AddName addNameWindow = new AddName();
            List<string> nameList = new List<string>(m_UnitMassTypeList);

            AddNameVM AddNameModel = new AddNameVM(SelectUnitMassType, nameList, addNameWindow);
            addNameWindow.Owner = m_installWnd;

            addNameWindow.DataContext = AddNameModel;
            bool? bFlag = addNameWindow.ShowDialog();

            if (bFlag.Value)
            {
                m_UnitMassTypeList.Add(AddNameModel.Name);

                var dataItems = new ObservableCollection<XMLElectricalUnitMassItem>();
                if (SelectUnitMassType != null && m_typeToElectricalUnitMassItems.ContainsKey(m_SelectUnitMassType))
                {
                    foreach (XMLElectricalUnitMassItem item in m_typeToElectricalUnitMassItems[m_SelectUnitMassType])
                    {
                        dataItems.Add(new XMLElectricalUnitMassItem(item));
                    }
                }
                m_typeToElectricalUnitMassItems.Add(AddNameModel.Name, dataItems);

                SelectUnitMassType = AddNameModel.Name;

                UpdateUnitMassSettingByType();
            }
        }

        /// <summary>
        /// Refuses when nothing is selected or only one type remains. After a removal the first
        /// remaining name becomes the selection, and its rows are shown.
        /// </summary>
        public void ButtonDeleteUnitMassType_Click(object sender, EventArgs e)
        {
            if (m_SelectUnitMassType == null || m_UnitMassTypeList.Count == 1)
            {
                return;
            }

            m_typeToElectricalUnitMassItems.Remove(m_SelectUnitMassType);
            m_UnitMassTypeList.Remove(m_SelectUnitMassType);
            SelectUnitMassType = m_UnitMassTypeList[0];

            UpdateUnitMassSettingByType();
        }

        /// <summary>
        /// Passes the existing (Width, Height) pairs to the dialog. On true, a row built from the
        /// dialog values is inserted at the top and then sorted into place by UnitMassSortComparer.
        /// </summary>
        public void ButtonAddUnitMassRow_Click(object sender, EventArgs e)
        {
            if (UnitMassValueList == null)
            {
                return;
            }

            List<KeyValuePair<int, int>> sizeList = new List<KeyValuePair<int, int>>();
            foreach (XMLElectricalUnitMassItem unitMass in UnitMassValueList)
            {
                sizeList.Add(new KeyValuePair<int, int>(unitMass.Width, unitMass.Height));
            }

            AddElectricalUnitMass addElectricalUnit = new AddElectricalUnitMass();

            AddElectricalUnitMassVM addElectricalUnitVM = new AddElectricalUnitMassVM(sizeList, addElectricalUnit);
            addElectricalUnit.Owner = m_installWnd;

            addElectricalUnit.DataContext = addElectricalUnitVM;
            bool? bFlag = addElectricalUnit.ShowDialog();

            if (bFlag.Value)
            {
                UnitMassValueList.Insert(0, new XMLElectricalUnitMassItem(addElectricalUnitVM.WidthValue, addElectricalUnitVM.HeightValue,
                    addElectricalUnitVM.TrayUnitMass, addElectricalUnitVM.FillingRate, addElectricalUnitVM.CableDiameter, addElectricalUnitVM.CableUnitMass));

                SortUnitMassData();
            }
        }

        /// <summary>
        /// Removes the first row whose Width and Height equal the selected item's, then returns at
        /// once so the foreach does not advance over the modified collection.
        /// </summary>
        public void ButtonDeleteUnitMassRow_Click(object sender, EventArgs e)
        {
            if (UnitMassValueList == null)
            {
                return;
            }

            if (m_SelectedUnitMassItem != null)
            {
                foreach (XMLElectricalUnitMassItem unitMass in UnitMassValueList)
                {
                    if (unitMass.Width == m_SelectedUnitMassItem.Width &&
                        unitMass.Height == m_SelectedUnitMassItem.Height)
                    {
                        UnitMassValueList.Remove(unitMass);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// AddRange puts the same item objects into the saved list. Sorting that list orders the
        /// file without reordering the visible collection. Other-language templates from the file
        /// on disk are appended afterwards, so they are kept.
        /// </summary>
        private void SaveUnitMassData()
        {
            List<XMLElectricalUnitMass> electricalUnit = new List<XMLElectricalUnitMass>();
            foreach (string type in m_UnitMassTypeList)
            {
                if (m_typeToElectricalUnitMassItems.ContainsKey(type))
                {
                    XMLElectricalUnitMass unitMass = new XMLElectricalUnitMass();
                    unitMass.Name = type;
                    unitMass.Language = XMLDenTem.ConvertToString(SHCommonSettings.CurrentLanguage);
                    unitMass.UnitMassList = new List<XMLElectricalUnitMassItem>();
                    unitMass.UnitMassList.AddRange(m_typeToElectricalUnitMassItems[type]);
                    unitMass.UnitMassList.Sort(new UnitMassSortComparer());
                    electricalUnit.Add(unitMass);
                }
            }

            XMLElectricalUnitMassConfig oldAllConfig = XMLElectricalUnitMassConfig.Deserialize(SHCommonSettings.SHElectricalUnitConfigFileName());
            if (oldAllConfig != null)
            {
                foreach (XMLElectricalUnitMass unitMass in oldAllConfig.Templates)
                {
                    if (XMLElectricalUnitMass.ConvertToEnum(unitMass.Language) != SHCommonSettings.CurrentLanguage)
                    {
                        electricalUnit.Add(unitMass);
                    }
                }
            }

            // Save
            XMLElectricalUnitMassConfig allConfig = new XMLElectricalUnitMassConfig();
            allConfig.Templates = electricalUnit;
            XMLElectricalUnitMassConfig.Serialize(allConfig, SHCommonSettings.SHElectricalUnitConfigFileName());
        }

        /// <summary>
        /// Sorts a copy and refills the same collection, so the grid and dictionary keep one
        /// instance. A null or empty list is skipped.
        /// </summary>
        private void SortUnitMassData()
        {
            if (m_UnitMassValueList == null || m_UnitMassValueList.Count == 0)
            {
                return;
            }

            List<XMLElectricalUnitMassItem> sortList = new List<XMLElectricalUnitMassItem>(m_UnitMassValueList);
            sortList.Sort(new UnitMassSortComparer());
            m_UnitMassValueList.Clear();
            foreach (XMLElectricalUnitMassItem data in sortList)
            {
                m_UnitMassValueList.Add(data);
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// RefreshDataGrid runs first so that a cell still being edited is committed into its bound
        /// object before anything is written. Each Save call writes its own file. Only then is the
        /// window closed with a true result.
        /// </summary>
        public void SaveMaterialLibraryCommand(object sender, RoutedEventArgs e)
        {
            RefreshDataGrid();

            SaveDensityData();
            SaveUnitMassData();
            SaveThicknessData();

            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }

        /// <summary>
        /// The confirmation texts come from the resource manager, so without one nothing is
        /// restored. Choosing No aborts. The three restores change only memory, and the files are
        /// rewritten only by a later save.
        /// </summary>
        public void RestoreMaterialLibraryCommand(object sender, RoutedEventArgs e)
        {
            var resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return;
            }

            if (System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_RestoreDefSettingOrNot"),
                resourceManager.GetString("UI_RestoreDefTitle"),
                System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            RestoreDefaultDensityData();
            RestoreDefaultThicknessData();
            RestoreDefaultUnitMassData();
        }

        /// <summary>
        /// Casts the stored window to SHMaterialLibrary and ends the current edit in each of its
        /// seven grids. This is how values typed into a cell reach the collections before saving.
        /// </summary>
        private void RefreshDataGrid()
        {
            if (m_installWnd == null)
            {
                return;
            }

            SHMaterialLibrary materialLibrary = m_installWnd as SHMaterialLibrary;
            materialLibrary.PipeGrid.CurrentContext.EndEdit();
            materialLibrary.PipeMediumGrid.CurrentContext.EndEdit();
            materialLibrary.PipeInsulationGrid.CurrentContext.EndEdit();
            materialLibrary.DuctGrid.CurrentContext.EndEdit();
            materialLibrary.DuctInsulationGrid.CurrentContext.EndEdit();
            materialLibrary.DuctThicknessGrid.CurrentContext.EndEdit();
            materialLibrary.ElectricalUnitMassGrid.CurrentContext.EndEdit();
        }
        #endregion

        /// <summary>
        /// Set in Window_Loaded. It is the Owner of every child dialog and is closed after saving.
        /// </summary>
        private Window m_installWnd;

        private ObservableCollection<XMLMaterial> m_PipeGridDatas;
        private ObservableCollection<XMLMaterial> m_PipeMediumDatas;
        private ObservableCollection<XMLMaterial> m_PipeInsulationDatas;
        private ObservableCollection<XMLMaterial> m_DuctDatas;
        private ObservableCollection<XMLMaterial> m_DuctInsulationDatas;
        /// <summary>
        /// The value -1 means no row is selected, and the delete handler treats it as nothing to
        /// remove.
        /// </summary>
        private int m_selectPipeGridIndex = -1;
        private int m_selectPipeMediumIndex = -1;
        private int m_selectPipeInsulationIndex = -1;
        private int m_selectDuctGridIndex = -1;
        private int m_selectDuctInsulationIndex = -1;

        private ObservableCollection<string> m_ThicknessTypeList = new ObservableCollection<string>();
        private string m_SelectThicknessType;
        private ObservableCollection<DuctThicknessData> m_DuctThicknessList;
        /// <summary>
        /// Keys are the type names listed in m_ThicknessTypeList. The selected type's value is the
        /// same instance as m_DuctThicknessList, so grid edits land in the dictionary, which
        /// SaveThicknessData reads.
        /// </summary>
        private Dictionary<string, ObservableCollection<DuctThicknessData>> m_typeToDuctThicknessItems = new Dictionary<string, ObservableCollection<DuctThicknessData>>();
        private DuctThicknessData m_SelectedThicknessItem;

        private ObservableCollection<string> m_UnitMassTypeList = new ObservableCollection<string>();
        private string m_SelectUnitMassType;
        private ObservableCollection<XMLElectricalUnitMassItem> m_UnitMassValueList;
        /// <summary>
        /// Keys are the names in m_UnitMassTypeList. The selected type's value is shared with
        /// m_UnitMassValueList, so edits and row changes made through the grid are what
        /// SaveUnitMassData writes.
        /// </summary>
        private Dictionary<string, ObservableCollection<XMLElectricalUnitMassItem>> m_typeToElectricalUnitMassItems = new Dictionary<string, ObservableCollection<XMLElectricalUnitMassItem>>();
        private XMLElectricalUnitMassItem m_SelectedUnitMassItem;
    }
}
