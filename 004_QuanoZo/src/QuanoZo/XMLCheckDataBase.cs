/*
 * Maps a Config XML root holding repeated CheckConfig elements to a list of entries. Each entry
 * carries Manufacturer, ManufacturerDesc and Code as attributes. All three properties simply pass
 * through to their fields.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuanoZo
{
    public class XMLCheckDataBase
    {
        private string m_manufacturerCode;
        private string m_manufacturerDesc;
        private int m_code;

        public XMLCheckDataBase()
        {
            // A CheckConfig element without a Code attribute keeps -1, while the missing string
            // attributes stay null.
            Code = -1;
        }
        [XmlAttribute(AttributeName = "Manufacturer")]
        public string ManufacturerCode
        {
            get
            {
                return m_manufacturerCode;
            }
            set
            {
                m_manufacturerCode = value;
            }
        }
        [XmlAttribute(AttributeName = "ManufacturerDesc")]
        public string ManufacturerDesc
        {
            get
            {
                return m_manufacturerDesc;
            }
            set
            {
                m_manufacturerDesc = value;
            }
        }
        [XmlAttribute(AttributeName = "Code")]
        public int Code
        {
            get
            {
                return m_code;
            }
            set
            {
                m_code = value;
            }
        }
    }
    [XmlRoot("Config")]
    public class XMLCheckDataBaseConfig
    {
        private List<XMLCheckDataBase> m_checkConfigs;
        public XMLCheckDataBaseConfig()
        {
            CheckConfigs = new List<XMLCheckDataBase>();
        }
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckDataBase> CheckConfigs
        {
            get
            {
                return m_checkConfigs;
            }
            set
            {
                m_checkConfigs = value;
            }
        }
    }
}
