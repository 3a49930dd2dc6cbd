// BelviLix element and calculation layer (Welvidor.BelviLix): one IFC export of a project: where the file goes, its schema
// and the view whose elements are exported (all model elements when none is named).
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevIFCExportConfiguration
    {
        /// <summary>The name of the configuration a project has before the user defines any.</summary>
        public static string defaultConfName => "Default";

        public string name { get; set; } = defaultConfName;

        public bool isActive { get; set; } = true;

        /// <summary>The folder the file is written to.</summary>
        public string path { get; set; } = string.Empty;

        /// <summary>The file's name; the project's name when empty.</summary>
        public string fileName { get; set; } = string.Empty;

        public string fileVersion { get; set; } = "IFC2X3";

        public string viewName { get; set; } = string.Empty;
    }

    public class CRevIFCExportConfigurations : CRevSerializeXmlBase
    {
        public List<CRevIFCExportConfiguration> items { get; set; } = new List<CRevIFCExportConfiguration>();
    }
}
