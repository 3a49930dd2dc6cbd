/*
 * Describes pipeline material records and the history file that stores them as XML.
 * XMLPipelineMaterial holds one material as attributes, and CreatePipelineMaterial fills it from a
 * MaterialProperty or with blanks when none is given. XMLPipelineMaterialConfig reads and writes
 * the list under a Config root, one PipelineMaterial element per item. GetHistroyMaterialDict
 * groups the stored list by MaterialType and then by DefinedGuid. SaveHistroyMaterialDict flattens
 * that grouping back into a list and writes it to the same history path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using System;
using System.Xml.Serialization;
using System.IO;

using BrabeRex;

namespace CloudData
{
    public class XMLPipelineMaterial
    {
        #region Private Fields
        private string m_DefinedGuid = null;
        private string m_MaterialGuid = null;
        private string m_MaterialType = null;
        private string m_MaterialName = null;
        private double m_Density = 0.0;
        #endregion


        #region Constructor
        public XMLPipelineMaterial()
        {
            m_DefinedGuid = null;
            m_MaterialGuid = null;
            m_MaterialType = null;
            m_MaterialName = null;
            m_Density = 0.0;
        }


        #endregion


        #region Properties

        /// <summary>
        /// Each property is written as an attribute of its PipelineMaterial element, and
        /// XmlSerializer omits a string attribute whose value is null.
        /// </summary>
        [XmlAttribute(AttributeName = "DefinedGuid")]
        public string DefinedGuid
        {
            get { return m_DefinedGuid; }
            set { m_DefinedGuid = value; }
        }

        [XmlAttribute(AttributeName = "MaterialGuid")]
        public string MaterialGuid
        {
            get { return m_MaterialGuid; }
            set { m_MaterialGuid = value; }
        }

        [XmlAttribute(AttributeName = "MaterialType")]
        public string MaterialType
        {
            get { return m_MaterialType; }
            set { m_MaterialType = value; }
        }

        [XmlAttribute(AttributeName = "MaterialName")]
        public string MaterialName
        {
            get { return m_MaterialName; }
            set { m_MaterialName = value; }
        }

        [XmlAttribute(AttributeName = "Density")]
        public double Density
        {
            get { return m_Density; }
            set { m_Density = value; }
        }

        #endregion

        #region Static Methods
        /// <summary>
        /// Both DefinedGuid and MaterialGuid take materialProp.UniqueID. With no material, the
        /// record still gets sType, but its GUIDs and name are empty strings rather than null and
        /// its density is 0. The attributes are therefore written, and the record groups under an
        /// empty-string GUID in the history dictionary.
        /// </summary>
        public static XMLPipelineMaterial CreatePipelineMaterial(MaterialProperty materialProp, string sType)
        {
            XMLPipelineMaterial material = new XMLPipelineMaterial();
            material.MaterialType = sType;
            if (materialProp != null)
            {
                material.DefinedGuid = materialProp.UniqueID;
                material.MaterialGuid = materialProp.UniqueID;
                material.MaterialName = materialProp.Name;
                material.Density = materialProp.Density;
            }
            else //NO material selected
            {
                material.DefinedGuid = "";
                material.MaterialGuid = "";
                material.MaterialName = "";
                material.Density = 0;
            }
            return material;
        }
        #endregion
    }


    [XmlRoot("Config")]
    public partial class XMLPipelineMaterialConfig
    {
        #region Private Fields
        private List<XMLPipelineMaterial> m_XMLPipelineMaterials;
        #endregion

        #region Constructor
        public XMLPipelineMaterialConfig()
        {
            m_XMLPipelineMaterials = new List<XMLPipelineMaterial>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each list item becomes its own PipelineMaterial element directly under Config.
        /// </summary>
        [XmlElement(ElementName = "PipelineMaterial")]
        public List<XMLPipelineMaterial> PipelineMaterials
        {
            get
            {
                return m_XMLPipelineMaterials;
            }
            set
            {
                m_XMLPipelineMaterials = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Any exception, including a missing or malformed file, is swallowed and gives null. The
        /// stream is closed on both paths.
        /// </summary>
        public static XMLPipelineMaterialConfig Deserialize(string xmlPath)
        {
            FileStream stream = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLPipelineMaterialConfig));
                stream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
                XMLPipelineMaterialConfig result = (XMLPipelineMaterialConfig)xmlSerializer.Deserialize(stream);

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

        /// <summary>
        /// A history file that is absent or unreadable gives an empty dictionary, not null, because
        /// the loop then runs over an empty list.
        /// </summary>
        public  static Dictionary<string, Dictionary<string, XMLPipelineMaterial>> GetHistroyMaterialDict()
        {
            string xmlPath = CloudCommonSettings.SHHistoryMaterialConfigFileName();
            XMLPipelineMaterialConfig config = XMLPipelineMaterialConfig.Deserialize(xmlPath);
            List<XMLPipelineMaterial> pipelineMaterials = new List<XMLPipelineMaterial>();
            if (config != null)
            {
                pipelineMaterials = config.m_XMLPipelineMaterials;
            }
            


            Dictionary<string, Dictionary<string, XMLPipelineMaterial>> dictMaterial = new Dictionary<string, Dictionary<string, XMLPipelineMaterial>>();

            foreach (XMLPipelineMaterial material in pipelineMaterials)
            {
                // MaterialType is the outer key and DefinedGuid the inner key. For example, type A
                // with GUIDs g1 and g2 plus type B with g3 gives {A: {g1, g2}, B: {g3}}. A second
                // record with the same type and GUID makes Dictionary.Add throw, and so does a
                // null type or GUID.
                if (dictMaterial.ContainsKey(material.MaterialType))
                {
                    dictMaterial[material.MaterialType].Add(material.DefinedGuid, material);
                }
                else
                {
                    Dictionary<string, XMLPipelineMaterial> dictItem = new Dictionary<string, XMLPipelineMaterial>();
                    dictItem.Add(material.DefinedGuid, material);
                    dictMaterial.Add(material.MaterialType, dictItem);
                }
            }
            return dictMaterial;
        }

        /// <summary>
        /// Flattens the groups in dictionary enumeration order and writes them to the same path
        /// that GetHistroyMaterialDict reads. Only the inner values are written, so each material's
        /// MaterialType and DefinedGuid must match its outer and inner keys for a later read to
        /// rebuild the same grouping. A null dictMaterial throws.
        /// </summary>
        public static void SaveHistroyMaterialDict(Dictionary<string, Dictionary<string, XMLPipelineMaterial>> dictMaterial)
        {
            List<XMLPipelineMaterial> pipelineMaterials = new List<XMLPipelineMaterial>();
            foreach (var group in dictMaterial)
            {
                foreach (var pair in group.Value)
                {
                    pipelineMaterials.Add(pair.Value);
                }
            }

            XMLPipelineMaterialConfig config = new XMLPipelineMaterialConfig();
            config.m_XMLPipelineMaterials = pipelineMaterials;

            Serialize(config, CloudCommonSettings.SHHistoryMaterialConfigFileName());
        }
        #endregion
    }//class XXEnd

}//namespace XXEnd
