/*
 * Backs a dialog for choosing one steel section spec for a subpart of an SH instance. The
 * constructor finds the database file named for the part's manufacturer and loads the part family
 * from it. It narrows the family's symbols by the instance's SpecED entry for the part and turns
 * each remaining symbol into a SteelSpec row, with one grid column per dimension name. A row whose
 * spec matches defSpecName is preselected, and SelectedSymbol maps the chosen row back to its
 * symbol in the loaded family.
 */
using System;
using System.Windows.Input;
using Qdraw;
using System.Collections.ObjectModel;
using ZalveZo;
using BrabeRex;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// One row of the grid: the spec text, the dimension values by name, and the ID of the source
    /// symbol, which SelectedSymbol uses as its lookup key.
    /// </summary>
    public class SteelSpec
    {
        public string Specification { get; set; }

        public Dictionary<string, double> ParaValues { get; set; }

        public string symbolID { get; set; }
    }

    class SelectManuSteelVM : CBaseViewModel
    {
        /// <summary>
        /// The family after SpecED filtering; it stays null when the constructor stops early.
        /// </summary>
        private SHSteelFamily m_SHSteelFamily;
        private ObservableCollection<ColumnHeaderDef> m_headerList;
        private ObservableCollection<SteelSpec> m_PartSpecList;
        private List<string> m_titleList;
        private SteelSpec m_selectedSpecData;

        public string title { get; set; }

        public string OkBtnName { get; set; }

        public string CancelBtnName { get; set; }

        /// <summary>
        /// partNo selects both the subpart properties and the SpecED entry. The title and button
        /// texts are loaded before any check, so even a dialog whose load failed shows them.
        /// </summary>
        public SelectManuSteelVM(SHInstance parentSH, Int32 partNo, string defSpecName)
        {
            var partData = parentSH.GetSubPartPP(partNo);

            m_PartSpecList = new ObservableCollection<SteelSpec>();

            Dictionary<string, string> titleList = new Dictionary<string, string>();

            var rm = SHCommonSettings.SHResourceManager;
            title = rm.GetString("UI_SelectSpecDlgTitle");
            OkBtnName = rm.GetString("UI_DlgOk");
            CancelBtnName = rm.GetString("UI_DlgCancel");

            SHSteelFamily allPartData = null;
            String strQSTLCode = SHCommonSettings.GetQSTLNameByManufacturer(partData.PartManufacturerCode);
			String strQmodelDBPath = SHCommonSettings.SHQSTLFullName(strQSTLCode);

            // If the manufacturer has no mapping, path or file, or the family is unknown, the
            // constructor shows a message and returns. The spec list is then empty, and the header
            // and title lists stay null.
            if (strQSTLCode == null || strQmodelDBPath == null || !File.Exists(strQmodelDBPath))
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoSteelStd") + " " + partData.PartFamily, title);
                return;
            }

            if (!SHCommonLogic.getSteelSectionDatasByPath(strQmodelDBPath, partData.PartFamily, ref allPartData))
            {
                System.Windows.Forms.MessageBox.Show(rm.GetString("UI_NoPartFamily") + " " + partData.PartFamily, title);
                return;
            }

            //Import SpecED Setting
            Dictionary<Int32, SubPartSpecED> DicSpecED = parentSH.SymbolData.SubPartSpecEDList;
            if (DicSpecED != null)
            {
                if (DicSpecED.ContainsKey(partNo))
                {
                    SubPartSpecED uPartSpecED = DicSpecED[partNo];
                    Dictionary<string, SHSteelSymbolProperty> uSymbolDataList = new Dictionary<string, SHSteelSymbolProperty>();
                    Dictionary<string, SHSteelSymbolProperty> allSymbolDataList = allPartData.SymbolDataList;
                    String strFamilyCode = allPartData.FamilyData.Code;
                    // Keeps only the symbols the SpecED entry allows for this family code. The
                    // filtered map replaces the family's own list, so both the rows and
                    // SelectedSymbol see only allowed specs.
                    foreach (KeyValuePair<string, SHSteelSymbolProperty> intPair in allSymbolDataList)
                    {
                        if (uPartSpecED.IsAvailableSpec(strFamilyCode, intPair.Key))
                        {
                            uSymbolDataList.Add(intPair.Key, intPair.Value);
                        }
                    }

                    allPartData.SymbolDataList = uSymbolDataList;
                }
            }
            m_SHSteelFamily = allPartData;

            foreach (KeyValuePair<string, SHSteelSymbolProperty> pair in m_SHSteelFamily.SymbolDataList)
            {
                SteelSpec steelSpec = new SteelSpec();
                steelSpec.symbolID = pair.Value.ID;
                steelSpec.Specification = pair.Value.Specification;
                steelSpec.ParaValues = pair.Value.ParaValues;
                // One column per named dimension, titled by its name, in the order first met.
                foreach (string paraName in steelSpec.ParaValues.Keys)
                {
                    if (!titleList.ContainsKey(paraName))
                        titleList.Add(paraName, paraName);
                }

                this.m_PartSpecList.Add(steelSpec);
            }
            // titleList maps each name to itself, so every header's Name and Description are the
            // same dimension name.
            this.m_titleList = titleList.Values.ToList();
            this.m_headerList = new ObservableCollection<ColumnHeaderDef>();
            foreach (KeyValuePair<string, string> pair in titleList)
            {
                this.m_headerList.Add(new ColumnHeaderDef
                {
                    Name = pair.Key,
                    Description = pair.Value,
                    TypeDesc = ColumnHeaderType.TYPE_STRING
                });
            }

            // Matches the spec text exactly and case-sensitively. The first matching row wins, and
            // no match leaves nothing selected.
            if(!string.IsNullOrEmpty(defSpecName))
            {
                foreach (var schData in this.m_PartSpecList)
                {
                    if (schData.Specification == defSpecName)
                    {
                        SelectedSpec = schData;
                        break;
                    }
                }
            }

        }

        public ObservableCollection<SteelSpec> SpecDataList
        {
            get { return m_PartSpecList; }
            set
            {
                if (m_PartSpecList != value)
                {
                    m_PartSpecList = value;
                    this.OnPropertyChanged("SpecDataList");
                }
            }
        }

        public List<string> TitleList
        {
            get { return this.m_titleList; }
            set
            {
                if (this.m_titleList != value)
                {
                    this.m_titleList = value;
                    this.OnPropertyChanged("TitleList");
                }
            }
        }

        public ObservableCollection<ColumnHeaderDef> HeaderList
        {
            get { return m_headerList; }
            set
            {
                m_headerList = value;
                this.OnPropertyChanged("HeaderList");
            }
        }


        public SteelSpec SelectedSpec
        {
            get { return this.m_selectedSpecData; }
            set
            {
                this.m_selectedSpecData = value;
                this.OnPropertyChanged("SelectedSpec");
            }
        }

        /// <summary>
        /// Returns null when nothing is selected, or when the row's symbol ID is empty or not in
        /// the family's list.
        /// </summary>
        public SHSteelSymbolProperty SelectedSymbol()
        {
            if (SelectedSpec != null && !string.IsNullOrEmpty(SelectedSpec.symbolID)
                && m_SHSteelFamily.SymbolDataList.ContainsKey(SelectedSpec.symbolID))
            {
                return (m_SHSteelFamily.SymbolDataList[SelectedSpec.symbolID] as SHSteelSymbolProperty);
            }
            return null;
        }
    }
}
