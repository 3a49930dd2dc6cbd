/*
 * Edits per-manufacturer check configurations for one check standard. The constructor loads that
 * standard's configuration file from its default location into a dictionary keyed by local
 * manufacturer name. It then selects the entry for the given manufacturer code, or falls back to
 * the "Default" entry. The view switches entries through CurrentLocalManuName and edits
 * CurrentCheckConfig in place, and OkCodeCommand writes every entry back when saving was allowed.
 * The static ReadCheckConfigs and SaveCheckConfigToXML do the same load and store for any
 * directory, and Get/SetManuNameToConfigs let callers swap the whole dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System;
using System.Resources;
using System.Windows.Forms;
using System.Security;

using QuanoZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    internal class CodeSettingVM : CBaseViewModel
    {
        #region member

        //Request a copy of the configurations, use the copy to refresh the properties 
        private Dictionary<string, XMLCheckConfig> m_localManuNameToConfigs = new Dictionary<string,XMLCheckConfig>();
        /// <summary>
        /// Names offered by the view, rebuilt in dictionary enumeration order by
        /// InitManufactureNames. The same list instance is cleared and refilled, and no change
        /// notification is raised for it.
        /// </summary>
        private List<string> m_localManuNameList = new List<string>();

        /// <summary>
        /// Standard chosen at construction; it decides which configuration file type
        /// InitCheckConfigs loads and OkCodeCommandExecute saves.
        /// </summary>
        private SHCheckStandard m_checkCode;

        /// <summary>
        /// Reference to an entry of the dictionary, so edits made through it change the object that
        /// gets saved.
        /// </summary>
        private XMLCheckConfig m_currentCheckConfig;
        private string m_curLocalManuName;
        private RelayCommand m_OkCodeCommand;
        private Window m_installWnd;
        private int m_tabIndex;
        /// <summary>
        /// When false, OkCodeCommandExecute does nothing and all edits stay in memory.
        /// </summary>
        private bool m_okForSave;

        /// <summary>
        /// True only for the allowable stress standard, set in the constructor.
        /// </summary>
        private bool m_EnableInput;
        #endregion

        //Tab index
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

        public bool EnableInput
        {
            get
            {
                return m_EnableInput;
            }
            set
            {
                m_EnableInput = value;
                OnPropertyChanged("EnableInput");
            }
        }

        /// <summary>
        /// Maps a manufacturer code to the name used as a dictionary key, ignoring letter case. The
        /// common code always maps to "Default". Any other code returns the key of the first
        /// LocalManufacturerToCode entry whose value matches. Null means the code is unknown, and
        /// callers then drop that configuration. Example: a code equal to CommonManufacturerCode
        /// but in lower case still yields "Default" without consulting the mapping.
        /// </summary>
        public static string GetLocalManuNameByCode(string manuCode)
        {
            if (string.Compare(XMLCheckCommon.CommonManufacturerCode, manuCode, true) == 0)
            {
                return "Default";
            }
            else
            {
                foreach (KeyValuePair<string, string> localManuNameToCode in
                    SHCommonSettings.LocalManufacturerToCode)
                {
                    if (string.Compare(localManuNameToCode.Value, manuCode, true) == 0)
                    {
                        return localManuNameToCode.Key;
                    }
                }
            }
            return null;
        }

        //Read check configuration
        public static Dictionary<string,XMLCheckConfig> ReadCheckConfigs(SHCheckStandard checkCode, string xmlDirectory)
        {
            // Both GB50017 variants share one file. With a null directory each type reads from its
            // own default location; otherwise it reads the fixed file name inside the directory.
            // An unmatched standard or a null deserialization result leaves the dictionary empty.
            // Add throws ArgumentException if two configurations resolve to the same local name.
            Dictionary<string,XMLCheckConfig> configs = new Dictionary<string,XMLCheckConfig>();

            if (checkCode == SHCheckStandard.SHC_GB50017_Low ||
                checkCode == SHCheckStandard.SHC_GB50017_Hight)
            {
                XMLConfig_GB50017 xmlConfig = null;
                if (xmlDirectory == null)
                {
                    xmlConfig = XMLConfig_GB50017.Deserialize();
                }
                else
                {
                    xmlConfig = XMLConfig_GB50017.Deserialize(xmlDirectory + "\\SH_GB50017.checkcfg");
                }

                if (xmlConfig != null)
                {
                    foreach (XMLCheckConfig_GB50017 checkConfig in xmlConfig.CheckConfigs)
                    {
                        // Configurations whose code has no local name are skipped, so they never
                        // reach the dictionary and are absent if the result is saved back.
                        string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                        if(localManuName != null)
                        {
                            configs.Add(localManuName, checkConfig);
                        }
                    }
                }
            }
            else if (checkCode == SHCheckStandard.SHC_03S402)
            {
                XMLConfig_03S402 xmlConfig = null;
                if (xmlDirectory == null)
                {
                    xmlConfig = XMLConfig_03S402.Deserialize();
                }
                else
                {
                    xmlConfig = XMLConfig_03S402.Deserialize(xmlDirectory + "\\SH_03S402.checkcfg");
                }

                if (xmlConfig != null)
                {
                    foreach (XMLCheckConfig_03S402 checkConfig in xmlConfig.CheckConfigs)
                    {
                        string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                        if (localManuName != null)
                        {
                            configs.Add(localManuName, checkConfig);
                        }
                    }
                }
            }
            else if (checkCode == SHCheckStandard.SHC_AllowStress)
            {
                XMLConfig_AllowStress xmlConfig = null;
                if (xmlDirectory == null)
                {
                    xmlConfig = XMLConfig_AllowStress.Deserialize();
                }
                else
                {
                    xmlConfig = XMLConfig_AllowStress.Deserialize(xmlDirectory + "\\SH_AllowStress.checkcfg");
                }

                if (xmlConfig != null)
                {
                    foreach (XMLCheckConfig_AllowStress checkConfig in xmlConfig.CheckConfigs)
                    {
                        string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                        if (localManuName != null)
                        {
                            configs.Add(localManuName, checkConfig);
                        }
                    }
                }
            }
            else if (checkCode == SHCheckStandard.SHC_18R4172)
            {
                XMLConfig_18R4172 xmlConfig = null;
                if (xmlDirectory == null)
                {
                    xmlConfig = XMLConfig_18R4172.Deserialize();
                }
                else
                {
                    xmlConfig = XMLConfig_18R4172.Deserialize(xmlDirectory + "\\SH_18R4172.checkcfg");
                }

                if (xmlConfig != null)
                {
                    foreach (XMLCheckConfig_18R4172 checkConfig in xmlConfig.CheckConfigs)
                    {
                        string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                        if (localManuName != null)
                        {
                            configs.Add(localManuName, checkConfig);
                        }
                    }
                }
            }

            return configs;
        }

        /// <summary>
        /// Fills a fresh container of the standard's type, so the file ends up holding exactly
        /// these entries, in list order. Each item is cast with as to that standard's subtype, and
        /// a null directory means the type's default location. An unmatched standard writes
        /// nothing.
        /// </summary>
        public static void SaveCheckConfigToXML(SHCheckStandard checkCode, List<XMLCheckConfig> configList, string xmlDirectory)
        {
            if (checkCode == SHCheckStandard.SHC_GB50017_Low ||
                checkCode == SHCheckStandard.SHC_GB50017_Hight)
            {
                XMLConfig_GB50017 xmlConfig = new XMLConfig_GB50017();

                foreach (XMLCheckConfig config in configList)
                {
                    xmlConfig.CheckConfigs.Add(config as XMLCheckConfig_GB50017);
                }

                if (xmlDirectory == null)
                {
                    XMLConfig_GB50017.Serialize(xmlConfig);
                }
                else
                {
                    XMLConfig_GB50017.Serialize(xmlDirectory + "\\SH_GB50017.checkcfg", xmlConfig);
                }
            }
            else if (checkCode == SHCheckStandard.SHC_03S402)
            {
                XMLConfig_03S402 xmlConfig = new XMLConfig_03S402();

                foreach (XMLCheckConfig config in configList)
                {
                    xmlConfig.CheckConfigs.Add(config as XMLCheckConfig_03S402);
                }

                if (xmlDirectory == null)
                {
                    XMLConfig_03S402.Serialize(xmlConfig);
                }
                else
                {
                    XMLConfig_03S402.Serialize(xmlDirectory + "\\SH_03S402.checkcfg", xmlConfig);
                }
            }
            else if (checkCode == SHCheckStandard.SHC_AllowStress)
            {
                XMLConfig_AllowStress xmlConfig = new XMLConfig_AllowStress();

                foreach (XMLCheckConfig config in configList)
                {
                    xmlConfig.CheckConfigs.Add(config as XMLCheckConfig_AllowStress);
                }

                if (xmlDirectory == null)
                {
                    XMLConfig_AllowStress.Serialize(xmlConfig);
                }
                else
                {
                    XMLConfig_AllowStress.Serialize(xmlDirectory + "\\SH_AllowStress.checkcfg", xmlConfig);
                }
            }
            else if (checkCode == SHCheckStandard.SHC_18R4172)
            {
                XMLConfig_18R4172 xmlConfig = new XMLConfig_18R4172();

                foreach (XMLCheckConfig config in configList)
                {
                    xmlConfig.CheckConfigs.Add(config as XMLCheckConfig_18R4172);
                }

                if (xmlDirectory == null)
                {
                    XMLConfig_18R4172.Serialize(xmlConfig);
                }
                else
                {
                    XMLConfig_18R4172.Serialize(xmlDirectory + "\\SH_18R4172.checkcfg", xmlConfig);
                }
            }
        }

        #region   Constructors
        /// <summary>
        /// Order matters: InitCheckConfigs must fill the dictionary before InitManufactureNames
        /// looks up the selected entry.
        /// </summary>
        public CodeSettingVM(SHCheckStandard checkCode, string manuCode, bool okForSave)
        {
            m_checkCode = checkCode;
            m_okForSave = okForSave;

            // Input starts disabled and is enabled only in the allowable stress branch below.
            EnableInput = false;
            //Show the selected code, a mapping
            ResourceManager resMan = SHCommonSettings.SHResourceManager;
            // A standard that matches no branch leaves CurrentCheckCodeName null.
            if (checkCode == SHCheckStandard.SHC_GB50017_Low
                || checkCode == SHCheckStandard.SHC_GB50017_Hight)
            {
                CurrentCheckCodeName = resMan.GetString("Check_GB50017");
            }
            else if (checkCode == SHCheckStandard.SHC_03S402)
            {
                CurrentCheckCodeName = resMan.GetString("Check_03S402");
            }
            else if (checkCode == SHCheckStandard.SHC_18R4172)
            {
                CurrentCheckCodeName = resMan.GetString("Check_18R4172");
            }
            else if (checkCode == SHCheckStandard.SHC_AllowStress)
            {
                CurrentCheckCodeName = resMan.GetString("Check_AllowStress");
                EnableInput = true;
            }
            

            //Initialize the check code collection
            InitCheckConfigs();

            //Initialize the collection manufacturer
            InitManufactureNames(manuCode);

            //Click OK to save  
            m_OkCodeCommand = new RelayCommand(param => this.OkCodeCommandExecute(),
                                               param => true);
        }
        #endregion

        #region   Properties

        /// <summary>
        /// Get-only, so it can only be assigned in the constructor.
        /// </summary>
        public string CurrentCheckCodeName { get; }
        public XMLCheckConfig CurrentCheckConfig
        { 
            get
            {
                return m_currentCheckConfig;
            }
            set
            {
                m_currentCheckConfig = value;
                OnPropertyChanged("CurrentCheckConfig");
            }
        }

        /// <summary>
        /// Selects the entry for the given code when its local name is a key, and otherwise the
        /// "Default" entry. The indexer throws KeyNotFoundException if the loaded file has no
        /// common-code configuration. Fields are set directly, so no change notification is raised
        /// here.
        /// </summary>
        private void InitManufactureNames(string defaultManuCode)
        {
            m_curLocalManuName = GetLocalManuNameByCode(defaultManuCode);
            //Code Manufacturers currently involved in reference Configuration
            if (m_curLocalManuName != null
                && m_localManuNameToConfigs.ContainsKey(m_curLocalManuName))
            {
                m_currentCheckConfig = m_localManuNameToConfigs[m_curLocalManuName];
            }
            else
            {
                //Take the normal values
                m_curLocalManuName = GetLocalManuNameByCode(XMLCheckCommon.CommonManufacturerCode);
                m_currentCheckConfig = m_localManuNameToConfigs[m_curLocalManuName];
            }
            //Update the local manufacturer list
            m_localManuNameList.Clear();
            foreach (KeyValuePair<string,XMLCheckConfig> pair in m_localManuNameToConfigs)
            {
                m_localManuNameList.Add(pair.Key);
            }
        }

        public List<string> LocalManuNameList
        {
            get
            {
                return m_localManuNameList;
            }
        }

        public string CurrentLocalManuName
        {
            get
            {
                return m_curLocalManuName;
            }
            // The name notification is raised before the dictionary lookup. A name that is not a
            // key throws KeyNotFoundException after the field has already changed. Assigning
            // through CurrentCheckConfig raises its own notification, so the edited fields
            // refresh.
            set
            {
                m_curLocalManuName = value;
                OnPropertyChanged("CurrentLocalManuName");               
                CurrentCheckConfig = m_localManuNameToConfigs[m_curLocalManuName];
            }
        }

        #endregion

        #region   Commands

        public ICommand OkCodeCommand
        {
            get
            {
                return m_OkCodeCommand;
            }
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Reads only from each type's default location, while ReadCheckConfigs also accepts a
        /// directory. As there, entries without a local name are dropped, and a duplicate local
        /// name makes Add throw.
        /// </summary>
        private void InitCheckConfigs()
        {
            //Give up any previous update, or re-read from the configuration file
            m_localManuNameToConfigs.Clear();
            if (m_checkCode == SHCheckStandard.SHC_GB50017_Low
               || m_checkCode == SHCheckStandard.SHC_GB50017_Hight)
            {
                XMLConfig_GB50017 xmlConfig = XMLConfig_GB50017.Deserialize();
                foreach (XMLCheckConfig_GB50017 checkConfig in xmlConfig.CheckConfigs)
                {
                    string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                    if (localManuName != null)
                    {
                        m_localManuNameToConfigs.Add(localManuName, checkConfig);
                    }
                }
            }
            else if (m_checkCode == SHCheckStandard.SHC_03S402)
            {
                XMLConfig_03S402 xmlConfig = XMLConfig_03S402.Deserialize();
                foreach (XMLCheckConfig_03S402 checkConfig in xmlConfig.CheckConfigs)
                {
                    string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                    if (localManuName != null)
                    {
                        m_localManuNameToConfigs.Add(localManuName, checkConfig);
                    }
                }
            }
            else if (m_checkCode == SHCheckStandard.SHC_AllowStress)
            {
                XMLConfig_AllowStress xmlConfig = XMLConfig_AllowStress.Deserialize();
                foreach (XMLCheckConfig_AllowStress checkConfig in xmlConfig.CheckConfigs)
                {
                    string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                    if (localManuName != null)
                    {
                        m_localManuNameToConfigs.Add(localManuName, checkConfig);
                    }
                }

            }
            else if (m_checkCode == SHCheckStandard.SHC_18R4172)
            {
                XMLConfig_18R4172 xmlConfig = XMLConfig_18R4172.Deserialize();
                foreach (XMLCheckConfig_18R4172 checkConfig in xmlConfig.CheckConfigs)
                {
                    string localManuName = GetLocalManuNameByCode(checkConfig.ManufacturerCode);
                    if (localManuName != null)
                    {
                        m_localManuNameToConfigs.Add(localManuName, checkConfig);
                    }
                }

            }
        }

        /// <summary>
        /// Saves every entry in the dictionary, not only the selected one. Only the two access
        /// exceptions are caught and reported with the configurations path; any other exception
        /// propagates to the command's caller.
        /// </summary>
        public void OkCodeCommandExecute()
        {
            if (m_okForSave)
            {
                ResourceManager resMan = SHCommonSettings.SHResourceManager;
               
                //Need to save applies only to currently selected check code
                try
                {
                    // A null directory makes SaveCheckConfigToXML use the default location, the
                    // same place InitCheckConfigs read from.
                    SaveCheckConfigToXML(m_checkCode, m_localManuNameToConfigs.Values.ToList(), null);
                }
                catch (UnauthorizedAccessException)
                {
                    System.Windows.Forms.MessageBox.Show(
                     string.Format(resMan.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHConfigurationsPath),
                     resMan.GetString("UI_WaringTitle"));
                }
                catch (SecurityException)
                {
                    System.Windows.Forms.MessageBox.Show(
                     string.Format(resMan.GetString("Warning_NoWriteAccess"), SHCommonSettings.SHConfigurationsPath),
                     resMan.GetString("UI_WaringTitle"));                   
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, so a caller's changes edit the same objects this view model
        /// will save.
        /// </summary>
        public Dictionary<string,XMLCheckConfig> GetManuNameToConfigs()
        {
            return m_localManuNameToConfigs;
        }

        /// <summary>
        /// Replaces the dictionary by reference, then reruns InitManufactureNames with the current
        /// name as its argument. That method resolves the argument through GetLocalManuNameByCode
        /// and falls back to the "Default" entry when the result is not a key of the new
        /// dictionary. The fallback throws if the new dictionary lacks "Default".
        /// </summary>
        public void SetManuNameToConfigs(Dictionary<string,XMLCheckConfig> configs)
        {
            m_localManuNameToConfigs = configs;
            InitManufactureNames(m_curLocalManuName);
        }

        /// <summary>
        /// Keeps the loaded window; as yields null if the sender is not a Window.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
        }
        #endregion
    }
}
