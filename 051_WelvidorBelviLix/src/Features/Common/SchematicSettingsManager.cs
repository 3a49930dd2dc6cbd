using System.IO;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// The schematic settings of a project, read from BelviLix_Schematic_Settings.xml beside the
    /// project file; the defaults where the project has none (or is not saved yet).
    /// </summary>
    public static class SchematicSettingsManager
    {
        public const string SettingsFileName = "BelviLix_Schematic_Settings.xml";

        public static SchematicSettingsDefinition GetSettings(Document document)
        {
            string folder = string.IsNullOrEmpty(document?.PathName) ? null : Path.GetDirectoryName(document.PathName);
            SchematicSettingsDefinition settings = folder == null
                ? null
                : SerializeXmlBase.FromXmlFile<SchematicSettingsDefinition>(Path.Combine(folder, SettingsFileName));
            return settings ?? new SchematicSettingsDefinition();
        }
    }
}
