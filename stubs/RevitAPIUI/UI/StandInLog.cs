// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.StandInLog, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    internal static class StandInLog
    {
        internal static System.IO.TextWriter Output { get; set; } = Console.Out;
        internal static readonly List<string> Lines = new List<string>();
        internal static void Write(string line) { Lines.Add(line); Output?.WriteLine(line); }
    }
}
