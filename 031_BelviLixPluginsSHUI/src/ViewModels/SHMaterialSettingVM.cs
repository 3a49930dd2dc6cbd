/*
 * Backs a window in which the user picks a material for each project system and saves those picks
 * to a history file. The constructor runs three steps in a fixed order. InitializeMaterialTable
 * fills the material libraries from XML configs and project defaults.
 * InitializeMaterialSettingByProject builds the system rows for each category with their current
 * material. UpdateMaterialSettingByHistory then lays the saved picks over those rows. Both
 * initialisers also refill two static lookup dictionaries that every instance shares, and the
 * window handlers reload libraries, save or cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using BelviLix.Plugins.SH.UI.Views;
using BrabeRex;
using QuanoZo;
using ZalveZo;
using static BelviLix.Plugins.SH.UI.Views.TK;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    /// <summary>
    /// The view model keeps two kinds of collections side by side. The libraries of
    /// UniqueIDNameItem hold selectable materials, and the SystemUniqueIDNameItem lists are rows
    /// whose MaterialID refers to an entry in those libraries by UniqueID.
    /// </summary>
    internal class SHMaterialSettingVM : CBaseViewModel
    {
        /// <summary>
        /// Stays null until Window_Loaded stores the sender. Every command that touches the window
        /// checks it first, so before loading they change nothing on screen.
        /// </summary>
        private Window m_installWnd = null;

        /// <summary>
        /// Selected tab of the window. It starts at 3 and is later set from a tree item's Tag in
        /// TreeSelectedItemChanged.
        /// </summary>
        private int m_tabIndex = 3;
        /// <summary>
        /// The order matters. The history step searches the system lists by ID, so it can only
        /// apply saved picks after InitializeMaterialSettingByProject has filled those lists.
        /// </summary>
        public SHMaterialSettingVM()
        {
            InitializeMaterialTable();
            InitializeMaterialSettingByProject();
            UpdateMaterialSettingByHistory();
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is the same, so a bound
        /// tab control always re-reads it.
        /// </summary>
        public int TabIndex
        {
            get { return this.m_tabIndex; }
            set
            {
                this.m_tabIndex = value;
                this.OnPropertyChanged("TabIndex");
            }
        }

        #region Member
        /// <summary>
        /// Material libraries follow. The constructor and DensityLibraryCommand replace these
        /// through the fields, which skips the setters' notification, so callers raise it by hand
        /// afterwards.
        /// </summary>
        private ObservableCollection<UniqueIDNameItem> m_PipeMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> PipeMaterialLibrary
        {
            get { return m_PipeMaterialLibrary; }
            set { m_PipeMaterialLibrary = value; OnPropertyChanged("PipeMaterialLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_PipeMediumMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> PipeMediumMaterialLibrary
        {
            get { return m_PipeMediumMaterialLibrary; }
            set { m_PipeMediumMaterialLibrary = value; OnPropertyChanged("PipeMediumMaterialLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_PipeInsulationMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> PipeInsulationMaterialLibrary
        {
            get { return m_PipeInsulationMaterialLibrary; }
            set { m_PipeInsulationMaterialLibrary = value; OnPropertyChanged("PipeInsulationMaterialLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_DuctMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> DuctMaterialLibrary
        {
            get { return m_DuctMaterialLibrary; }
            set { m_DuctMaterialLibrary = value; OnPropertyChanged("DuctMaterialLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_DuctThicknessLibrary;
        public ObservableCollection<UniqueIDNameItem> DuctThicknessLibrary
        {
            get { return m_DuctThicknessLibrary; }
            set { m_DuctThicknessLibrary = value; OnPropertyChanged("DuctThicknessLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_DuctInsulationMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> DuctInsulationMaterialLibrary
        {
            get { return m_DuctInsulationMaterialLibrary; }
            set { m_DuctInsulationMaterialLibrary = value; OnPropertyChanged("DuctInsulationMaterialLibrary"); }
        }
        private ObservableCollection<UniqueIDNameItem> m_CableTrayMaterialLibrary;
        public ObservableCollection<UniqueIDNameItem> CableTrayMaterialLibrary
        {
            get { return m_CableTrayMaterialLibrary; }
            set { m_CableTrayMaterialLibrary = value; OnPropertyChanged("CableTrayMaterialLibrary"); }
        }

        /// <summary>
        /// One list of system rows per category. The history step edits these rows in place, and
        /// SaveMaterialSettingCommand writes them out in this same category order.
        /// </summary>
        private ObservableCollection<SystemUniqueIDNameItem> m_PipeGridDatas;
        public ObservableCollection<SystemUniqueIDNameItem> PipeGridDatas
        {
            get { return m_PipeGridDatas; }
            set { m_PipeGridDatas = value; OnPropertyChanged("PipeGridDatas"); }
        }
        private ObservableCollection<SystemUniqueIDNameItem> m_PipeMediumDatas;
        public ObservableCollection<SystemUniqueIDNameItem> PipeMediumDatas
        {
            get { return m_PipeMediumDatas; }
            set { m_PipeMediumDatas = value; OnPropertyChanged("PipeMediumDatas"); }
        }
        private ObservableCollection<SystemUniqueIDNameItem> m_PipeInsulationDatas;
        public ObservableCollection<SystemUniqueIDNameItem> PipeInsulationDatas
        {
            get { return m_PipeInsulationDatas; }
            set { m_PipeInsulationDatas = value; OnPropertyChanged("PipeInsulationDatas"); }
        }
        private ObservableCollection<SystemUniqueIDNameItem> m_DuctDatas;
        public ObservableCollection<SystemUniqueIDNameItem> DuctDatas
        {
            get { return m_DuctDatas; }
            set { m_DuctDatas = value; OnPropertyChanged("DuctDatas"); }
        }
        private ObservableCollection<SystemUniqueIDNameItem> m_DuctInsulationDatas;
        public ObservableCollection<SystemUniqueIDNameItem> DuctInsulationDatas
        {
            get { return m_DuctInsulationDatas; }
            set { m_DuctInsulationDatas = value; OnPropertyChanged("DuctInsulationDatas"); }
        }
        private ObservableCollection<SystemUniqueIDNameItem> m_CableTrayDatas;
        public ObservableCollection<SystemUniqueIDNameItem> CableTrayDatas
        {
            get { return m_CableTrayDatas; }
            set { m_CableTrayDatas = value; OnPropertyChanged("CableTrayDatas"); }
        }
        #endregion

        #region 初始化材质表
        /// <summary>
        /// Rebuilds all seven libraries and the static ID-to-label dictionary from scratch, so
        /// calling it again drops any earlier entries. XML-defined materials are added first and
        /// project defaults after. Any ID is labelled by the first source that defines it, and a
        /// project default whose ID is already known is skipped.
        /// </summary>
        private void InitializeMaterialTable()
        {
            m_PipeMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_PipeMediumMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_PipeInsulationMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_DuctMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_DuctInsulationMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_DuctThicknessLibrary = new ObservableCollection<UniqueIDNameItem>();
            m_CableTrayMaterialLibrary = new ObservableCollection<UniqueIDNameItem>();
            // Reset here on every call. Because the field is static, a rebuild in one instance
            // replaces the lookup that any other instance reads.
            m_dicUniqueIDToMaterial = new Dictionary<string, string>();

            // 通过XML来读取材质表
            List<XMLDenTem> materialList = SHDenComfig.GetAllDenTemplates(SHCommonSettings.SHDensitylConfigFileName());
            // A null result from the config loader just leaves the XML-based material libraries
            // empty. The electrical, thickness and project-default steps below still run.
            if (materialList != null)
            {
                foreach (XMLDenTem denComfig in materialList)
                {
                    // Only templates whose language matches the current setting are used. With two
                    // language variants of one material type, only the matching one fills the
                    // libraries.
                    if (XMLDenTem.ConvertToEnum(denComfig.Language) == SHCommonSettings.CurrentLanguage)
                    {
                        // 管道材质
                        if (denComfig.MaterialType == LOAD_PIPE_MATERIAL_KEY)
                        {
                            foreach (XMLMaterial material in denComfig.Materials)
                            {
                                // The label joins the name and the density with three decimals.
                                // For example, Name "Steel" with Density 7850 gives
                                // "Steel(7850.000kg/m3)", formatted with the current culture's
                                // decimal separator.
                                UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(material.UniqueID, material.Name + "(" + material.Density.ToString("F3") + "kg/m3)");
                                m_PipeMaterialLibrary.Add(materialIDNameItem);
                                // The same ID may appear under several material types. The first
                                // label stored wins, while the item is still added to each library
                                // it appears in.
                                if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                                {
                                    m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                                }
                            }
                        }
                        // 管道包覆层材质
                        else if (denComfig.MaterialType == LOAD_PIPE_INSULATION_MATERIAL_KEY)
                        {
                            foreach (XMLMaterial material in denComfig.Materials)
                            {
                                UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(material.UniqueID, material.Name + "(" + material.Density.ToString("F3") + "kg/m3)");
                                m_PipeInsulationMaterialLibrary.Add(materialIDNameItem);
                                if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                                {
                                    m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                                }
                            }
                        }
                        // 管内介质材质
                        else if (denComfig.MaterialType == LOAD_PIPE_MEDIUM_MATERIAL_KEY)
                        {
                            foreach (XMLMaterial material in denComfig.Materials)
                            {
                                UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(material.UniqueID, material.Name + "(" + material.Density.ToString("F3") + "kg/m3)");
                                m_PipeMediumMaterialLibrary.Add(materialIDNameItem);
                                if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                                {
                                    m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                                }
                            }
                        }
                        // 风管材质
                        else if (denComfig.MaterialType == LOAD_DUCT_MATERIAL_KEY)
                        {
                            foreach (XMLMaterial material in denComfig.Materials)
                            {
                                UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(material.UniqueID, material.Name + "(" + material.Density.ToString("F3") + "kg/m3)");
                                m_DuctMaterialLibrary.Add(materialIDNameItem);
                                if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                                {
                                    m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                                }
                            }
                        }
                        // 风管包覆层材质
                        else if (denComfig.MaterialType == LOAD_DUCT_INSULATION_MATERIAL_KEY)
                        {
                            foreach (XMLMaterial material in denComfig.Materials)
                            {
                                // This category uses a different label layout. The same example
                                // gives "Steel -- 7850.000 kg/m3".
                                UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(material.UniqueID, material.Name + " -- " + material.Density.ToString("F3") + " kg/m3");
                                m_DuctInsulationMaterialLibrary.Add(materialIDNameItem);
                                if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                                {
                                    m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                                }
                            }
                        }
                    }
                }
            }
            // 电气设备
            XMLElectricalUnitMassConfig electricalUnitMass = XMLElectricalUnitMassConfig.Deserialize(SHCommonSettings.SHElectricalUnitConfigFileName());
            // Electrical entries carry no density. The template Name serves as both the ID and the
            // label, so two templates with the same name share one dictionary entry.
            if (electricalUnitMass != null)
            {
                foreach (XMLElectricalUnitMass denComfig in electricalUnitMass.Templates)
                {
                    if (XMLElectricalUnitMass.ConvertToEnum(denComfig.Language) == SHCommonSettings.CurrentLanguage)
                    {
                        UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(denComfig.Name, denComfig.Name);
                        m_CableTrayMaterialLibrary.Add(materialIDNameItem);
                        if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                        {
                            m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                        }
                    }
                }
            }
            // 风管厚度
            XMLDuctThicknessConfig ductThickness = XMLDuctThicknessConfig.Deserialize(SHCommonSettings.SHDuctThicknessConfigFileName());
            if (ductThickness != null)
            {
                foreach (XMLDuctThickness denComfig in ductThickness.Templates)
                {
                    if (XMLDuctThickness.ConvertToEnum(denComfig.Language) == SHCommonSettings.CurrentLanguage)
                    {
                        // Duct thicknesses follow the same scheme, with the name serving as both
                        // ID and label.
                        UniqueIDNameItem materialIDNameItem = new UniqueIDNameItem(denComfig.Name, denComfig.Name);
                        m_DuctThicknessLibrary.Add(materialIDNameItem);
                        if (!m_dicUniqueIDToMaterial.ContainsKey(materialIDNameItem.UniqueID))
                        {
                            m_dicUniqueIDToMaterial.Add(materialIDNameItem.UniqueID, materialIDNameItem.Name);
                        }
                    }
                }
            }

            // 默认的材质表
            // 这个方法同时获取密度值
            List<MaterialProperty> propertyGetter = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter = new Dictionary<string, int>();
            // GetMepSystemList fills the ref collections. Here only propertyGetter is read, and it
            // supplies the project's default materials for pipe types together with their
            // densities.
            Dictionary<string, string> mediumKeys = StressCalLogic.GetMepSystemList(TemplateNames.PipeTypes, ref propertyGetter, ref gridGetter, ref shapeGetter);
            foreach (MaterialProperty property in propertyGetter)
            {
                // The ID check keeps the XML definitions ahead of project materials. A project
                // material with an ID already loaded from XML does not show up twice in the
                // library.
                if (!m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                {
                    UniqueIDNameItem denTypeItem = new UniqueIDNameItem(property.UniqueID, property.Name + "(" + property.Density.ToString("F3") + "kg/m3)");
                    m_PipeMaterialLibrary.Add(denTypeItem);
                    m_dicUniqueIDToMaterial.Add(denTypeItem.UniqueID, denTypeItem.Name);
                }
            }

            List<MaterialProperty> propertyGetter1 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter1 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter1 = new Dictionary<string, int>();
            // Same merge for piping systems, whose project materials go into the pipe medium
            // library.
            Dictionary<string, string> mediumKeys1 = StressCalLogic.GetMepSystemList(TemplateNames.PipingSystems, ref propertyGetter1, ref gridGetter1, ref shapeGetter1);
            foreach (MaterialProperty property in propertyGetter1)
            {
                if (!m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                {
                    UniqueIDNameItem denTypeItem = new UniqueIDNameItem(property.UniqueID, property.Name + "(" + property.Density.ToString("F3") + "kg/m3)");
                    m_PipeMediumMaterialLibrary.Add(denTypeItem);
                    m_dicUniqueIDToMaterial.Add(denTypeItem.UniqueID, denTypeItem.Name);
                }
            }

            List<MaterialProperty> propertyGetter2 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter2 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter2 = new Dictionary<string, int>();
            // Pipe insulation materials from the project join the pipe insulation library only
            // when their ID is new.
            Dictionary<string, string> mediumKeys2 = StressCalLogic.GetMepSystemList(TemplateNames.PipeInsulations, ref propertyGetter2, ref gridGetter2, ref shapeGetter2);
            foreach (MaterialProperty property in propertyGetter2)
            {
                if (!m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                {
                    UniqueIDNameItem denTypeItem = new UniqueIDNameItem(property.UniqueID, property.Name + "(" + property.Density.ToString("F3") + "kg/m3)");
                    m_PipeInsulationMaterialLibrary.Add(denTypeItem);
                    m_dicUniqueIDToMaterial.Add(denTypeItem.UniqueID, denTypeItem.Name);
                }
            }

            List<MaterialProperty> propertyGetter3 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter3 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter3 = new Dictionary<string, int>();
            // Duct type materials from the project join the duct material library on the same
            // rule.
            Dictionary<string, string> ductKeys = StressCalLogic.GetMepSystemList(TemplateNames.DuctTypes, ref propertyGetter3, ref gridGetter3, ref shapeGetter3);
            foreach (MaterialProperty property in propertyGetter3)
            {
                if (!m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                {
                    UniqueIDNameItem denTypeItem = new UniqueIDNameItem(property.UniqueID, property.Name + "(" + property.Density.ToString("F3") + "kg/m3)");
                    m_DuctMaterialLibrary.Add(denTypeItem);
                    m_dicUniqueIDToMaterial.Add(denTypeItem.UniqueID, denTypeItem.Name);
                }
            }

            List<MaterialProperty> propertyGetter4 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter4 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter4 = new Dictionary<string, int>();
            // Duct insulation materials from the project use the "(…kg/m3)" label here, not the "
            // -- " layout of the XML entries for this category.
            Dictionary<string, string> ductKeys1 = StressCalLogic.GetMepSystemList(TemplateNames.DuctInsulations, ref propertyGetter4, ref gridGetter4, ref shapeGetter4);
            foreach (MaterialProperty property in propertyGetter4)
            {
                if (!m_dicUniqueIDToMaterial.ContainsKey(property.UniqueID))
                {
                    UniqueIDNameItem denTypeItem = new UniqueIDNameItem(property.UniqueID, property.Name + "(" + property.Density.ToString("F3") + "kg/m3)");
                    m_DuctInsulationMaterialLibrary.Add(denTypeItem);
                    m_dicUniqueIDToMaterial.Add(denTypeItem.UniqueID, denTypeItem.Name);
                }
            }
        }

        /// <summary>
        /// Static map from material UniqueID to display label, shared by all instances and replaced
        /// on each InitializeMaterialTable call.
        /// </summary>
        public static Dictionary<string, string> m_dicUniqueIDToMaterial;
        #endregion

        #region 项目信息
        /// <summary>
        /// Builds one row per system that the project reports for each category. The dictionary
        /// returned by GetMepSystemList gives each row's ID (key) and name (value). gridGetter and
        /// shapeGetter, keyed by the same ID, supply the current material ID and the shape.
        /// </summary>
        private void InitializeMaterialSettingByProject()
        {
            // Recreated on every call and static, so each instance's initialisation rebuilds the
            // shared ID-to-row lookup.
            m_dicUniqueIDToSystem = new Dictionary<string, SystemUniqueIDNameItem>();
            m_PipeGridDatas = new ObservableCollection<SystemUniqueIDNameItem>();
            m_PipeMediumDatas = new ObservableCollection<SystemUniqueIDNameItem>();
            m_PipeInsulationDatas = new ObservableCollection<SystemUniqueIDNameItem>();
            m_DuctDatas = new ObservableCollection<SystemUniqueIDNameItem>();
            m_DuctInsulationDatas = new ObservableCollection<SystemUniqueIDNameItem>();
            m_CableTrayDatas = new ObservableCollection<SystemUniqueIDNameItem>();

            // 初始默认值
            // 管线类型
            List<MaterialProperty> propertyGetter = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter = new Dictionary<string, int>();
            Dictionary<string, string> mediumKeys = StressCalLogic.GetMepSystemList(TemplateNames.PipeTypes, ref propertyGetter, ref gridGetter, ref shapeGetter);
            foreach (KeyValuePair<string, string> keyValuePair in mediumKeys)
            {
                // Each row starts with MaterialID "-1", which stays when the project gives no
                // material for that ID.
                SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                // 可能有些管线类型没有定义管道材质，这里做容错处理
                if (gridGetter.ContainsKey(keyValuePair.Key))
                {
                    // The material and shape lookups are independent, so a row can get a shape but
                    // keep "-1" as its material, or the other way round.
                    systemIDNameItem.MaterialID = gridGetter[keyValuePair.Key];
                }
                if (shapeGetter.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.Shape = shapeGetter[keyValuePair.Key];
                }
                // Every row goes into the category list. The shared dictionary keeps only the
                // first row seen for an ID, so a later category with the same ID still shows its
                // own row but is not reachable through the dictionary.
                m_PipeGridDatas.Add(systemIDNameItem);
                if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                {
                    m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                }
            }

            // 管道系统
            List<MaterialProperty> propertyGetter1 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter1 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter1 = new Dictionary<string, int>();
            Dictionary<string, string> mediumKeys1 = StressCalLogic.GetMepSystemList(TemplateNames.PipingSystems, ref propertyGetter1, ref gridGetter1, ref shapeGetter1);
            foreach (KeyValuePair<string, string> keyValuePair in mediumKeys1)
            {
                SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                // 可能有些介质没有定义管内介质材质，这里做容错处理
                if (gridGetter1.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.MaterialID = gridGetter1[keyValuePair.Key];
                }
                if (shapeGetter1.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.Shape = shapeGetter1[keyValuePair.Key];
                }
                m_PipeMediumDatas.Add(systemIDNameItem);
                if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                {
                    m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                }
            }

            // 管道包覆层
            List<MaterialProperty> propertyGetter2 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter2 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter2 = new Dictionary<string, int>();
            Dictionary<string, string> mediumKeys2 = StressCalLogic.GetMepSystemList(TemplateNames.PipeInsulations, ref propertyGetter2, ref gridGetter2, ref shapeGetter2);
            foreach (KeyValuePair<string, string> keyValuePair in mediumKeys2)
            {
                SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                // 可能有些管道包覆层类型没有定义包覆层材质，这里做容错处理
                if (gridGetter2.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.MaterialID = gridGetter2[keyValuePair.Key];
                }
                if (shapeGetter2.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.Shape = shapeGetter2[keyValuePair.Key];
                }
                m_PipeInsulationDatas.Add(systemIDNameItem);
                if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                {
                    m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                }
            }

            // 风管类型
            List<MaterialProperty> propertyGetter3 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter3 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter3 = new Dictionary<string, int>();
            Dictionary<string, string> ductKeys = StressCalLogic.GetMepSystemList(TemplateNames.DuctTypes, ref propertyGetter3, ref gridGetter3, ref shapeGetter3);
            foreach (KeyValuePair<string, string> keyValuePair in ductKeys)
            {
                SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                // 可能有些风管类型没有定义风管材质，这里做容错处理
                if (gridGetter3.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.MaterialID = gridGetter3[keyValuePair.Key];
                }
                if (shapeGetter3.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.Shape = shapeGetter3[keyValuePair.Key];
                }
                m_DuctDatas.Add(systemIDNameItem);
                if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                {
                    m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                }
            }

            // 风管包覆层
            List<MaterialProperty> propertyGetter4 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter4 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter4 = new Dictionary<string, int>();
            Dictionary<string, string> ductKeys1 = StressCalLogic.GetMepSystemList(TemplateNames.DuctInsulations, ref propertyGetter4, ref gridGetter4, ref shapeGetter4);
            foreach (KeyValuePair<string, string> keyValuePair in ductKeys1)
            {
                SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                // 可能有些风管包覆层类型没有定义风管包覆层材质，这里做容错处理
                if (gridGetter4.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.MaterialID = gridGetter4[keyValuePair.Key];
                }
                if (shapeGetter4.ContainsKey(keyValuePair.Key))
                {
                    systemIDNameItem.Shape = shapeGetter4[keyValuePair.Key];
                }
                m_DuctInsulationDatas.Add(systemIDNameItem);
                if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                {
                    m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                }
            }

            // 电气类型
            List<MaterialProperty> propertyGetter5 = new List<MaterialProperty>();
            Dictionary<string, string> gridGetter5 = new Dictionary<string, string>();
            Dictionary<string, int> shapeGetter5 = new Dictionary<string, int>();
            Dictionary<string, string> eleKeys = StressCalLogic.GetMepSystemList(TemplateNames.Electrical, ref propertyGetter5, ref gridGetter5, ref shapeGetter5);
            // Only the electrical result is null-checked. A null here leaves CableTrayDatas empty.
            if (eleKeys != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in eleKeys)
                {
                    // Electrical rows get no material or shape lookup, so their MaterialID stays
                    // "-1" until the history file supplies one.
                    SystemUniqueIDNameItem systemIDNameItem = new SystemUniqueIDNameItem(keyValuePair.Key, "-1", keyValuePair.Value);
                    m_CableTrayDatas.Add(systemIDNameItem);
                    if (!m_dicUniqueIDToSystem.ContainsKey(keyValuePair.Key))
                    {
                        m_dicUniqueIDToSystem.Add(keyValuePair.Key, systemIDNameItem);
                    }
                }
            }
        }

        /// <summary>
        /// Static map from system UniqueID to its row object. The entries are the same instances
        /// held in the category lists, so edits to a row show through both.
        /// </summary>
        public static Dictionary<string, SystemUniqueIDNameItem> m_dicUniqueIDToSystem;
        #endregion

        #region 历史记录
        /// <summary>
        /// Applies the saved picks from the history file to the rows built from the project. A
        /// saved record whose ID matches no row changes nothing. A null file list leaves every row
        /// at its project value.
        /// </summary>
        private void UpdateMaterialSettingByHistory()
        {
            List<XMLDefaDenTem> idMapList = SHDefaDenComfig.GetAllDefaDenTemplates(StressCalLogic.SHDefaultDensityConfigFileName());
            if (idMapList == null)
            {
                return;
            }
            foreach (XMLDefaDenTem defaData in idMapList)
            {
                // The && chain stops at the first list that reports a match, so a record is
                // applied to only one category. For example, a record matching a pipe type row is
                // never checked against ducts.
                if (!LoadSystemUniqueIDNameItem(defaData, m_PipeGridDatas) &&
                   !LoadSystemUniqueIDNameItem(defaData, m_PipeMediumDatas) &&
                   !LoadSystemUniqueIDNameItem(defaData, m_PipeInsulationDatas) &&
                   !LoadSystemUniqueIDNameItem(defaData, m_DuctDatas) &&
                   !LoadSystemUniqueIDNameItem(defaData, m_DuctInsulationDatas))
                {
                    // Cable tray rows are searched only when none of the five earlier lists
                    // matched. The result of this last call is not needed.
                    LoadSystemUniqueIDNameItem(defaData, m_CableTrayDatas);
                }
            }
        }

        /// <summary>
        /// Updates every row in systemList whose UniqueID equals the record's DefinedGuid and
        /// returns true if at least one matched. The loop does not break, so duplicate IDs in one
        /// list all receive the same values.
        /// </summary>
        private bool LoadSystemUniqueIDNameItem(XMLDefaDenTem defaultData, ObservableCollection<SystemUniqueIDNameItem> systemList)
        {
            bool isFindOut = false;
            foreach (SystemUniqueIDNameItem systemItem in systemList)
            {
                // CompareTo is a culture-sensitive string comparison, and 0 means the two IDs
                // compare equal.
                if (systemItem.UniqueID.CompareTo(defaultData.DefinedGuid) == 0)
                {
                    isFindOut = true;
                    systemItem.MaterialID = defaultData.MaterialGuid;
                    systemItem.OtherId = defaultData.OtherGuid;
                    // MaterialID and OtherId are always overwritten from the record. DefaultDatas
                    // keeps the row's current value when the record has none.
                    if (defaultData.DefaultDatas != null)
                    {
                        systemItem.DefaultDatas = defaultData.DefaultDatas;
                    }
                }
            }
            return isFindOut;
        }
        #endregion

        /// <summary>
        /// Runs once the window has loaded and stores it for the later commands. It centres the
        /// window in the desktop work area and brings it to the front.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
            Rect workArea = SystemParameters.WorkArea;

            // For example, a 1920x1040 work area and an 800x600 window give Left 560 and Top 220.
            if (m_installWnd != null)
            {
                // 当窗口大小发生变化后，让它依然保持居中的位置
                m_installWnd.Left = (workArea.Width - m_installWnd.Width) / 2;
                m_installWnd.Top = (workArea.Height - m_installWnd.Height) / 2;
                m_installWnd.Activate();

                // The collections were assigned through the fields during construction. Raising
                // the notifications here makes the bound controls re-read them now that the window
                // exists.
                OnPropertyChanged("PipeMaterialLibrary");
                OnPropertyChanged("PipeMediumMaterialLibrary");
                OnPropertyChanged("PipeInsulationMaterialLibrary");
                OnPropertyChanged("DuctMaterialLibrary");
                OnPropertyChanged("DuctInsulationMaterialLibrary");
                OnPropertyChanged("CableTrayMaterialLibrary");

                OnPropertyChanged("PipeGridDatas");
                OnPropertyChanged("PipeMediumDatas");
                OnPropertyChanged("PipeInsulationDatas");
                OnPropertyChanged("DuctDatas");
                OnPropertyChanged("DuctInsulationDatas");
                OnPropertyChanged("CableTrayDatas");
            }
        }

        /// <summary>
        /// Appends one history record per row to defaultDatas, copying ID, material, other ID and
        /// default data. Rows whose material is still "-1" are written too.
        /// </summary>
        private void ConvertSystemUniqueIDNameListToXML(
            ObservableCollection<SystemUniqueIDNameItem> systemList,
            List<XMLDefaDenTem> defaultDatas
            )
        {
            foreach (SystemUniqueIDNameItem pipeIDNameItem in systemList)
            {
                XMLDefaDenTem defaData = new XMLDefaDenTem();
                defaData.DefinedGuid = pipeIDNameItem.UniqueID;
                defaData.MaterialGuid = pipeIDNameItem.MaterialID;
                defaData.OtherGuid = pipeIDNameItem.OtherId;
                defaData.DefaultDatas = pipeIDNameItem.DefaultDatas;
                defaultDatas.Add(defaData);
            }
        }

        /// <summary>
        /// Opens the density library dialog over the settings window. Pending grid edits are
        /// committed first so nothing typed is lost while the modal dialog runs.
        /// </summary>
        public void DensityLibraryCommand(object sender, RoutedEventArgs e)
        {
            XceedDeploymentLicense.SetLicense();
            SHMaterialLibraryVM shMaterialLibraryVM = new SHMaterialLibraryVM();
            SHMaterialLibrary shMaterialLibrary = new SHMaterialLibrary();
            shMaterialLibrary.DataContext = shMaterialLibraryVM;
            shMaterialLibrary.Owner = m_installWnd;
            // This has to run before ShowDialog, because the grids keep focus until then and an
            // uncommitted cell would not yet be in the rows.
            LostFocusForDataGrid();
            bool? result = shMaterialLibrary.ShowDialog();
            // A false or null result leaves the libraries as they were. A true result rebuilds
            // them from the config files, and the rows' MaterialID values are kept unchanged.
            if (result == true)
            {
                // 窗口关闭返回值为True时，更新材料库
                InitializeMaterialTable();
                // InitializeMaterialTable replaced the collections through the fields, so these
                // notifications are what make the dropdowns show the new libraries.
                OnPropertyChanged("PipeMaterialLibrary");
                OnPropertyChanged("PipeMediumMaterialLibrary");
                OnPropertyChanged("PipeInsulationMaterialLibrary");
                OnPropertyChanged("DuctMaterialLibrary");
                OnPropertyChanged("DuctInsulationMaterialLibrary");
                OnPropertyChanged("CableTrayMaterialLibrary");
            }
        }

        /// <summary>
        /// Ends the current edit in all six grids so the values being typed reach the bound rows.
        /// The stored window is cast to SHMaterialSetting to reach them.
        /// </summary>
        private void LostFocusForDataGrid()
        {
            if (m_installWnd != null)
            {
                (m_installWnd as SHMaterialSetting).PipeGrid.CurrentContext.EndEdit();
                (m_installWnd as SHMaterialSetting).PipeMediumGrid.CurrentContext.EndEdit();
                (m_installWnd as SHMaterialSetting).PipeInsulationGrid.CurrentContext.EndEdit();
                (m_installWnd as SHMaterialSetting).DuctGrid.CurrentContext.EndEdit();
                (m_installWnd as SHMaterialSetting).DuctInsulationGrid.CurrentContext.EndEdit();
                (m_installWnd as SHMaterialSetting).CableTraysGrid.CurrentContext.EndEdit();
            }
        }

        /// <summary>
        /// Turns all six category lists into one record list in a fixed order, writes it to the
        /// default density file and closes the window with a true dialog result. The next instance
        /// reads that file back in UpdateMaterialSettingByHistory.
        /// </summary>
        public void SaveMaterialSettingCommand(object sender, RoutedEventArgs e)
        {
            //保存材质到历史记录
            List<XMLDefaDenTem> idMapList = new List<XMLDefaDenTem>();
            ConvertSystemUniqueIDNameListToXML(m_PipeGridDatas, idMapList);
            ConvertSystemUniqueIDNameListToXML(m_PipeMediumDatas, idMapList);
            ConvertSystemUniqueIDNameListToXML(m_PipeInsulationDatas, idMapList);
            ConvertSystemUniqueIDNameListToXML(m_DuctDatas, idMapList);
            ConvertSystemUniqueIDNameListToXML(m_DuctInsulationDatas, idMapList);
            ConvertSystemUniqueIDNameListToXML(m_CableTrayDatas, idMapList);
            // The file is written before the window closes. If the window was never stored, the
            // save still happens but the dialog stays open.
            SHDefaDenComfig.SaveDefaDenTemplates(idMapList, StressCalLogic.SHDefaultDensityConfigFileName());
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = true;
                m_installWnd.Close();
            }
        }

        /// <summary>
        /// Closes with a false dialog result and writes nothing. Row edits stay only in this
        /// instance's memory, apart from the shared static dictionaries.
        /// </summary>
        public void CancelMaterialSettingCommand(object sender, RoutedEventArgs e)
        {
            if (m_installWnd != null)
            {
                m_installWnd.DialogResult = false;
                m_installWnd.Close();
            }
        }

        /// <summary>
        /// Finds the pipe insulation row whose UniqueID matches the clicked button's Tag. It
        /// returns at once when the button has no Tag.
        /// </summary>
        public void PipeInsulationThickButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.Tag == null)
            {
                return;
            }
            string uniqueID = btn.Tag.ToString();
            SystemUniqueIDNameItem systemItem = null;
            // There is no break, so with duplicate IDs the last matching row is the one held.
            foreach (SystemUniqueIDNameItem item in m_PipeInsulationDatas)
            {
                if (item.UniqueID.CompareTo(uniqueID) == 0)
                {
                    systemItem = item;
                }
            }
        }

        /// <summary>
        /// Finds the duct insulation row whose UniqueID matches the clicked button's Tag, in the
        /// same way as the pipe insulation handler.
        /// </summary>
        public void DuctInsulationThickButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.Tag == null)
            {
                return;
            }
            string uniqueID = btn.Tag.ToString();
            SystemUniqueIDNameItem systemItem = null;
            foreach (SystemUniqueIDNameItem item in m_DuctInsulationDatas)
            {
                if (item.UniqueID.CompareTo(uniqueID) == 0)
                {
                    systemItem = item;
                }
            }
        }

        /// <summary>
        /// Switches the tab from the selected tree node. The node's Tag holds the tab index as
        /// text, so a Tag of "2" sets TabIndex to 2 and raises its change notification.
        /// </summary>
        public void TreeSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeView treeView = (TreeView)sender;
            // The selected item is cast directly to TreeViewItem, so the tree must hold
            // TreeViewItem nodes. A Tag that int.Parse cannot read throws a FormatException.
            TreeViewItem treeItem = (TreeViewItem)treeView.SelectedItem;
            if (treeItem.Tag != null)
                TabIndex = int.Parse(treeItem.Tag.ToString());
        }
    }
}
