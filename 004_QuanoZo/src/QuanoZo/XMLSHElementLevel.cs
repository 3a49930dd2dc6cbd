/*
 * An XML level entry with Order, FileConfig and GroupNo attributes plus a nested list of
 * single-element settings. The constructor nulls FileConfig, sets GroupNo to 0 and creates the
 * list empty. GetSheetName reads the Check_SHElementLevel resource string.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using BrabeRex;

using System.Resources;

namespace QuanoZo
{
    public class XMLSHElementLevel
    {
        int m_Order;
        string m_FileConfig;
        int m_GroupNo;

        List<XMLSingleElement> m_CheckElements;

        public XMLSHElementLevel()
        {
            this.FileConfig = null;
            this.CheckElements = new List<XMLSingleElement>(); 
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

        [XmlAttribute(AttributeName = "GroupNo")]
        public int GroupNo
        {
            get { int ret = m_GroupNo; return ret; }
            set { m_GroupNo = value; }
        }

        /// <summary>
        /// Starts empty. In the XML, each XMLSingleElement appears as a CheckElement inside a
        /// CheckElements wrapper element.
        /// </summary>
        [XmlArray("CheckElements"), XmlArrayItem("CheckElement")]
        public List<XMLSingleElement> CheckElements
        {
            get { List<XMLSingleElement> ret = m_CheckElements; return ret; }
            set { m_CheckElements = value; }
        }

        /// <summary>
        /// Reads the shared resource manager on each call, so its result follows whatever
        /// SHCommonSettings holds at that moment.
        /// </summary>
        public static string GetSheetName()
        {
            ResourceManager rm = null;
             rm = SHCommonSettings.SHResourceManager;
            string ret = rm.GetString("Check_SHElementLevel");
            return ret;
        }
    }
}
