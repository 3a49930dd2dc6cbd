// BelviLix element and calculation layer (Welvidor.BelviLix): exports a project to IFC by each of its active IFC export
// configurations (read from the project's configuration folder), logging each export beside its file.
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public class CRevIfcBatchExport
    {
        public const string ConfigFileName = "IfcExportConfigurations.xml";

        public static CRevIfcBatchExport instance { get; } = new CRevIfcBatchExport();

        /// <summary>The project's IFC export configurations; false when the project has no configuration file or it can't be read.</summary>
        public bool loadExportConfigurations(Document doc, ref CRevIFCExportConfigurations configs)
        {
            string path = Path.Combine(Path.GetDirectoryName(CRevDocumentUtil.getConfFilePath(doc, ConfFolderId.Config)) ?? string.Empty, ConfigFileName);
            if (!File.Exists(path))
                return false;
            try
            {
                configs = CRevSerializeXmlBase.fromXmlFile<CRevIFCExportConfigurations>(path);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return configs?.items != null;
        }

        /// <summary>Runs every active configuration; 0 when all were written, else the text id of the problem.</summary>
        public int doManualExport(UIApplication uiApp, Document doc)
        {
            CRevIFCExportConfigurations configs = null;
            if (!loadExportConfigurations(doc, ref configs) || !configs.items.Any(c => c.isActive))
                return 44902;
            int result = 0;
            foreach (var config in configs.items.Where(c => c.isActive))
            {
                var options = new IFCExportOptions { FileVersionName = config.fileVersion };
                if (!string.IsNullOrEmpty(config.viewName))
                {
                    var view = new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().FirstOrDefault(v => !v.IsTemplate && v.Name == config.viewName);
                    if (view == null)
                    {
                        result = 44904;
                        continue;
                    }
                    options.FilterViewId = view.Id;
                }
                string name = string.IsNullOrEmpty(config.fileName) ? doc.Title : config.fileName;
                bool exported = doc.Export(config.path, name, options);
                File.AppendAllText(Path.Combine(config.path, name + ".log"), $"{DateTime.Now:s} {config.name}: {(exported ? "exported" : "failed")}{Environment.NewLine}");
                if (!exported)
                    result = 44904;
            }
            return result;
        }
    }
}
