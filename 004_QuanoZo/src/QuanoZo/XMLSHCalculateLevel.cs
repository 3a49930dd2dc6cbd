/*
 * An XML level entry with Order, FileConfig and GroupNo attributes. The constructor sets
 * FileConfig to null and GroupNo to 0, and Order keeps the int default of 0.
 */
using System.Text;
using System.Xml.Serialization;
using BrabeRex;

using System.Resources;

namespace QuanoZo
{
    public class XMLSHCalculateLevel
    {
        int m_Order;
        string m_FileConfig;
        int m_GroupNo;

        public XMLSHCalculateLevel()
        {
            this.FileConfig = null;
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
        /// Static and tied to no instance: it fetches the resource manager on each call and returns
        /// the Check_SHCalculateLevel string, which is null if that key is absent.
        /// </summary>
        public static string GetSheetName()
        {
            ResourceManager rm = null;
             rm = SHCommonSettings.SHResourceManager;
            string ret = rm.GetString("Check_SHCalculateLevel");
            return ret;
        }
    }
}
