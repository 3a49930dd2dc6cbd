/*
 * A serializable record of one hanger or support family. It holds identity and resource codes,
 * system type, shape and direction, install mode, pipe, layer and rod counts, steel names, two
 * byte buffers, sub-part dictionaries, seismic angle settings and flags. The default constructor
 * sets working defaults. The copy constructor copies at different depths: SubPartList entries and
 * both byte buffers are shared with the source, while SubPartEDList entries are rebuilt.
 * GetSHSubPartPro builds a sub-part property from SubPartList and, when possible, adds the ED data
 * kept for the same part number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrabeRex
{
    [Serializable]
    public class SHFamilyProperty
    {
        public SHFamilyProperty()
        {
            this.SourceType = SHSourceType.Generic;
            this.SystemType = MEPSystem.Comprehensive;
            this.SystemShapeType = MEPSystemShape.All;
            this.SystemDirType = MEPSystemDirection.Horizontal;
            this.InstallMode = SHInstallMode.Hanger;
            this.SupportInsulation = InsulationType.All;
            this.SubPartList = new Dictionary<int, SHSubPartProperty>();
            this.QmodelBufferfor3D = new List<byte>();
            this.QmodelBufferfor2D = new List<byte>();
            this.PrivateFlag = 0;
            this.FunctionSupportFlag = SHFunctionFlag.IntegrateAndInstall;
            this.InstallConnMode = InstallConnectionMode.Unknown;
            this.SupportSeismic = 0;
            this.dVerAngMinVal = 0;
            this.dVerAngMaxVal = 0;
            this.bChangeSeismicAngle = false;
            // Deserialization does not run constructors, so this true and the other NonSerialized
            // fields come back as false, 0 or the enum default on a deserialized object.
            this.bShowSeismicAngle = true;
            this.SubPartEDList = new Dictionary<int, SHSubPartED>();
            this.UsageFlag = SHUsageFlag.Common;
        }

        public SHFamilyProperty(SHFamilyProperty familyData)
        {
            this.ID = familyData.ID;
            this.Code = familyData.Code;
            this.DescriptionResID = familyData.DescriptionResID;
            this.SourceType = familyData.SourceType;
            this.ManufacturerCode = familyData.ManufacturerCode;
            this.FactoryNameResID = familyData.FactoryNameResID;
            this.SystemType = familyData.SystemType;
            this.SystemShapeType = familyData.SystemShapeType;
            this.SystemDirType = familyData.SystemDirType;
            this.InstallMode = familyData.InstallMode;
            this.MEPCount = familyData.MEPCount;
            this.RodNum = familyData.RodNum;
            this.LayerNum = familyData.LayerNum;
            this.SupportInsulation = familyData.SupportInsulation;
            this.Notes = familyData.Notes;
            this.ConnectType = familyData.ConnectType;
            this.CrossedSteel = familyData.CrossedSteel;
            this.SuspendSteel = familyData.SuspendSteel;
            // The dictionary is new, but the values are the same SHSubPartProperty objects as in
            // the source. The source's SubPartList must not be null.
            this.SubPartList = new Dictionary<int, SHSubPartProperty>();
            foreach (var curSubPart in familyData.SubPartList)
            {
                this.SubPartList.Add(curSubPart.Key, curSubPart.Value);
            }
            this.SubPartEDList = new Dictionary<int, SHSubPartED>();
            // SubPartEDList is null when read from data that lacks the VersionAdded 4 field, so it
            // is treated as empty. Each entry is rebuilt through the SHSubPartED copy constructor.
            foreach (var curSubPart in familyData.SubPartEDList ?? new Dictionary<int, SHSubPartED>())
            {
                this.SubPartEDList.Add(curSubPart.Key, new SHSubPartED(curSubPart.Value));
            }
            this.QmodelBufferfor3D = new List<byte>();
            // This assignment replaces the list created on the line above, so the copy and the
            // source share one byte list and changes through either show in both.
            this.QmodelBufferfor3D = familyData.QmodelBufferfor3D;
            this.QmodelBufferfor2D = new List<byte>();
            this.QmodelBufferfor2D = familyData.QmodelBufferfor2D;
            this.Version = familyData.Version;
            this.PrivateFlag = familyData.PrivateFlag;
            this.FunctionSupportFlag = familyData.FunctionSupportFlag;
            this.InstallConnMode = familyData.InstallConnMode;
            this.SupportSeismic = familyData.SupportSeismic;
            this.dVerAngMinVal = familyData.dVerAngMinVal;
            this.dVerAngMaxVal = familyData.dVerAngMaxVal;
            this.bShowSeismicAngle = familyData.bShowSeismicAngle;
            this.bChangeSeismicAngle = familyData.bChangeSeismicAngle;
            this.AVSHFamilyED_ID = familyData.AVSHFamilyED_ID;
            // IsInstalledSteelStructure and IsContainSubPart are not copied, so they are 0 in the
            // copy.
            this.UsageFlag = familyData.UsageFlag;
        }

        public string ID;
        public string Code;
        public string DescriptionResID;
        public SHSourceType SourceType;
        public string ManufacturerCode;
        public string FactoryNameResID;
        public MEPSystem SystemType;
        public MEPSystemShape SystemShapeType;
        public MEPSystemDirection SystemDirType;
        public SHInstallMode InstallMode;
        public SHConnectType ConnectType;
        /// <summary>
        /// Number of pipes, total MEP number
        /// </summary>
        public int MEPCount;
        /// <summary>
        /// Layer Number
        /// </summary>
        public int LayerNum;
        /// <summary>
        /// Number of suspension rod smybal
        /// </summary>
        public int RodNum;
        public InsulationType SupportInsulation;
        public string CrossedSteel;
        public string SuspendSteel;
        public string Notes;
        public List<Byte> QmodelBufferfor3D;
        public List<Byte> QmodelBufferfor2D;

        //for identify the model version
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public string Version;

        /// <summary>
        /// A non-serialized flag from BelviLix which indicates if the SH family has been
        /// modified by BelviLix. This flag is used e.g. in other BelviLixHMIs to determine
        /// if changes in connection geometry shold be passed back to BelviLix.
        /// </summary>
        [System.NonSerialized]
        public int PrivateFlag;
        [System.NonSerialized]
        public SHFunctionFlag FunctionSupportFlag;

        /// <summary>
        /// OptionalField lets older serialized data load without this member, which then keeps its
        /// default value; the same holds for the other OptionalField members.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public InstallConnectionMode InstallConnMode;
        public Dictionary<int, SHSubPartProperty> SubPartList;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 4)]
        public Dictionary<int, SHSubPartED> SubPartEDList;
        [System.NonSerialized]
        public int SupportSeismic;
        [System.NonSerialized]
        public int IsInstalledSteelStructure;
        [System.NonSerialized]
        public int IsContainSubPart;

        // save the Vertical angle range
        [System.NonSerialized]
        public double dVerAngMinVal;
        [System.NonSerialized]
        public double dVerAngMaxVal;
        [System.NonSerialized]
        public bool bShowSeismicAngle;
        [System.NonSerialized]
        public bool bChangeSeismicAngle;
        public string AVSHFamilyED_ID;

        /// <summary>
        /// Function flag of the family which will be used for usage on
        /// various settings in various ALink integrations
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public SHUsageFlag UsageFlag;

        public static string getProductClassName() { return "SAH"; }

        /// <summary>
        /// A family is an assembly root when its source type says so.
        /// </summary>
        public bool isAssemblyRootPart()
        {
            return SourceType == SHSourceType.AssemblingRootComponent;
        }
        public static int getPartClassId() { return 751; }
        /// <summary>
        /// 获取每层管道个数，总管道数除以层数，对应一些公式中计算管道间距，应只在拖放到屏幕前使用，因为拖放到屏幕后，总管道个数可以更改，传入参数的个数需要重新计算
        /// </summary>
        /// <returns></returns>
        public int GetPerLayerMepCount()
        {
            // Integer division drops the remainder. For example, MEPCount 7 with LayerNum 2 gives
            // 3. A LayerNum of 0 or below skips the division and returns 0.
            int ret = 0;

            int c = (this.LayerNum);
            if (c > 0)
                ret = this.MEPCount / c;

            return ret;
        }
        public SHSubPartProperty GetSHSubPartPro(int partNo, string partFamilyName)
        {
            // Returns null when the family has no sub-part under this number.
            if (false == this.SubPartList.ContainsKey(partNo))
                return null;

            // The ED step below is handed this new object, not the SubPartList entry.
            SHSubPartProperty curSHSubPartPro = new SHSubPartProperty(this.SubPartList[partNo]);

            // 从Family的SHSubPartED中提取 AVSHFamilyED 高级版参数（若有）
            if (false == string.IsNullOrWhiteSpace(partFamilyName))
            {
                // ED data is applied only when the family name is not blank and SubPartEDList
                // exists and holds the same part number; otherwise the plain sub-part property is
                // returned.
                if (this.SubPartEDList != null && this.SubPartEDList.ContainsKey(partNo))
                {
                    var subPartED = this.SubPartEDList[partNo];
                    subPartED.GetAVSHFamilyEDInfo(curSHSubPartPro, partFamilyName);
                }
            }

            return curSHSubPartPro;
        }
    }
}
