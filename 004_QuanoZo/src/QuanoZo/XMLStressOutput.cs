/*
 * Root of the stress-output mapping. It holds a FileConfig attribute, four wrapped lists of level
 * entries and one optional element-level entry. The constructor creates the four lists empty, so
 * they are non-null even when the XML omits them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuanoZo
{
    public class XMLStressOutput
    {
        string m_FileConfig;

        List<XMLSHLevel> m_SHLevels;
        List<XMLSHMEPLevel> m_SHMEPLevels;
        List<XMLSHCalculateLevel> m_SHCalculateLevels;
        List<XMLSHResultLevel> m_SHResultLevels;
        /// <summary>
        /// Unlike the four lists, this is not created by the constructor, so it is null when the
        /// XML has no SHElementLevel element.
        /// </summary>
        XMLSHElementLevel m_SHElementLevel;

        public XMLStressOutput()
        {
            this.SHLevels = new List<XMLSHLevel>();
            this.SHMEPLevels = new List<XMLSHMEPLevel>();
            this.SHCalculateLevels = new List<XMLSHCalculateLevel>();
            this.SHResultLevels = new List<XMLSHResultLevel>();
        }

        [XmlAttribute(AttributeName = "FileConfig")]
        public string FileConfig
        {
            get { string ret = m_FileConfig; return ret; }
            set { m_FileConfig = value; }
        }

        /// <summary>
        /// Each list is written as a wrapper element with one child per entry, for example SHLevels
        /// containing SHLevel items.
        /// </summary>
        [XmlArray("SHLevels"), XmlArrayItem("SHLevel")]
        public List<XMLSHLevel> SHLevels
        {
            get { List<XMLSHLevel> ret = m_SHLevels; return ret; }
            set { m_SHLevels = value; }
        }

        [XmlArray("SHMEPLevels"), XmlArrayItem("SHMEPLevel")]
        public List<XMLSHMEPLevel> SHMEPLevels
        {
            get { List<XMLSHMEPLevel> ret = m_SHMEPLevels; return ret; }
            set { m_SHMEPLevels = value; }
        }

        [XmlArray("SHCalculateLevels"), XmlArrayItem("SHCalculateLevel")]
        public List<XMLSHCalculateLevel> SHCalculateLevels
        {
            get { List<XMLSHCalculateLevel> ret = m_SHCalculateLevels; return ret; }
            set { m_SHCalculateLevels = value; }
        }

        [XmlArray("SHResultLevels"), XmlArrayItem("SHResultLevel")]
        public List<XMLSHResultLevel> SHResultLevels
        {
            get { List<XMLSHResultLevel> ret = m_SHResultLevels; return ret; }
            set { m_SHResultLevels = value; }
        }

        [XmlElement(ElementName = "SHElementLevel")]
        public XMLSHElementLevel SHElementLevel
        {
            get { XMLSHElementLevel ret = m_SHElementLevel; return ret; }
            set { m_SHElementLevel = value; }
        }
    }
}
