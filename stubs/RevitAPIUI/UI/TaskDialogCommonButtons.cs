// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.TaskDialogCommonButtons, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32
    }
}
