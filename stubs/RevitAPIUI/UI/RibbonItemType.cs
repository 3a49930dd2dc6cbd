// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonItemType, written from the add-ins' calls.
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
    public enum RibbonItemType
    {
        PushButton = 0, PulldownButton = 1, SplitButton = 2, ToggleButton = 3, RadioButtonGroup = 4, ComboBoxMember = 5, ComboBox = 6, TextBox = 7
    }
}
