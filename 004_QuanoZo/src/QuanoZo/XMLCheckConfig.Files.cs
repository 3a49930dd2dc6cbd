using System.IO;
using System.Xml.Serialization;

namespace QuanoZo
{
    /// <summary>Reads and writes a check settings file with XmlSerializer.</summary>
    internal static class XMLCheckConfigFile
    {
        public static T Read<T>(string xmlPath) where T : class
        {
            if (!File.Exists(xmlPath))
                return null;
            try
            {
                using (var stream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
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
        /// <summary>Reads the config from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_GB50017 Deserialize(string xmlPath) => XMLCheckConfigFile.Read<XMLConfig_GB50017>(xmlPath);

        /// <summary>Reads the config of FilePath().</summary>
        public static XMLConfig_GB50017 Deserialize() => Deserialize(FilePath());

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_GB50017 config) => XMLCheckConfigFile.Write(xmlPath, config);

        public static bool Serialize(XMLConfig_GB50017 config) => Serialize(FilePath(), config);

        /// <summary>The user's file of these settings (the configurations path ends with a separator).</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_GB50017.checkcfg";
    }

    public partial class XMLConfig_03S402
    {
        /// <summary>Reads the config from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_03S402 Deserialize(string xmlPath) => XMLCheckConfigFile.Read<XMLConfig_03S402>(xmlPath);

        /// <summary>Reads the config of FilePath().</summary>
        public static XMLConfig_03S402 Deserialize() => Deserialize(FilePath());

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_03S402 config) => XMLCheckConfigFile.Write(xmlPath, config);

        public static bool Serialize(XMLConfig_03S402 config) => Serialize(FilePath(), config);

        /// <summary>The user's file of these settings (the configurations path ends with a separator).</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_03S402.checkcfg";
    }

    public partial class XMLConfig_AllowStress
    {
        /// <summary>Reads the config from xmlPath; null when the file is missing or unreadable.</summary>
        public static XMLConfig_AllowStress Deserialize(string xmlPath) => XMLCheckConfigFile.Read<XMLConfig_AllowStress>(xmlPath);

        /// <summary>Reads the config of FilePath().</summary>
        public static XMLConfig_AllowStress Deserialize() => Deserialize(FilePath());

        /// <summary>Writes the config to xmlPath; false for a null config.</summary>
        public static bool Serialize(string xmlPath, XMLConfig_AllowStress config) => XMLCheckConfigFile.Write(xmlPath, config);

        public static bool Serialize(XMLConfig_AllowStress config) => Serialize(FilePath(), config);

        /// <summary>The user's file of these settings (the configurations path ends with a separator).</summary>
        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_AllowStress.checkcfg";
    }

    public partial class XMLCheckMaterialConfig
    {
        /// <summary>The check materials of the user's file; none (an empty list) when it is missing or unreadable.</summary>
        public static XMLCheckMaterialConfig Deserialize() => XMLCheckConfigFile.Read<XMLCheckMaterialConfig>(FilePath()) ?? new XMLCheckMaterialConfig();

        public static bool Serialize(XMLCheckMaterialConfig config) => XMLCheckConfigFile.Write(FilePath(), config);

        public static string FilePath() => BrabeRex.SHCommonSettings.SHConfigurationsPath + "SH_CheckMaterial.checkcfg";
    }
}
