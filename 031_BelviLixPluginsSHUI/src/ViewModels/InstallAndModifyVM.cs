/*
 * Keeps the install-and-modify dialog's remembered state in an XML settings document and builds
 * its filter drop-downs. readDataFromXml loads the document through InstallUIXmlUtility and
 * indexes each symbol's steel specifications and parameters by symbol id. resetParamsByXML later
 * copies those saved parameters onto a support instance. saveUItoXml writes the filter choices and
 * the current instance's data back, reusing slots once the symbol list reaches SHMaxCount.
 * initManuFilters and initGenericFilters fill the system, tri-state, steel and layer lists and,
 * when not modifying, reselect the values saved under the current command name; saveTelemetryInfo
 * captures the chosen family, symbol, manufacturer and host size for getUIInformation.
 */
using BelviLix.Cloud.Account;
using ZalveZo;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.XmlSerialization;
using BrabeRex;
using MagiQpdSrv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    partial class InstallAndModifyVM : CBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Returns whatever saveTelemetryInfo last built, or null if it has not run yet.
        /// </summary>
        public InstallSHTelemetryInfo getUIInformation()
        {
            return m_telemetryInfo;
        }
        private void saveTelemetryInfo()
        {
            // A new object is built on every call, so steel specs from an earlier call never
            // accumulate; m_selectedSH and m_selectedManufacturer must already be set.
            m_telemetryInfo = new InstallSHTelemetryInfo();

            m_telemetryInfo.FamilyName = m_selectedSH.GetFamilyName();
            m_telemetryInfo.SymbolName = m_selectedSH.SymbolData.Name;
            m_telemetryInfo.ManufacturerCode = m_selectedManufacturer.Code;
            // Every sub-part specification is recorded in the dictionary's enumeration order.
            foreach (var v in m_selectedSH.InstanceData.SubPartSpecList)
            {
                m_telemetryInfo.SteelSpecs.Add(v.Value.Specification);
            }
            // Only the first host element is used because the loop returns after one pass; with no
            // host elements the MEP fields keep their defaults.
            foreach (MEPModelData mData in m_pipeDatas)
            {
                m_telemetryInfo.MEPSystem = (int)mData.SystemType;
                m_telemetryInfo.MEPShape = (int)mData.Shape;
                StringBuilder sb = new StringBuilder();
                if (mData is PipeData)
                {
                    PipeData data = mData as PipeData;
                    // A round pipe has a single size, so it is written twice, e.g. Dn 100 gives
                    // "100 X 100".
                    sb.AppendFormat("{0} X {0}", data.Dn);
                }
                else if (mData is DuctData)
                {
                    DuctData data = mData as DuctData;
                    // Rectangular sizes are width then height, e.g. 400 by 200 gives "400 X 200".
                    sb.AppendFormat("{0} X {1}", data.Width, data.Height);
                }
                else if (mData is CableTrayConduitBaseData)
                {
                    CableTrayConduitBaseData data = mData as CableTrayConduitBaseData;
                    sb.AppendFormat("{0} X {1}", data.Width, data.Height);
                }
                else if (mData is GeneralRectData)
                {
                    GeneralRectData data = mData as GeneralRectData;
                    sb.AppendFormat("{0} X {1}", data.Width, data.Height);
                }

                // If the element matches none of the four types, the builder is empty and MEPSize
                // becomes an empty string.
                m_telemetryInfo.MEPSize = sb.ToString();
                return;
            }
        }
        #endregion Properties

        #region Members

        /// <summary>
        /// Filled by saveTelemetryInfo and handed out by getUIInformation.
        /// </summary>
        private InstallSHTelemetryInfo m_telemetryInfo;
        /// <summary>
        /// Loaded by readDataFromXml, may be null if reading returned nothing, and is created on
        /// demand by saveUItoXml before writing.
        /// </summary>
        private InstallUIXml m_uiXml;
        private Point3D m_outPipePt;
        private Point3D m_outSHPt;

        private List<MEPDataList> m_otherMEPs;
        private List<SHInstance> m_otherSHs;
        private Dictionary<string, ConditionMatch> m_familyConditions;
        /// <summary>
        /// support & hirger family lists
        /// </summary>
        private SHFamilyList m_shFamilyList;
        /// <summary>
        /// Currently selected installed support & hirger on DropBar
        /// </summary>
        private SHInstance m_selectedSH;
        /// <summary>
        /// Declared here but not read by any method shown.
        /// </summary>
        private SHInstance m_backupSH;

        private int m_partNo;
        private SHInstance m_parentSH;
        private string m_preSHInstanceID;
        private string m_preSHFamilyID;
        private string m_preSHSymbolID;

        private CPicProductListVM m_productListVM;
        private List<SHSymbolProperty> m_symbolList;
        private SHSymbolProperty m_selectedSymbolItem;

        private List<Manufacturer> m_manufacturerProviders;
        private List<Manufacturer> m_genericProviders;
        private List<Manufacturer> m_curProviders;
        private Manufacturer m_manufacturerItem;
        private Manufacturer m_genericItem;

        private Manufacturer m_selectedManufacturer;
        private List<DropDownDataInt> m_systemList;
        private DropDownDataInt m_selectedSystemItem;

        private List<DropDownDataInt> m_SupportBraceList;
        private List<DropDownDataInt> m_SupportSteelStructureList;
        private List<DropDownDataInt> m_IsContainSubpartList;

        private DropDownDataInt m_selectedSupportBraceItem;
        private DropDownDataInt m_selectedSupportSteelStructureItem;
        private DropDownDataInt m_selectedIsContainSubpartItem;

        /// <summary>
        /// Restored from the XML only for a new install with m_hasGLicense set, and saved back only
        /// when not modifying.
        /// </summary>
        private bool m_showGenericFilters;
        private List<DropDownDataStr> m_verticalPoleList;
        private DropDownDataStr m_selectedPoleItem;
        private List<DropDownDataStr> m_horizontalBeamList;
        private DropDownDataStr m_selectedBeamItem;
        private List<string> m_layerCount;
        private string m_selectedLayerItem;

        private CProductGeometry m_pGeom;

        private SHInstance m_copiedHostSH;
        private PropertyManageCls m_productInfo;
        private PropertyManageCls m_rootProperties;
        private PropertyManageCls m_installProperties;
        private Plane m_selSecPlane;

        /// <summary>
        /// When true, no generic filter or system choice is read from or written to the XML.
        /// </summary>
        private bool m_isModifying;
        private bool m_needToCalculate;
        private bool m_isNestedSH;
        private bool m_hasGLicense;
        private bool m_hasChangedLocation;

        /// <summary>
        /// Constant value 20, not read by any method shown.
        /// </summary>
        private const int DISTANCE_MODULE = 20;
        private System.Windows.Window m_installWnd;
        private List<string> m_avRootSHIds;
        private Dictionary<string, SHSubPartProperty> m_subPartPPList;

        /// <summary>
        /// Declared here but not read by any method shown.
        /// </summary>
        private string m_preSHFamilyAndSymbolID;
        private CalculateParentSHData m_calParentData;

        private SHFamily m_root1;
        private SHFamily m_root2;

        private bool m_ShowBatchClamp;
        private string m_SearchText;
        #endregion Members

        /// <summary>
        /// Access all symbol data, i.e. get all xml
        /// </summary>
        private Dictionary<string, Dictionary<int, string>> AllSymbolSpecs { get; set; }
        /// <summary>
        /// All xml symbol parameter data
        /// </summary>
        private Dictionary<string, Dictionary<string, double>> AllSymbolParas { get; set; }

        #region Help functions

        /// <summary>
        /// read xml data
        /// </summary>
        private void initAllSymbolDataFromXml()
        {
            // Both lookups are rebuilt from scratch; Dictionary.Add throws if two entries share a
            // symbol Id, or one entry repeats a spec Num or a parameter Name.
            AllSymbolSpecs = new Dictionary<string, Dictionary<int, string>>();
            AllSymbolParas = new Dictionary<string, Dictionary<string, double>>();
            foreach (SHXml sh in m_uiXml.SHList)
            {
                Dictionary<int, string> ssl = new Dictionary<int, string>();
                foreach (SHSteelSpecXml sAndN in sh.SteelSpec)
                {
                    ssl.Add(sAndN.Num, sAndN.Spec);
                }
                AllSymbolSpecs.Add(sh.Id, ssl);

                Dictionary<string, double> param = new Dictionary<string, double>();
                foreach (SHParameterXml p in sh.Parameter)
                {
                    param.Add(p.Name, p.Value);
                }
                AllSymbolParas.Add(sh.Id, param);
            }
        }

        /// <summary>
        /// Read xml data
        /// </summary>
        private void readDataFromXml()
        {
            // Clearing first means a missing or unreadable document leaves empty lookups instead
            // of stale ones.
            AllSymbolSpecs = new Dictionary<string, Dictionary<int, string>>();
            AllSymbolParas = new Dictionary<string, Dictionary<string, double>>();
            m_uiXml = InstallUIXmlUtility.ReadXml();
            if (m_uiXml != null)
            {
                // Generic filter visibility is only taken from the file for a fresh install by a
                // user with m_hasGLicense.
                if (!m_isModifying && m_hasGLicense)
                {
                   
                    m_showGenericFilters = m_uiXml.ShowGeneric;
                }
                // Only runs when a document was read, since it enumerates m_uiXml.SHList.
                initAllSymbolDataFromXml();
            }
        }

        /// <summary>
        /// Current support & symbol data cache to xml
        /// </summary>
        /// <param name="shxml"></param>
        /// <param name="sh"></param>
        private void saveSHSymbolData(SHXml shxml, SHInstance sh)
        {
            // Appends to the lists already in shxml, so callers updating an existing entry must
            // clear it first, as UpdateXmlInfo does.
            if (sh == null)
            {
                return;
            }
            Dictionary<int, SubPartSpecProperty> curShSpecList = sh.InstanceData.SubPartSpecList;
            Dictionary<string, double> curShParams = sh.InstanceData.InstanceParameters;
            foreach (var v in curShSpecList)
            {
                SHSteelSpecXml s = new SHSteelSpecXml() { Num = v.Key, Spec = v.Value.Specification };
                shxml.SteelSpec.Add(s);
            }
            foreach (var v in curShParams)
            {
                // Of the instance parameters only pLT, pRT and pVT are persisted; every steel
                // specification is kept.
                if (v.Key == SHPredefinedParam.pLT || v.Key == SHPredefinedParam.pRT || v.Key == SHPredefinedParam.pVT)
                {
                    SHParameterXml sx = new SHParameterXml() { Name = v.Key, Value = v.Value };
                    shxml.Parameter.Add(sx);
                }
            }
        }

        /// <summary>
        /// id match then update xml data
        /// </summary>
        /// <param name="sh"></param>
        /// <param name="uiXml"></param>
        private void UpdateXmlInfo(SHInstance sh, InstallUIXml uiXml)
        {
            if (sh == null || uiXml == null)
            {
                return;
            }
            List<SHXml> shsInXml = uiXml.SHList;
            SHXml newShXml = null;
            bool isInXml = false;//s&h In xml
            // No break, so if several entries share the symbol id each is refreshed and the last
            // one wins.
            foreach (var shXml in uiXml.SHList)
            {
                if (shXml.Id == sh.SymbolData.ID)
                {
                    shXml.SteelSpec.Clear();
                    shXml.Parameter.Clear();
                    saveSHSymbolData(shXml, sh);
                    newShXml = shXml;
                    isInXml = true;
                }
            }

            // A symbol not yet stored is placed in a ring of SHMaxCount slots that SHCursor walks
            // through.
            if (!isInXml)
            {
                newShXml = new SHXml();
                newShXml.Id = sh.SymbolData.ID;
                saveSHSymbolData(newShXml, sh);
                int maxCount = uiXml.SHMaxCount;
                // Wraps the cursor, e.g. max 5 and cursor 5 gives 5 % 5 = 0; a max of zero would
                // make the modulo throw.
                if (uiXml.SHCursor + 1 > maxCount)
                {
                    uiXml.SHCursor = uiXml.SHCursor % maxCount;
                }
                // A full list overwrites the slot at the cursor, e.g. five entries and cursor 0
                // replace the oldest first slot; otherwise the entry is appended.
                if (shsInXml.Count == maxCount)
                {
                    shsInXml[uiXml.SHCursor] = newShXml;
                }
                else
                {
                    shsInXml.Add(newShXml);
                }
                uiXml.SHCursor = uiXml.SHCursor + 1;
            }

            //Nested support & suspender?
            if (sh.IsAssemblyRootPart())
            {
                // Each sub-instance of an assembly root is stored too, recursing through deeper
                // nesting.
                foreach (KeyValuePair<int, SHInstance> pair in sh.PartToSHInstanceList)
                {
                    UpdateXmlInfo(pair.Value, uiXml);
                }
            }
        }

        /// <summary>
        /// UI to xml
        /// </summary>
        private void saveUItoXml()
        {
            // With no document read at startup, a new one is started so the write below still
            // happens.
            if (m_uiXml == null)
            {
                m_uiXml = new InstallUIXml();
            }
            // Defaults and generic filters are only saved for a new install, matching the restore
            // guards in the init methods.
            if (!m_isModifying) // modify not need to save generic atates
            {
                m_uiXml.ShowGeneric = m_showGenericFilters;
                if (m_genericItem != null)
                    m_uiXml.GenericStandard = m_genericItem.Description;
                if (m_manufacturerItem != null)
                    m_uiXml.DefaultManufacturer = m_manufacturerItem.Description;
                string commandName = SHTelemetrySettings.CurrentCommandName.ToString();
                if (commandName != null)
                {
                    // Filters are kept per command name, so each command reopens with its own last
                    // choices.
                    var filter = m_uiXml.GenericFilter;
                    if (!filter.ContainsKey(commandName))
                        filter.Add(commandName, new GenericFilterXml());
                    if (VerticalPoleItem != null)
                    {
                        filter[commandName].VerticalPole = VerticalPoleItem.StrValue;
                    }
                    if (HorizontalBeamItem != null)
                    {
                        filter[commandName].HorizontalBeam = HorizontalBeamItem.StrValue;
                    }
                    // Written even when null, unlike the other items which are guarded.
                    filter[commandName].LayerCount = LayerCountItem;
                    if (SystemItem != null)
                    {
                        filter[commandName].SystemType = SystemItem.ShowName;
                    }
                    m_uiXml.initFilter(filter);
                }
            }
            // Symbol data is merged into the document before the write, so it is saved along with
            // the filter state.
            UpdateXmlInfo(SelectedSHInstance, m_uiXml);
            InstallUIXmlUtility.WriteXml(m_uiXml);
        }

        /// <summary>
        /// XML xml support & hirger parameter reset to production setting parameters
        /// </summary>
        /// <param name="sh"></param>
        private void resetParamsByXML(SHInstance sh)
        {
            if (sh == null || AllSymbolParas == null)
            {
                return;
            }
            // Only symbols already stored by UpdateXmlInfo have saved values; others keep their
            // current parameters.
            if (AllSymbolParas.ContainsKey(sh.SymbolData.ID))
            {
                Dictionary<string, double> xmlParams = AllSymbolParas[sh.SymbolData.ID];
                Dictionary<string, double> shParams = sh.InstanceData.InstanceParameters;
                foreach (var v in xmlParams)
                {
                    // Only parameters the instance already has are overwritten; extra keys in the
                    // file are ignored.
                    if (shParams.ContainsKey(v.Key))
                    {
                        shParams[v.Key] = xmlParams[v.Key];
                    }
                }
            }
        }

        /// <summary>
        /// initial family list
        /// </summary>
        /// <param name="providers">manu provider</param>
        /// <param name="standard"></param>
        /// <param name="item"></param>
        private void initFamilyListFromXml(List<Manufacturer> providers, string standard, ref Manufacturer item)
        {
            // Every provider whose Description matches is assigned in turn, so the last match
            // wins; with no match item is left unchanged.
            foreach (Manufacturer m in providers.Where(p => (p.Description == standard)))
            {
                item = m;
            }
        }

        /// <summary>
        /// Generate manufacturer filter by xml
        /// </summary>
        /// <param name="initFromXml"></param>
        private void initManuFilters(bool initFromXml = true)
        {
            // A nested support shown with generic filters keeps its existing lists and selections.
            if (m_isNestedSH && m_showGenericFilters)
            {
                return;
            }
            var mgr = SHCommonSettings.SHResourceManager;
            // A KeyNotFoundException follows if a host system type is not one of these five keys.
            Dictionary<MEPSystem, string> showNames = new Dictionary<MEPSystem, string>();
            showNames.Add(MEPSystem.General, mgr.GetString("MEP_Comprehensive"));
            showNames.Add(MEPSystem.Ventilation, mgr.GetString("MEP_Ventilation"));
            showNames.Add(MEPSystem.Piping, mgr.GetString("MEP_Piping"));
            showNames.Add(MEPSystem.Electrical, mgr.GetString("MEP_Electrical"));
            showNames.Add(MEPSystem.AllSystemType, mgr.GetString("UI_FilterAll"));

            m_systemList = new List<DropDownDataInt>();
            List<DropDownDataInt> connectingSystem = new List<DropDownDataInt>();
            // With no host elements, only the General entry (value 0) is offered.
            if (m_pipeDatas.Count == 0)
            {
                //No host selected or the host has no pipes
                DropDownDataInt drop = new DropDownDataInt() { ShowName = showNames[MEPSystem.General], IntValue = 0 };
                m_systemList.Add(drop);
                m_selectedSystemItem = drop;
            }
            else
            {
                for (int i = 0; i < m_pipeDatas.Count; i++)
                {
                    // Collects each distinct system type of the host elements once.
                    bool isRepeated = false;
                    foreach (DropDownDataInt data in connectingSystem)
                    {
                        if (data.IntValue == (int)m_pipeDatas[i].SystemType)
                        {
                            isRepeated = true;
                            break;
                        }
                    }
                    if (isRepeated == false)
                    {
                        DropDownDataInt drop = new DropDownDataInt() { ShowName = showNames[m_pipeDatas[i].SystemType], IntValue = (int)m_pipeDatas[i].SystemType };
                        connectingSystem.Add(drop);
                    }
                }
                // With two or more distinct systems, m_systemList stays empty here and only
                // General is added; e.g. Piping and Ventilation hosts give just [General].
                if (connectingSystem.Count < 2)
                {
                    m_systemList = connectingSystem;
                }
                m_systemList.Add(new DropDownDataInt() { ShowName = showNames[MEPSystem.General], IntValue = 0 });
            }
            // With more than one entry an All entry (value 4) is appended, e.g. a single Piping
            // host gives [Piping, General, All].
            if (m_systemList.Count > 1)
            {
                var testAll = mgr.GetString("UI_FilterAll");
                m_systemList.Add(new DropDownDataInt() { ShowName = showNames[MEPSystem.AllSystemType], IntValue = 4 });
            }
            // The last entry is the default: All when present, otherwise General.
            m_selectedSystemItem = m_systemList[m_systemList.Count - 1];
            if (initFromXml && m_uiXml != null && !m_isModifying)// modify not need to init genenic states
            {
                string st = "";
                string commandName = SHTelemetrySettings.CurrentCommandName.ToString();
                // The saved choice is matched by the display text saveUItoXml stored; the last
                // match wins and no match keeps the default.
                if (commandName != null && m_uiXml.GenericFilter.ContainsKey(commandName))
                {
                    st = m_uiXml.GenericFilter[commandName].SystemType;
                }
                foreach (DropDownDataInt item in m_systemList.Where(p => (p.ShowName == st)))
                {
                    m_selectedSystemItem = item;
                }
            }

            // Each tri-state list is All (2), with (1), without (0), and is rebuilt on every call,
            // resetting its selection to All.
            m_SupportBraceList = new List<DropDownDataInt>();
            m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
            m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
            m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
            m_selectedSupportBraceItem = m_SupportBraceList[0];

            m_SupportSteelStructureList = new List<DropDownDataInt>();
            m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
            m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
            m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
            m_selectedSupportSteelStructureItem = m_SupportSteelStructureList[0];
            
            m_IsContainSubpartList = new List<DropDownDataInt>();
            m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
            m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
            m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
            m_selectedIsContainSubpartItem = m_IsContainSubpartList[0];

        }

        /// <summary>
        /// Generic family filter generation 
        /// </summary>
        /// <param name="initFromXml"></param>
        private void initGenericFilters(bool initFromXml = true)
        {
            // Pole, beam and layer lists are cleared once, then merged across every generic
            // provider whose family list can be loaded.
            m_verticalPoleList = new List<DropDownDataStr>();
            m_horizontalBeamList = new List<DropDownDataStr>();
            m_layerCount = new List<string>();
            foreach (Manufacturer m in m_genericProviders)
            {
                SHFamilyList shList = new SHFamilyList();
                if (getFamilyListByName(m.Description, ref shList))
                {
                    initVerticalPoleList(shList, initFromXml);
                    initHorizontalBeamList(shList, initFromXml);
                    initLayerCountList(shList, initFromXml);
                }

            }
            var mgr = SHCommonSettings.SHResourceManager;
            // The tri-state lists are only created here if initManuFilters has not built them, so
            // selections made there survive.
            if (m_IsContainSubpartList == null)
            {
                m_IsContainSubpartList = new List<DropDownDataInt>();
                m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
                m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
                m_IsContainSubpartList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
                m_selectedIsContainSubpartItem = m_IsContainSubpartList[0];
            }
            
            if (m_SupportSteelStructureList == null)
            {
                m_SupportSteelStructureList = new List<DropDownDataInt>();
                m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
                m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
                m_SupportSteelStructureList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
                m_selectedSupportSteelStructureItem = m_SupportSteelStructureList[0];
            }
            if (m_SupportBraceList == null)
            {
                m_SupportBraceList = new List<DropDownDataInt>();
                m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterAll"), IntValue = 2 });
                m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterSupport"), IntValue = 1 });
                m_SupportBraceList.Add(new DropDownDataInt() { ShowName = mgr.GetString("UI_FilterNoSupport"), IntValue = 0 });
                m_selectedSupportBraceItem = m_SupportBraceList[0];
            }
        }
        
        /// <summary>
        /// Generate Upright filter
        /// </summary>
        /// <param name="shFamilyList"></param>
        /// <param name="initFromXml"></param>
        private void initVerticalPoleList(SHFamilyList shFamilyList, bool initFromXml)
        {
            var mgr = SHCommonSettings.SHResourceManager;
            Dictionary<string, string> nameMap = new Dictionary<string, string>
            {
                {"C",mgr.GetString("Steel_C") },
                {"EL",mgr.GetString("Steel_EL") },
                {"H",mgr.GetString("Steel_H") },
                {"I",mgr.GetString("Steel_I") },
                {"L",mgr.GetString("Steel_L") },
                {"C2",mgr.GetString("Steel_C2") },
                {"O",mgr.GetString("Steel_O") },
                {"F",mgr.GetString("Steel_F") },
                {"J",mgr.GetString("Steel_J") },
                {"Y",mgr.GetString("Steel_Y") }
            };
            // Seeding the set with existing values lets a second provider add only codes not
            // already listed.
            HashSet<string> set = new HashSet<string>();
            foreach (var v in m_verticalPoleList)
            {
                set.Add(v.StrValue);
            }
            bool hasNone = false;
            foreach (var v in shFamilyList)
            {
                string s = v.FamilyData.SuspendSteel;
                // None entries are held back and appended after all real steel codes.
                if (s == FilterStrNone)
                {
                    hasNone = true;
                }
                else if (set.Add(s))
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = s;
                    dd.ShowName = s;
                    if (nameMap.ContainsKey(s))
                    {
                        // Known codes show a localized name with the code in brackets, e.g. "H"
                        // shows the Steel_H text followed by "(H)"; unknown codes show as is.
                        dd.ShowName = nameMap[s] + "(" + s + ")";
                    }
                    m_verticalPoleList.Add(dd);
                }
            }
            if (hasNone)
            {
                // Any None entry from an earlier provider is removed and re-added so it stays
                // after the new codes.
                foreach (var v in m_verticalPoleList)
                {
                    if (v.StrValue == FilterStrNone)
                    {
                        m_verticalPoleList.Remove(v);
                        break;
                    }
                }
                set.Add(FilterStrNone);
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = FilterStrNone;
                    dd.ShowName = mgr.GetString("UI_FilterNone");
                    m_verticalPoleList.Add(dd);
                }
            }
            // With more than one distinct value, All is moved to the end and selected; e.g. [C, H,
            // All] plus a provider with L and None becomes [C, H, L, None, All].
            if (set.Count > 1)
            {
                foreach (var v in m_verticalPoleList)
                {
                    if (v.StrValue == FilterStrAll)
                    {
                        m_verticalPoleList.Remove(v);
                        break;
                    }
                }
                set.Remove(FilterStrAll);
                set.Add(FilterStrAll);
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = FilterStrAll;
                    dd.ShowName = mgr.GetString("UI_FilterAll");
                    m_verticalPoleList.Add(dd);
                    m_selectedPoleItem = m_verticalPoleList[m_verticalPoleList.Count - 1];
                }
            }
            else if (set.Count == 1)
            {
                m_selectedPoleItem = m_verticalPoleList[0];
            }
            // The pole saved for the current command overrides the default when it is still in the
            // list.
            if (initFromXml && m_uiXml != null && !m_isModifying)// modify not need to init genenic states
            {
                string commandName = SHTelemetrySettings.CurrentCommandName.ToString();
                string pole = "";
                if (commandName != null && m_uiXml.GenericFilter.ContainsKey(commandName))
                {
                    pole = m_uiXml.GenericFilter[commandName].VerticalPole;
                }
                foreach (var v in m_verticalPoleList)
                {
                    if (v.StrValue == pole)
                    {
                        m_selectedPoleItem = v;
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Generate beam filter
        /// </summary>
        /// <param name="shFamilyList"></param>
        /// <param name="initFromXml"></param>
        private void initHorizontalBeamList(SHFamilyList shFamilyList, bool initFromXml)
        {
            var mgr = SHCommonSettings.SHResourceManager;
            Dictionary<string, string> nameMap = new Dictionary<string, string>
            {
                {"C",mgr.GetString("Steel_C") },
                {"EL",mgr.GetString("Steel_EL") },
                {"H",mgr.GetString("Steel_H") },
                {"I",mgr.GetString("Steel_I") },
                {"L",mgr.GetString("Steel_L") },
                {"C2",mgr.GetString("Steel_C2") },
                {"O",mgr.GetString("Steel_O") },
                {"F",mgr.GetString("Steel_F") },
                {"J",mgr.GetString("Steel_J") },
                {"Y",mgr.GetString("Steel_Y") }
            };
            // Follows the same merge, None and All ordering as initVerticalPoleList, using each
            // family's CrossedSteel code.
            HashSet<string> set = new HashSet<string>();
            foreach (var v in m_horizontalBeamList)
            {
                set.Add(v.StrValue);
            }
            bool hasNone = false;
            foreach (var v in shFamilyList)
            {
                string s = v.FamilyData.CrossedSteel;
                if (s == FilterStrNone)
                {
                    hasNone = true;
                }
                else if (set.Add(s))
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = s;
                    dd.ShowName = s;
                    if (nameMap.ContainsKey(s))
                    {
                        dd.ShowName = nameMap[s] + "(" + s + ")";
                    }
                    m_horizontalBeamList.Add(dd);
                }
            }
            if (hasNone)
            {
                foreach (var v in m_horizontalBeamList)
                {
                    if (v.StrValue == FilterStrNone)
                    {
                        m_horizontalBeamList.Remove(v);
                        break;
                    }
                }
                set.Add(FilterStrNone);
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = FilterStrNone;
                    dd.ShowName = mgr.GetString("UI_FilterNone");
                    m_horizontalBeamList.Add(dd);
                }
            }
            // All goes last and becomes the default once there is more than one beam value.
            if (set.Count > 1)
            {
                foreach (var v in m_horizontalBeamList)
                {
                    if (v.StrValue == FilterStrAll)
                    {
                        m_horizontalBeamList.Remove(v);
                        break;
                    }
                }
                set.Remove(FilterStrAll);
                set.Add(FilterStrAll);
                {
                    DropDownDataStr dd = new DropDownDataStr();
                    dd.StrValue = FilterStrAll;
                    dd.ShowName = mgr.GetString("UI_FilterAll");
                    m_horizontalBeamList.Add(dd);
                    m_selectedBeamItem = m_horizontalBeamList[m_horizontalBeamList.Count - 1];
                }
            }
            else if (set.Count == 1)
            {
                m_selectedBeamItem = m_horizontalBeamList[0];
            }
            // The beam saved for the current command replaces the default when it is still listed.
            if (initFromXml && m_uiXml != null && !m_isModifying)// modify not need to init genenic states
            {
                string commandName = SHTelemetrySettings.CurrentCommandName.ToString();
                string beam = "";
                if (commandName != null && m_uiXml.GenericFilter.ContainsKey(commandName))
                {
                    beam = m_uiXml.GenericFilter[commandName].HorizontalBeam;
                }
                foreach (var v in m_horizontalBeamList)
                {
                    if (v.StrValue == beam)
                    {
                        m_selectedBeamItem = v;
                        break;
                    }
                }
            }

        }

        private void initLayerCountList(SHFamilyList shFamilyList, bool initFromXml)
        {
            // Layer numbers are kept as distinct strings, merged across providers.
            foreach (var v in shFamilyList)
            {
                if (!m_layerCount.Contains(v.FamilyData.LayerNum.ToString()))
                {
                    m_layerCount.Add(v.FamilyData.LayerNum.ToString());
                }
            }
            // The localized All text is itself in the list, so it is removed and re-appended to
            // stay last; e.g. ["1","2","All"] plus layer 3 becomes ["1","2","3","All"].
            if (m_layerCount.Count > 1)
            {
                string tmpS=SHCommonSettings.SHResourceManager.GetString("UI_FilterAll");
                if (m_layerCount.Contains(tmpS))
                {
                    m_layerCount.Remove(tmpS);
                }
                m_layerCount.Add(tmpS);
                m_selectedLayerItem = m_layerCount[m_layerCount.Count - 1];
            }
            else if (m_layerCount.Count == 1)
            {
                m_selectedLayerItem = m_layerCount[0];
            }
            // The saved count may be a number or the All text; it is only applied if present in
            // the list.
            if (initFromXml && m_uiXml != null && !m_isModifying)// modify not need to init genenic states
            {
                string commandName = SHTelemetrySettings.CurrentCommandName.ToString();
                string count = "";
                if (commandName != null && m_uiXml.GenericFilter.ContainsKey(commandName))
                {
                    count = m_uiXml.GenericFilter[commandName].LayerCount;
                }
                if (m_layerCount.Contains(count))
                {
                    m_selectedLayerItem = count;
                }
            }
        }
        #endregion Help functions
    }
}
