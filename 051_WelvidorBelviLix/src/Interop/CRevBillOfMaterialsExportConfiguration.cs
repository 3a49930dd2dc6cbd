// BelviLix element and calculation layer (Welvidor.BelviLix): one bill of materials export of a project: the categories
// listed, the parameters that make its columns, and the file it is written to.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevBillOfMaterialsExportConfiguration
    {
        /// <summary>The name of the configuration a project has before the user defines any.</summary>
        public static string defaultConfName => "Default";

        public string name { get; set; } = defaultConfName;

        public bool isActive { get; set; } = true;

        /// <summary>The file written (semicolon-separated text).</summary>
        public string path { get; set; } = string.Empty;

        /// <summary>The built-in categories' numbers.</summary>
        public List<int> categories { get; set; } = new List<int>();

        /// <summary>The parameters' names, one column each.</summary>
        public List<string> parameters { get; set; } = new List<string>();
    }

    public class CRevBillOfMaterialsExportConfigurations : CRevSerializeXmlBase
    {
        public List<CRevBillOfMaterialsExportConfiguration> items { get; set; } = new List<CRevBillOfMaterialsExportConfiguration>();
    }
}
