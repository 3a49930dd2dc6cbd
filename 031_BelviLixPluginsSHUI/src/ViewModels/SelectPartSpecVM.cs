using ZalveZo;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Class SelectPartSpecVM.
    /// </summary>
    internal class SelectPartSpecVM : CBaseViewModel
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string title { get; set; }
        /// <summary>
        /// Gets or sets the ok button name.
        /// </summary>
        /// <value>The ok button name.</value>
        public string OkBtnName { get; set; }
        /// <summary>
        /// Gets or sets the cancel button name.
        /// </summary>
        /// <value>The cancel button name.</value>
        public string CancelBtnName { get; set; }
        /// <summary>
        /// The part spec family
        /// </summary>
        private SHFamily m_PartSpecFamily;
        /// <summary>
        /// The m_ header list
        /// </summary>
        private ObservableCollection<ColumnHeaderDef> m_headerList;
        /// <summary>
        /// The m_ part spec list
        /// </summary>
        private ObservableCollection<PartSpec> m_PartSpecList;
        /// <summary>
        /// The m_title list
        /// </summary>
        private List<string> m_titleList;
        /// <summary>
        /// The m_selected spec data
        /// </summary>
        private PartSpec m_selectedSpecData;
        /// <summary>
        /// The m_ dn visibility
        /// </summary>
        private Visibility m_DNVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the d nvisibility.
        /// </summary>
        /// <value>The d nvisibility.</value>
        public Visibility DNVisibility { get { return m_DNVisibility; } }
        /// <summary>
        /// Gets or sets the dn value.
        /// </summary>
        /// <value>The dn value.</value>
        public string DNValue { get; set; }
        /// <summary>
        /// The m_ out dia visibility
        /// </summary>
        private Visibility m_OutDiaVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the out dia visibility.
        /// </summary>
        /// <value>The out dia visibility.</value>
        public Visibility OutDiaVisibility { get { return m_OutDiaVisibility; } }
        /// <summary>
        /// Gets or sets the out dia value.
        /// </summary>
        /// <value>The out dia value.</value>
        public string OutDiaValue { get; set; }
        /// <summary>
        /// The m_ width visibility
        /// </summary>
        private Visibility m_WidthVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the width visibility.
        /// </summary>
        /// <value>The width visibility.</value>
        public Visibility WidthVisibility { get { return m_WidthVisibility; } }
        /// <summary>
        /// Gets or sets the width value.
        /// </summary>
        /// <value>The width value.</value>
        public string WidthValue { get; set; }
        /// <summary>
        /// The m_ height visibility
        /// </summary>
        private Visibility m_HeightVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the height visibility.
        /// </summary>
        /// <value>The height visibility.</value>
        public Visibility HeightVisibility { get { return m_HeightVisibility; } }
        /// <summary>
        /// Gets or sets the height value.
        /// </summary>
        /// <value>The height value.</value>
        public string HeightValue { get; set; }
        /// <summary>
        /// The m_ insulation visibility
        /// </summary>
        private Visibility m_InsulationVisibility = Visibility.Collapsed;
        /// <summary>
        /// Gets the insulation visibility.
        /// </summary>
        /// <value>The insulation visibility.</value>
        public Visibility InsulationVisibility { get { return m_InsulationVisibility; }  }
        /// <summary>
        /// Gets or sets the insulation value.
        /// </summary>
        /// <value>The insulation value.</value>
        public string InsulationValue { get; set; }

        /// <summary>
        /// Gets or sets the dia loc.
        /// </summary>
        /// <value>The dia loc.</value>
        public string DiameterLoc { get; set; }

        /// <summary>
        /// Gets or sets the out dia loc.
        /// </summary>
        /// <value>The out dia loc.</value>
        public string OuterDiameterLoc { get; set; }

        /// <summary>
        /// Gets or sets the width loc.
        /// </summary>
        /// <value>The width loc.</value>
        public string WidthLoc { get; set; }

        /// <summary>
        /// Gets or sets the height loc.
        /// </summary>
        /// <value>The height loc.</value>
        public string HeightLoc { get; set; }

        /// <summary>
        /// Gets or sets the insulation thickness loc.
        /// </summary>
        /// <value>The insulation thickness loc.</value>
        public string InsulationThicknessLoc { get; set; }

        /// <summary>
        /// Gets or sets the spec data list.
        /// </summary>
        /// <value>The spec data list.</value>
        public ObservableCollection<PartSpec> SpecDataList
        {
            get { return m_PartSpecList; }
            set
            {
                // Change is raised only when a different collection instance is assigned. Item
                // changes inside the list are reported by the ObservableCollection itself.
                if (!Equals(m_PartSpecList, value))
                {
                    m_PartSpecList = value;
                    OnPropertyChanged("SpecDataList");
                }
            }
        }
        /// <summary>
        /// Gets or sets the title list.
        /// </summary>
        /// <value>The title list.</value>
        public List<string> TitleList
        {
            get { return m_titleList; }
            set
            {
                if (!Equals(m_titleList, value))
                {
                    m_titleList = value;
                    OnPropertyChanged("TitleList");
                }
            }
        }
        /// <summary>
        /// Gets or sets the header list.
        /// </summary>
        /// <value>The header list.</value>
        public ObservableCollection<ColumnHeaderDef> HeaderList
        {
            get
            {
                return m_headerList;
            }
            set
            {
                // Unlike SpecDataList and TitleList, this raises a change on every assignment,
                // even when the same instance is assigned again.
                m_headerList = value;
                OnPropertyChanged("HeaderList");
            }
        }
        /// <summary>
        /// Gets or sets the selected spec data.
        /// </summary>
        /// <value>The selected spec data.</value>
        public PartSpec SelectedSpec
        {
            get
            {
                return m_selectedSpecData;
            }
            set 
            {
                // The setter always notifies, including when the constructor preselects a spec.
                m_selectedSpecData = value;
                OnPropertyChanged("SelectedSpec"); 
            }
        }
        /// <summary>
        /// Selecteds the symbol.
        /// </summary>
        /// <returns>SHSymbolProperty.</returns>
        public SHSymbolProperty SelectedSymbol()
        {
            // SelectedSpec is checked first, so m_PartSpecFamily is never read while nothing is
            // selected. This also covers the early return in the constructor, where that field
            // stays null. An ID missing from the family returns null.
            if(SelectedSpec != null && !string.IsNullOrEmpty(SelectedSpec.symbolID) 
                && m_PartSpecFamily.SymbolDataList.ContainsKey(SelectedSpec.symbolID))
            {
                return m_PartSpecFamily.SymbolDataList[SelectedSpec.symbolID];
            }
            return null;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectPartSpecVM"/> class.
        /// </summary>
        /// <param name="shInstance">The sh instance.</param>
        /// <param name="partNo">The part no.</param>
        /// <param name="PipeData">The pipe data.</param>
        /// <param name="defSpecName">Name of the def spec.</param>
        public SelectPartSpecVM(SHInstance shInstance, int partNo, MEPModelData PipeData, string defSpecName)
        {
            // The list is created before any early return, so SpecDataList is never null.
            m_PartSpecList = new ObservableCollection<PartSpec>();

            Dictionary<string, string> paraTitle = new Dictionary<string, string>();
            // Controls localization
            System.Resources.ResourceManager shResManager = SHCommonSettings.SHResourceManager;
            title = shResManager.GetString("UI_SelectSpecDlgTitle");
            OkBtnName = shResManager.GetString("UI_DlgOk");
            CancelBtnName = shResManager.GetString("UI_DlgCancel");
            // A colon is appended to each localized label, so the resource strings hold only the
            // bare word.
            DiameterLoc = shResManager.GetString("Diameter") + ":";
            OuterDiameterLoc = shResManager.GetString("OuterDiameter") + ":";
            WidthLoc = shResManager.GetString("Width") + ":";
            HeightLoc = shResManager.GetString("Height") + ":";
            InsulationThicknessLoc = shResManager.GetString("InsulationThickness") + ":";

            InitMEPDataView(PipeData);

            // Get all spec data
            SHFamily partFamily = null;
            SHSubPartProperty subPartPP = shInstance.GetSubPartPP(partNo);
            // Specs are looked up by the sub-part's manufacturer code and part family. If none are
            // found, a message naming the family is shown and the dialog gets no rows.
            if (!SHCommonLogic.getAllPartSpecDatas(subPartPP.PartManufacturerCode, subPartPP.PartFamily, ref partFamily))
            {
                System.Windows.Forms.MessageBox.Show(shResManager.GetString("UI_NoPartFamily") + " " + subPartPP.PartFamily, title);
                // After this return the spec list stays empty, the header and title lists stay
                // null, and nothing is selected.
                return;
            }

            // filter symbol data list using sub part Specification
            Dictionary<int, SubPartSpecED> subPartSpecEDList = shInstance.SymbolData.SubPartSpecEDList;
            if (subPartSpecEDList != null && subPartSpecEDList.ContainsKey(partNo))
            {
                SubPartSpecED subPartSpecED = subPartSpecEDList[partNo];
                Dictionary<string, SHSymbolProperty> symbolDataList = new Dictionary<string, SHSymbolProperty>();
                Dictionary<string, SHSymbolProperty> symbolProperties = partFamily.SymbolDataList;
                string PartSpecificationCode = partFamily.FamilyData.Code;
                //If the symbol is in the valid list of the SubPartSpec, then add it to the symbolDataList.
                foreach (KeyValuePair<string, SHSymbolProperty> symbolKeyVlaue in symbolProperties)
                {
                    // A symbol is kept only if the sub-part specification lists it as available
                    // for this family's code.
                    if (subPartSpecED.IsAvailableSpec(PartSpecificationCode, symbolKeyVlaue.Key))
                    {
                        symbolDataList.Add(symbolKeyVlaue.Key, symbolKeyVlaue.Value);
                    }
                }
                // This replaces the family's symbol list in place. The system-model filter and the
                // spec rows below then see only symbols allowed for this sub-part. When there is
                // no entry for partNo, the whole family is used.
                partFamily.SymbolDataList = symbolDataList;
            }

            // filter PartSpec Data By System Model
            if(!SHCommonLogic.filterPartSpecByMepPipe(partFamily, PipeData, out m_PartSpecFamily))
            {
                // If filtering by the MEP element fails, all specs of the family are listed rather
                // than none.
                m_PartSpecFamily = partFamily;
            }

            // get Parameter Title and value data list
            foreach (KeyValuePair<string, SHSymbolProperty> symPpKeyValue in m_PartSpecFamily.SymbolDataList)
            {
                SHSymbolProperty symbolPP = symPpKeyValue.Value;
                PartSpec partSpec = new PartSpec();
                // Each row keeps the symbol ID, so SelectedSymbol can map the chosen row back to
                // its symbol in the filtered family.
                partSpec.symbolID = symbolPP.ID;
                partSpec.Specification = symbolPP.Name;
                partSpec.ParaValues = new Dictionary<String, string>();
                foreach(SHConditionProperty conditionPP in symbolPP.ConditionPropertyList)
                {
                    if (string.IsNullOrEmpty(conditionPP.Name))
                    {
                        continue;
                    }
                    // Condition names must be unique within one symbol, because Dictionary.Add
                    // throws on a repeated key. Entries with an empty name were skipped above and
                    // get no column.
                    partSpec.ParaValues.Add(conditionPP.Name, conditionPP.ValueDescription);
                    // Each column title comes from the first symbol that has that condition name.
                    // Later symbols with the same name reuse it.
                    if (!paraTitle.ContainsKey(conditionPP.Name))
                    {
                        string name = SHCommonLogic.getLocalString(subPartPP.PartManufacturerCode, conditionPP.DescriptionResID);
                        // When no localized text exists, the raw resource ID is shown as the
                        // column title.
                        if(name == null)
                        {
                            name = conditionPP.DescriptionResID;
                        }
                        paraTitle.Add(conditionPP.Name, name);
                    }
                }
                m_PartSpecList.Add(partSpec);
            }
            // TitleList and HeaderList are both taken from paraTitle, so their entries line up one
            // to one. Fields are set directly because no binding exists yet during construction.
            m_titleList = paraTitle.Values.ToList<string>();
            m_headerList = new ObservableCollection<ColumnHeaderDef>();
            foreach (KeyValuePair<string, string> para in paraTitle)
            {
                m_headerList.Add(new ColumnHeaderDef()
                {
                    Name = para.Key,
                    Description = para.Value,
                    TypeDesc = ColumnHeaderType.TEXT
                });
            }
            // The default is found by exact, case-sensitive match on the spec name, and the first
            // match wins.
            if(!string.IsNullOrEmpty(defSpecName))
            {
                foreach (PartSpec spec in m_PartSpecList)
                {
                    if (spec.Specification == defSpecName)
                    {
                        SelectedSpec = spec;
                        break;
                    }
                }
            }
            // If there is no default, or no spec matches it, the first spec is preselected. An
            // empty list leaves SelectedSpec null.
            if (SelectedSpec == null && m_PartSpecList.Count > 0)
            {
                SelectedSpec = m_PartSpecList[0];
            }

        }

        /// <summary>
        /// Initializes the mep data view.
        /// </summary>
        /// <param name="MEPData">The mep data.</param>
        private void InitMEPDataView(MEPModelData MEPData)
        {
            // Initialize visibility
            m_DNVisibility = Visibility.Collapsed;
            m_OutDiaVisibility = Visibility.Collapsed;
            m_WidthVisibility = Visibility.Collapsed;
            m_HeightVisibility = Visibility.Collapsed;
            m_InsulationVisibility = Visibility.Collapsed;

            // Every field is reset to Collapsed first, so only the fields of the matched element
            // type are shown. A null element shows none of them. The visibility properties have no
            // setter and raise no change event, so they are read as they stand after construction.
            if(MEPData == null)
            {
                return;
            }

            if (MEPData is PipeData)
            {
                PipeData pipeData = MEPData as PipeData;
                m_DNVisibility = Visibility.Visible;
                double value = pipeData.Dn;
                // The F1 round trip rounds the size to one decimal, and G then drops a trailing
                // zero: 48.26 becomes "48.3" and then 48.3, while 50.0 becomes "50.0" and then
                // "50". Both conversions use the current culture, so the text parses back. Every
                // size and insulation value below is formatted the same way.
                value = Convert.ToDouble(value.ToString("F1"));
                DNValue = value.ToString("G");

                m_OutDiaVisibility = Visibility.Visible;
                value = pipeData.OutDiameter;
                value = Convert.ToDouble(value.ToString("F1"));
                OutDiaValue = value.ToString("G");

                // The insulation field appears only when the element reports an insulation
                // thickness; otherwise it stays collapsed.
                if (pipeData.HasInsualthick())
                {
                    m_InsulationVisibility = Visibility.Visible;
                    value = pipeData.Insualthickness;
                    value = Convert.ToDouble(value.ToString("F1"));
                    InsulationValue = value.ToString("G");
                }
            }
            else if (MEPData is DuctData)
            {
                DuctData ductData = MEPData as DuctData;
                // A round duct has no DN of its own here, so its Width is shown in the diameter
                // field.
                if (ductData.Shape == MEPSystemShape.Round)
                {
                    m_DNVisibility = Visibility.Visible;
                    double value = ductData.Width;
                    value = Convert.ToDouble(value.ToString("F1"));
                    DNValue = value.ToString("G");
                }
                else
                {
                    m_WidthVisibility = Visibility.Visible;
                    double value = ductData.Width;
                    value = Convert.ToDouble(value.ToString("F1"));
                    WidthValue = value.ToString("G");
                    m_HeightVisibility = Visibility.Visible;
                    value = ductData.Height;
                    value = Convert.ToDouble(value.ToString("F1"));
                    HeightValue = value.ToString("G");
                }

                if (ductData.HasInsualthick())
                {
                    m_InsulationVisibility = Visibility.Visible;
                    double value = ductData.Insualthickness;
                    value = Convert.ToDouble(value.ToString("F1"));
                    InsulationValue = value.ToString("G");
                }
            }
            else if (MEPData is CableTrayConduitBaseData)
            {
                CableTrayConduitBaseData cableTrayData = MEPData as CableTrayConduitBaseData;
                // Unlike pipes, ducts and general elements, cable trays and conduits never show an
                // insulation value.
                if (cableTrayData.Shape == MEPSystemShape.Round)
                {
                    m_DNVisibility = Visibility.Visible;
                    double value = cableTrayData.Dn;
                    value = Convert.ToDouble(value.ToString("F1"));
                    DNValue = value.ToString("G");
                }
                else
                {
                    m_WidthVisibility = Visibility.Visible;
                    double value = cableTrayData.Width;
                    value = Convert.ToDouble(value.ToString("F1"));
                    WidthValue = value.ToString("G");
                    m_HeightVisibility = Visibility.Visible;
                    value = cableTrayData.Height;
                    value = Convert.ToDouble(value.ToString("F1"));
                    HeightValue = value.ToString("G");
                }
            }
            else if(MEPData is GeneralRectData)
            {
                GeneralRectData generalData = MEPData as GeneralRectData;
                // A round general element shows its Width in the diameter field, the same as a
                // round duct.
                if (generalData.Shape == MEPSystemShape.Round)
                {
                    m_DNVisibility = Visibility.Visible;
                    double value = generalData.Width;
                    value = Convert.ToDouble(value.ToString("F1"));
                    DNValue = value.ToString("G");
                }
                else
                {
                    m_WidthVisibility = Visibility.Visible;
                    double value = generalData.Width;
                    value = Convert.ToDouble(value.ToString("F1"));
                    WidthValue = value.ToString("G");
                    m_HeightVisibility = Visibility.Visible;
                    value = generalData.Height;
                    value = Convert.ToDouble(value.ToString("F1"));
                    HeightValue = value.ToString("G");
                }

                if (generalData.HasInsualthick())
                {
                    m_InsulationVisibility = Visibility.Visible;
                    double value = generalData.Insualthickness;
                    value = Convert.ToDouble(value.ToString("F1"));
                    InsulationValue = value.ToString("G");
                }
            }
        }
    }
}
