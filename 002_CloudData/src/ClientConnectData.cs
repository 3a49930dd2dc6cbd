/*
 * Holds the data records for one support instance and the calculation model around it, in a form
 * that Newtonsoft.Json can write out. CloudSHInstance bundles family, symbol and instance property
 * objects with relationship bookkeeping, and resolves sub-part and parameter lookups by checking
 * instance-level data before symbol- or family-level data. CloudMEPLoad, CloudElementData and
 * CloudCalModelElement copy their in-memory counterparts and turn integer keys and indices into
 * strings. Object back-references are marked JsonIgnore and are left out of the JSON, so only
 * their index strings are written. CloudCalculationPlane holds a work plane that defaults to the
 * global XY plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BrabeRex;
using Newtonsoft.Json.Linq;
using static Newtonsoft.Json.Serialization.DefaultSerializationBinder;
namespace CloudData
{
    public partial class CloudSHInstance
    {
        //------- family property 
        private CloudSHFamilyProperty m_oSHFamily;

        //------- type property
        private CloudSHSymbolProperty m_oSHSymbol;

        //------- instance property
        private CloudSHInstanceProperty m_oSHInstance;


        //------ InstanceID
        private String m_strInstanceId;

        public CloudSHFamilyProperty FamilyData
        {
            get { return m_oSHFamily; }
            set { m_oSHFamily = value; }
        }
        public CloudSHSymbolProperty SymbolData
        {
            get { return m_oSHSymbol; }
            set { m_oSHSymbol = value; }
        }
        public CloudSHInstanceProperty InstanceData
        {
            get { return m_oSHInstance; }
            set { m_oSHInstance = value; }
        }

        public String InstanceID
        {
            get { return m_strInstanceId; }

            set { m_strInstanceId = value; }
        }

        //------- InstanceLinkId
        private String m_InstanceLinkId;

        public String InstanceLinkId
        {
            get { return m_InstanceLinkId; }

            set { m_InstanceLinkId = value; }
        }

        //------- Placement
        private Placement m_oInstancePlacement;

        public Placement InstancePlacement
        {
            get { return m_oInstancePlacement; }

            set { m_oInstancePlacement = value; }
        }

        //------- RootSHID
        //
        //  which is the SH who linked with structure
        //
        private String m_strRootSHID;

        public String RootSHID
        {
            get { return m_strRootSHID; }
            set { m_strRootSHID = value; }
        }

        private String m_strAntiSeisParentSHID;

        public String AntiSeisParentSHID
        {
            get { return m_strAntiSeisParentSHID; }
            set { m_strAntiSeisParentSHID = value; }
        }

        //------- ShListNestSh
        //
        // used for recording SHIDs of host SH for Nest Part
        //
        private HashSet<String> m_strListHostSHIdsOfNestSH;

        //------- HostSHIdsOfNestSH
        public HashSet<string> HostSHIdsOfNestSH
        {
            get { return m_strListHostSHIdsOfNestSH; }
            set { m_strListHostSHIdsOfNestSH = value; }
        }

        //------- MEPPipeNoList
        //
        // sometimes one costom SH may link with more than one MEPs,
        // MEPs may be pipes or other types. MEPNo is unique even in 
        // other pipe while there RootSH is of costomSH type.
        // 
        // MEPNo is the key in MEPPipeNoList, but also may be repeated 
        // in the view series.
        //
        // MEPNo may be different in different view series.
        // 
        // Also we need RootSH to identify MEP.
        //
        private Dictionary<String, MEPModelData> m_MEPPipeNoList;

        //------- MEPPipeNoList
        public Dictionary<String, MEPModelData> MEPPipeNoList
        {
            get { return m_MEPPipeNoList; }
            set { m_MEPPipeNoList = value; }
        }

        //------- AvHorAngleList
        private List<int> m_oAvHorAngleList;

        public List<int> AvHorAngleList
        {
            get { return m_oAvHorAngleList; }
            set { m_oAvHorAngleList = value; }
        }

        //------- PartToSHInstanceList
        //
        // just for integrated SH to get sub-sh instance data (partno/InstanceData)
        private Dictionary<String, CloudSHInstance> m_oPartToSHInstanceList;

        //------- PartToSHInstanceList
        public Dictionary<string, CloudSHInstance> PartToSHInstanceList
        {
            get { return m_oPartToSHInstanceList; }
            set { m_oPartToSHInstanceList = value; }
        }

        //------- ShRootInstallInfoList
        private List<ShRootInstallInfo> m_oShRootInstallInfoList = null;


        //------- ShRootInstallInfo
        public List<ShRootInstallInfo> ShRootInstallInfoList
        {
            get { return m_oShRootInstallInfoList; }
            set { m_oShRootInstallInfoList = value; }
        }

        /// <summary>
        /// Creates the three property objects and the MEP, angle and sub-part collections, so
        /// lookups on them do not fail on a new object. HostSHIdsOfNestSH, ShRootInstallInfoList
        /// and every ID string stay null until assigned. m_isCableNeedInner starts at -1, which
        /// tells IsCalByInnerBox that its answer has not been worked out yet.
        /// </summary>
        public CloudSHInstance()
        {
            m_oSHFamily = new CloudSHFamilyProperty();
            m_oSHSymbol = new CloudSHSymbolProperty();
            m_oSHInstance = new CloudSHInstanceProperty();

            m_MEPPipeNoList = new Dictionary<String, MEPModelData>();

            m_oAvHorAngleList = new List<int>();

            m_oPartToSHInstanceList = new Dictionary<string, CloudSHInstance>();

            
            m_isCableNeedInner = -1;
        }

        //family_code
        public String GetFamilyName()
        {
            // Prefixes the upper-cased family code, so code "abc" gives "MCSH-ABC"; a null Code
            // throws here.
            string strFamilyName = "MCSH-" + m_oSHFamily.Code.ToUpper();

            return strFamilyName;
        }

        public String GetFamilySymbolName()
        {
            return m_oSHSymbol.Name;
        }

        public SHSubPartProperty GetSubPartPP(System.String partNo)
        {
            // Looks up the part code in order: first the family code of a sub-instance registered
            // under partNo. If there is none, or it is blank, the family's SubPartList entry is
            // used. The code may still be null when passed to GetSHSubPartPro.
            string strPartCode = null;
            if (m_oPartToSHInstanceList.ContainsKey(partNo))
            {
                strPartCode = m_oPartToSHInstanceList[partNo].FamilyData.Code;
            }
            if (string.IsNullOrWhiteSpace(strPartCode) && m_oSHFamily.SubPartList.ContainsKey(partNo))
            {
                strPartCode = m_oSHFamily.SubPartList[partNo].PartFamily;
            }

            return m_oSHFamily.GetSHSubPartPro(partNo, strPartCode);
        }


        public SubPartSpecProperty GetSubPartSpecPP(System.String partNo)
        {
            SubPartSpecProperty oProperty = null;
            // Instance-level specs override symbol-level ones for the same part number; the result
            // is null when neither holds the part.
            if (m_oSHInstance.SubPartSpecList.ContainsKey(partNo))
            {
                oProperty = m_oSHInstance.SubPartSpecList[partNo];
            }
            else if (m_oSHSymbol.SubPartSpecList.ContainsKey(partNo))
            {
                oProperty = m_oSHSymbol.SubPartSpecList[partNo];
            }
            return oProperty;
        }

        //-------------------- for updataing InstanceData
        public void SetOutParams(Dictionary<string, double> outParams)
        {
            // Each value only overwrites a key that already exists, and new keys are never added.
            // When a key exists in both dictionaries, only the type parameter is updated. Keys
            // found in neither are dropped without error.
            foreach (KeyValuePair<string, double> param in outParams)
            {
                if (m_oSHSymbol.TypeParameters.ContainsKey(param.Key))
                {
                    m_oSHSymbol.TypeParameters[param.Key] = param.Value;
                }
                else if (m_oSHInstance.InstanceParameters.ContainsKey(param.Key))
                {
                    m_oSHInstance.InstanceParameters[param.Key] = param.Value;
                }
            }
        }

        //---------------- assembly part returns true
        public bool IsAssemblyPart()
        {
            bool bIsAssemblyPartFlag = false;
            // Only a positive PartNo marks an assembly part; zero or negative does not.
            if (m_oSHInstance.PartNo > 0)
            {
                bIsAssemblyPartFlag = true;
            }
            return bIsAssemblyPartFlag;
        }

        public bool IsRootSH()
        {
            bool bIsRootSHFlag = false;
            // Root status rests only on whether an integrated root relationship is present.
            if (m_oSHInstance.getIntegratedRootSHRelationship() != null)
            {
                bIsRootSHFlag = true;
            }
            return bIsRootSHFlag;
        }

        public bool IsSubSH()
        {
            // The exact type is compared, so an instance of a class derived from
            // AssemblingSHRelationship does not count as a sub relationship.
            foreach (SHRelationship relation in m_oSHInstance.Relationships)
            {
                if (relation.GetType() == typeof(AssemblingSHRelationship))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsGenericSH()
        {
            return m_oSHFamily.SourceType == SHSourceType.SHSourceType_OMEGeneric;
        }

        public bool IsChildOfMEP(HashSet<String> relatedMepIds)
        {
            bool bIsChildOfMEP = false;
            // Only relations with an empty LinkInstanceID count, the same filter as
            // GetAllMEPIdsExceptReferenceMEP uses. The string overload below matches on NotifyID
            // and applies no such filter.
            foreach (SHRelationShipWithMEP relatedMepRelation in m_oSHInstance.getRelationshipWithMep())
            {
                if (String.IsNullOrEmpty(relatedMepRelation.LinkInstanceID) && relatedMepIds.Contains(relatedMepRelation.MEPModelId))
                {
                    bIsChildOfMEP = true;
                    break;
                }
            }
            return bIsChildOfMEP;
        }

        public bool IsChildOfMEP(String mepId)
        {
            bool bIsChildOfMEP = false;
            foreach (SHRelationShipWithMEP relatedMepRelation in m_oSHInstance.getRelationshipWithMep())
            {
                if (relatedMepRelation.NotifyID() == mepId)
                {
                    bIsChildOfMEP = true;
                    break;
                }
            }
            return bIsChildOfMEP;
        }

        public HashSet<String> GetAllMEPIdsExceptReferenceMEP()
        {
            var lstMEPIds = new HashSet<string>();
            // Collects the MEPModelId of each relation without a LinkInstanceID; the hash set
            // collapses duplicate IDs.
            foreach (SHRelationShipWithMEP relatedMepRelation in m_oSHInstance.getRelationshipWithMep())
            {
                if (String.IsNullOrEmpty(relatedMepRelation.LinkInstanceID))
                {
                    lstMEPIds.Add(relatedMepRelation.MEPModelId);
                }
            }
            return lstMEPIds;
        }

        public bool IsChildOfStructure(string structureID)
        {
            // Returns true on the first structure relationship whose NotifyID equals structureID,
            // and false when none matches or the list is empty.
            bool bIsChildOfMEP = false;
            foreach (SHRelationshipWithStructure relatedMepRelation in m_oSHInstance.getRelationshipWithStructure())
            {
                String strNotifyID = relatedMepRelation.NotifyID();
                if (strNotifyID == structureID)
                {
                    bIsChildOfMEP = true;
                    break;
                }
            }
            return bIsChildOfMEP;
        }

        //------------------ for XSh
        public bool IsCalByInnerBox()
        {
            // The parameter set is only scanned on the first call. After that the cached 1 or 0 is
            // returned for the object's lifetime, and SetOutParams does not reset it.
            if (m_isCableNeedInner < 0)
            {
                Dictionary<string, double> allParamsDictionary =
                    GetAllParameters();
                if (allParamsDictionary.ContainsKey(SHPredefinedParam.pBIn) ||
                    allParamsDictionary.ContainsKey(SHPredefinedParam.pHIn))
                {
                    m_isCableNeedInner = 1;
                }
                else
                {
                    m_isCableNeedInner = 0;
                }
            }

            return m_isCableNeedInner == 1;
        }

        public bool IsInstalledOnSteelBeam()
        {
            Dictionary<string, double> allParamsDictionary =
                GetAllParameters();
            // Returns true only when a parameter set is returned and it has a pB_T entry; a null
            // set gives false.
            if (allParamsDictionary != null
                && allParamsDictionary.ContainsKey(SHPredefinedParam.pB_T))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tri-state cache for IsCalByInnerBox: -1 not yet computed, 1 an inner width or height
        /// parameter exists, 0 neither exists.
        /// </summary>
        private int m_isCableNeedInner;
    }


    //-------------------------------------------
    //为公式计算服务的数据类
    //-------------------------------------------
    public class CloudMEPLoad
    {
        public Point3D LoadPos;
        public double LoadRange;
        public Vector3D LoadRangeLineDir;
        public MEPModelData MepModelData;
        public LoadUnitMass loadUnitMass;
        public Dictionary<String, MEPBasicLoad> m_loadList;
        /// <summary>
        /// Newtonsoft skips this dictionary when writing JSON, so material data is not carried in
        /// serialized loads.
        /// </summary>
        [JsonIgnore]
        public Dictionary<String, XMLPipelineMaterial> MepMaterials;
        public String mepSystemName;
        /// <summary>
        /// Copies the fields one by one and re-keys the load list from int to its decimal string,
        /// so key 3 becomes "3". GetLoadValue later builds the same string from the enum's integer
        /// value. MepMaterials and mepSystemName are not set by this constructor.
        /// </summary>
        public CloudMEPLoad(MEPLoad mepLoad)
        {
                LoadPos = mepLoad.LoadPos;
                LoadRange = mepLoad.LoadRange;
                LoadRangeLineDir = mepLoad.LoadRangeLineDir;
                MepModelData = mepLoad.MepModelData;
                loadUnitMass = mepLoad.loadUnitMass;
                m_loadList = new Dictionary<string, MEPBasicLoad>();
                foreach(KeyValuePair<int, MEPBasicLoad> pair in mepLoad.m_loadList)
                {
                    int strKey = pair.Key;
                    m_loadList.Add(strKey.ToString(), pair.Value);
                }
        }

        public CloudMEPLoad()
        {
            m_loadList = new Dictionary<string, MEPBasicLoad>();
            MepMaterials = new Dictionary<String, XMLPipelineMaterial>();
            mepSystemName = null;
        }

        public bool GetLoadValue(MepLoadType eLoadType, ref double loadVal, ref string loadUnit)
        {
            // SL and CL loads are always looked up with range -1, whatever LoadRange holds. Every
            // other type passes LoadRange on to the basic load.
            double range = LoadRange;

            if (eLoadType == MepLoadType.MepLoadType_SL || eLoadType == MepLoadType.MepLoadType_CL)
            {
                range = -1f;
            }
            // The lookup key is the enum's integer value as a string, matching how the constructor
            // re-keyed the list.
            string strKey = ((int)(eLoadType)).ToString();
            if (!m_loadList.ContainsKey(strKey))
            {
                // A missing load is not an error: it gives 0 and returns true. The unit is "N", or
                // "N/m" when the range is positive. For example, with LoadRange 2.5, a missing
                // non-SL/CL type gives 0 "N/m", while a missing SL gives 0 "N".
                loadVal = 0d;
                loadUnit = "N";
                if (range > 0d)
                {
                    loadUnit = "N/m";
                }
                return true;
            }
            return m_loadList[strKey].GetLoadValue(range, ref loadVal, ref loadUnit);
        }
    }


    //为公式计算服务的数据类
    public class CloudElementData
    {
        public NodeData StartNode;

        public NodeData EndNode;

        public SHSteel SteelData;

        public Vector3D IyDirection;

        public Vector3D IzDirection;

        public String SHInstanceIndex;

        /// <summary>
        /// Not written to JSON, so after reading it back HostSH is null and IsVirtualEle reports
        /// true until it is set again.
        /// </summary>
        [JsonIgnore]
        public CloudSHInstance HostSH;

        public List<String> PartNoList;

        public List<SHSteel> AvailableSteelList;

        /// <summary>
        /// Copies the geometry and section and stores the instance index as a string. Part numbers
        /// are turned into strings, and a null source list gives an empty list. HostSH starts null,
        /// so the element counts as virtual until a host is assigned. The available steel list
        /// starts empty.
        /// </summary>
        public CloudElementData(ElementData elementData, int iInstanceIndex)
        {
            this.StartNode = elementData.StartNode;
            this.EndNode = elementData.EndNode;
            this.SteelData = elementData.SteelData;
            this.IyDirection = elementData.IyDirection;
            this.IzDirection = elementData.IzDirection;

            this.SHInstanceIndex = iInstanceIndex.ToString();
            HostSH = null;
            PartNoList = new List<string>();
            if (elementData.PartNoList != null)
            {
                foreach (int partNo in elementData.PartNoList)
                {
                    PartNoList.Add(partNo.ToString());
                }
            }

            AvailableSteelList = new List<SHSteel>();
        }

        /// <summary>
        /// Used when no source element is given; index "-1" marks that no support instance has been
        /// assigned.
        /// </summary>
        public CloudElementData()
        {
            PartNoList = new List<string>();
            SHInstanceIndex = "-1";
            HostSH = null;

            AvailableSteelList = new List<SHSteel>();
        }

        /// <summary>
        /// An element without a host support instance is treated as virtual.
        /// </summary>
        public bool IsVirtualEle()
        {
            if (HostSH == null)
            {
                return true;
            }
            return false;
        }
    }

    public class CloudCalModelElement
    {
        public String StartNode;

        public String EndNode;

        public List<String> LoadIndexs;

        public String BusiEleIndex;
        /// <summary>
        /// Kept out of JSON; BusiEleIndex is the serialized link to the element in its place.
        /// </summary>
        [JsonIgnore]
        public CloudElementData BusiEle;

        public double ux;

        public double uy;

        public double StartRigidValue;

        public double EndRigidValue;

        public int eleType;

        /// <summary>
        /// Node numbers, load indices and the element index are stored as strings. Iterating
        /// calModelEle.LoadIndexs throws if that list is null.
        /// </summary>
        public CloudCalModelElement(CalModelElement calModelEle, int iEleIndex)
        {
           this.StartNode = calModelEle.StartNode.ToString();
           this.EndNode = calModelEle.EndNode.ToString();
            LoadIndexs = new List<string>();
            foreach (int index in calModelEle.LoadIndexs)
            {
                LoadIndexs.Add(index.ToString());
            }              
            this.ux = calModelEle.ux;
            this.uy = calModelEle.uy;
          
            this.BusiEleIndex = iEleIndex.ToString();
           
            this.StartRigidValue = calModelEle.StartRigidValue;
            this.EndRigidValue = calModelEle.EndRigidValue;
            BusiEle = null;

            this.eleType = calModelEle.eleType;
        }

        /// <summary>
        /// Defaults: "-1" for every node and element index, 1 for ux and uy, and zero rigid values
        /// and element type.
        /// </summary>
        public CloudCalModelElement()
        {
            LoadIndexs = new List<string>();
            StartNode = EndNode = BusiEleIndex = "-1";
            ux = uy = 1;
            StartRigidValue = 0;
            EndRigidValue = 0;
            BusiEle = null;
            eleType = 0;
        }

        /// <summary>
        /// Unlike CloudElementData, a missing BusiEle counts as not virtual. Only an attached
        /// element with no host support instance is virtual.
        /// </summary>
        public bool IsVirtualEle()
        {
            if(BusiEle != null)
            {
                if (BusiEle.HostSH == null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //工作平面信息
    public class CloudCalculationPlane
    {
        public Point3D Origin;
        public Point3D DirX;
        public Point3D DirY;

        /// <summary>
        /// Defaults to the global origin with unit X and Y axes; the directions are stored as
        /// Point3D values.
        /// </summary>
        public CloudCalculationPlane()
        {
            Origin = new Point3D(0, 0, 0);
            DirX = new Point3D(1, 0, 0);
            DirY = new Point3D(0, 1, 0);
        }
    }
}
