// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>The outcome of a data import: the counts of changed and unchanged elements and of errors, and the table of each element's old and new values.</summary>
    public class CRevDataUpdateInfo
    {
        public int changedElements { get; set; }

        public int unChangedElements { get; set; }

        public int errors { get; set; }

        public DataTable updateInfoTable { get; set; }
    }
}
