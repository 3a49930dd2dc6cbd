/*
 * One CheckElement entry: an integer member type plus a section code and three file-name settings,
 * each read from an XML attribute. The constructor nulls the four strings, and MemberType reads 0
 * when its attribute is absent.
 */
using System.Xml.Serialization;
using BrabeRex;

namespace QuanoZo
{
    public class XMLSingleElement
    {
        int m_MemberType;
        string m_SectionCode;
        string m_InfoFileConfig;
        string m_ForceFileConfig;
        string m_CheckFileConfig;

        public XMLSingleElement()
        {
            this.SectionCode = null;
            this.InfoFileConfig = null;
            this.ForceFileConfig = null;
            this.CheckFileConfig = null;
        }

        /// <summary>
        /// Stored as a plain int rather than as the MemberType type, so the XML attribute carries a
        /// number.
        /// </summary>
        [XmlAttribute(AttributeName = "MemberType")]
        public int MemberType
        {
            get { int ret = m_MemberType; return ret; }
            set { m_MemberType = value; }
        }

        [XmlAttribute(AttributeName = "SectionCode")]
        public string SectionCode
        {
            get { string ret = m_SectionCode; return ret; }
            set { m_SectionCode = value; }
        }
 
        [XmlAttribute(AttributeName = "InfoFileConfig")]
        public string InfoFileConfig
        {
            get { string ret = m_InfoFileConfig; return ret; }
            set { m_InfoFileConfig = value; }
        }

        [XmlAttribute(AttributeName = "ForceFileConfig")]
        public string ForceFileConfig
        {
            get { string ret = m_ForceFileConfig; return ret; }
            set { m_ForceFileConfig = value; }
        }

        [XmlAttribute(AttributeName = "CheckFileConfig")]
        public string CheckFileConfig
        {
            get { string ret = m_CheckFileConfig; return ret; }
            set { m_CheckFileConfig = value; }
        }
    }
}
