/*
 * Models two per-user check settings files as XML. SH_CheckMaterial.checkcfg lists material
 * strengths per manufacturer and language; SH_CheckDataBase.checkcfg lists a check code per
 * manufacturer. Both use a Config root with repeated CheckConfig elements, so only the file name
 * tells them apart. Each Serialize writes to the folder UserDataPath() resolves from the current
 * thread's name, and needs CloudCommonSettings.SHResourceManager set beforehand.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace CloudData
{
    public class XMLCheckMaterial
    {
        /// <summary>
        /// Strengths and moduli start at -1.0, so an entry read without one of those elements keeps
        /// -1.0 rather than 0.
        /// </summary>
        public XMLCheckMaterial()
        {
            MaterialName = null;
            YieldStrength = -1.0;
            BendingStrength = -1.0;
            ShearingStrength = -1.0;
            ElasticModulus = -1.0;
            ShearModulus = -1.0;
            Language = null;
        }

        [XmlAttribute(AttributeName = "Manufacturer")]
        public string ManufacturerCode { get; set; }

        [XmlAttribute(AttributeName="ManufacturerDesc")]
        public string ManufacturerDesc { get; set; }

        [XmlAttribute(AttributeName = "MaterialName")]
        public string MaterialName { get; set; }
        
        [XmlAttribute(AttributeName = "LANGUAGE")]
        public string Language { get; set; }

        [XmlElement(ElementName = "YieldStrength")]
        public double YieldStrength { get; set; }

        [XmlElement(ElementName = "BendingStrength")]
        public double BendingStrength { get; set; }

        [XmlElement(ElementName = "ShearingStrength")]
        public double ShearingStrength { get; set; }

        [XmlElement(ElementName = "ElasticModulus")]
        public double ElasticModulus { get; set; }

        [XmlElement(ElementName = "ShearModulus")]
        public double ShearModulus { get; set; }

        /// <summary>
        /// Maps the same LNG* tokens as CloudXMLTypeMaterial.ConvertToEnum, case-insensitively, to
        /// culture names; unlike that method, an unknown or null token falls back to "en".
        /// </summary>
        public static string ConvertToLandId(string lang)
        {
            if (String.Compare("LNGENGLISH", lang, true) == 0)
            {
                return CloudCommonSettings.LngEn;
            }
            else if (String.Compare("LNGCHINESE", lang, true) == 0)
            {
                return CloudCommonSettings.LngZhCN;
            }
            else if (String.Compare("LNGGERMAN", lang, true) == 0)
            {
                return CloudCommonSettings.LngDe;
            }
            else if (String.Compare("LNGFRENCH", lang, true) == 0)
            {
                return CloudCommonSettings.LngFr;
            }
            else if (String.Compare("LNGRUSSIAN", lang, true) == 0)
            {
                return CloudCommonSettings.LngRu;
            }
            return CloudCommonSettings.LngEn;
        }
    }

    [XmlRoot("Config")]
    public class XMLCheckMaterialConfig
    {
        private List<XMLCheckMaterial> mCheckConfigs;

        public XMLCheckMaterialConfig()
        {
            mCheckConfigs = new List<XMLCheckMaterial>();
        }

        /// <summary>
        /// Each list item becomes a CheckConfig element directly under Config, with no wrapper
        /// element.
        /// </summary>
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckMaterial> CheckConfigs
        {
            get { return mCheckConfigs; }
            set { mCheckConfigs = value; }
        }
        
        /// <summary>
        /// Returns false only for a null config. FileMode.Create replaces any existing file, and on
        /// any failure the stream is closed and the exception rethrown, so a true result means the
        /// write finished.
        /// </summary>
        public static bool Serialize(XMLCheckMaterialConfig config)
        {
            FileStream fs = null;
            XmlSerializer xs = null;
            
            if (config == null)
            {
                return false;
            }

            string filePath = string.Format("{0}SH_CheckMaterial.checkcfg", CloudCommonSettings.UserDataPath());
            // Reads the resource manager before the try block, so an unset SHResourceManager
            // throws before any file is opened.
            string message = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"), CloudCommonSettings.UserDataPath());

            fs = null;
            try
            {
                xs = new XmlSerializer(typeof(XMLCheckMaterialConfig));
                fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                xs.Serialize(fs, config);
                fs.Close();
            }
            catch (Exception)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                throw;
            }
            return true;

        }

        /// <summary>
        /// Same path Serialize writes, built from a separate format string that must match it.
        /// </summary>
        public static string FilePath()
        {
            return string.Format("{0}SH_CheckMaterial.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }

    public class XMLCheckDataBase
    {
        public XMLCheckDataBase()
        {
            // Code starts at -1, so an entry read without a Code attribute keeps -1.
            Code = -1;
        }

        [XmlAttribute(AttributeName="Manufacturer")]
        public string ManufacturerCode { get; set; }

        [XmlAttribute(AttributeName="ManufacturerDesc")]
        public string ManufacturerDesc { get; set; }

        [XmlAttribute(AttributeName="Code")]
        public int Code { get; set; }
    }

    [XmlRoot("Config")]
    public class XMLCheckDataBaseConfig
    {
        private List<XMLCheckDataBase> mCheckConfigs;

        public XMLCheckDataBaseConfig()
        {
            mCheckConfigs = new List<XMLCheckDataBase>();
        }

        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckDataBase> CheckConfigs
        {
            get { return mCheckConfigs; }
            set { mCheckConfigs = value; }
        }

        /// <summary>
        /// Same write pattern as XMLCheckMaterialConfig.Serialize: false for null, and any failure
        /// closes the stream and rethrows. It targets SH_CheckDataBase.checkcfg in the current
        /// user's folder.
        /// </summary>
        public static bool Serialize(XMLCheckDataBaseConfig config)
        {
            FileStream fs = null;
            XmlSerializer xs = null;

            if (config == null)
            {
                return false;
            }

            string filePath = string.Format("{0}SH_CheckDataBase.checkcfg", CloudCommonSettings.UserDataPath());
            string message = string.Format(CloudCommonSettings.SHResourceManager.GetString("Warning_NoWriteAccess"), CloudCommonSettings.UserDataPath());

            fs = null;
            try
            {
                xs = new XmlSerializer(typeof(XMLCheckDataBaseConfig));
                fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                xs.Serialize(fs, config);
                fs.Close();
            }
            catch (Exception)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// Must stay identical to the path built in Serialize.
        /// </summary>
        public static string FilePath()
        {
            return string.Format("{0}SH_CheckDataBase.checkcfg", CloudCommonSettings.UserDataPath());
        }
    }
}
