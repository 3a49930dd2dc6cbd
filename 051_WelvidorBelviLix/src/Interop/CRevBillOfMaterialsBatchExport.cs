// BelviLix element and calculation layer (Welvidor.BelviLix): writes a project's bills of materials by its active export
// configurations: one row per set of elements with the same values, with their count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevBillOfMaterialsBatchExport
    {
        public const string ConfigFileName = "BillOfMaterialsConfigurations.xml";

        public static CRevBillOfMaterialsBatchExport instance { get; } = new CRevBillOfMaterialsBatchExport();

        /// <summary>
        /// The project's configurations from its configuration folder; a project without a file
        /// has only the default configuration. False when the file can't be read.
        /// </summary>
        public bool loadExportConfigurations(Document doc, ref CRevBillOfMaterialsExportConfigurations configs)
        {
            string path = Path.Combine(Path.GetDirectoryName(CRevDocumentUtil.getConfFilePath(doc, ConfFolderId.Config)) ?? string.Empty, ConfigFileName);
            if (!File.Exists(path))
            {
                configs = new CRevBillOfMaterialsExportConfigurations();
                configs.items.Add(new CRevBillOfMaterialsExportConfiguration());
                return true;
            }
            try
            {
                configs = CRevSerializeXmlBase.fromXmlFile<CRevBillOfMaterialsExportConfigurations>(path);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return configs?.items != null;
        }

        /// <summary>Writes the file of each active configuration; 0 when all were written, else the text id of the problem.</summary>
        public int doManualExport(UIDocument uiDoc, CRevBillOfMaterialsExportConfigurations configs)
        {
            Document doc = uiDoc.Document;
            foreach (var config in configs.items.Where(c => c.isActive))
            {
                if (string.IsNullOrEmpty(config.path))
                    return 44904;
                var rows = rowsOf(doc, config);
                var lines = new List<string> { string.Join(";", config.parameters.Concat(new[] { "Count" })) };
                lines.AddRange(rows.Select(r => string.Join(";", r.Key.Split('\u0001').Concat(new[] { r.Value.ToString() }))));
                try
                {
                    File.WriteAllLines(config.path, lines);
                }
                catch (IOException)
                {
                    return 44904;
                }
            }
            return 0;
        }

        /// <summary>The elements of the configuration's categories grouped by their values of its parameters (element's own, else its type's), counted.</summary>
        internal static SortedDictionary<string, int> rowsOf(Document doc, CRevBillOfMaterialsExportConfiguration config)
        {
            var categories = config.categories.Select(c => (BuiltInCategory)c).ToList();
            var rows = new SortedDictionary<string, int>(StringComparer.Ordinal);
            foreach (Element element in new FilteredElementCollector(doc).WherePasses(new ElementMulticategoryFilter(categories)).WhereElementIsNotElementType())
            {
                Element type = doc.GetElement(element.GetTypeId());
                var values = config.parameters.Select(name =>
                {
                    Parameter parameter = element.LookupParameter(name) ?? type?.LookupParameter(name);
                    return parameter == null ? string.Empty : CRevBOM.getParameterValue(doc, parameter);
                });
                string key = string.Join("\u0001", values);
                rows[key] = rows.TryGetValue(key, out int count) ? count + 1 : 1;
            }
            return rows;
        }
    }
}
