/*
 * Maps pipe systems to clamp IDs per manufacturer, and loads and saves that mapping as XML. The
 * root element "Config" holds Manufacturer elements, each with a Clamps list. Each Clamp entry
 * carries clamp and anchor clamp names and IDs, keyed by a numeric pipe system classification or a
 * pipe system type string. Lookups scan in list order and return the first match or null.
 * Deserialize and Serialize move the whole config between a file and these classes, and
 * GetHistoryConfigFile builds the per-project file path under the application data folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;
using BrabeRex;
using AlveVia;

namespace ZalveZo
{
    public class XMLClamp
    {
        [XmlAttribute(AttributeName = "ClampName")]
        public string ClampName { get; set; }
        [XmlAttribute(AttributeName = "ClampID")]
        public string ClampID { get; set; }
        [XmlAttribute(AttributeName = "PipeSystemClassification")]
        public int PipeSystemClassification { get; set; }
        [XmlAttribute(AttributeName = "PipeSystemType")]
        public string PipeSystemType { get; set; }
        [XmlAttribute(AttributeName = "AnchorClampName")]
        public string AnchorClampName { get; set; }
        [XmlAttribute(AttributeName = "AnchorClampID")]
        public string AnchorClampID { get; set; }

        /// <summary>
        /// Copies every attribute value one by one; all are strings or an int, so the copy shares
        /// nothing that can be changed in place.
        /// </summary>
        public XMLClamp(XMLClamp other)
        {
            this.ClampName = other.ClampName;
            this.ClampID = other.ClampID;
            this.PipeSystemClassification = other.PipeSystemClassification;
            this.PipeSystemType = other.PipeSystemType;
            this.AnchorClampName = other.AnchorClampName;
            this.AnchorClampID = other.AnchorClampID;
        }

        /// <summary>
        /// XmlSerializer creates objects through this constructor, so a Clamp element without a
        /// PipeSystemClassification attribute keeps -1, and a lookup by -1 matches such clamps.
        /// </summary>
        public XMLClamp()
        {
            PipeSystemClassification = -1;
        }
    }

    public class XMLManufacturer
    {
        [XmlAttribute(AttributeName = "Manufacturer")]
        public string ManufacturerCode { get; set; }
        [XmlAttribute(AttributeName = "ManufacturerDesc")]
        public string ManufacturerDesc { get; set; }
        [XmlArray("Clamps"), XmlArrayItem("Clamp")]
        public List<XMLClamp> Clamps { get; set; }


        /// <summary>
        /// Makes a deep copy by passing each clamp through XMLClamp's copy constructor, so editing
        /// this copy's clamps leaves the source untouched. other.Clamps must not be null, or the
        /// foreach throws.
        /// </summary>
        public XMLManufacturer(XMLManufacturer other)
        {
            this.ManufacturerCode = other.ManufacturerCode;
            this.ManufacturerDesc = other.ManufacturerDesc;
            this.Clamps = new List<XMLClamp>();
            foreach (var clamp in other.Clamps)
            {
                this.Clamps.Add(new XMLClamp(clamp));
            }
        }

        /// <summary>
        /// Starts with an empty Clamps list, so the lookups below still run on a manufacturer whose
        /// XML has no Clamps element.
        /// </summary>
        public XMLManufacturer()
        {
            Clamps = new List<XMLClamp>();
        }

        /// <summary>
        /// Returns the ClampID of the first clamp whose classification equals the argument, or null
        /// when none matches. A matching clamp that has no ClampID also yields null.
        /// </summary>
        public string GetClampIdByClassification(int pipeSystemClassification)
        {
            foreach (XMLClamp clamp in Clamps)
            {
                if (pipeSystemClassification == clamp.PipeSystemClassification)
                    return clamp.ClampID;
            }
            return null;
        }

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison, so "Water" and "water" differ, and a
        /// null argument matches a clamp whose PipeSystemType is null.
        /// </summary>
        public string GetClampIdByType(string pipeSystemType)
        {
            foreach (XMLClamp clamp in Clamps)
            {
                if (pipeSystemType == clamp.PipeSystemType)
                    return clamp.ClampID;
            }
            return null;
        }

        /// <summary>
        /// Scans the same way as GetClampIdByClassification but returns the anchor clamp ID of the
        /// first match.
        /// </summary>
        public string GetAnchorClampIdByClassification(int pipeSystemClassification)
        {
            foreach (XMLClamp clamp in Clamps)
            {
                if (pipeSystemClassification == clamp.PipeSystemClassification)
                    return clamp.AnchorClampID;
            }
            return null;
        }

        public string GetAnchorClampIdByType(string pipeSystemType)
        {
            foreach (XMLClamp clamp in Clamps)
            {
                if (pipeSystemType == clamp.PipeSystemType)
                    return clamp.AnchorClampID;
            }
            return null;
        }
    }

    [XmlRootAttribute("Config")]
    public class XMLClampConfig
    {
        [XmlElement(ElementName = "Manufacturer")]
        public List<XMLManufacturer> Manufacturers { get; set; }

        public XMLClampConfig()
        {
            Manufacturers = new List<XMLManufacturer>();
        }

        /// <summary>
        /// Matches the code case-sensitively; if several manufacturers share a code, only the first
        /// is returned.
        /// </summary>
        public XMLManufacturer GetXMLManufacturer(string ManufacturerCode)
        {
            foreach(XMLManufacturer manufacturer in Manufacturers)
            {
                if (manufacturer.ManufacturerCode == ManufacturerCode)
                    return manufacturer;
            }
            return null;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="xmlPath">配置文件的路径</param>
        /// <returns>读取到的配置，失败时返回null</returns>
        public static XMLClampConfig Deserialize(string xmlPath)
        {
            XMLClampConfig model = null;
            FileStream xmlFile = null;
            // Catches every exception, including a missing file or malformed XML, and closes the
            // stream if it was opened before the failure.
            try
            {
                model = new XMLClampConfig();
                xmlFile = null;
                XmlSerializer xmlSer = new XmlSerializer(typeof(XMLClampConfig));

                xmlFile = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                model = (XMLClampConfig)xmlSer.Deserialize(xmlFile);

                xmlFile.Close();

                return model;
            }
            catch(Exception)            
            {
                if (xmlFile != null)
                {
                    xmlFile.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="config">要保存的配置</param>
        /// <param name="xmlPath">配置文件的路径</param>
        /// <returns>是否保存成功</returns>
        [return: MarshalAsAttribute(UnmanagedType.U1)] 
        public static bool Serialize(XMLClampConfig config, string xmlPath)
        {
            // A null config is rejected before any file is touched.
            if (null == config)
            {
                return false;
            }
		    ResourceManager shResMgr = SHCommonSettings.SHResourceManager;
		
		    string sPara = Path.GetDirectoryName(xmlPath);
            string strTip = string.Format(shResMgr.GetString("Warning_NoWriteAccess"), sPara);
		
		    FileStream xmlFile = null;
            try
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(XMLClampConfig));
                // FileMode.Create creates the file or truncates an existing one, so the old
                // content is gone as soon as the stream opens, even if serialization then fails.
                // Exceptions from opening or writing reach the caller unchanged.
                xmlFile = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                xmlSer.Serialize(xmlFile, config);
                xmlFile.Close();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static string GetHistoryConfigFile()
        {
            Dictionary<string, string> m_projectUIDToName = new Dictionary<string, string>();
            string strProjectName = null;
            strProjectName = null;
            ISHInteraction csInteraction = SHInteractionManager.GetInstance().SHInteraction;
            m_projectUIDToName = csInteraction.GetProjectNames();
            // Only the first entry of the project name dictionary is used. With no projects the
            // name stays null, which string.Format writes as empty text.
            foreach (var item in m_projectUIDToName)
            {
                strProjectName = item.Value;
                break;
            }

            // No separator is inserted, so the name is joined straight onto SHAppDataPath. For
            // project "P1" the result is SHAppDataPath followed by "P1.clampcfg", and with no
            // project it is SHAppDataPath followed by ".clampcfg".
            string strConfigXMLPath = string.Format("{0}{1}{2}", SHCommonSettings.SHAppDataPath, strProjectName, ".clampcfg");
            return strConfigXMLPath;
        }
    }
    
}
