/*
 * Reads and writes the 18R4172 check settings as an XML file named SH_18R4172.checkcfg in the
 * configuration folder. The root element is Config, holding one CheckConfig element for each
 * XMLCheckConfig_18R4172. Deserialize gives null for a missing or malformed file. Serialize gives
 * false for a null config, overwrites the file otherwise and rethrows any write error after
 * closing the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace QuanoZo
{
    public class XMLCheckConfig_18R4172 : XMLCheckConfig
    {
        public XMLCheckConfig_18R4172()
        {
            WorkingConditions = new List<XMLWorkingCondition>();

            // XmlSerializer sets only the values present in the file, so an absent limit stays at
            // -1 while an absent NetSectCoeff stays at 1.
            RigidValue = -1;
            SlenderValuePull = -1;
            SlenderValuePush = -1;
            DeflectionValue = -1;
            StrengthLimitCoeff = -1;
            NetSectCoeff = 1;
        }
    }

    [XmlRoot("Config")]
    public class XMLConfig_18R4172
    {
        private List<XMLCheckConfig_18R4172> m_checkConfigs;

        public XMLConfig_18R4172()
        {
            CheckConfigs = new List<XMLCheckConfig_18R4172>();
        }
        [XmlElement(ElementName = "CheckConfig")]
        public List<XMLCheckConfig_18R4172> CheckConfigs { get => m_checkConfigs; set => m_checkConfigs = value; }

        /// <summary>Reads the config from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_18R4172 Deserialize(string xmlPath)
        {
            if (!System.IO.File.Exists(xmlPath))
                return null;
            try
            {
                using (var stream = new System.IO.FileStream(xmlPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    return (XMLConfig_18R4172)new XmlSerializer(typeof(XMLConfig_18R4172)).Deserialize(stream);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        public static XMLConfig_18R4172 Deserialize()
        {
            string strFilePath = null;
            strFilePath = FilePath();
            XMLConfig_18R4172 checkConfig = Deserialize(strFilePath);
            return checkConfig;
        }
        public static bool Serialize(string xmlPath, XMLConfig_18R4172 config)
        {
            if (null == config)
            {
                return false;
            }

            System.Resources.ResourceManager resourceManager = BrabeRex.SHCommonSettings.SHResourceManager;
            string strMessage = string.Format(resourceManager.GetString("Warning_NoWriteAccess"), BrabeRex.SHCommonSettings.SHConfigurationsPath);
            FileStream fs = null;
            try
            {
                System.Xml.Serialization.XmlSerializer serializer;
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(XMLConfig_18R4172));
                // FileMode.Create truncates an existing file, so a write that fails partway can
                // leave a partial file behind.
                fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write);
                serializer.Serialize(fs, config);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The handle is closed before rethrowing so the file is not left locked.
                if (null != fs)
                {
                    fs.Close();
                }
                throw ex;
            }
        }
        public static bool Serialize(XMLConfig_18R4172 config)
        {
            string strFilePath = null;
            strFilePath = FilePath();

            bool res = Serialize(strFilePath, config);

            return res;
        }
        public static string FilePath()
        {
            // No separator is inserted: a folder setting of C:\cfg\ gives
            // C:\cfg\SH_18R4172.checkcfg.
            String filepath = BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_18R4172" + ".checkcfg";
            return filepath;
        }
    }
}
