/*
 * Maps the material template file for XmlSerializer: a Config root holding one Template element
 * per CloudXMLTypeMaterial. Deserialize turns any failure into null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CloudData
{
    [XmlRoot("Config")]
    public partial class CloudXMLMaterialConfig
    {
        #region Public Properties
        /// <summary>
        /// Each list item is written as its own Template element directly under Config, with no
        /// wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Template")]
        public List<CloudXMLTypeMaterial> Templates
        {
            get
            {
                return m_XMLTemplates;
            }
            set
            {
                m_XMLTemplates = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Any exception, including a missing file or malformed XML, is swallowed and gives null.
        /// The stream is closed on both the success and failure paths.
        /// </summary>
        public static CloudXMLMaterialConfig Deserialize(string xmlPath)
        {
            FileStream stream = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(CloudXMLMaterialConfig));
                stream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                CloudXMLMaterialConfig result = (CloudXMLMaterialConfig)xmlSerializer.Deserialize(stream);

                stream.Close();
                return result;
            }
            catch (Exception)
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return null;
        }
        #endregion

        #region Constructor
        public CloudXMLMaterialConfig()
        {
            // Starting with an empty list means a file with no Template elements yields an empty
            // list, not null.
            m_XMLTemplates = new List<CloudXMLTypeMaterial>();
        }
        #endregion

        #region Private Fields
        private List<CloudXMLTypeMaterial> m_XMLTemplates;
        #endregion
    }//class XXEnd

}//namespace XXEnd
