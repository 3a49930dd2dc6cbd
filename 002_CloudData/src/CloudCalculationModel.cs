/*
 * Turns an in-memory CalculationModel into string-keyed dictionaries and later works out load
 * masses from material settings. The main constructor copies nodes and loads and gives each
 * distinct business element and host support instance a 1-based string index. It also records
 * which calculation elements touch each node, then calls CreateConnectRelation and
 * CreateBoltBoards in that order, because the second reads m_calConnections built by the first.
 * UpdateCalModelElementData turns the stored indices back into object references.
 * UploadLoadbySetting resolves every material through ConveretPipelineMaterial against a history
 * dictionary that it loads at the start and saves at the end.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BrabeRex;

namespace CloudData
{
    public class CloudCalculationModel
    {
        public Dictionary<string, NodeData> m_nodeList;
        public Dictionary<string, CloudMEPLoad> m_mepLoadList;
        /// <summary>
        /// Keyed by the source element key as a string; each entry refers to its business element
        /// by the key it has in m_eleDataList, or by -1 when it has none.
        /// </summary>
        public Dictionary<string, CloudCalModelElement> m_calElements;
        /// <summary>
        /// Distinct business elements, keyed "1", "2", ... in order of first appearance; several
        /// calculation elements can share one entry.
        /// </summary>
        public Dictionary<string, CloudElementData> m_eleDataList;
        /// <summary>
        /// Keyed like m_mepLoadList; UpdateCalModelElementData copies each name onto the load with
        /// the same key.
        /// </summary>
        public Dictionary<string, string> m_mepSystemNameList;
        /// <summary>
        /// Distinct host support instances, keyed "1", "2", ... in order of first appearance,
        /// referenced from CloudElementData by that key.
        /// </summary>
        public Dictionary<string, CloudSHInstance> m_shInstanceList;
        /// <summary>
        /// Per node key, the connection records built by CreateConnectRelation; nodes that no
        /// element touches get no entry.
        /// </summary>
        public Dictionary<string, List<CloudConnectRelation>> m_calConnections;
        /// <summary>
        /// Distinct boards keyed "1", "2", ..., deduplicated in CreateBoltBoards by joint instance
        /// id plus board part id; m_calBolts is built the same way for bolts.
        /// </summary>
        public Dictionary<string, JointBoard> m_calBoards;
        public Dictionary<string, JointBolt> m_calBolts;
        //节点上板和螺栓的引用
        public Dictionary<string, BoltBoardsInfo> m_calNodeBoltBoards;
        public CloudCalculationPlane m_calPlane;
        public string m_strModelName;
        // 是否包含抗震支吊架
        public bool m_bSeismicSh;
        // 是否计算支吊架
        public bool m_bSupportCheck;
        // 是否计算节点
        public bool m_bSupportNodeCheck;
        // 刚性支架水平刚度
        public int m_dRigidV;
        // 是否上传添加的节点到模型
        public bool m_bSupportApplyToModel;

        /// <summary>
        /// Copies the source model and builds the index tables; the last flags are stored only
        /// after the connection and bolt-board tables exist.
        /// </summary>
        public CloudCalculationModel(CalculationModel calModel, string strModelName, 
            [MarshalAs(UnmanagedType.U1)] bool bSeismicSh, 
            Dictionary<string, string> dictSystemName, CloudCalculationPlane calPlane, 
            [MarshalAs(UnmanagedType.U1)] bool bSupportCheck, 
            [MarshalAs(UnmanagedType.U1)] bool bApplyToModel,
            [MarshalAs(UnmanagedType.U1)] bool bSupportNodeCheck)
        {
            m_strModelName = strModelName;
            m_nodeList = new Dictionary<string, NodeData>();
            foreach (var item in calModel.m_nodeList)
            {
                // Source keys are converted to strings, and every later lookup by node uses these
                // string keys.
                m_nodeList.Add(item.Key.ToString(), item.Value);
            }

            m_mepLoadList = new Dictionary<string, CloudMEPLoad>();
            foreach (var item in calModel.m_mepLoadList)
            {
                m_mepLoadList.Add(item.Key.ToString(), new CloudMEPLoad(item.Value));
            }

            m_calElements = new Dictionary<string, CloudCalModelElement>();
            m_eleDataList = new Dictionary<string, CloudElementData>();
            m_shInstanceList = new Dictionary<string, CloudSHInstance>();
            m_calConnections = new Dictionary<string, List<CloudConnectRelation>>();

            // These maps live only during construction: they map each source business element and
            // host instance to its single cloud copy and its 1-based index, so repeated references
            // reuse one entry.
            Dictionary<ElementData, CloudElementData> dicEle2CloudEle = new Dictionary<ElementData, CloudElementData>();
            Dictionary<CloudElementData, int> dicCloudEle2Index = new Dictionary<CloudElementData, int>();
            Dictionary<SHInstance, CloudSHInstance> dicSh2CloudSh = new Dictionary<SHInstance, CloudSHInstance>();
            Dictionary<CloudSHInstance, int> dicCloudSh2Index = new Dictionary<CloudSHInstance, int>();
            // Prefilled with every node key, so an element end is recorded only when it names a
            // known node.
            Dictionary<string, List<string>> dictNodeElements = new Dictionary<string, List<string>>();
            foreach (var item in calModel.m_nodeList)
            {
                dictNodeElements.Add(item.Key.ToString(), new List<string>());
            }

            foreach (var item in calModel.m_calElements)
            {
                // -1 marks "no business element" or "no host instance" and is passed on as such.
                int uint32_BusinessElementIndex = -1;
                int uint32_hostSHIndex = -1;
                CloudElementData eleData = null;
                CloudSHInstance instance = null;
                if (item.Value.BusiEle != null)
                {
                    if(dicEle2CloudEle.ContainsKey(item.Value.BusiEle))
                    {
                        eleData = dicEle2CloudEle[item.Value.BusiEle];
                        uint32_BusinessElementIndex = dicCloudEle2Index[eleData];
                    }

                    if(item.Value.BusiEle.HostSH != null && dicSh2CloudSh.ContainsKey(item.Value.BusiEle.HostSH))
                    {
                        instance = dicSh2CloudSh[item.Value.BusiEle.HostSH];
                        uint32_hostSHIndex = dicCloudSh2Index[instance];
                    }

                    // The host instance is registered before the element data is created, because
                    // new CloudElementData needs the host index; an element without a host keeps
                    // -1.
                    if(item.Value.BusiEle.HostSH != null && instance == null)
                    {
                        instance = new CloudSHInstance(item.Value.BusiEle.HostSH);
                        // The index is the count before adding plus one, so the third distinct
                        // instance gets key "3"; the same scheme numbers element data below.
                        uint32_hostSHIndex = dicCloudSh2Index.Count + 1;
                        dicCloudSh2Index.Add(instance, uint32_hostSHIndex);
                        m_shInstanceList.Add(uint32_hostSHIndex.ToString(), instance);
                        dicSh2CloudSh.Add(item.Value.BusiEle.HostSH, instance);
                    }

                    if(eleData == null)
                    {
                        eleData = new CloudElementData(item.Value.BusiEle, uint32_hostSHIndex);
                        uint32_BusinessElementIndex = dicCloudEle2Index.Count + 1;
                        dicCloudEle2Index.Add(eleData, uint32_BusinessElementIndex);
                        m_eleDataList.Add(uint32_BusinessElementIndex.ToString(), eleData);
                        dicEle2CloudEle.Add(item.Value.BusiEle, eleData);
                    }
                }

                int i = item.Key;
                string strKey = i.ToString(); ;
                CloudCalModelElement eleModel = new CloudCalModelElement(item.Value, uint32_BusinessElementIndex);
                m_calElements.Add(strKey, eleModel);

                // Start and end are checked separately; an element whose start and end are the
                // same node is listed twice under it.
                if (dictNodeElements.ContainsKey(eleModel.StartNode))
                {
                    dictNodeElements[eleModel.StartNode].Add(strKey);
                }
                if (dictNodeElements.ContainsKey(eleModel.EndNode))
                {
                    dictNodeElements[eleModel.EndNode].Add(strKey);
                }
            }

            // CreateBoltBoards reads m_calConnections, so it must run after CreateConnectRelation.
            CreateConnectRelation(dictNodeElements);
            CreateBoltBoards();

            m_mepSystemNameList = dictSystemName;
            m_bSeismicSh = bSeismicSh;
            m_calPlane = calPlane;
            m_bSupportCheck = bSupportCheck;
            m_bSupportNodeCheck = bSupportNodeCheck;
            // The rigid horizontal stiffness always starts at 0, whatever the source model holds.
            m_dRigidV = 0;
            m_bSupportApplyToModel = bApplyToModel;
        }

        /// <summary>
        /// Builds an empty model with the support check on and the other flags off; m_calBoards,
        /// m_calBolts and m_calNodeBoltBoards stay null here, because only CreateBoltBoards creates
        /// them.
        /// </summary>
        public CloudCalculationModel()
        {
            m_nodeList = new Dictionary<string, NodeData>();
            m_mepLoadList = new Dictionary<string, CloudMEPLoad>();
            m_calElements = new Dictionary<string, CloudCalModelElement>();
            m_eleDataList = new Dictionary<string, CloudElementData>();
            m_calPlane = new CloudCalculationPlane();
            m_mepSystemNameList = new Dictionary<string, string>();
            m_shInstanceList = new Dictionary<string, CloudSHInstance>();
            m_bSeismicSh = false;
            m_bSupportCheck = true;
            m_dRigidV = 0;
            m_calConnections = new Dictionary<string, List<CloudConnectRelation>>();
            m_bSupportApplyToModel = false;
            m_bSupportNodeCheck = false;
        }

        /// <summary>
        /// Rebuilds object links from the stored string indices: host instance on each business
        /// element, business element on each calculation element, then system name on each load. An
        /// index with no match, such as -1, leaves the existing value in place.
        /// </summary>
        public void UpdateCalModelElementData()
        {
            foreach (var item in m_eleDataList)
            {
                CloudElementData eleData = item.Value;
                if (m_shInstanceList.ContainsKey(eleData.SHInstanceIndex))
                {
                    eleData.HostSH = m_shInstanceList[eleData.SHInstanceIndex];
                }
            }

            foreach (var item in m_calElements)
            {
                CloudCalModelElement eleModel = item.Value;
                if(m_eleDataList.ContainsKey(eleModel.BusiEleIndex))
                {
                    eleModel.BusiEle = m_eleDataList[eleModel.BusiEleIndex];
                }
            }

            foreach (var item in m_mepSystemNameList)
            {
                if(m_mepLoadList.ContainsKey(item.Key))
                {
                    m_mepLoadList[item.Key].mepSystemName = item.Value;
                }
            }
        }

        /// <summary>
        /// For each load, resolves its materials against the saved history, stores them in
        /// MepMaterials, computes the unit mass by kind of MEP object, then sets each basic load's
        /// mass from it.
        /// </summary>
        public void UploadLoadbySetting()
        {
            Dictionary<string, Dictionary<string, XMLPipelineMaterial>> dictMaterial = XMLPipelineMaterialConfig.GetHistroyMaterialDict();
            foreach (var item in m_mepLoadList)
            {
                CloudMEPLoad loadPoint = item.Value;
                // Negative ranges are clamped to zero.
                if (loadPoint.LoadRange <= 0.0)
                {
                    loadPoint.LoadRange = 0.0;
                }
                MEPModelData mepModelData = loadPoint.MepModelData;
                if(mepModelData != null)
                {
                    // The element's identifier becomes the fallback DefinedGuid for every material
                    // resolved below, so thickness and unit-mass overrides are remembered per
                    // element.
                    string strDefinedGuid = mepModelData.UniqueIdentify();
                    mepModelData = loadPoint.MepModelData;
                    PipeData pipeData = mepModelData as PipeData;
                    DuctData ductData = mepModelData as DuctData;
                    CableTrayConduitBaseData trayData = mepModelData as CableTrayConduitBaseData;
                    if (pipeData != null)
                    {
                        double pipeDiameter = pipeData.OutDiameter;
                        double ductThickness = pipeData.Thickness;
                        double insulationLayerThickness = loadPoint.loadUnitMass.Parameter1;
                        // Each resolved material may be a stored history entry rather than the
                        // value just read, and its Density is used as the effective value below,
                        // even for thicknesses.
                        XMLPipelineMaterial materPipe = ConveretPipelineMaterial(loadPoint.loadUnitMass.MepMaterial, MepMaterialTypeNames.PipeTypes, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.PipeTypes, materPipe);
                        XMLPipelineMaterial materMedium = ConveretPipelineMaterial(loadPoint.loadUnitMass.MediumMaterial, MepMaterialTypeNames.PipingMediums, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.PipingMediums, materMedium);
                        XMLPipelineMaterial materInsulation = ConveretPipelineMaterial(loadPoint.loadUnitMass.InsulationMaterial, MepMaterialTypeNames.PipeInsulations, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.PipeInsulations, materInsulation);
                        MaterialProperty materT = new MaterialProperty(strDefinedGuid, strDefinedGuid, insulationLayerThickness);
                        XMLPipelineMaterial materInsulationThickness = ConveretPipelineMaterial(materT, MepMaterialTypeNames.PipeInsulationThickness, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.PipeInsulationThickness, materInsulationThickness);
                        // Insulation thickness is taken from the resolved material, so a stored
                        // value replaces Parameter1.
                        insulationLayerThickness = materInsulationThickness.Density;
                        // Masses per length: medium = density times the inner circle area, pipe
                        // wall = density times mean circumference (OD - t)·π times t, insulation =
                        // density times (i + OD)·π·i; the 1e-6 factor divides the squared
                        // dimensions by a million. Example: OD 100, t 5 gives inner 90 and medium
                        // area 90·90·π/4 ≈ 6361.7, scaled to 0.0063617.
                        double innerDiameter = pipeDiameter - ductThickness * 2.0;
                        double nMeidumUnitMass = materMedium.Density * (innerDiameter * Math.PI * 0.25 * innerDiameter*1e-6);
                        double nPipeUnitMass = materPipe.Density * ((pipeDiameter - ductThickness) * Math.PI * ductThickness*1e-6);
                        double nInsulationUnitMass = materInsulation.Density * ((insulationLayerThickness + pipeDiameter) * Math.PI * insulationLayerThickness*1e-6);
                        double nTotalMass = nInsulationUnitMass + nPipeUnitMass + nMeidumUnitMass;
                        loadPoint.loadUnitMass.UnitMass = nTotalMass;
                    }
                    else if (ductData != null)
                    {
                        // Width and Height are only used as their sum, so which one each variable
                        // holds does not change the result.
                        double ductHeight = ductData.Width;
                        double ductWidth = ductData.Height;
                        LoadUnitMass udM = loadPoint.loadUnitMass;
                        double insulationLayerThickness = udM.Parameter1;
                        double ductThickness = udM.Parameter2;
                        XMLPipelineMaterial materDuct = ConveretPipelineMaterial(loadPoint.loadUnitMass.MepMaterial, MepMaterialTypeNames.DuctTypes, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.DuctTypes, materDuct);
                        XMLPipelineMaterial materInsulation = ConveretPipelineMaterial(loadPoint.loadUnitMass.InsulationMaterial, MepMaterialTypeNames.DuctInsulations, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.DuctInsulations, materInsulation);
                        MaterialProperty materT = new MaterialProperty(strDefinedGuid, strDefinedGuid, ductThickness);
                        XMLPipelineMaterial materDuctThickness = ConveretPipelineMaterial(materT, MepMaterialTypeNames.DuctThickness, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.DuctThickness, materDuctThickness);
                        // Duct wall and insulation thickness both come from resolved materials, so
                        // stored values replace Parameter2 and Parameter1.
                        ductThickness = materDuctThickness.Density;
                        MaterialProperty materIT = new MaterialProperty(strDefinedGuid, strDefinedGuid, insulationLayerThickness);
                        XMLPipelineMaterial materInsulationThickness = ConveretPipelineMaterial(materIT, MepMaterialTypeNames.DuctInsulationThickness, strDefinedGuid, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.DuctInsulationThickness, materInsulationThickness);
                        insulationLayerThickness = materInsulationThickness.Density;
                        double nMeidumUnitMass;
                        double nInsulationUnitMass;
                        // In the round branch nMeidumUnitMass holds the duct wall ring area π(R² -
                        // (R - t)²), with R half the width, and the insulation is the ring π((R +
                        // i)² - R²).
                        if (ductData.Shape == MEPSystemShape.ROUND)
                        {
                            double Length = ductData.Width * 1/2;
                            double LengthBing = Length * Length;
                            double innerR = Length - ductThickness;
                            nMeidumUnitMass = (LengthBing - innerR * innerR) * Math.PI*1e-6;
                            double outerR = Length + insulationLayerThickness;
                            nInsulationUnitMass = (outerR * outerR - LengthBing) * Math.PI*1e-6;
                        }
                        else
                        {
                            double nHeight = ductHeight + ductWidth;
                            // Exact rectangular rings: wall = 2t(W + H - 2t), insulation = 2i(W +
                            // H + 2i). Example: W 400, H 200, t 1 gives 2·1·598 = 1196, scaled by
                            // 1e-6.
                            nMeidumUnitMass = (nHeight - ductThickness * 2) * ductThickness * 2 * 1e-6;
                            nInsulationUnitMass = (insulationLayerThickness * 2 + nHeight) * insulationLayerThickness * 2 * 1e-6;
                        }
                        // Despite the name, this is insulation density times insulation area; the
                        // total adds duct density times wall area.
                        double nMeidumUnitMassTotal = materInsulation.Density * nInsulationUnitMass;
                        double nTotalMass = materDuct.Density * nMeidumUnitMass + nMeidumUnitMassTotal;
                        loadPoint.loadUnitMass.UnitMass = nTotalMass;
                    }
                    else if (trayData != null)
                    {
                        LoadUnitMass udM = loadPoint.loadUnitMass;
                        double nCalbeThickness = udM.Parameter1;
                        double nBarUnitMass = udM.Parameter2;
                        // Tray sizes are rounded to whole units and joined as "width X height",
                        // for example 200.4 by 99.6 becomes "200 X 100". That key stands in for
                        // the element id, so trays of the same size share stored cable and tray
                        // masses.
                        double dH = Math.Round(trayData.Height, 0);
                        double dW = Math.Round(trayData.Width, 0);
                        string strDimKey = dW.ToString() + " X " + dH.ToString();
                        MaterialProperty materM = new MaterialProperty(strDimKey, strDimKey, nCalbeThickness);
                        XMLPipelineMaterial materCable = ConveretPipelineMaterial(materM, MepMaterialTypeNames.CableUnitMass, strDimKey, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.CableUnitMass, materCable);
                        nCalbeThickness = materCable.Density;
                        MaterialProperty materU = new MaterialProperty(strDimKey, strDimKey, nBarUnitMass);
                        XMLPipelineMaterial materTray = ConveretPipelineMaterial(materU, MepMaterialTypeNames.TrayUnitMass, strDimKey, dictMaterial);
                        loadPoint.MepMaterials.Add(MepMaterialTypeNames.TrayUnitMass, materTray);
                        nBarUnitMass = materTray.Density;
                        loadPoint.loadUnitMass.UnitMass = nBarUnitMass + nCalbeThickness;
                    }
                    // The user-defined unit mass also goes through the history, for every load
                    // with model data, and the stored value is written back to the load.
                    double userDefUnitMass = loadPoint.loadUnitMass.UserDefUnitMass;
                    MaterialProperty udUserDef = new MaterialProperty(strDefinedGuid, strDefinedGuid, userDefUnitMass);
                    XMLPipelineMaterial materUserDef = ConveretPipelineMaterial(udUserDef, MepMaterialTypeNames.UserDefinedUnitMass, strDefinedGuid, dictMaterial);
                    loadPoint.MepMaterials.Add(MepMaterialTypeNames.UserDefinedUnitMass, materUserDef);
                    userDefUnitMass = materUserDef.Density;
                    loadPoint.loadUnitMass.UserDefUnitMass = userDefUnitMass;
                }
                foreach (var item1 in loadPoint.m_loadList)
                {
                    MEPBasicLoad basicLoad = item1.Value;
                    // Each basic load's mass is factor × unit mass × spacing × 0.001; for example
                    // unit mass 20, spacing 1500 and factor 1.2 give 36.
                    double nFloorMassOneMeter = loadPoint.loadUnitMass.GetUnitMass() * basicLoad.LoadSpace;
                    basicLoad.LoadMass = basicLoad.LoadFactor * nFloorMassOneMeter * 0.001;
                }
            }
            // Saves the history dictionary, which now also holds every material first seen in this
            // call.
            XMLPipelineMaterialConfig.SaveHistroyMaterialDict(dictMaterial);
        }

        /// <summary>
        /// For each node, decides which attached element is the main one and which connect to it.
        /// It groups the node's elements by business element: a business element with two or more
        /// segments at the node passes through it. Example: segments e1 and e2 of business element
        /// "3" plus e5 of business element "7" give main e5 and connected [e1, e2].
        /// </summary>
        protected void CreateConnectRelation(Dictionary<string, List<string>> dictNodeElements)
        {
            if (dictNodeElements == null)
                return;

            foreach (var pair in dictNodeElements)
            {
                int nConnect = pair.Value.Count;
                if (nConnect == 0)
                    continue;
                List<CloudConnectRelation> cloudConnects = new List<CloudConnectRelation>();
                if (nConnect == 1)
                {
                    CloudConnectRelation newCloud = new CloudConnectRelation();
                    newCloud.mainEle = pair.Value[0];
                    // A node with one element gets a single relation whose joint flag is the
                    // node's fix flag; relations built for several elements leave bJoint at its
                    // default.
                    newCloud.bJoint = m_nodeList[pair.Key].bFix;
                    cloudConnects.Add(newCloud);
                }
                else
                {
                    Dictionary<string, List<string>> dictCalIdToElements = new Dictionary<string, List<string>>();
                    // Element types sorted ascending, each listing business indices in order of
                    // first appearance; only the highest type's first index is used.
                    SortedDictionary<int, List<string>> sortEleTypes = new SortedDictionary<int, List<string>>();
                    foreach (string strEle in pair.Value)
                    {
                        CloudCalModelElement calModel = m_calElements[strEle];
                        if (dictCalIdToElements.ContainsKey(calModel.BusiEleIndex))
                        {
                            dictCalIdToElements[calModel.BusiEleIndex].Add(strEle);
                        }
                        else
                        {
                            List<string> lstCalEle = new List<string>();
                            lstCalEle.Add(strEle);
                            dictCalIdToElements.Add(calModel.BusiEleIndex, lstCalEle);
                            if (sortEleTypes.ContainsKey(calModel.eleType))
                            {
                                sortEleTypes[calModel.eleType].Add(calModel.BusiEleIndex);
                            }
                            else
                            {
                                List<string> lsteleStr = new List<string>();
                                lsteleStr.Add(calModel.BusiEleIndex);
                                sortEleTypes.Add(calModel.eleType, lsteleStr);
                            }
                        }
                    }
                    if (sortEleTypes.Count == 0)
                        continue;
                    List<string> lstValue = null;
                    // After this loop lstValue belongs to the largest eleType, and its first
                    // business index becomes the main key.
                    foreach (var item in sortEleTypes)
                    {
                        lstValue = item.Value;
                    }
                    string strMainKey = lstValue[0];

                    // Splits the groups into business elements with several segments at this node
                    // and those with exactly one.
                    Dictionary<string, List<string>> dictMultVals = new Dictionary<string, List<string>>();
                    Dictionary<string, string> dictOneVals = new Dictionary<string, string>();
                    foreach (var item1 in dictCalIdToElements)
                    {
                        if (item1.Value.Count > 1)
                        {
                            dictMultVals.Add(item1.Key, item1.Value);
                        }
                        else
                        {
                            dictOneVals.Add(item1.Key, item1.Value[0]);
                        }
                    }

                    List<string> lstConnest = new List<string>();
                    List<string> lstMains = new List<string>();

                    // When both kinds exist, every single-segment element is a main and all
                    // pass-through segments are connected, whatever the element types.
                    if (dictOneVals.Count > 0 && dictMultVals.Count > 0)
                    {
                        foreach (var item1 in dictMultVals)
                        {
                            lstConnest.AddRange(item1.Value);
                        }
                        foreach (var item1 in dictOneVals)
                        {
                            lstMains.Add(item1.Value);
                        }
                    }
                    else if (dictOneVals.Count == 0 && dictMultVals.Count > 0)
                    {
                        // Only pass-through groups: the segments of the main-key group are the
                        // mains, and all other groups' segments are connected.
                        lstMains = dictMultVals[strMainKey];
                        foreach (var item1 in dictMultVals)
                        {
                            if (item1.Key.CompareTo(strMainKey) != 0)
                            {
                                lstConnest.AddRange(item1.Value);
                            }
                        }
                    }
                    else
                    {
                        // Only single segments: the main-key element is the main and all others
                        // are connected.
                        foreach (var item1 in dictOneVals)
                        {
                            if (item1.Key.CompareTo(strMainKey) == 0)
                            {
                                lstMains.Add(item1.Value);
                            }
                            else
                            {
                                lstConnest.Add(item1.Value);
                            }
                        }
                    }

                    foreach (var item in lstMains)
                    {
                        CloudConnectRelation cloudConnect = new CloudConnectRelation();
                        cloudConnect.mainEle = item;
                        // All mains at a node share the same connected list instance.
                        cloudConnect.connectEles = lstConnest;
                        cloudConnects.Add(cloudConnect);
                    }
                }
                m_calConnections.Add(pair.Key, cloudConnects);
            }
        }

        /// <summary>
        /// Recreates the board, bolt and node lookup tables, then numbers the joint nodes and
        /// deduplicates their boards and bolts.
        /// </summary>
        protected void CreateBoltBoards()
        {
            m_calBoards = new Dictionary<string, JointBoard>();
            m_calBolts = new Dictionary<string, JointBolt>();
            m_calNodeBoltBoards = new Dictionary<string, BoltBoardsInfo>();

            Dictionary<string, string> dictBoltIndex = new Dictionary<string, string>();
            Dictionary<string, string> dictBoardnIndex = new Dictionary<string, string>();

            // Counts nodes whose first relation is a joint, in m_nodeList order; it is raised
            // before the jointPoint and fix checks, so skipped joint nodes still use up a number.
            int nJoint = 0;
            foreach (var node in m_nodeList)
            {
                if (m_calConnections.ContainsKey(node.Key))
                {
                    List<CloudConnectRelation> cloudConnects = m_calConnections[node.Key];
                    if (cloudConnects.Count == 0)
                        continue;
                    if (cloudConnects[0].bJoint == false)
                        continue;
                    nJoint++;
                    NodeData nodeData = node.Value;
                    if (nodeData.jointPoint == null)
                        continue;
                    if (nodeData.bFix == false)
                        continue;
                    BoltBoardsInfo boltBoards = new BoltBoardsInfo();
                    // NodeNum is this running joint count, not the node key.
                    string strNodeIndex = nJoint.ToString();
                    boltBoards.BoardIndex = null;
                    boltBoards.BoltIndex = null;
                    boltBoards.NodeNum = strNodeIndex;
                    JointData joint = nodeData.jointPoint;
                    //板
                    string strKey = joint.instanceId;
                    JointBoard board = joint.jointBoard;
                    if (board != null)
                    {
                        // Boards are deduplicated by joint instance id joined with board part id;
                        // a repeat reuses the first index, and BoardIndex stays null when the
                        // joint has no board.
                        string strSameKey = strKey + board.boardPartId;
                        if (dictBoardnIndex.ContainsKey(strSameKey))
                        {
                            boltBoards.BoardIndex = dictBoardnIndex[strSameKey];
                        }
                        else
                        {
                            int nVal = m_calBoards.Count + 1;
                            string strDictVal = nVal.ToString();
                            boltBoards.BoardIndex = strDictVal;
                            dictBoardnIndex.Add(strSameKey, strDictVal);
                            m_calBoards.Add(nVal.ToString(), node.Value.jointPoint.jointBoard);
                        }
                    }
                    //螺栓
                    JointBolt bolt = node.Value.jointPoint.jointBolt;
                    if (bolt != null)
                    {
                        // Bolts follow the same rule with the bolt part id; BoltIndex stays null
                        // when there is no bolt.
                        string strBoltKey = strKey + bolt.BoltPartId;
                        if (dictBoltIndex.ContainsKey(strBoltKey))
                        {
                            boltBoards.BoltIndex = dictBoltIndex[strBoltKey];
                        }
                        else
                        {
                            int nVal = m_calBolts.Count + 1;
                            string strDictVal = nVal.ToString();
                            boltBoards.BoltIndex = strDictVal;
                            dictBoltIndex.Add(strBoltKey, strDictVal);
                            m_calBolts.Add(nVal.ToString(), node.Value.jointPoint.jointBolt);
                        }
                    }
                    // Only fixed joint nodes with a joint point get an entry, keyed by node key.
                    m_calNodeBoltBoards.Add(node.Key, boltBoards);
                }
            }
        }

        /// <summary>
        /// Builds a material from the property and swaps in the stored one when the history already
        /// has that type and DefinedGuid; otherwise it adds the new one to the history. The caller
        /// reads the returned material, so stored values take precedence.
        /// </summary>
        protected XMLPipelineMaterial ConveretPipelineMaterial(MaterialProperty materProp, string mepTypes, 
            string mepEleId, Dictionary<string, Dictionary<string, XMLPipelineMaterial>> dictMaterial)
        {
            XMLPipelineMaterial material = XMLPipelineMaterial.CreatePipelineMaterial(materProp, mepTypes);
            // A material without its own id is keyed by the element id (or size key), with its
            // name cleared.
            if (material.DefinedGuid == "")
            {
                material.DefinedGuid = mepEleId;
                material.MaterialName = "";
            }
            if (dictMaterial.ContainsKey(material.MaterialType))
            {
                Dictionary<string, XMLPipelineMaterial> dictElement = dictMaterial[material.MaterialType];
                if (dictElement.ContainsKey(material.DefinedGuid))
                {
                    //如果给定ID材质已存在，则使用存储材质
                    material = dictElement[material.DefinedGuid];
                }
                else
                {
                    //如果给定ID材质则新增材质
                    dictElement.Add(material.DefinedGuid, material);
                }
            }
            else
            {
                Dictionary<string, XMLPipelineMaterial> tempDict = new Dictionary<string, XMLPipelineMaterial>();
                tempDict.Add(material.DefinedGuid, material);
                dictMaterial.Add(material.MaterialType, tempDict);
            }
            return material;
        }
    }
}
