/*
 * Defines the XML-serialized check settings. XMLCheckConfig carries the limit values, the strength
 * and net-section coefficients, friction, optional seismic data, the working-condition factors and
 * the stress-output mapping. Three subclasses give standard-specific defaults in constructors that
 * run after the base one. Each subclass has its own root class, and each root class reads a list
 * of CheckConfig elements. GetSeismicFactor turns the seismic data into a single factor with a
 * lower bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace QuanoZo
{
    /// <summary>
    /// One working-condition entry read from two attributes; there is no constructor, so a missing
    /// attribute leaves its factor at 0.
    /// </summary>
    public class XMLWorkingCondition
    {
        /// <summary>
        /// 管架自重荷载
        /// </summary>
        [XmlAttribute(AttributeName = "SHloadFactor")]
        public double SHloadFactor { get; set; }
        /// <summary>
        /// 土荷载
        /// </summary>
        [XmlAttribute(AttributeName = "EarthloadFactor")]
        public double EarthloadFactor { get; set; }
    }
    /// <summary>
    /// 地震力计算信息
    /// </summary>
    public class XMLSeismicInformation
    {
        /// <summary>
        /// 功能重要性系数
        /// </summary>
        [XmlAttribute(AttributeName = "FuncCoefficient")]
        public double FuncCoefficient { get; set; }
        /// <summary>
        /// 抗震设防类别修正系数
        /// </summary>
        [XmlAttribute(AttributeName = "CateCoefficient")]
        public double CateCoefficient { get; set; }
        /// <summary>
        /// 设防烈度 0:6(0.04g) 1:7(0.08g) 2:7.5(0.12g) 3:8(0.16g) 4:8.5(0.24g) 5:9(0.32g)
        /// </summary>
        [XmlAttribute(AttributeName = "FortIntensity")]
        public int FortIntensity { get; set; }
        /// <summary>
        /// 位置系数
        /// </summary>
        [XmlAttribute(AttributeName = "StatCoefficient")]
        public double StatCoefficient { get; set; }
        /// <summary>
        /// 立体管件位置系数 
        /// </summary>
        [XmlAttribute(AttributeName = "PosiCoefficient")]
        public double PosiCoefficient { get; set; }
        /// <summary>
        /// 抗震设计 是 否
        /// </summary>
        [XmlAttribute(AttributeName = "SeismicCalculate")]
        public bool SeismicCalculate { get; set; }
        
        
    }
    /// <summary>
    /// Base check settings shared by the three standard-specific configs. XmlSerializer runs the
    /// constructors before it fills in the elements that are present, so the constructor values
    /// stand for any element the XML omits.
    /// </summary>
    public class XMLCheckConfig
    {
        /// <summary>
        /// Limits start at -1, and the working-condition list and seismic data start at null.
        /// StrengthValueCoeff and StrengthLimitCoeff are not set here, so they start at 0. No
        /// subclass assigns FrictionCoeff, so all of them keep 0.3.
        /// </summary>
        public XMLCheckConfig()
        {
            this.WorkingConditions = null;
            this.RigidValue = -1;
            this.SlenderValuePull = -1;
            this.SlenderValuePush = -1;
            this.DeflectionValue = -1;                           
            this.NetSectCoeff = -1;
            this.FrictionCoeff = 0.3;
            this.SeismicInformation = null;
        }
        /// <summary>
        /// Backing fields; each public property below only returns or stores one of them, and the
        /// attribute on the property sets its XML name.
        /// </summary>
        private string m_ManufacturerCode;
        private string m_ManufacturerDesc;
        private double m_RigidValue;
        private double m_SlenderValuePull;
        private double m_SlenderValuePush;
        private double m_DeflectionValue;
        private double m_StrengthValueCoeff;
        private double m_StrengthLimitCoeff;
        
        private double m_NetSectCoeff;
        private double m_FrictionCoeff;
        private XMLSeismicInformation m_SeismicInformation;

        private List<XMLWorkingCondition> m_WorkingConditions;

        private XMLStressOutput m_StressOutput;

        #region 配置

        /// <summary>
        /// 厂家标识码
        /// </summary>
        [XmlAttribute(AttributeName = "Manufacturer")]
        public string ManufacturerCode
        {
            // This property is serialized as the attribute Manufacturer, not ManufacturerCode, so
            // XML files must use that name.
            get { string ret = m_ManufacturerCode; return ret; }
            set { m_ManufacturerCode = value; }
        }

        /// <summary>
        /// 厂家名称
        /// </summary>
        ///ManufacturerDesc
        [XmlAttribute(AttributeName = "ManufacturerDesc")]
        public string ManufacturerDesc
        {
            get { string ret = m_ManufacturerDesc; return ret; }
            set { m_ManufacturerDesc = value; }
        }

        /// <summary>
        /// 刚体位移限值
        /// </summary>
        [XmlElement(ElementName = "RigidValue")]
        public double RigidValue
        {
            get { double ret = m_RigidValue; return ret; }
            set { m_RigidValue = value; }
        }

        /// <summary>
        /// 受拉杆长细比限值
        /// </summary>
        [XmlElement(ElementName = "SlenderValuePull")]
        public double SlenderValuePull
        {
            get { double ret = m_SlenderValuePull; return ret; }
            set { m_SlenderValuePull = value; }
        }

        /// <summary>
        /// 支撑压杆长细比限值
        /// </summary>
        [XmlElement(ElementName = "SlenderValuePush")]
        public double SlenderValuePush
        {
            get { double ret = m_SlenderValuePush; return ret; }
            set { m_SlenderValuePush = value; }
        }

        /// <summary>
        /// 允许挠度 
        /// </summary>
        [XmlElement(ElementName = "DeflectionValue")]
        public double DeflectionValue
        {
            get { double ret = m_DeflectionValue; return ret; }
            set { m_DeflectionValue = value; }
        }

        /// <summary>
        /// 强度校核限值系数 WTG1078.1-2007: 3.25/2.50= 1.3
        /// </summary>
        [XmlElement(ElementName = "StrengthValueCoeff")]
        public double StrengthValueCoeff
        {
            // No constructor in this file sets this value, so it stays 0 unless the XML supplies
            // it.
            get { double ret = m_StrengthValueCoeff; return ret; }
            set { m_StrengthValueCoeff = value; }
        }

        /// <summary>
        /// 强度校核限值校准系数
        /// </summary>
        [XmlElement(ElementName = "StrengthLimitCoeff")]
        public double StrengthLimitCoeff
        {
            get { double ret = m_StrengthLimitCoeff; return ret; }
            set { m_StrengthLimitCoeff = value; }
        }

        /// <summary>
        /// An / An0 <=0.85
        /// </summary>
        [XmlElement(ElementName = "NetSectCoeff")]
        public double NetSectCoeff
        {
            get { double ret = m_NetSectCoeff; return ret; }
            set { m_NetSectCoeff = value; }
        }

        /// <summary>
        /// 摩擦系数
        /// </summary>
        [XmlElement(ElementName = "FrictionCoeff")]
        public double FrictionCoeff
        {
            get { double ret = m_FrictionCoeff; return ret; }
            set { m_FrictionCoeff = value; }
        }

        /// <summary>
        /// Optional; when the element is missing this stays null, and GetSeismicFactor then returns
        /// 0.
        /// </summary>
        [XmlElement(ElementName = "SeismicInformation")]
        public XMLSeismicInformation SeismicInformation
        {
            get { XMLSeismicInformation ret = m_SeismicInformation; return ret; }
            set { m_SeismicInformation = value; }
        }

        /// <summary>
        /// 所有工况
        /// </summary>
        [XmlArray("WorkingConditions"), XmlArrayItem("WorkingCondition")]
        public List<XMLWorkingCondition> WorkingConditions
        {
            // The base constructor leaves this null, while each subclass constructor sets it to an
            // empty list, so code holding a plain XMLCheckConfig must allow for null.
            get { List<XMLWorkingCondition> ret = m_WorkingConditions; return ret; }
            set { m_WorkingConditions = value; }
        }

        /// <summary>
        /// 应力计算对应关系
        /// </summary>
        [XmlElement(ElementName = "StressOutput")]
        public XMLStressOutput StressOutputConfig
        {
            get { XMLStressOutput ret = m_StressOutput; return ret; }
            set { m_StressOutput = value; }
        }

        /// <summary>
        /// 得到地震作用系数m_SeismicFactor
        /// </summary>
        public double GetSeismicFactor()
        {
            // Returns 0 when SeismicInformation is null. Otherwise it multiplies the four
            // coefficients by the acceleration for FortIntensity and raises the result to at least
            // 0.5. The SeismicCalculate flag is not read here.
            double ret;
            double m_SeismicFactor = 0;
            if (SeismicInformation != null)
            {
                double dInput = 0.0;
                switch (SeismicInformation.FortIntensity)
                {
                    case 0:
                        dInput = 0.04;
                        break;
                    case 1:
                        dInput = 0.08;
                        break;
                    case 2:
                        dInput = 0.12;
                        break;
                    case 3:
                        dInput = 0.16;
                        break;
                    case 4:
                        dInput = 0.24;
                        break;
                    case 5:
                        dInput = 0.32;
                        break;
                    // An intensity outside 0 to 5, such as -1 or 6, takes the level-1 value of
                    // 0.08 instead of failing.
                    default:
                        dInput = 0.08;
                        break;
                }
                // Example: coefficients of 1.0, 1.0, 1.5 and 1.0 give 1.5, and at intensity 3 the
                // next step makes that 1.5 × 0.16 = 0.24.
                m_SeismicFactor = SeismicInformation.FuncCoefficient * SeismicInformation.CateCoefficient *
                    SeismicInformation.PosiCoefficient * SeismicInformation.StatCoefficient;

                //计算地震作用
                m_SeismicFactor = m_SeismicFactor * dInput;
                // Lower bound of 0.5: the 0.24 above is raised to 0.5. Only a result above 0.5,
                // such as 4.0 × 0.16 = 0.64, passes through unchanged. All-zero coefficients also
                // end at 0.5.
                m_SeismicFactor = Math.Max(m_SeismicFactor, 0.5);
            }
            ret = m_SeismicFactor;
            return ret;
        }
        #endregion
    }
    /// <summary>
    /// GB50017
    /// </summary>
    public class XMLCheckConfig_GB50017 : XMLCheckConfig
    {
        /// <summary>
        /// Runs after the base constructor and replaces the null working-condition list with an
        /// empty one. It sets NetSectCoeff to 0.85, and StrengthLimitCoeff keeps the base value of
        /// 0.
        /// </summary>
        public XMLCheckConfig_GB50017()
        {
            this.WorkingConditions = new List<XMLWorkingCondition>();
            this.RigidValue = -1;
            this.SlenderValuePull = -1;
            this.SlenderValuePush = -1;
            this.DeflectionValue = -1;
            this.NetSectCoeff = 0.85;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_GB50017
    {
        /// <summary>
        /// All three root classes use the XML root name Config, so the serializer type the caller
        /// picks decides which subclass the CheckConfig entries become.
        /// </summary>
        public XMLConfig_GB50017()
        {
            this.CheckConfigs = new List<XMLCheckConfig_GB50017>();
        }

        private List<XMLCheckConfig_GB50017> m_CheckConfigs;
        /// <summary>
        /// XmlElement on a list writes each entry as a CheckConfig element directly under the root,
        /// with no wrapper element around them.
        /// </summary>
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_GB50017> CheckConfigs
        {
            get { List<XMLCheckConfig_GB50017> ret = m_CheckConfigs; return ret; }
            set { m_CheckConfigs = value; }
        }
    }

    /// <summary>
    /// 03S402
    /// </summary>
    public class XMLCheckConfig_03S402 : XMLCheckConfig
    {
        /// <summary>
        /// Matches the GB50017 defaults except that StrengthLimitCoeff is -1 and NetSectCoeff is 1
        /// instead of 0.85.
        /// </summary>
        public XMLCheckConfig_03S402()
        {
            this.WorkingConditions = new List<XMLWorkingCondition>();
            this.RigidValue = -1;
            this.SlenderValuePull = -1;
            this.SlenderValuePush = -1;
            this.DeflectionValue = -1;
            this.StrengthLimitCoeff = -1;
            this.NetSectCoeff = 1;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_03S402
    {
        public XMLConfig_03S402()
        {
            this.CheckConfigs = new List<XMLCheckConfig_03S402>();
        }

        private List<XMLCheckConfig_03S402> m_CheckConfigs;
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_03S402> CheckConfigs
        {
            get { List<XMLCheckConfig_03S402> ret = m_CheckConfigs; return ret; }
            set { m_CheckConfigs = value; }
        }
    }

    /// <summary>
    /// 容许应力
    /// </summary>
    public class XMLCheckConfig_AllowStress : XMLCheckConfig
    {
        /// <summary>
        /// Uses the same defaults as the 03S402 config: an empty working-condition list,
        /// StrengthLimitCoeff of -1 and NetSectCoeff of 1.
        /// </summary>
        public XMLCheckConfig_AllowStress()
        {
            this.WorkingConditions = new List<XMLWorkingCondition>();
            this.RigidValue = -1;
            this.SlenderValuePull = -1;
            this.SlenderValuePush = -1;
            this.DeflectionValue = -1;
            this.StrengthLimitCoeff = -1;
            this.NetSectCoeff = 1;
        }
    }

    [XmlRoot("Config")]
    public partial class XMLConfig_AllowStress
    {
        public XMLConfig_AllowStress()
        {
            this.CheckConfigs = new List<XMLCheckConfig_AllowStress>();
        }

        private List<XMLCheckConfig_AllowStress> m_CheckConfigs;
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_AllowStress> CheckConfigs
        {
            get { List<XMLCheckConfig_AllowStress> ret = m_CheckConfigs; return ret; }
            set { m_CheckConfigs = value; }
        }
    }
}
