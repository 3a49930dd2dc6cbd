// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SynchronizeWithCentralOptions, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class SynchronizeWithCentralOptions : APIObject
    {
        public string Comment { get; set; } = "";
        public bool SaveLocalBefore { get; set; }
        public bool SaveLocalAfter { get; set; }
    }
}
