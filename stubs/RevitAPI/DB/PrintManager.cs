// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.PrintManager, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class PrintManager : APIObject
    {
        public bool PrintToFile { get; set; }
        public string PrintToFileName { get; set; } = "";
        public void Apply() { }
    }
}
