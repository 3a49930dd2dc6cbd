// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Document's IFC export. Revit's exporter isn't
// rebuilt: the stand-in writes a plain IFC (STEP) file with one building element proxy per model element.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public bool Export(string folder, string name, IFCExportOptions options)
        {
            Directory.CreateDirectory(folder);
            var elements = (options.FilterViewId != null && options.FilterViewId != ElementId.InvalidElementId
                ? new FilteredElementCollector(this, options.FilterViewId) : new FilteredElementCollector(this))
                .WhereElementIsNotElementType().Where(e => e.Category != null).ToList();
            var text = new StringBuilder();
            text.AppendLine("ISO-10303-21;");
            text.AppendLine("HEADER;");
            text.AppendLine("FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');");
            text.AppendLine($"FILE_NAME('{name}','',(''),(''),'','','');");
            text.AppendLine($"FILE_SCHEMA(('{options.FileVersionName}'));");
            text.AppendLine("ENDSEC;");
            text.AppendLine("DATA;");
            int line = 1;
            foreach (var element in elements)
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "#{0}=IFCBUILDINGELEMENTPROXY('{1}',$,'{2}','{3}',$,$,$,$,$);",
                    line++, element.UniqueId, (element.Name ?? string.Empty).Replace("'", "''"), element.Category.Name.Replace("'", "''")));
            text.AppendLine("ENDSEC;");
            text.AppendLine("END-ISO-10303-21;");
            string fileName = name.EndsWith(".ifc", System.StringComparison.OrdinalIgnoreCase) ? name : name + ".ifc";
            File.WriteAllText(Path.Combine(folder, fileName), text.ToString());
            return true;
        }
    }
}
