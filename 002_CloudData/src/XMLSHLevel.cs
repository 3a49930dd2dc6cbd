/*
 * Defines the object model that XmlSerializer maps to and from the checking configuration files,
 * and the static helpers that read and write those files. Each XMLConfig_* root holds a list of
 * XMLCheckConfig subclasses. Each check config carries scalar limits, optional seismic data,
 * load-factor pairs and an XMLStressOutput tree of level objects with FileConfig attributes, group
 * numbers and nested item lists. The four roots repeat one pattern: FilePath, the parameterless
 * Serialize and Deserialize all build the same file name under CloudCommonSettings.UserDataPath().
 * GetSeismicFactor is the only calculation; the rest is data plus constructor defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Xml.Serialization;

namespace CloudData
{
    /// <summary>
    /// Stress-output level entry whose members all map to XML attributes, so each instance is
    /// written as one SHLevel element with Order, FileConfig, GroupNo and SheetName attributes and
    /// no child content.
    /// </summary>
    public class XMLSHLevel
    {
        /// <summary>
        /// FileConfig starts null and GroupNo zero; Order and SheetName keep their field defaults
        /// (0 and null), and XmlSerializer leaves any of these untouched when the attribute is
        /// missing from the file.
        /// </summary>
        public XMLSHLevel()
        {
            m_FileConfig = null;
            m_GroupNo = 0;
        }
        /// <summary>
        /// Order and GroupNo are plain integers with no range check; nothing in this file sorts or
        /// groups entries by them.
        /// </summary>
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }

        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        /// <summary>
        /// Static, so it ignores the instance SheetName property and returns the localized text
        /// stored under the Check_SHLevel resource key; the two values can differ.
        /// </summary>
        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHLevel");
        }
    }
    /// <summary>
    /// Same shape and defaults as XMLSHLevel, written as SHCalculateLevel items; only the resource
    /// key read by GetSheetName differs.
    /// </summary>
    public class XMLSHCalculateLevel
    {
        public XMLSHCalculateLevel()
        {
            m_FileConfig = null;
            m_GroupNo = 0;
        }
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }

        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHCalculateLevel");
        }
    }
    /// <summary>
    /// Same shape and defaults as XMLSHLevel, written as SHResultLevel items; GetSheetName reads
    /// the Check_SHResultLevel key instead.
    /// </summary>
    public class XMLSHResultLevel
    {
        public XMLSHResultLevel()
        {
            m_FileConfig = null;
            m_GroupNo = 0;
        }
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }

        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHResultLevel");
        }
    }
    /// <summary>
    /// Level entry that adds PipeFileConfig, DuctFileConfig and CableFileConfig attributes beside
    /// the shared FileConfig; all four strings start null, and XmlSerializer omits null string
    /// attributes when writing.
    /// </summary>
    public class XMLSHMEPLevel
    {
        public XMLSHMEPLevel()
        {
            m_PipeFileConfig = null;
            m_DuctFileConfig = null;
            m_CableFileConfig = null;
            m_FileConfig = null;
            m_GroupNo = 0;
        }
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }

        string m_PipeFileConfig;
        [XmlAttribute("PipeFileConfig")]
        public string PipeFileConfig
        {
            get { return m_PipeFileConfig; }
            set { m_PipeFileConfig = value; }
        }

        string m_DuctFileConfig;
        [XmlAttribute("DuctFileConfig")]
        public string DuctFileConfig
        {
            get { return m_DuctFileConfig; }
            set { m_DuctFileConfig = value; }
        }

        string m_CableFileConfig;
        [XmlAttribute("CableFileConfig")]
        public string CableFileConfig
        {
            get { return m_CableFileConfig; }
            set { m_CableFileConfig = value; }
        }

        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHMEPLevel");
        }
    }
    /// <summary>
    /// One item in XMLSHElementLevel.CheckElements, written as a CheckElement element carrying
    /// MemberType, SectionCode and three file-config attributes.
    /// </summary>
    public class XMLSingleElement
    {
        /// <summary>
        /// MemberType is not set here, so it stays 0 until the XML supplies the attribute.
        /// </summary>
        public XMLSingleElement()
        {
            m_SectionCode = null;
            m_InfoFileConfig = null;
            m_ForceFileConfig = null;
            m_CheckFileConfig = null;
        }
        int m_MemberType;
        [XmlAttribute("MemberType")]
        public int MemberType
        {
            get { return m_MemberType; }
            set { m_MemberType = value; }
        }
        string m_SectionCode;
        [XmlAttribute("SectionCode")]
        public string SectionCode
        {
            get { return m_SectionCode; }
            set { m_SectionCode = value; }
        }
        string m_InfoFileConfig;
        [XmlAttribute("InfoFileConfig")]
        public string InfoFileConfig
        {
            get { return m_InfoFileConfig; }
            set { m_InfoFileConfig = value; }
        }
        string m_ForceFileConfig;
        [XmlAttribute("ForceFileConfig")]
        public string ForceFileConfig
        {
            get { return m_ForceFileConfig; }
            set { m_ForceFileConfig = value; }
        }
        string m_CheckFileConfig;
        [XmlAttribute("CheckFileConfig")]
        public string CheckFileConfig
        {
            get { return m_CheckFileConfig; }
            set { m_CheckFileConfig = value; }
        }
    }
    /// <summary>
    /// Element level, read and written as the single SHElementLevel child of StressOutput; besides
    /// the usual level attributes it owns the CheckElements list.
    /// </summary>
    public class XMLSHElementLevel
    {
        public XMLSHElementLevel()
        {
            m_FileConfig = null;
            // The list exists from construction, so callers can add items without a null check and
            // a file lacking the CheckElements wrapper still gives an empty list after reading.
            m_CheckElements = new List<XMLSingleElement>();
            m_GroupNo = 0;
        }
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }


        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }


        List<XMLSingleElement> m_CheckElements;
        /// <summary>
        /// XmlArray with XmlArrayItem produces a CheckElements wrapper element holding one
        /// CheckElement child per list item, in list order.
        /// </summary>
        [XmlArray("CheckElements")]
        [XmlArrayItem("CheckElement")]
        public List<XMLSingleElement> CheckElements
        {
            get { return m_CheckElements; }
            // The setter accepts null, which replaces the list the constructor created; with a
            // null list no wrapper element is written.
            set { m_CheckElements = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }
        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHElementLevel");
        }
    }

    /// <summary>
    /// One item in XMLSHNodeLevel.CheckNodes, written as a CheckNode element with MemberType and
    /// five file-config attributes; MemberType defaults to 0 and the strings to null.
    /// </summary>
    public class XMLSingleNode
    {
        public XMLSingleNode()
        {
            m_InfoFileConfig = null;
            m_AngleWeldFileConfig = null;
            m_BoltFileConfig = null;
            m_BoardFileConfig = null;
            m_ButtWeldFileConfig = null;
        }
        int m_MemberType;
        [XmlAttribute("MemberType")]
        public int MemberType
        {
            get { return m_MemberType; }
            set { m_MemberType = value; }
        }
        string m_InfoFileConfig;
        [XmlAttribute("InfoFileConfig")]
        public string InfoFileConfig
        {
            get { return m_InfoFileConfig; }
            set { m_InfoFileConfig = value; }
        }
        string m_AngleWeldFileConfig;
        [XmlAttribute("AngleWeldFileConfig")]
        public string AngleWeldFileConfig
        {
            get { return m_AngleWeldFileConfig; }
            set { m_AngleWeldFileConfig = value; }
        }
        string m_ButtWeldFileConfig;
        [XmlAttribute("ButtWeldFileConfig")]
        public string ButtWeldFileConfig
        {
            get { return m_ButtWeldFileConfig; }
            set { m_ButtWeldFileConfig = value; }
        }
        string m_BoltFileConfig;
        [XmlAttribute("BoltFileConfig")]
        public string BoltFileConfig
        {
            get { return m_BoltFileConfig; }
            set { m_BoltFileConfig = value; }
        }
        string m_BoardFileConfig;
        [XmlAttribute("BoardFileConfig")]
        public string BoardFileConfig
        {
            get { return m_BoardFileConfig; }
            set { m_BoardFileConfig = value; }
        }
    }
    /// <summary>
    /// Node level, the single SHNodeLevel child of StressOutput, holding the CheckNodes list
    /// alongside Order, FileConfig, GroupNo and SheetName.
    /// </summary>
    public class XMLSHNodeLevel
    {
        public XMLSHNodeLevel()
        {
            m_FileConfig = null;
            // Created empty so a missing CheckNodes wrapper reads back as an empty list rather
            // than null.
            m_CheckNodes = new List<XMLSingleNode>();
            m_GroupNo = 0;
        }
        int m_Order;
        [XmlAttribute("Order")]
        public int Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }
        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value; }
        }
        int m_GroupNo;
        [XmlAttribute("GroupNo")]
        public int GroupNo
        {
            get { return m_GroupNo; }
            set { m_GroupNo = value; }
        }
        List<XMLSingleNode> m_CheckNodes;
        /// <summary>
        /// Written as a CheckNodes wrapper with one CheckNode child per item.
        /// </summary>
        [XmlArray("CheckNodes")]
        [XmlArrayItem("CheckNode")]
        public List<XMLSingleNode> CheckNodes
        {
            get { return m_CheckNodes; }
            set { m_CheckNodes = value; }
        }
        string m_SheetName;
        [XmlAttribute("SheetName")]
        public string SheetName
        {
            get { return m_SheetName; }
            set { m_SheetName = value; }
        }

        public static string GetSheetName()
        {
            return CloudCommonSettings.SHResourceManager.GetString("Check_SHNodeLevel");
        }
    }
    /// <summary>
    /// Top of the stress-output tree inside a check config: four list-valued level groups, each
    /// under its own wrapper element, plus at most one element level and one node level.
    /// </summary>
    public class XMLStressOutput
    {
        /// <summary>
        /// The four lists start empty, but FileConfig, SHElementLevel and SHNodeLevel stay null;
        /// after reading a file without SHElementLevel or SHNodeLevel those properties are null and
        /// need a test before use.
        /// </summary>
        public XMLStressOutput()
        {
            m_SHLevels = new List<XMLSHLevel>();
            m_SHMEPLevels = new List<XMLSHMEPLevel>();
            m_SHCalculateLevels = new List<XMLSHCalculateLevel>();
            m_SHResultLevels = new List<XMLSHResultLevel>();
        }
        string m_FileConfig;
        [XmlAttribute("FileConfig")]
        public string FileConfig
        {
            get { return m_FileConfig; }
            set { m_FileConfig = value;}
        }

        List<XMLSHLevel> m_SHLevels;
        /// <summary>
        /// Each list uses a plural wrapper element (here SHLevels) with singular item elements
        /// (SHLevel), the same pattern as the other three lists below.
        /// </summary>
        [XmlArray("SHLevels")]
        [XmlArrayItem("SHLevel")]
        public List<XMLSHLevel> SHLevels
        {
            get { return m_SHLevels; }
            set { m_SHLevels = value; }
        }
        List<XMLSHMEPLevel> m_SHMEPLevels;
        [XmlArray("SHMEPLevels")]
        [XmlArrayItem("SHMEPLevel")]
        public List<XMLSHMEPLevel> SHMEPLevels
        {
            get { return m_SHMEPLevels; }
            set { m_SHMEPLevels = value; }
        }
        List<XMLSHCalculateLevel> m_SHCalculateLevels;
        [XmlArray("SHCalculateLevels")]
        [XmlArrayItem("SHCalculateLevel")]
        public List<XMLSHCalculateLevel> SHCalculateLevels
        {
            get { return m_SHCalculateLevels; }
            set { m_SHCalculateLevels = value; }
        }
        List<XMLSHResultLevel> m_SHResultLevels;
        [XmlArray("SHResultLevels")]
        [XmlArrayItem("SHResultLevel")]
        public List<XMLSHResultLevel> SHResultLevels
        {
            get { return m_SHResultLevels; }
            set { m_SHResultLevels = value; }
        }
        XMLSHElementLevel m_SHElementLevel;
        /// <summary>
        /// XmlElement on a single object reads one SHElementLevel element; when the property is
        /// null nothing is written for it.
        /// </summary>
        [XmlElement("SHElementLevel")]
        public XMLSHElementLevel SHElementLevel
        {
            get { return m_SHElementLevel; }
            set { m_SHElementLevel = value; }
        }
        XMLSHNodeLevel m_SHNodeLevel;
        [XmlElement("SHNodeLevel")]
        public XMLSHNodeLevel SHNodeLevel
        {
            get { return m_SHNodeLevel; }
            set { m_SHNodeLevel = value; }
        }
    }
    /// <summary>
    /// One load-factor pair in WorkingConditions; with no constructor, both factors are 0.0 when
    /// their attributes are absent.
    /// </summary>
    public class XMLWorkingCondition
    {
        double m_SHloadFactor;
        [XmlAttribute("SHloadFactor")]
        public double SHloadFactor
        {
            get { return m_SHloadFactor; }
            set { m_SHloadFactor = value; }
        }
        double m_EarthloadFactor;
        [XmlAttribute("EarthloadFactor")]
        public double EarthloadFactor
        {
            get { return m_EarthloadFactor; }
            set { m_EarthloadFactor = value; }
        }
    }
    /// <summary>
    /// Seismic inputs consumed by GetSeismicFactor: the four double coefficients are multiplied
    /// together there and FortIntensity selects a factor from a fixed table.
    /// </summary>
    public class XMLSeismicInformation
    {
        double m_FuncCoefficient;
        [XmlAttribute("FuncCoefficient")]
        public double FuncCoefficient
        {
            get { return m_FuncCoefficient; }
            set { m_FuncCoefficient = value; }
        }
        double m_CateCoefficient;
        [XmlAttribute("CateCoefficient")]
        public double CateCoefficient
        {
            get { return m_CateCoefficient; }
            set { m_CateCoefficient = value; }
        }
        /// <summary>
        /// GetSeismicFactor handles 0 to 5 explicitly; any other value, negative ones included,
        /// takes the default branch.
        /// </summary>
        int m_FortIntensity;
        [XmlAttribute("FortIntensity")]
        public int FortIntensity
        {
            get { return m_FortIntensity; }
            set { m_FortIntensity = value; }
        }
        double m_StatCoefficient;
        [XmlAttribute("StatCoefficient")]
        public double StatCoefficient
        {
            get { return m_StatCoefficient; }
            set { m_StatCoefficient = value; }
        }
        double m_PosiCoefficient;
        [XmlAttribute("PosiCoefficient")]
        public double PosiCoefficient
        {
            get { return m_PosiCoefficient; }
            set { m_PosiCoefficient = value; }
        }
        /// <summary>
        /// Stored and serialized only; GetSeismicFactor does not read it, so the factor is computed
        /// whether it is true or false.
        /// </summary>
        bool m_SeismicCalculate;
        [XmlAttribute("SeismicCalculate")]
        public bool SeismicCalculate
        {
            get { return m_SeismicCalculate; }
            set { m_SeismicCalculate = value; }
        }
    }
    /// <summary>
    /// Settings for one check rule set; the four subclasses below change only constructor defaults,
    /// and each XMLConfig_* root holds a list of one subclass.
    /// </summary>
    public class XMLCheckConfig
    {
        /// <summary>
        /// Starting values before XML is applied: RigidValue, the two slender values,
        /// DeflectionValue and NetSectCoeff are -1, FrictionCoeff is 0.3, the two strength
        /// coefficients stay 0.0, and WorkingConditions, SeismicInformation and StressOutputConfig
        /// are null. Subclass constructors run after this one and overwrite some of these.
        /// </summary>
        public XMLCheckConfig()
        {
            m_WorkingConditions = null;
            m_RigidValue = -1;
            m_SlenderValuePull = -1;
            m_SlenderValuePush = -1;
            m_DeflectionValue = -1;
            m_NetSectCoeff = -1;
            m_FrictionCoeff = 0.3;
            m_SeismicInformation = null;
        }
        string m_ManufacturerCode;
        /// <summary>
        /// The XML attribute is named Manufacturer, not ManufacturerCode, so the file and the code
        /// use different names for this value.
        /// </summary>
        [XmlAttribute("Manufacturer")]
        public string ManufacturerCode
        {
            get { return m_ManufacturerCode; }
            set { m_ManufacturerCode = value; }
        }
        string m_ManufacturerDesc;
        [XmlAttribute("ManufacturerDesc")]
        public string ManufacturerDesc
        {
            get { return m_ManufacturerDesc; }
            set { m_ManufacturerDesc = value; }
        }
        double m_RigidValue;
        /// <summary>
        /// Unlike the two manufacturer attributes, the numeric settings are child elements;
        /// XmlSerializer always writes doubles, so a -1 starting value is saved unless changed.
        /// </summary>
        [XmlElement(ElementName = "RigidValue")]
        public double RigidValue
        {
            get { return m_RigidValue; }
            set { m_RigidValue = value; }
        }
        double m_SlenderValuePull;
        [XmlElement(ElementName = "SlenderValuePull")]
        public double SlenderValuePull
        {
            get { return m_SlenderValuePull; }
            set { m_SlenderValuePull = value; }
        }
        double m_SlenderValuePush;
        [XmlElement(ElementName = "SlenderValuePush")]
        public double SlenderValuePush
        {
            get { return m_SlenderValuePush; }
            set { m_SlenderValuePush = value; }
        }
        double m_DeflectionValue;
        [XmlElement(ElementName = "DeflectionValue")]
        public double DeflectionValue
        {
            get { return m_DeflectionValue; }
            set { m_DeflectionValue = value; }
        }
        /// <summary>
        /// No constructor in this file sets StrengthValueCoeff, so it is 0.0 unless the file
        /// supplies it.
        /// </summary>
        double m_StrengthValueCoeff;
        [XmlElement(ElementName = "StrengthValueCoeff")]
        public double StrengthValueCoeff
        {
            get { return m_StrengthValueCoeff; }
            set { m_StrengthValueCoeff = value; }
        }
        double m_StrengthLimitCoeff;
        [XmlElement(ElementName = "StrengthLimitCoeff")]
        public double StrengthLimitCoeff
        {
            get { return m_StrengthLimitCoeff; }
            set { m_StrengthLimitCoeff = value; }
        }
        double m_NetSectCoeff;
        [XmlElement(ElementName = "NetSectCoeff")]
        public double NetSectCoeff
        {
            get { return m_NetSectCoeff; }
            set { m_NetSectCoeff = value; }
        }

        /// <summary>
        /// The only setting with a positive starting value (0.3); a file without a FrictionCoeff
        /// element keeps it.
        /// </summary>
        double m_FrictionCoeff;
        [XmlElement(ElementName = "FrictionCoeff")]
        public double FrictionCoeff
        {
            get { return m_FrictionCoeff; }
            set { m_FrictionCoeff = value; }
        }

        /// <summary>
        /// Null by default, in which case GetSeismicFactor returns 0.
        /// </summary>
        XMLSeismicInformation m_SeismicInformation;
        [XmlElement(ElementName = "SeismicInformation")]
        public XMLSeismicInformation SeismicInformation
        {
            get { return m_SeismicInformation; }
            set { m_SeismicInformation = value; }
        }

        /// <summary>
        /// The base leaves this null; all four subclasses replace it with an empty list.
        /// </summary>
        List<XMLWorkingCondition> m_WorkingConditions;
        [XmlArray("WorkingConditions")]
        [XmlArrayItem("WorkingCondition")]
        public List<XMLWorkingCondition> WorkingConditions
        {
            get { return m_WorkingConditions; }
            set { m_WorkingConditions = value; }
        }
        /// <summary>
        /// Read and written as the StressOutput element; the property name StressOutputConfig does
        /// not appear in the file.
        /// </summary>
        XMLStressOutput m_StressOutputConfig;
        [XmlElement(ElementName = "StressOutput")]
        public XMLStressOutput StressOutputConfig
        {
            get { return m_StressOutputConfig; }
            set { m_StressOutputConfig = value; }
        }

        /// <summary>
        /// 获取地震作用参数
        /// </summary>
        /// <returns></returns>
        public double GetSeismicFactor()
        {
            // Without seismic data the result is 0, below the 0.5 floor applied to the computed
            // product further down.
            if (this.SeismicInformation == null) return 0;

            // (1)计算烈度系数
            double d_Intensity = 0;
            // FortIntensity 0 to 5 maps to 0.04, 0.08, 0.12, 0.16, 0.24 and 0.32; any other value
            // gets 0.08, the same as 1.
            switch (this.SeismicInformation.FortIntensity)
            {
                case 0:
                    d_Intensity = 0.04;
                    break;
                case 1:
                    d_Intensity = 0.08;
                    break;
                case 2:
                    d_Intensity = 0.12;
                    break;
                case 3:
                    d_Intensity = 0.16;
                    break;
                case 4:
                    d_Intensity = 0.24;
                    break;
                case 5:
                    d_Intensity = 0.32;
                    break;
                default:
                    d_Intensity = 0.08;
                    break;
            }

           // (2)地震力计算
            double d_Seismic = 0;
            if (this.SeismicInformation != null)
            {
                // Product of the four coefficients and the intensity factor. Example: Stat 2, Posi
                // 2, Func 1.5, Cate 1.2 with FortIntensity 4 gives 2*2*1.5*1.2*0.24 = 1.728. A
                // coefficient missing from the XML is 0.0, making the product 0.
                d_Seismic = this.SeismicInformation.StatCoefficient                      //综合系数
                          * this.SeismicInformation.PosiCoefficient                      //位置系数
                          * this.SeismicInformation.FuncCoefficient                      //功能系数
                          * this.SeismicInformation.CateCoefficient                      //种类系数
                          * d_Intensity;                                            //烈度系数
                // Lower bound of 0.5 with no upper bound: Posi 2 and the other coefficients 1 with
                // FortIntensity 2 gives 0.24, returned as 0.5; a zero product also returns 0.5,
                // while 1.728 is returned unchanged.
                d_Seismic = Math.Max(d_Seismic, 0.5);
            }


            return d_Seismic;
        }
    }

    /// <summary>
    /// 选型规则(GB50017-2003)
    /// </summary>
    public class XMLCheckConfig_GB50017 : XMLCheckConfig
    {
        /// <summary>
        /// GB50017 defaults: WorkingConditions becomes an empty list and NetSectCoeff 0.85.
        /// StrengthLimitCoeff is not set here, so it stays 0.0, whereas the other three variants
        /// set it to -1.
        /// </summary>
        public XMLCheckConfig_GB50017()
        {
            WorkingConditions = new List<XMLWorkingCondition>();
            // These -1 assignments repeat the values the base constructor already set.
            RigidValue = -1;
            SlenderValuePull = -1;
            SlenderValuePush = -1;
            DeflectionValue = -1;
            NetSectCoeff = 0.85;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_GB50017
    {
        /// <summary>
        /// Root of SH_GB50017.checkcfg. XmlRoot names the element Config, the same root name the
        /// other three XMLConfig_* classes use, so only the file name tells the files apart; the
        /// list starts empty.
        /// </summary>
        public XMLConfig_GB50017()
        {
            m_CheckConfigs = new List<XMLCheckConfig_GB50017>();
        }
        List<XMLCheckConfig_GB50017> m_CheckConfigs;
        /// <summary>
        /// XmlElement on a list writes each item as a CheckConfig element directly under Config
        /// with no wrapper, unlike the XmlArray lists in the stress-output classes.
        /// </summary>
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_GB50017> CheckConfigs
        {
            get { return m_CheckConfigs; }
            set { m_CheckConfigs = value; }
        }

        /// <summary>
        /// 反序列化校核配置文件
        /// </summary>
        public static XMLConfig_GB50017 Deserialize()
        {
            // Appends the file name straight to UserDataPath() with no separator, so the result
            // lies inside that folder only if the returned path ends with one; then passes it to
            // the Deserialize overload that takes a path.
            return Deserialize(string.Format("{0}SH_GB50017.checkcfg", CloudCommonSettings.UserDataPath()));
        }

        /// <summary>
        /// Writes config to xmlPath and returns true; a null config returns false without touching
        /// the file. Any failure creating the stream or serializing is rethrown after the stream is
        /// closed, so false means only a null argument.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLConfig_GB50017 config)
        {
            FileStream fs = null;
            XmlSerializer xmlSerializer = null;
            if (config == null) return false;

            string warningString = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"),
                                                    CloudCommonSettings.UserDataPath());
            fs = null;

            try
            {
                xmlSerializer = new XmlSerializer(typeof(XMLConfig_GB50017));
                // FileMode.Create truncates an existing file first, so if serialization throws
                // partway the previous contents are already lost.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);

                xmlSerializer.Serialize(fs, config);
                // The catch closes fs only when it is non-null, because a failure in the
                // FileStream constructor leaves it null.
                fs.Close();

                return true;
            }
            catch (System.Exception)
            {
                if (fs != null) fs.Close();

                // A bare throw rethrows the original exception with its stack trace, so the caller
                // sees the IO or serializer error itself.
                throw;
            }
        }

        /// <summary>
        /// 序列化校核配置文件
        /// </summary>
        public static bool Serialize(XMLConfig_GB50017 config)
        {
            // Saves to the same file that FilePath() reports and the parameterless Deserialize
            // reads.
            return Serialize(string.Format("{0}SH_GB50017.checkcfg", CloudCommonSettings.UserDataPath()), config);
        }

        /// <summary>
        /// 校核配置文件路径
        /// </summary>
        public static string FilePath()
        {
            // Same string built by Deserialize() and Serialize(config); changing the file name
            // here alone would make them disagree.
            return string.Format("{0}SH_GB50017.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }

    /// <summary>
    /// 选型规则(03S402)
    /// </summary>
    public class XMLCheckConfig_03S402 : XMLCheckConfig
    {
        /// <summary>
        /// 03S402 defaults: WorkingConditions becomes an empty list, StrengthLimitCoeff -1 and
        /// NetSectCoeff 1.00; the other values repeat the base.
        /// </summary>
        public XMLCheckConfig_03S402()
        {
            WorkingConditions = new List<XMLWorkingCondition>();
            RigidValue = -1;
            SlenderValuePull = -1;
            SlenderValuePush = -1;
            DeflectionValue = -1;
            StrengthLimitCoeff = -1;
            NetSectCoeff = 1.00;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_03S402
    {
        /// <summary>
        /// Root of SH_03S402.checkcfg, with the same Config root and CheckConfig list layout as
        /// XMLConfig_GB50017.
        /// </summary>
        public XMLConfig_03S402()
        {
            m_CheckConfigs = new List<XMLCheckConfig_03S402>();
        }
        List<XMLCheckConfig_03S402> m_CheckConfigs;
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_03S402> CheckConfigs
        {
            get { return m_CheckConfigs; }
            set { m_CheckConfigs = value; }
        }

        /// <summary>
        /// 反序列化校核配置文件
        /// </summary>
        public static XMLConfig_03S402 Deserialize()
        {
            // Builds the same path as FilePath() and reads it through the path-taking Deserialize
            // overload.
            return Deserialize(string.Format("{0}SH_03S402.checkcfg", CloudCommonSettings.UserDataPath()));
        }

        /// <summary>
        /// Same behaviour as the GB50017 writer: false only for a null config, true after a full
        /// write, and any IO or serializer exception rethrown after closing the stream.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLConfig_03S402 config)
        {
            FileStream fs = null;
            XmlSerializer xmlSerializer = null;
            if (config == null) return false;

            string warningString = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"),
                                                    CloudCommonSettings.UserDataPath());
            fs = null;

            try
            {
                xmlSerializer = new XmlSerializer(typeof(XMLConfig_03S402));
                // Create mode replaces any existing file at xmlPath before the serializer writes.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);

                xmlSerializer.Serialize(fs, config);
                fs.Close();

                return true;
            }
            catch (System.Exception)
            {
                if (fs != null) fs.Close();

                throw;
            }
        }

        /// <summary>
        /// 序列化校核配置文件
        /// </summary>
        public static bool Serialize(XMLConfig_03S402 config)
        {
            return Serialize(string.Format("{0}SH_03S402.checkcfg", CloudCommonSettings.UserDataPath()), config);
        }

        /// <summary>
        /// 校核配置文件路径
        /// </summary>
        public static string FilePath()
        {
            return string.Format("{0}SH_03S402.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }

    /// <summary>
    /// 选型规则(允许应力法)
    /// </summary>
    public class XMLCheckConfig_AllowStress : XMLCheckConfig
    {
        /// <summary>
        /// Allowed-stress defaults match the 03S402 variant: empty WorkingConditions,
        /// StrengthLimitCoeff -1 and NetSectCoeff 1.00.
        /// </summary>
        public XMLCheckConfig_AllowStress()
        {
            WorkingConditions = new List<XMLWorkingCondition>();
            RigidValue = -1;
            SlenderValuePull = -1;
            SlenderValuePush = -1;
            DeflectionValue = -1;
            StrengthLimitCoeff = -1;
            NetSectCoeff = 1.00;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_AllowStress
    {
        /// <summary>
        /// Root of SH_AllowStress.checkcfg; it shares the Config root name, so the serializer type
        /// used must match the file being read.
        /// </summary>
        public XMLConfig_AllowStress()
        {
            m_CheckConfigs = new List<XMLCheckConfig_AllowStress>();
        }
        List<XMLCheckConfig_AllowStress> m_CheckConfigs;
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_AllowStress> CheckConfigs
        {
            get { return m_CheckConfigs; }
            set { m_CheckConfigs = value; }
        }

        /// <summary>
        /// 反序列化校核配置文件
        /// </summary>
        public static XMLConfig_AllowStress Deserialize()
        {
            // Same path as FilePath(), passed to the path-taking Deserialize overload.
            return Deserialize(string.Format("{0}SH_AllowStress.checkcfg", CloudCommonSettings.UserDataPath()));
        }

        /// <summary>
        /// Returns false for a null config without opening a file; other failures propagate as
        /// exceptions after the stream is closed.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLConfig_AllowStress config)
        {
            FileStream fs = null;
            XmlSerializer xmlSerializer = null;
            if (config == null) return false;

            string warningString = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"),
                                                    CloudCommonSettings.UserDataPath());
            fs = null;

            try
            {
                xmlSerializer = new XmlSerializer(typeof(XMLConfig_AllowStress));
                // Create mode truncates an existing file, so a failed write leaves it incomplete.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);

                xmlSerializer.Serialize(fs, config);
                fs.Close();

                return true;
            }
            catch (System.Exception)
            {
                if (fs != null) fs.Close();

                throw;
            }
        }

        /// <summary>
        /// 序列化校核配置文件
        /// </summary>
        public static bool Serialize(XMLConfig_AllowStress config)
        {
            return Serialize(string.Format("{0}SH_AllowStress.checkcfg", CloudCommonSettings.UserDataPath()), config);
        }

        /// <summary>
        /// 校核配置文件路径
        /// </summary>
        public static string FilePath()
        {
            return string.Format("{0}SH_AllowStress.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }

    /// <summary>
    /// 选型规则(18R4172)
    /// </summary>
    public class XMLCheckConfig_18R4172 : XMLCheckConfig
    {
        /// <summary>
        /// 18R4172 defaults match the 03S402 and allowed-stress variants: empty WorkingConditions,
        /// StrengthLimitCoeff -1, NetSectCoeff 1.00.
        /// </summary>
        public XMLCheckConfig_18R4172()
        {
            WorkingConditions = new List<XMLWorkingCondition>();
            RigidValue = -1;
            SlenderValuePull = -1;
            SlenderValuePush = -1;
            DeflectionValue = -1;
            StrengthLimitCoeff = -1;
            NetSectCoeff = 1.00;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_18R4172
    {
        /// <summary>
        /// Root of SH_18R4172.checkcfg, using the shared Config root and a CheckConfig item list
        /// that starts empty.
        /// </summary>
        public XMLConfig_18R4172()
        {
            m_CheckConfigs = new List<XMLCheckConfig_18R4172>();
        }
        List<XMLCheckConfig_18R4172> m_CheckConfigs;
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_18R4172> CheckConfigs
        {
            get { return m_CheckConfigs; }
            set { m_CheckConfigs = value; }
        }

        /// <summary>
        /// 反序列化校核配置文件
        /// </summary>
        public static XMLConfig_18R4172 Deserialize()
        {
            // Same path as FilePath(), handed to the path-taking Deserialize overload.
            return Deserialize(string.Format("{0}SH_18R4172.checkcfg", CloudCommonSettings.UserDataPath()));
        }

        /// <summary>
        /// Writes the whole tree to xmlPath in one pass; false only for a null config, exceptions
        /// rethrown after closing the stream.
        /// </summary>
        public static bool Serialize(string xmlPath, XMLConfig_18R4172 config)
        {
            FileStream fs = null;
            XmlSerializer xmlSerializer = null;
            if (config == null) return false;

            string warningString = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"),
                                                    CloudCommonSettings.UserDataPath());
            fs = null;

            try
            {
                xmlSerializer = new XmlSerializer(typeof(XMLConfig_18R4172));
                // Create mode replaces any existing file before writing starts.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);

                xmlSerializer.Serialize(fs, config);
                fs.Close();

                return true;
            }
            catch (System.Exception)
            {
                if (fs != null) fs.Close();

                throw;
            }
        }

        /// <summary>
        /// 序列化校核配置文件
        /// </summary>
        public static bool Serialize(XMLConfig_18R4172 config)
        {
            return Serialize(string.Format("{0}SH_18R4172.checkcfg", CloudCommonSettings.UserDataPath()), config);
        }

        /// <summary>
        /// 校核配置文件路径
        /// </summary>
        public static string FilePath()
        {
            // File name appended directly to UserDataPath(), matching the string used by the
            // parameterless Serialize and Deserialize.
            return string.Format("{0}SH_18R4172.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }
}
