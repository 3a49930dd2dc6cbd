// BelviLix element and calculation layer (Welvidor.BelviLix): the switchboard schematic sheets: the sheets new ones are made from, and the sheet creation settings kept in the project.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public static partial class CRevSwbSchematicSheets
    {
        /// <summary>
        /// The sheets of the project a schematic sheet can be made from: one list for the title sheet
        /// (returned), and the same sheets for the feeder block and data block sheets.
        /// </summary>
        public static List<SimpleItemVM> getSheetTemplates(Document document, List<string> panels, ref List<SimpleItemVM> feederBlockTemplates, ref List<SimpleItemVM> dataBlockTemplates)
        {
            var sheets = new FilteredElementCollector(document).OfClass(typeof(ViewSheet)).Cast<ViewSheet>().OrderBy(s => s.Name).ToList();
            feederBlockTemplates.AddRange(sheets.Select(s => new SimpleItemVM(s.Name, s.Id.Value)));
            dataBlockTemplates.AddRange(sheets.Select(s => new SimpleItemVM(s.Name, s.Id.Value)));
            return sheets.Select(s => new SimpleItemVM(s.Name, s.Id.Value)).ToList();
        }

        /// <summary>The settings saved under the key in the project information, or null when none are.</summary>
        public static SchematicSheetCreationSettings readSheetCreationSettings(Document document, string keyName)
        {
            var text = new CRevElementSettings(document.ProjectInformation).value(keyName);
            return string.IsNullOrEmpty(text) ? null : SerializeXmlBase.FromXmlString<SchematicSheetCreationSettings>(text);
        }

        /// <summary>Saves the settings under the key in the project information.</summary>
        public static void saveSheetCreationSettings(Document document, string keyName, SchematicSheetCreationSettings settings)
        {
            if (!settings.SaveToString(out string text)) return;
            var store = new CRevElementSettings(document.ProjectInformation);
            store.setValue(keyName, text);
            store.save(keyName);
        }
    }
}
