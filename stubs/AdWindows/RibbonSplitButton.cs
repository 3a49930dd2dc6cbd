// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonSplitButton, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonSplitButton : RibbonListButton
    {
    }
}
