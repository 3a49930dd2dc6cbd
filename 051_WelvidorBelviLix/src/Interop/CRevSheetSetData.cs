// BelviLix element and calculation layer (Welvidor.BelviLix): a set of sheets to make from one template sheet.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevSheetSetData
    {
        public ViewSheet templateSheet { get; set; }

        /// <summary>The template sheet's own data (its panel code, when it is a switchboard schematic).</summary>
        public CRevSheetData templateSheetData { get; set; } = new CRevSheetData();

        public List<CRevSheetData> newSheetsData { get; set; } = new List<CRevSheetData>();
    }
}
