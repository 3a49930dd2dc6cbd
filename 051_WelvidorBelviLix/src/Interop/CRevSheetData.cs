// BelviLix element and calculation layer (Welvidor.BelviLix): one sheet of a sheet set: its name, number, views and parameter values.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevSheetData
    {
        public string sheetName { get; set; } = "";

        public string sheetNumber { get; set; } = "";

        /// <summary>The switchboard's panel code of a switchboard schematic sheet, else empty.</summary>
        public string mcPanelCode { get; set; } = "";

        /// <summary>The views placed on the sheet.</summary>
        public List<ElementId> viewsData { get; set; } = new List<ElementId>();

        /// <summary>Values of the sheet's parameters, by parameter name.</summary>
        public Dictionary<string, string> parameterValueMapping { get; set; } = new Dictionary<string, string>();
    }
}
