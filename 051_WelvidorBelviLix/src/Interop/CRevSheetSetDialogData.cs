// BelviLix element and calculation layer (Welvidor.BelviLix): what the sheet set dialog hands the sheet manager: the sheet set to make and the project's sheets.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevSheetSetDialogData
    {
        public CRevSheetSetData sheetSetData { get; set; } = new CRevSheetSetData();

        /// <summary>The project's sheets.</summary>
        public List<ViewSheet> sheets { get; set; } = new List<ViewSheet>();
    }
}
