// The add-in's settings (the options, Welvidor.BelviLix): what the options dialog saves and the add-in reads back,
// kept as XML in the user's data folder of the add-in.
using System.IO;
using System.Xml.Serialization;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix
{
    public class CRevAppSettings
    {
        /// <summary>The data folder (family templates and design files); empty for the one installed with the add-in.</summary>
        public string dataFolder { get; set; }

        public static string filePath() => Path.Combine(CRevAppUtils.applicationDataFolder(), "Settings.xml");

        /// <summary>The saved settings, else (no file, or one that does not read) the defaults.</summary>
        public static CRevAppSettings load()
        {
            return (File.Exists(filePath()) ? CRevSerializeXmlBase.fromXmlFile<CRevAppSettings>(filePath()) : null) ?? new CRevAppSettings();
        }

        public void save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath()));
            using (var stream = File.Create(filePath()))
            {
                new XmlSerializer(typeof(CRevAppSettings)).Serialize(stream, this);
            }
        }
    }
}
