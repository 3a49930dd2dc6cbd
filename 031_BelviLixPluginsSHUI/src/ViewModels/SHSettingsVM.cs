/*
 * Backs a settings dialog by copying global values from SHCommonSettings and several config files
 * into private fields, which the view then edits. While the user edits, view event handlers only
 * raise m_modifiedFlag; OkCommandExecute later writes the fields back to SHCommonSettings and the
 * config files, but only if that flag is set. Export, Import and Restore all move whole settings
 * sets between these fields and files. Export and Import stage files in a temporary "Config"
 * folder under SHCommonSettings.SHTempPath and zip or unzip that folder. The account region logs
 * in to or out of the cloud service and keeps the login state in SHCommonSettings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

using System.IO.Compression;

using ZalveZo;
using BrabeRex;
using QuanoZo;
using System.Drawing.Design;

using BelviLix.Plugins.SH.UI.Views;

using SytaRa;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// Setters raise change notifications through OnPropertyChanged from CBaseViewModel. Most
    /// setters do not mark the dialog as modified; the view's LostFocus, SelectionChanged and Click
    /// handlers further down do that instead.
    /// </summary>
    class SHSettingsVM : CBaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Tables are built before the commands are created. ReadAllCheckConfigsFromXML must run
        /// before InitCalculationTable, because InitCalculationTable derives the check-code names
        /// from m_allCheckConfigList.
        /// </summary>
        public SHSettingsVM()
        {
            // Starting false means pressing OK with no edits writes nothing back.
            m_modifiedFlag = false;

            m_distToBeam = SHCommonSettings.CaptureDistToBeam;
            m_distToCol = SHCommonSettings.CaptureDistToCol;
            m_defLevelHeight = SHCommonSettings.RootPlaneOffset;
            m_SeismicCalculate = SHCommonSettings.SeismicCalculate;
            m_CloudTokenID = SHCommonSettings.CloudTokenID;
            m_CloudUserName = SHCommonSettings.CloudUserName;

            // Only steel standards of the Presupplied source type are offered. When two codes
            // share a display name, the code added first keeps the name and the later one is
            // dropped.
            foreach (KeyValuePair<string, string> steelKeyValue in SHCommonSettings.SteelManuCodeToName)
            {
                String strSpecCode = steelKeyValue.Key;
                String strSpecName = steelKeyValue.Value;

                if (SHCommonLogic.getSteelSourceType(strSpecCode) == SHSourceType.Presupplied)
                {
                    if (!m_steelNameToGUID.ContainsKey(strSpecName))
                    {
                        m_steelNameToGUID.Add(strSpecName, strSpecCode);
                    }

                    // The saved setting holds a code, so the matching display name becomes the
                    // current selection.
                    if (strSpecCode == SHCommonSettings.CurrentSteelStandard)
                    {
                        m_CurrentSteelStd = strSpecName;
                    }
                }
            }

            // The combo box lists display names; m_steelNameToGUID turns a name back into a code
            // when OK is pressed.
            m_SteelStdList = m_steelNameToGUID.Keys.ToList();
            // Falls back to the first name when the saved code is missing or is not Presupplied.
            // If no standard is Presupplied, the selection stays null.
            if (m_CurrentSteelStd == null && m_SteelStdList.Count > 0)
            {
                m_CurrentSteelStd = m_SteelStdList[0];
            }

            InitBomTable();

            // Called with null here, whereas ImportCommandExecute passes the temporary Config
            // folder that holds the extracted files.
            ReadAllCheckConfigsFromXML(null);
            InitCalculationTable();

            // Copies the install flags and the login state that the account panel shows.
            InitAuthorizeTable();

            //BOM initialize
            m_BOMTempEditCommand = new RelayCommand(param => this.BOMTempEditCommandExecute(),
                param => this.CanEditTemplate());


            // Each can-execute predicate below returns true, so these buttons are always enabled.
            m_ExportCommand = new RelayCommand(param => this.ExportCommandExecute(),
                param => this.CanExport());
            m_ImportCommand = new RelayCommand(param => this.ImportCommandExecute(),
                param => this.CanImport());

            m_OkCommand = new RelayCommand(param => this.OkCommandExecute(),
                param => this.CanOk());
            m_RestoreCommand = new RelayCommand(param => this.RestoreCommandExecute(),
                param => this.CanRestore());
            m_CodeEditCommand = new RelayCommand(param => this.CodeEditCommandExecute(),
                param => true);
            m_MaterialLibraryCommand = new RelayCommand(param => this.MaterialLibraryCommandExecute(),
                param => true);
            m_MaterialSettingCommand = new RelayCommand(param => this.MaterialSettingCommandExecute(),
                param => true);

            // Login and logout reuse CanRestore as their can-execute check, which also returns
            // true.
            m_LoginCommand = new RelayCommand(param => this.LoginCommandExecute(),
                param => this.CanRestore());
            m_LoginOutCommand = new RelayCommand(param => this.LoginOutCommandExecute(),
                param => this.CanRestore());
        }
        #endregion

        #region Tab 1: General

        /// <summary>
        /// Setting this raises a change notification but does not mark the dialog modified;
        /// DistanceToBeam_LostFocus does that once the text box loses focus.
        /// </summary>
        public double DistanceToBeam
        {
            get
            {
                return m_distToBeam;
            }
            set
            {
                m_distToBeam = value;
                OnPropertyChanged("DistanceToBeam");
            }
        }

        public double DistanceToColumn
        {
            get
            {
                return m_distToCol;
            }
            set
            {
                m_distToCol = value;
                OnPropertyChanged("DistanceToColumn");
            }
        }

        public double DefaultLevelHeight
        {
            get
            {
                return m_defLevelHeight;
            }
            set
            {
                m_defLevelHeight = value;
                OnPropertyChanged("DefaultLevelHeight");
            }
        }

        /// <summary>
        /// Returns a fixed contact line only when the current language is Simplified Chinese. In
        /// any other language it returns an empty string.
        /// </summary>
        public String ContactInfo
        {
            get
            {
                string ContactInfo = "";
                if (SHCommonSettings.CurrentLanguage == Language.Chinese_SimpleChinese)
                {
                    ContactInfo = "客服QQ群: 123456789";
                }

                return ContactInfo;
            }
        }

        /// <summary>
        /// Collapses the contact area in other languages so the empty ContactInfo text takes no
        /// space.
        /// </summary>
        public Visibility ContactInfoVisibility
        {
            get
            {
                if (SHCommonSettings.CurrentLanguage == Language.Chinese_SimpleChinese)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public int TabIndex
        {
            get
            {
                return m_TabIndex;
            }
            set
            {
                m_TabIndex = value;
                OnPropertyChanged("TabIndex");
            }
        }

        /// <summary>
        /// Both message texts come from the shared resource manager.
        /// </summary>
        public void OnContractClicked(object sender, MouseButtonEventArgs e)
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            string contacts = resourceManager.GetString("Contactus_Info");
            string caption = resourceManager.GetString("Contactus_Title");
            System.Windows.Forms.MessageBox.Show(contacts, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns the list built once in the constructor. Nothing rebuilds it, so Import and
        /// Restore can only select names that are already in it.
        /// </summary>
        public List<string> SteelStdList
        {
            get
            {
                return m_SteelStdList;
            }
        }

        /// <summary>
        /// Holds a display name, not a code. OkCommandExecute converts it back through
        /// m_steelNameToGUID.
        /// </summary>
        public string CurrentSteelStd
        {
            get
            {
                return m_CurrentSteelStd;
            }
            set
            {
                m_CurrentSteelStd = value;
                OnPropertyChanged("CurrentSteelStd");
            }
        }

        /// <summary>
        /// Writes the field directly, so a bound view is not notified. Unlike the TabIndex setter,
        /// it only takes effect if it is called before the view reads TabIndex.
        /// </summary>
        public void SetTableIndex(int tabIndex)
        {
            m_TabIndex = tabIndex;
        }

        /// <summary>
        /// These handlers only record that something changed; the new values are already in the
        /// bound fields.
        /// </summary>
        public void DistanceToBeam_LostFocus(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void DistanceToCol_LostFocus(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void DefaultLevelHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void CurrentSteelStd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void CurrentCheckMaterial_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void CurrentCheckCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        /// <summary>
        /// Opens the editor for the check standard whose display name is selected.
        /// m_CurrentCheckCode must be a key of m_CheckNameToStandardList, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public void CodeEditCommandExecute()
        {
            // Set before creating the code-setting window.
            XceedDeploymentLicense.SetLicense();

            SHCheckStandard standard = m_CheckNameToStandardList[m_CurrentCheckCode];

            CodeSettingVM codeSettingVM = new CodeSettingVM(standard, null, false);
            // The standard is always present in m_allCheckConfigList, because InitCalculationTable
            // only creates names for standards taken from that dictionary.
            codeSettingVM.SetManuNameToConfigs(m_allCheckConfigList[standard]);
            SHCodeSettingWnd shCodeWnd = new SHCodeSettingWnd()
            {
                DataContext = codeSettingVM,
                Owner = m_installWnd
            };
            // ShowDialog returns a nullable bool; only an explicit true accepts the edits.
            Nullable<bool> wndReturn = shCodeWnd.ShowDialog();
            if (wndReturn == true)
            {
                m_modifiedFlag = true;
                // Edited configs are kept in memory only; OkCommandExecute or ExportCommandExecute
                // writes them out.
                m_allCheckConfigList[standard] = codeSettingVM.GetManuNameToConfigs();
            }
        }

        /// <summary>
        /// Writes one file per standard currently loaded, so standards skipped while reading are
        /// not written. OK passes null, and Export passes the temporary folder.
        /// </summary>
        public void WriteAllCheckConfigsToXML(string xmlDirectory)
        {
            foreach (KeyValuePair<SHCheckStandard, Dictionary<string, XMLCheckConfig>> keyValue in m_allCheckConfigList)
            {
                CodeSettingVM.SaveCheckConfigToXML(keyValue.Key, keyValue.Value.Values.ToList(), xmlDirectory);
            }
        }

        /// <summary>
        /// Clearing first lets an import replace every standard, not only add to it. Each of the
        /// four standards is added only when its reader returns a non-empty dictionary, so a
        /// missing or empty source leaves that standard out.
        /// </summary>
        private void ReadAllCheckConfigsFromXML(string xmlDirectory)
        {
            m_allCheckConfigList.Clear();
            Dictionary<string, XMLCheckConfig> dictCodeConfigsGB50017 = CodeSettingVM.ReadCheckConfigs(SHCheckStandard.Standard_GB50017, xmlDirectory);
            if (dictCodeConfigsGB50017 != null && dictCodeConfigsGB50017.Count > 0)
            {
                m_allCheckConfigList.Add(SHCheckStandard.Standard_GB50017, dictCodeConfigsGB50017);
            }

            Dictionary<string, XMLCheckConfig> dictCodeConfigs03s402 = CodeSettingVM.ReadCheckConfigs(SHCheckStandard.Standard_03S402, xmlDirectory);
            if (dictCodeConfigs03s402 != null && dictCodeConfigs03s402.Count > 0)
            {
                m_allCheckConfigList.Add(SHCheckStandard.Standard_03S402, dictCodeConfigs03s402);
            }

            Dictionary<string, XMLCheckConfig> dictCodeConfigsAllowStress = CodeSettingVM.ReadCheckConfigs(SHCheckStandard.Standard_AllowStress, xmlDirectory);
            if (dictCodeConfigsAllowStress != null && dictCodeConfigsAllowStress.Count > 0)
            {
                m_allCheckConfigList.Add(SHCheckStandard.Standard_AllowStress, dictCodeConfigsAllowStress);
            }

            Dictionary<string, XMLCheckConfig> dictCodeConfigs18R4172 = CodeSettingVM.ReadCheckConfigs(SHCheckStandard.Standard_18R4172, xmlDirectory);
            if (dictCodeConfigs18R4172 != null && dictCodeConfigs18R4172.Count > 0)
            {
                m_allCheckConfigList.Add(SHCheckStandard.Standard_18R4172, dictCodeConfigs18R4172);
            }
        }

        /// <summary>
        /// Rebuilds the check-code combo box and the material list from m_allCheckConfigList and
        /// the material config. Import calls it again after re-reading the check configs.
        /// </summary>
        private void InitCalculationTable()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            m_CheckCodeList.Clear();
            m_CheckNameToStandardList.Clear();
            foreach (KeyValuePair<SHCheckStandard, Dictionary<string, XMLCheckConfig>> checkConfigKeyValue in m_allCheckConfigList)
            {
                SHCheckStandard standard = checkConfigKeyValue.Key;
                // Only three standards receive a display name; Standard_AllowStress can be loaded
                // and saved but is never offered for selection.
                if (standard == SHCheckStandard.Standard_GB50017)
                {
                    m_CheckCodeList.Add(resourceManager.GetString("Check_GB50017"));
                    m_CheckNameToStandardList.Add(resourceManager.GetString("Check_GB50017"), SHCheckStandard.Standard_GB50017);
                }
                else if (standard == SHCheckStandard.Standard_03S402)
                {
                    m_CheckCodeList.Add(resourceManager.GetString("Check_03S402"));
                    m_CheckNameToStandardList.Add(resourceManager.GetString("Check_03S402"), SHCheckStandard.Standard_03S402);
                }
                else if (standard == SHCheckStandard.Standard_18R4172)
                {
                    m_CheckCodeList.Add(resourceManager.GetString("Check_18R4172"));
                    m_CheckNameToStandardList.Add(resourceManager.GetString("Check_18R4172"), SHCheckStandard.Standard_18R4172);
                }
            }

            m_CheckMaterialList.Clear();
            // Only materials whose language matches the current UI language are listed.
            foreach (XMLCheckMaterial xmlMaterial in XMLCheckMaterialConfig.Deserialize().CheckConfigs)
            {
                if (XMLCheckMaterial.ConvertToEnum(xmlMaterial.Language) == SHCommonSettings.CurrentLanguage)
                {
                    m_CheckMaterialList.Add(xmlMaterial.MaterialName);
                }
            }

            // Taken from global settings without checking that it appears in m_CheckMaterialList.
            m_CurrentCheckMaterial = SHCommonSettings.CurrentCheckMaterial;

            // The first name seen becomes the fallback, and the loop stops at the name whose
            // standard equals the saved integer. For example, if the saved value is
            // (int)Standard_03S402, that name is chosen; if no entry matches, the first name stays
            // selected; with no entries the result is null.
            m_CurrentCheckCode = null;
            foreach (KeyValuePair<string, SHCheckStandard> nameStandardKeyValue in m_CheckNameToStandardList)
            {
                if (m_CurrentCheckCode == null)
                {
                    m_CurrentCheckCode = nameStandardKeyValue.Key;
                }

                if ((int)nameStandardKeyValue.Value == SHCommonSettings.CurrentCheckCode)
                {
                    m_CurrentCheckCode = nameStandardKeyValue.Key;
                    break;
                }
            }
        }

        #endregion

        #region Tab 2: BOMConfigure

        /// <summary>
        /// Holds localized type names in the order InitBOMTemplates fixes: detailed, summary,
        /// general.
        /// </summary>
        public List<string> BOMTemplateTypeNames
        {
            get
            {
                return this.m_BOMtemplateTypeNames;
            }
            set
            {
                this.m_BOMtemplateTypeNames = value;
                OnPropertyChanged("BOMTemplateTypeNames");
            }
        }

        public String SelectedBOMTemplateTypeName
        {
            get
            {
                return this.m_selectedBOMTemplateTypeName;
            }
            set
            {
                this.m_selectedBOMTemplateTypeName = value;
                OnPropertyChanged("SelectedBOMTemplateTypeName");
            }
        }

        /// <summary>
        /// Reverse lookup from a localized name to its template-type key by a linear scan. Returns
        /// null when no value matches, including when strLocalStr is null.
        /// </summary>
        private String GetTemplateTypeNameFromLocalstr(String strLocalStr)
        {
            foreach (KeyValuePair<String, String> keyValue in m_BOMtemplateTypeNameLocalMaps)
            {
                if (keyValue.Value == strLocalStr)
                {
                    return keyValue.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the selected type's configs keyed by manufacturer, or null when the selected
        /// name maps to no type.
        /// </summary>
        public Dictionary<String, SHBOMConfig> GetSelectedBomCfg()
        {
            string strType = GetTemplateTypeNameFromLocalstr(this.SelectedBOMTemplateTypeName);
            if (strType != null)
            {
                return m_BOMtemplatecfgs[strType];
            }
            return null;
        }
        /// <summary>
        /// Loads both the current-language configs and the full template list from the installed
        /// BOM config file. It then creates the localized maps that InitBOMTemplates fills.
        /// </summary>
        private void InitBomTable()
        {
            this.m_BOMtemplatecfgs = SHBOMConfig.GetCurLangBomConfigList(SHCommonSettings.SHBomConfigFileName());
            m_BOMTemplates = SHBOMConfig.GetAllBomTemplates(SHCommonSettings.SHBomConfigFileName());

            this.m_BOMtemplateTypeNames = new List<String>();
            this.m_BOMtemplateTypeNameLocalMaps = new Dictionary<String, String>();
            this.m_BOMtemplateManufactureNameLocalMaps = new Dictionary<String, String>();
            InitBOMTemplates();
        }
        /// <summary>
        /// Rebuilds the displayed template types from m_BOMtemplatecfgs. Edit, Import and Restore
        /// call it again after replacing that dictionary.
        /// </summary>
        private void InitBOMTemplates()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            // Copies only the three known types, in the order detailed, summary, general, so any
            // other type key in the loaded configs is dropped. This order also sets the order of
            // the combo box.
            Dictionary<String, Dictionary<String, SHBOMConfig>> tempTemplatecfgs = new Dictionary<string, Dictionary<string, SHBOMConfig>>();
            if (m_BOMtemplatecfgs.ContainsKey(XMLTemplate.DetailedType))
            {
                tempTemplatecfgs.Add(XMLTemplate.DetailedType, m_BOMtemplatecfgs[XMLTemplate.DetailedType]);
            }
            if (m_BOMtemplatecfgs.ContainsKey(XMLTemplate.SummaryType))
            {
                tempTemplatecfgs.Add(XMLTemplate.SummaryType, m_BOMtemplatecfgs[XMLTemplate.SummaryType]);
            }
            if (m_BOMtemplatecfgs.ContainsKey(XMLTemplate.GeneralType))
            {
                tempTemplatecfgs.Add(XMLTemplate.GeneralType, m_BOMtemplatecfgs[XMLTemplate.GeneralType]);
            }
            m_BOMtemplatecfgs = tempTemplatecfgs;

            foreach (KeyValuePair<String, Dictionary<String, SHBOMConfig>> templateTypeValue in m_BOMtemplatecfgs)
            {
                String strType = templateTypeValue.Key;
                // The localized maps are appended to and never cleared. The guard skips types
                // already mapped by an earlier call, so their manufacturers are not re-examined
                // either.
                if (!m_BOMtemplateTypeNameLocalMaps.ContainsKey(strType))
                {
                    if (strType == XMLTemplate.GeneralType)
                    {
                        m_BOMtemplateTypeNameLocalMaps.Add(strType, resourceManager.GetString("UI_GeneralReport"));
                    }
                    else if (strType == XMLTemplate.DetailedType)
                    {
                        m_BOMtemplateTypeNameLocalMaps.Add(strType, resourceManager.GetString("UI_DetailReport"));
                    }
                    else if (strType == XMLTemplate.SummaryType)
                    {
                        m_BOMtemplateTypeNameLocalMaps.Add(strType, resourceManager.GetString("UI_SummaryReport"));
                    }
                    foreach (KeyValuePair<String, SHBOMConfig> cfgmapValue in templateTypeValue.Value)
                    {
                        String strManufacture = cfgmapValue.Key;
                        if (!m_BOMtemplateManufactureNameLocalMaps.ContainsKey(strManufacture))
                        {
                            // Maps each manufacturer code to its local factory name.
                            // ReportTemplateVM receives this map.
                            string factoryName = SHCommonLogic.getSHCurLocalFactoryName(strManufacture);
                            m_BOMtemplateManufactureNameLocalMaps.Add(strManufacture, factoryName);
                        }
                    }
                }
            }

            // Assigned through the property so the view is notified of the new list instance.
            this.BOMTemplateTypeNames = m_BOMtemplateTypeNameLocalMaps.Values.ToList();
            // Requires at least one of the three types to be present; ElementAt(0) on an empty
            // list throws ArgumentOutOfRangeException. After a rebuild, the selection resets to
            // the first type.
            this.m_selectedBOMTemplateTypeName = m_BOMtemplateTypeNames.ElementAt(0);
            this.SelectedBOMTemplateTypeName = this.m_selectedBOMTemplateTypeName;
        }
        /// <summary>
        /// Gathers the current field values into one settings object and saves it to
        /// configFileName. OK uses this for the installed config file, and Export for the temporary
        /// folder. m_CurrentCheckCode must be a key of m_CheckNameToStandardList for the cast to
        /// succeed.
        /// </summary>
        private bool writeConfigToFile(String configFileName)
        {
            SHSettingsConfig configProperty = new SHSettingsConfig()
            {
                distToBeam = this.DistanceToBeam,
                distToColumn = this.DistanceToColumn,
                defLevelHeight = this.DefaultLevelHeight,
                CurrentSteelStd = this.CurrentSteelStd,

                CurrentCheckMaterial = m_CurrentCheckMaterial,
                CurrentCheckCode = (int)m_CheckNameToStandardList[m_CurrentCheckCode],

                SHUpdateAutoFlag = SHUpdataAutoFlag,
                InsulationCanBeIgnored = InsulationCanBeIgnored,
                SHContinuouslyInstall = SHContinuouslyInstall,
                InstallClampsAutomatically = InstallClampsAutomatically,

                SeismicCalculate = SeismicCalculate,
                CloudTokenID = m_CloudTokenID,
                CloudUserName = m_CloudUserName
            };

            return SHSettingsLogic.SaveSettings(configProperty, true, true, configFileName);
        }

        public ICommand BOMTempEditCommand
        {
            get { return this.m_BOMTempEditCommand; }
        }
        /// <summary>
        /// Edits BOM templates in a child dialog and stages the result as SH.bomcfg in the
        /// temporary Config folder. The installed BOM file is only written when OK saves
        /// m_BOMTemplates.
        /// </summary>
        public void BOMTempEditCommandExecute()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

            try
            {
                string configFileName = SHCommonSettings.SHTempPath + "Config\\SH.bomcfg";
                if (!Directory.Exists(SHCommonSettings.SHTempPath + "Config"))
                {
                    Directory.CreateDirectory(SHCommonSettings.SHTempPath + "Config");
                }

                // Removing the old staged file makes the save below start from an empty file.
                if (File.Exists(configFileName))
                {
                    File.Delete(configFileName);
                }

                ReportTemplate template = new ReportTemplate();
                ReportTemplateVM viewModel = new ReportTemplateVM(this.m_selectedBOMTemplateTypeName,
                    this.m_BOMtemplateTypeNameLocalMaps, this.m_BOMtemplateManufactureNameLocalMaps, this.m_BOMTemplates,
                    EditTemplateType.FromSettingDlg);
                template.DataContext = viewModel;
                template.Owner = m_installWnd;
                // The dialog must be accepted and must report a change; otherwise nothing is saved
                // or reloaded.
                if (template.ShowDialog() == true && viewModel.IsXMLChanged)
                {
                    m_modifiedFlag = true;

                    m_BOMTemplates = viewModel.GetUpdatedTemplateList();
                    SHBOMConfig.SaveBomTemplates(m_BOMTemplates, configFileName);

                    // The type-name list is cleared in place, and then InitBOMTemplates reloads
                    // the current-language configs from the staged file. The view therefore shows
                    // the edited templates.
                    this.m_BOMtemplatecfgs.Clear();
                    this.BOMTemplateTypeNames.Clear();

                    this.m_BOMtemplatecfgs = SHBOMConfig.GetCurLangBomConfigList(configFileName);
                    InitBOMTemplates();
                }
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHTempPath + "Config\\"),
                    resourceManager.GetString("UI_WaringTitle"));
            }
            catch (System.Security.SecurityException)
            {
                System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHTempPath + "Config\\"),
                    resourceManager.GetString("UI_WaringTitle"));
            }
        }

        public bool CanEditTemplate()
        {
            return true;
        }

        //ExportCommand and ImportCommand
        public ICommand ExportCommand
        {
            get { return this.m_ExportCommand; }
        }
        /// <summary>
        /// Builds a .cfg archive of the current dialog state. It writes the settings file, the BOM
        /// templates and the check configs into the temporary Config folder, zips that folder into
        /// the chosen file, and then deletes the folder.
        /// </summary>
        public void ExportCommandExecute()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            string destinationFileName = null;
            try
            {
                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

                dialog.Filter = "CFG file|*.cfg";      // file types
                dialog.FileName = "SH.cfg";               // set a default filename 
                dialog.FilterIndex = 1;						              // select the first filter
                dialog.RestoreDirectory = true;                         // restore the current working directory after user has browsed

                System.Windows.Forms.DialogResult result = dialog.ShowDialog();
                if (result != System.Windows.Forms.DialogResult.OK)
                    return;

                destinationFileName = dialog.FileName.ToString();   // assign the file name to a variable.
                if (destinationFileName == null)
                {
                    System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_EmptySelectedPath"),
                        resourceManager.GetString("UI_WaringTitle"));
                    return;
                }

                // ZipFile.CreateFromDirectory throws IOException if the destination file exists,
                // so any existing file is removed first.
                if (File.Exists(destinationFileName))
                {
                    File.Delete(destinationFileName);
                }

                string tempPath = SHCommonSettings.SHTempPath + "Config";
                string configFile = tempPath + "\\SH.config";
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
                if (File.Exists(configFile))
                {
                    File.Delete(configFile);
                }
                // Saves the in-memory values, including edits that OK has not yet applied.
                writeConfigToFile(configFile);

                string bomConfigFile = tempPath + "\\SH.bomcfg";
                if (File.Exists(bomConfigFile))
                {
                    File.Delete(bomConfigFile);
                }
                SHBOMConfig.SaveBomTemplates(m_BOMTemplates, bomConfigFile);

                // Stale check files are deleted before writing. A standard that is not in
                // m_allCheckConfigList would otherwise carry an old file into the archive.
                string Check3S402File = tempPath + "\\SH_03S402.checkcfg";
                if (File.Exists(Check3S402File))
                {
                    File.Delete(Check3S402File);
                }

                string CheckGB50017File = tempPath + "\\SH_GB50017.checkcfg";
                if (File.Exists(CheckGB50017File))
                {
                    File.Delete(CheckGB50017File);
                }

                string CheckAllowStressFile = tempPath + "\\SH_AllowStress.checkcfg";
                if (File.Exists(CheckAllowStressFile))
                {
                    File.Delete(CheckAllowStressFile);
                }

                string Check18R4172File = tempPath + "\\SH_18R4172.checkcfg";
                if (File.Exists(Check18R4172File))
                {
                    File.Delete(Check18R4172File);
                }

                WriteAllCheckConfigsToXML(tempPath);

                // The base folder is not included in the archive, so entries sit at its root as
                // "SH.config", "SH.bomcfg" and so on. ImportCommandExecute compares entry names to
                // exactly these. Any other file left in the folder is zipped as well.
                ZipFile.CreateFromDirectory(tempPath, destinationFileName);
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The message names the folder of the chosen destination file.
                string targetDir = Path.GetDirectoryName(destinationFileName);
                System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), targetDir),
                    resourceManager.GetString("UI_WaringTitle"));
            }
            catch (System.Security.SecurityException)
            {
                string targetDir = Path.GetDirectoryName(destinationFileName);
                System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), targetDir),
                    resourceManager.GetString("UI_WaringTitle"));
            }
        }
        public bool CanExport()
        {
            return true;
        }

        public ICommand ImportCommand
        {
            get { return this.m_ImportCommand; }
        }
        /// <summary>
        /// Reads an archive made by Export and applies only the categories the user ticked in the
        /// import dialog. The files are extracted into the temporary Config folder, and the folder
        /// is deleted afterwards.
        /// </summary>
        public void ImportCommandExecute()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            SHSettingsWnd_Import import = new SHSettingsWnd_Import();
            SHSettings_ImportVM viewModel = new SHSettings_ImportVM();
            import.DataContext = viewModel;
            import.Owner = m_installWnd;
            // Returns silently when the dialog is cancelled or the chosen path does not point to
            // an existing file.
            if (import.ShowDialog() != true || viewModel.ImportPath == null || !File.Exists(viewModel.ImportPath))
            {
                return;
            }

            string tempPath = SHCommonSettings.SHTempPath + "Config";
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            string configFile = tempPath + "\\SH.config";
            string bomConfigFile = tempPath + "\\SH.bomcfg";
            string Check3S402File = tempPath + "\\SH_03S402.checkcfg";
            string CheckGB50017File = tempPath + "\\SH_GB50017.checkcfg";
            string CheckAllowStressFile = tempPath + "\\SH_AllowStress.checkcfg";
            string Check18R4172File = tempPath + "\\SH_18R4172.checkcfg";

            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(viewModel.ImportPath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Entry names are matched without regard to case and must sit at the
                        // archive root; other entries are ignored. Each extraction overwrites a
                        // staged file of the same name.
                        if (String.Compare(entry.FullName, "SH.config", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(configFile, true);
                        }
                        else if (String.Compare(entry.FullName, "SH.bomcfg", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(bomConfigFile, true);
                        }
                        else if (String.Compare(entry.FullName, "SH_03S402.checkcfg", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(Check3S402File, true);
                        }
                        else if (String.Compare(entry.FullName, "SH_GB50017.checkcfg", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(CheckGB50017File, true);
                        }
                        else if (String.Compare(entry.FullName, "SH_AllowStress.checkcfg", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(CheckAllowStressFile, true);
                        }
                        else if (String.Compare(entry.FullName, "SH_18R4172.checkcfg", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            entry.ExtractToFile(Check18R4172File, true);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_InvalidCFGFile"), resourceManager.GetString("UI_WaringTitle"));
                return;
            }

            // Both the settings file and the BOM file must exist after extraction, or the import
            // stops.
            if (!File.Exists(configFile) || !File.Exists(bomConfigFile))
            {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_InvalidCFGFile"), resourceManager.GetString("UI_WaringTitle"));
                return;
            }

            SHSettingsConfig tmpConfigProperty = SHSettingsLogic.ReadSettings(configFile);

            // Counts as a change as soon as a ticked category is applied. With capture ticked,
            // this holds even if every imported distance is zero or negative.
            bool bIsSettingsChanged = false;
            if (viewModel.CaptureChecked && tmpConfigProperty != null)
            {
                bIsSettingsChanged = true;
                m_modifiedFlag = true;
                // Only positive values replace the current ones; zero or negative imported
                // distances keep the current value.
                if (tmpConfigProperty.distToBeam > 0)
                {
                    this.DistanceToBeam = tmpConfigProperty.distToBeam;
                }
                if (tmpConfigProperty.distToColumn > 0)
                {
                    this.DistanceToColumn = tmpConfigProperty.distToColumn;
                }
                if (tmpConfigProperty.defLevelHeight > 0)
                {
                    this.DefaultLevelHeight = tmpConfigProperty.defLevelHeight;
                }
            }

            if (viewModel.ContentChecked && tmpConfigProperty != null && tmpConfigProperty.CurrentSteelStd != null)
            {
                // The steel standard changes only when the imported name differs and already
                // exists in SteelStdList. The field is assigned directly, so no PropertyChanged is
                // raised for CurrentSteelStd.
                if (String.Compare(m_CurrentSteelStd, tmpConfigProperty.CurrentSteelStd) != 0)
                {
                    if (this.SteelStdList.Contains(tmpConfigProperty.CurrentSteelStd))
                    {
                        bIsSettingsChanged = true;
                        m_CurrentSteelStd = tmpConfigProperty.CurrentSteelStd;
                        m_modifiedFlag = true;
                    }
                }
            }

            if (viewModel.BOMChecked && bomConfigFile != null)
            {
                bIsSettingsChanged = true;
                m_modifiedFlag = true;
                // Both the displayed configs and the full template list are reloaded from the
                // extracted BOM file.
                this.m_BOMtemplatecfgs = SHBOMConfig.GetCurLangBomConfigList(bomConfigFile);
                this.m_BOMTemplates = SHBOMConfig.GetAllBomTemplates(bomConfigFile);

                InitBOMTemplates();
            }

            if (viewModel.CalculationChecked)
            {
                bIsSettingsChanged = true;
                m_modifiedFlag = true;

                // Re-reads the check configs from the extracted files and then rebuilds the
                // check-code and material lists. A standard whose file is missing from the archive
                // drops out of m_allCheckConfigList.
                ReadAllCheckConfigsFromXML(tempPath);
                InitCalculationTable();

                if (tmpConfigProperty != null)
                {
                    // Going through SeismicCalculate also marks the dialog modified, because that
                    // setter sets the flag.
                    SeismicCalculate = tmpConfigProperty.SeismicCalculate;
                    m_CloudTokenID = tmpConfigProperty.CloudTokenID;
                    m_CloudUserName = tmpConfigProperty.CloudUserName;
                }
            }

            if (viewModel.OthersChecked && bomConfigFile != null && tmpConfigProperty != null)
            {
                bIsSettingsChanged = true;
                m_modifiedFlag = true;
                SHUpdataAutoFlag = tmpConfigProperty.SHUpdateAutoFlag;
                InsulationCanBeIgnored = tmpConfigProperty.InsulationCanBeIgnored;
                SHContinuouslyInstall = tmpConfigProperty.SHContinuouslyInstall;
                InstallClampsAutomatically = tmpConfigProperty.InstallClampsAutomatically;
            }

            // The staged files are no longer needed; anything imported now lives in the fields
            // until OK writes it.
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }

            // Success is reported if at least one category was applied, and failure otherwise.
            if (bIsSettingsChanged)
            {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_ImportSettingSuccess"),
                    resourceManager.GetString("UI_ImportSettingTitle"));
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_ImportSettingFailed"),
                    resourceManager.GetString("UI_ImportSettingTitle"));
            }
        }
        public bool CanImport()
        {
            return true;
        }

        public ICommand OkCommand
        {
            get { return this.m_OkCommand; }
        }
        /// <summary>
        /// Applies the dialog only when m_modifiedFlag is set: it copies the fields into
        /// SHCommonSettings, then writes the settings, BOM and check files to their installed
        /// locations.
        /// </summary>
        public void OkCommandExecute()
        {
            if (m_modifiedFlag)
            {
                SHCommonSettings.CaptureDistToBeam = this.m_distToBeam;
                SHCommonSettings.CaptureDistToCol = this.m_distToCol;
                SHCommonSettings.RootPlaneOffset = this.m_defLevelHeight;

                // A name missing from the map leaves the global steel standard unchanged.
                if (this.m_steelNameToGUID.ContainsKey(m_CurrentSteelStd))
                {
                    SHCommonSettings.CurrentSteelStandard = m_steelNameToGUID[m_CurrentSteelStd];
                }

                SHCommonSettings.CurrentCheckMaterial = m_CurrentCheckMaterial;
                // The selected display name is turned back into the integer value of its standard.
                SHCommonSettings.CurrentCheckCode = (int)m_CheckNameToStandardList[m_CurrentCheckCode];

                SHCommonSettings.SeismicCalculate = this.m_SeismicCalculate;

                SHCommonSettings.SHUpdateAuto = m_SHUpdataAutoFlag;
                SHCommonSettings.InsulationCanBeIgnored = m_InsulationCanBeIgnored;
                SHCommonSettings.SHContinuouslyInstall = m_SHContinuouslyInstall;
                SHCommonSettings.InstallClampsAutomatically = m_InstallClampsAutomatically;

                ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

                // SHCommonSettings is already updated at this point, so if a write fails the
                // in-memory settings differ from the files.
                try
                {
                    writeConfigToFile(SHCommonSettings.SHConfigFileName());
                    SHBOMConfig.SaveBomTemplates(m_BOMTemplates, SHCommonSettings.SHBomConfigFileName());
                    // Null selects the same check-config location that the constructor read from.
                    WriteAllCheckConfigsToXML(null);

                    // Removes any files staged by BOM editing; the installed BOM file has just
                    // been written from m_BOMTemplates.
                    if (Directory.Exists(SHCommonSettings.SHTempPath + "Config"))
                    {
                        Directory.Delete(SHCommonSettings.SHTempPath + "Config", true);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHConfigurationsPath),
                        resourceManager.GetString("UI_WaringTitle"));
                }
                catch (System.Security.SecurityException)
                {
                    System.Windows.Forms.MessageBox.Show(String.Format(resourceManager.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHConfigurationsPath),
                        resourceManager.GetString("UI_WaringTitle"));
                }
            }
        }
        public bool CanOk()
        {
            return true;
        }

        /// <summary>
        /// After the user confirms, reloads settings and BOM templates from the backup files and
        /// marks the dialog modified. It returns without changing anything if either backup file is
        /// missing.
        /// </summary>
        public void RestoreCommandExecute()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                return;
            }

            System.Windows.Forms.DialogResult result;
            result = System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_RestoreDefSettingOrNot"),
                resourceManager.GetString("UI_RestoreDefTitle"), System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            string bakConfigFileName = SHCommonSettings.SHConfigBakFileName();
            string bakBomConfigFileName = SHCommonSettings.SHBomConfigBakFileName();
            if (!File.Exists(bakConfigFileName) || !File.Exists(bakBomConfigFileName))
            {
                return;
            }

            SHSettingsConfig bakConfig = SHSettingsLogic.ReadSettings(bakConfigFileName);
            m_modifiedFlag = true;

            // As in Import, only positive distances replace the current ones, and a steel name
            // applies only if it is in SteelStdList.
            if (bakConfig.distToBeam > 0)
            {
                DistanceToBeam = bakConfig.distToBeam;
            }
            if (bakConfig.distToColumn > 0)
            {
                DistanceToColumn = bakConfig.distToColumn;
            }
            if (bakConfig.defLevelHeight > 0)
            {
                DefaultLevelHeight = bakConfig.defLevelHeight;
            }
            if (bakConfig.CurrentSteelStd != null)
            {
                if (String.Compare(m_CurrentSteelStd, bakConfig.CurrentSteelStd) != 0)
                {
                    if (this.SteelStdList.Contains(bakConfig.CurrentSteelStd))
                    {
                        CurrentSteelStd = bakConfig.CurrentSteelStd;
                    }
                }
            }

            // The BOM templates are fully replaced from the backup, and the displayed types are
            // rebuilt.
            this.m_BOMtemplatecfgs = SHBOMConfig.GetCurLangBomConfigList(bakBomConfigFileName);
            m_BOMTemplates = SHBOMConfig.GetAllBomTemplates(bakBomConfigFileName);
            InitBOMTemplates();

            // Only a positive saved check code is applied, and only if a loaded standard matches
            // it. The check configs themselves are not reloaded here.
            if (bakConfig.CurrentCheckCode > 0)
            {
                foreach (KeyValuePair<String, SHCheckStandard> nameStandardKeyValue in m_CheckNameToStandardList)
                {
                    if (nameStandardKeyValue.Value == (SHCheckStandard)bakConfig.CurrentCheckCode)
                    {
                        CurrentCheckCode = nameStandardKeyValue.Key;
                        break;
                    }
                }
            }

            // These flags and the cloud fields are overwritten from the backup without any
            // comparison.
            SHUpdataAutoFlag = bakConfig.SHUpdateAutoFlag;
            InsulationCanBeIgnored = bakConfig.InsulationCanBeIgnored;
            SHContinuouslyInstall = bakConfig.SHContinuouslyInstall;
            InstallClampsAutomatically = bakConfig.InstallClampsAutomatically;

            SeismicCalculate = bakConfig.SeismicCalculate;

            m_CloudTokenID = bakConfig.CloudTokenID;
            m_CloudUserName = bakConfig.CloudUserName;
        }
        public bool CanRestore()
        {
            return true;
        }

        public ICommand RestoreCommand
        {
            get { return this.m_RestoreCommand; }
        }

        public ICommand CodeEditCommand
        {
            get { return this.m_CodeEditCommand; }
        }

        /// <summary>
        /// Keeps the view's window as the owner for the child dialogs opened by this class. Before
        /// the view loads, m_installWnd is null and those dialogs open without an owner.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.m_installWnd = sender as Window;
        }

        public ICommand MaterialLibraryCommand
        {
            get { return this.m_MaterialLibraryCommand; }
        }
        /// <summary>
        /// Opens the material library as a modal dialog. Its result is ignored and m_modifiedFlag
        /// is not set.
        /// </summary>
        public void MaterialLibraryCommandExecute()
        {
            XceedDeploymentLicense.SetLicense();

            SHMaterialLibraryVM SHLlibraryVM = new SHMaterialLibraryVM();
            SHMaterialLibrary MaterialLibrary = new SHMaterialLibrary()
            {
                DataContext = SHLlibraryVM,
                Owner = m_installWnd
            };
            MaterialLibrary.ShowDialog();
        }

        public ICommand MaterialSettingCommand
        {
            get { return this.m_MaterialSettingCommand; }
        }
        /// <summary>
        /// Like MaterialLibraryCommandExecute, shows the dialog without changing the modified
        /// state.
        /// </summary>
        public void MaterialSettingCommandExecute()
        {
            XceedDeploymentLicense.SetLicense();

            SHMaterialSettingVM SHCodeSettingVM = new SHMaterialSettingVM();
            SHMaterialSetting CheckSettingWnd = new SHMaterialSetting()
            {
                DataContext = SHCodeSettingVM,
                Owner = m_installWnd
            };
            CheckSettingWnd.ShowDialog();
        }

        #endregion

        #region Account

        /// <summary>
        /// One flag drives two complementary visibilities: the login box shows while it is false,
        /// and the success tip while it is true.
        /// </summary>
        private bool m_IsSuccessful;

        public bool IsLoginBoxShow
        {
            get { return !m_IsSuccessful; }
        }

        public bool IsSuccessTipShow
        {
            get { return m_IsSuccessful; }
        }

        private String m_PasswordStr = "";
        public String PasswordStr
        {
            get { return m_PasswordStr; }
            set
            {
                m_PasswordStr = value;
                OnPropertyChanged("PasswordStr");
            }
        }

        /// <summary>
        /// Auto-property with no change notification; it is read only when a login succeeds.
        /// </summary>
        public bool RememberChecked { get; set; }

        private String m_AccountStr = "";
        public String AccountStr
        {
            get { return m_AccountStr; }
            set
            {
                m_AccountStr = value;
                OnPropertyChanged("AccountStr");
            }
        }

        private String m_SuccessTipStr = "";
        public String SuccessTipStr
        {
            get { return m_SuccessTipStr; }
            set
            {
                m_SuccessTipStr = value;
                OnPropertyChanged("SuccessTipStr");
            }
        }

        /// <summary>
        /// Raises both dependent properties so the two panels switch together.
        /// </summary>
        private void SetIsSuccessful(bool value)
        {
            m_IsSuccessful = value;
            OnPropertyChanged("IsLoginBoxShow");
            OnPropertyChanged("IsSuccessTipShow");
        }

        #endregion

        public ICommand LoginCommand
        {
            get { return this.m_LoginCommand; }
        }
        /// <summary>
        /// Sends the account and password to the cloud account service, which fills
        /// manuCodeAuthorized and returns support, user and token values. On success, the global
        /// login state and the tip text are updated.
        /// </summary>
        public void LoginCommandExecute()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

            List<string> manuCodeAuthorized = new List<string>();
            Boolean bSupport = false;
            String userid = null;
            String token = null;
            BelviLix.Cloud.Account.Client.ResponseStatus resStatus =
                ZalveZo.SHAccount.PrivateDBFromServer(this.AccountStr, this.PasswordStr,
                manuCodeAuthorized, out bSupport, out userid, out token);
            if (resStatus == BelviLix.Cloud.Account.Client.ResponseStatus.Success)
            {
                SHCommonSettings.ManuCodeAuthorized = manuCodeAuthorized;
                SHCommonSettings.IsLogIn = true;
                SHCommonSettings.SupportUploadCloud = bSupport;
                SHCommonSettings.CloudUserID = userid;
                SHCommonSettings.CloudTokenID = token;
                SHCommonSettings.CloudUserName = this.AccountStr;

                SetIsSuccessful(true);
                SuccessTipStr = String.Format(resourceManager.GetString("UI_LoginDescription"), this.AccountStr);

                // With "remember" ticked, the account and password are serialized together with
                // SHTelemetrySettings.sMACHashCode.
                if (RememberChecked)
                {
                    ZalveZo.SHAccount account =
                    new SHAccount(SHTelemetrySettings.sMACHashCode, this.AccountStr, this.PasswordStr);
                    SHAccount.Serialize(account);
                }
            }
            else
            {
                // On failure, only IsLogIn is cleared; the other cloud fields in SHCommonSettings
                // keep their earlier values. A network error gets its own message.
                SHCommonSettings.IsLogIn = false;

                if (resStatus == BelviLix.Cloud.Account.Client.ResponseStatus.NetworkError)
                {
                    System.Windows.Forms.MessageBox.Show(resourceManager.GetString("Warning_NetworkConnectionError"),
                    resourceManager.GetString("UI_WaringTitle"));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_LoginFailed"),
                    resourceManager.GetString("UI_WaringTitle"));
                }
            }
        }

        public ICommand LoginOutCommand
        {
            get { return this.m_LoginOutCommand; }
        }
        /// <summary>
        /// Resets every global cloud field that login sets, switches the panel back to the login
        /// box and removes any remembered account.
        /// </summary>
        public void LoginOutCommandExecute()
        {
            SHCommonSettings.ManuCodeAuthorized = new List<string>();
            SHCommonSettings.IsLogIn = false;
            SHCommonSettings.SupportUploadCloud = false;
            SHCommonSettings.CloudUserID = null;
            SHCommonSettings.CloudTokenID = null;
            SHCommonSettings.CloudUserName = null;
            SetIsSuccessful(false);

            ZalveZo.SHAccount.RemoveAccount();
        }
        /// <summary>
        /// Copies the four install flags from global settings and shows either the login box or the
        /// success tip, depending on SHCommonSettings.IsLogIn.
        /// </summary>
        private void InitAuthorizeTable()
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;

            m_SHUpdataAutoFlag = SHCommonSettings.SHUpdateAuto;
            m_InsulationCanBeIgnored = SHCommonSettings.InsulationCanBeIgnored;
            m_SHContinuouslyInstall = SHCommonSettings.SHContinuouslyInstall;
            m_InstallClampsAutomatically = SHCommonSettings.InstallClampsAutomatically;

            if (SHCommonSettings.IsLogIn)
            {
                SetIsSuccessful(true);
                // The tip uses the stored user name, since no login has happened in this dialog
                // yet.
                SuccessTipStr = String.Format(resourceManager.GetString("UI_LoginDescription"), SHCommonSettings.CloudUserName);
            }
            else
            {
                SetIsSuccessful(false);
            }
        }




        /**************************************************************************/


        bool m_modifiedFlag;

        double m_distToBeam;
        double m_distToCol;
        double m_defLevelHeight;

        int m_TabIndex;

        /// <summary>
        /// Maps a steel standard's display name to its code, filled only with Presupplied
        /// standards.
        /// </summary>
        Dictionary<String, String> m_steelNameToGUID = new Dictionary<string, string>();

        List<String> m_SteelStdList;
        String m_CurrentSteelStd;

        /// <summary>
        /// Maps template type, then manufacturer, to a BOM config for the current language. After
        /// InitBOMTemplates runs, only the detailed, summary and general types remain.
        /// </summary>
        Dictionary<String, Dictionary<String, SHBOMConfig>> m_BOMtemplatecfgs;

        Dictionary<string, XMLCheckMaterial> m_CheckMaterTemplates = new Dictionary<string, XMLCheckMaterial>();
        List<String> m_CheckMaterialList = new List<string>();
        String m_CurrentCheckMaterial;

        /// <summary>
        /// Maps each loaded check standard to its configs keyed by manufacturer name;
        /// CodeEditCommandExecute replaces the inner dictionaries.
        /// </summary>
        Dictionary<SHCheckStandard, Dictionary<String, XMLCheckConfig>> m_allCheckConfigList =
            new Dictionary<SHCheckStandard, Dictionary<string, XMLCheckConfig>>();
        /// <summary>
        /// Maps a localized check-code name to its standard; it holds the same names as
        /// m_CheckCodeList.
        /// </summary>
        Dictionary<String, SHCheckStandard> m_CheckNameToStandardList = new Dictionary<string, SHCheckStandard>();

        List<String> m_CheckCodeList = new List<string>();
        String m_CurrentCheckCode;

        List<String> m_BOMtemplateTypeNames;
        String m_selectedBOMTemplateTypeName;

        /// <summary>
        /// Maps template-type keys to localized names; ReportTemplateVM also receives it.
        /// </summary>
        Dictionary<String, String> m_BOMtemplateTypeNameLocalMaps;
        /// <summary>
        /// Maps manufacturer codes to local factory names, filled only when a template type is
        /// first mapped.
        /// </summary>
        Dictionary<String, String> m_BOMtemplateManufactureNameLocalMaps;

        /// <summary>
        /// Holds the full template list in all languages; this is what gets saved to BOM files.
        /// </summary>
        List<XMLTemplate> m_BOMTemplates = new List<XMLTemplate>();

        RelayCommand m_BOMTempEditCommand;
        RelayCommand m_ExportCommand;
        RelayCommand m_ImportCommand;

        RelayCommand m_OkCommand;

        RelayCommand m_RestoreCommand;
        RelayCommand m_CodeEditCommand;
        RelayCommand m_MaterialLibraryCommand;
        RelayCommand m_MaterialSettingCommand;

        /// <summary>
        /// Owner for the child dialogs, set in Window_Loaded.
        /// </summary>
        Window m_installWnd = null;

        private RelayCommand m_LoginCommand;
        private RelayCommand m_LoginOutCommand;
        /// <summary>
        /// The constructor overwrites this initial value with the global setting.
        /// </summary>
        bool m_SeismicCalculate = true;

        bool m_SHUpdataAutoFlag;
        bool m_InsulationCanBeIgnored;//保温层的识别
        bool m_SHContinuouslyInstall;//连续安装
        bool m_InstallClampsAutomatically;

        /// <summary>
        /// Carried only into saved settings files. OkCommandExecute does not copy them to
        /// SHCommonSettings, which LoginCommandExecute updates directly.
        /// </summary>
        String m_CloudTokenID;
        String m_CloudUserName;

        #region Install Defference Panel
        /// <summary>
        /// Like the other three flags, the setter does not mark the dialog modified; the matching
        /// _Click handler below does.
        /// </summary>
        public bool SHUpdataAutoFlag
        {
            get
            {
                return m_SHUpdataAutoFlag;
            }
            set
            {
                m_SHUpdataAutoFlag = value;
                OnPropertyChanged("SHUpdataAutoFlag");
            }
        }

        public bool InsulationCanBeIgnored
        {
            get
            {
                return m_InsulationCanBeIgnored;
            }
            set
            {
                m_InsulationCanBeIgnored = value;
                OnPropertyChanged("InsulationCanBeIgnored");
            }
        }

        public bool SHContinuouslyInstall
        {
            get
            {
                return m_SHContinuouslyInstall;
            }
            set
            {
                m_SHContinuouslyInstall = value;
                OnPropertyChanged("SHContinuouslyInstall");
            }
        }

        public bool InstallClampsAutomatically
        {
            get
            {
                return m_InstallClampsAutomatically;
            }
            set
            {
                m_InstallClampsAutomatically = value;
                OnPropertyChanged("InstallClampsAutomatically");
            }
        }

        /// <summary>
        /// Each click handler only raises m_modifiedFlag; the bound property already holds the new
        /// value.
        /// </summary>
        public void SHUpdataAutoFlag_Click(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void SHContinuouslyInstall_Click(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void InsulationCanBeIgnored_Click(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }

        public void InstallClampsAutomatically_Click(object sender, RoutedEventArgs e)
        {
            m_modifiedFlag = true;
        }       
        #endregion

        #region Calculation Module
        /// <summary>
        /// Unlike most setters here, this one marks the dialog modified itself. Assignments from
        /// Import and Restore therefore count as changes too.
        /// </summary>
        public bool SeismicCalculate
        {
            get
            {
                return m_SeismicCalculate;
            }
            set
            {
                m_modifiedFlag = true;
                m_SeismicCalculate = value;
                OnPropertyChanged("SeismicCalculate");
            }
        }

        /// <summary>
        /// Holds material names for the current language, rebuilt in place by InitCalculationTable.
        /// </summary>
        public List<String> CheckMaterialList
        {
            get
            {
                return this.m_CheckMaterialList;
            }
        }

        /// <summary>
        /// Saved as-is to SHCommonSettings and the settings file without checking it against
        /// CheckMaterialList.
        /// </summary>
        public String CurrentCheckMaterial
        {
            get
            {
                return this.m_CurrentCheckMaterial;
            }
            set
            {
                this.m_CurrentCheckMaterial = value;
                OnPropertyChanged("CurrentCheckMaterial");
            }
        }

        public List<String> CheckCodeList
        {
            get
            {
                return this.m_CheckCodeList;
            }
        }

        /// <summary>
        /// Holds a display name that must be a key of m_CheckNameToStandardList when OK or Export
        /// converts it to a standard.
        /// </summary>
        public String CurrentCheckCode
        {
            get
            {
                return this.m_CurrentCheckCode;
            }
            set
            {
                this.m_CurrentCheckCode = value;
                OnPropertyChanged("CurrentCheckCode");
            }
        }

        #endregion
    }
}
