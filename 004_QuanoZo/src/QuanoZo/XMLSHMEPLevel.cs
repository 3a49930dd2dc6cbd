/*
 * An XML level entry that holds a general FileConfig plus separate pipe, duct and cable file-name
 * attributes, along with Order and GroupNo. The constructor nulls all four strings and sets
 * GroupNo to 0. GetSheetName reads the Check_SHMEPLevel resource string.
 */
using System.Text;
using System.Xml.Serialization;
using BrabeRex;

using System.Resources;

namespace QuanoZo
{
    public class XMLSHMEPLevel
    {
        int m_Order;
        string m_FileConfig;
        /// <summary>
        /// These three file-name attributes sit beside FileConfig. Each starts null and stays null
        /// when its attribute is missing from the XML.
        /// </summary>
        string m_PipeFileConfig;
        string m_DuctFileConfig;
        string m_CableFileConfig;
        int m_GroupNo;

        public XMLSHMEPLevel()
        {
            this.FileConfig = null;
            this.PipeFileConfig = null;
            this.DuctFileConfig = null;
            this.CableFileConfig = null;
            this.GroupNo = 0;
        }

        [XmlAttribute(AttributeName = "Order")]
        public int Order
        {
            get { int ret = m_Order; return ret; }
            set { m_Order = value; }
        }

        [XmlAttribute(AttributeName = "FileConfig")]
        public string FileConfig
        {
            get { string ret = m_FileConfig; return ret; }
            set { m_FileConfig = value; }
        }

        [XmlAttribute(AttributeName = "PipeFileConfig")]
        public string PipeFileConfig
        {
            get { string ret = m_PipeFileConfig; return ret; }
            set { m_PipeFileConfig = value; }
        }

        [XmlAttribute(AttributeName = "DuctFileConfig")]
        public string DuctFileConfig
        {
            get { string ret = m_DuctFileConfig; return ret; }
            set { m_DuctFileConfig = value; }
        }

        [XmlAttribute(AttributeName = "CableFileConfig")]
        public string CableFileConfig
        {
            get { string ret = m_CableFileConfig; return ret; }
            set { m_CableFileConfig = value; }
        }

        [XmlAttribute(AttributeName = "GroupNo")]
        public int GroupNo
        {
            get { int ret = m_GroupNo; return ret; }
            set { m_GroupNo = value; }
        }

        /// <summary>
        /// Static and tied to no instance: it returns the Check_SHMEPLevel resource string, or null
        /// when that key is absent.
        /// </summary>
        public static string GetSheetName()
        {
            ResourceManager rm = null;
             rm = SHCommonSettings.SHResourceManager;
            string ret = rm.GetString("Check_SHMEPLevel");
            return ret;
        }
    }
}
