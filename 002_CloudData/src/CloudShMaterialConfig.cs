/*
 * Offers static helpers that load and save lists of material templates through
 * CloudXMLMaterialConfig. Loading returns null when the file cannot be read or parsed. Saving
 * refuses a null list and otherwise wraps the list in a new config before writing. Instances only
 * hold the template given to the constructor.
 */
using System;
using System.Collections.Generic;

namespace CloudData
{
    public class CloudShMaterialConfig
    {
        public CloudShMaterialConfig(CloudXMLTypeMaterial xmlTemplate)
        {
            m_xmlTemplate = xmlTemplate;
        }

        public static List<CloudXMLTypeMaterial> GetAllTypeMaterial(string xmlPath)
        {
            CloudXMLMaterialConfig cXMLMaterial = CloudXMLMaterialConfig.Deserialize(xmlPath);
            if (null == cXMLMaterial)
            {
                return null;
            }
            else
            {
                return cXMLMaterial.Templates;
            }
        }

        /// <summary>
        /// Returns false without writing when tempList is null; otherwise it returns the result of
        /// CloudXMLMaterialConfig.Serialize.
        /// </summary>
        public static Boolean SaveMaterialTemplates(List<CloudXMLTypeMaterial> tempList, string xmlPath)
        {
            if (null == tempList)
            {
                return false;
            }

            CloudXMLMaterialConfig cXMLMaterial = new CloudXMLMaterialConfig();
            cXMLMaterial.Templates = tempList;
            return CloudXMLMaterialConfig.Serialize(cXMLMaterial, xmlPath);
        }

        private CloudXMLTypeMaterial m_xmlTemplate;
    }
}
