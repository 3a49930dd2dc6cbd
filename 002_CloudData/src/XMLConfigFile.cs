/*
 * Gives each settings class static Deserialize and Serialize methods by deriving from this generic
 * base with itself as T. A new XmlSerializer is created on every call. Deserialize catches every
 * exception, so a missing file, a locked file and malformed XML all return the same null.
 * Serialize opens the file with FileMode.Create, which overwrites an existing file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CloudData
{
    /// <summary>
    /// Reads and writes a settings class as an XML file with XmlSerializer. Deserialize gives null
    /// when the file is missing or unreadable; Serialize gives false when the file can't be written.
    /// </summary>
    public class XMLConfigFile<T> where T : class
    {
        public static T Deserialize(string xmlPath)
        {
            try
            {
                using (FileStream stream = new FileStream(xmlPath, FileMode.Open, FileAccess.Read))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool Serialize(T config, string xmlPath)
        {
            if (config == null) return false;
            try
            {
                using (FileStream stream = new FileStream(xmlPath, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, config);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public partial class XMLModelPaths : XMLConfigFile<XMLModelPaths> { }
    public partial class XMLUserPaths : XMLConfigFile<XMLUserPaths> { }
    public partial class CloudUserConfig : XMLConfigFile<CloudUserConfig> { }
    public partial class CloudXMLMaterialConfig : XMLConfigFile<CloudXMLMaterialConfig> { }
    public partial class XMLPipelineMaterialConfig : XMLConfigFile<XMLPipelineMaterialConfig> { }
    public partial class XMLConfig_GB50017 : XMLConfigFile<XMLConfig_GB50017> { }
    public partial class XMLConfig_03S402 : XMLConfigFile<XMLConfig_03S402> { }
    public partial class XMLConfig_AllowStress : XMLConfigFile<XMLConfig_AllowStress> { }
    public partial class XMLConfig_18R4172 : XMLConfigFile<XMLConfig_18R4172> { }
}
