using System.IO;
using System.Xml.Serialization;

namespace QuanoZo
{
    /// <summary>The check configs' files: XML under the configurations path, one per design code and one for the check materials.</summary>
    static class CheckConfigFile
    {
        public static T Read<T>(string xmlPath) where T : class
        {
            if (!File.Exists(xmlPath))
                return null;
            try
            {
                using (var stream = File.OpenRead(xmlPath))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
        }

        public static bool Write<T>(string xmlPath, T config) where T : class
        {
            if (config == null)
                return false;
            using (var stream = new FileStream(xmlPath, FileMode.Create, FileAccess.Write))
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            return true;
        }
    }

    public partial class XMLConfig_GB50017
    {
        /// <summary>The config of SH_GB50017.checkcfg beside the other settings.</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_GB50017.checkcfg";

        public static XMLConfig_GB50017 Deserialize() => Deserialize(FilePath());

        /// <summary>The config read from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_GB50017 Deserialize(string xmlPath) => CheckConfigFile.Read<XMLConfig_GB50017>(xmlPath);

        public static bool Serialize(XMLConfig_GB50017 config) => Serialize(FilePath(), config);

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_GB50017 config) => CheckConfigFile.Write(xmlPath, config);
    }

    public partial class XMLConfig_03S402
    {
        /// <summary>The config of SH_03S402.checkcfg beside the other settings.</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_03S402.checkcfg";

        public static XMLConfig_03S402 Deserialize() => Deserialize(FilePath());

        /// <summary>The config read from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_03S402 Deserialize(string xmlPath) => CheckConfigFile.Read<XMLConfig_03S402>(xmlPath);

        public static bool Serialize(XMLConfig_03S402 config) => Serialize(FilePath(), config);

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_03S402 config) => CheckConfigFile.Write(xmlPath, config);
    }

    public partial class XMLConfig_AllowStress
    {
        /// <summary>The config of SH_AllowStress.checkcfg beside the other settings.</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_AllowStress.checkcfg";

        public static XMLConfig_AllowStress Deserialize() => Deserialize(FilePath());

        /// <summary>The config read from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_AllowStress Deserialize(string xmlPath) => CheckConfigFile.Read<XMLConfig_AllowStress>(xmlPath);

        public static bool Serialize(XMLConfig_AllowStress config) => Serialize(FilePath(), config);

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_AllowStress config) => CheckConfigFile.Write(xmlPath, config);
    }

    public partial class XMLCheckMaterialConfig
    {
        /// <summary>The config of SH_CheckMaterial.checkcfg beside the other settings.</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_CheckMaterial.checkcfg";

        public static XMLCheckMaterialConfig Deserialize() => Deserialize(FilePath());

        /// <summary>The config read from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLCheckMaterialConfig Deserialize(string xmlPath) => CheckConfigFile.Read<XMLCheckMaterialConfig>(xmlPath);

        public static bool Serialize(XMLCheckMaterialConfig config) => Serialize(FilePath(), config);

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLCheckMaterialConfig config) => CheckConfigFile.Write(xmlPath, config);
    }
}
