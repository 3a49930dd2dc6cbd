// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.ComponentManager, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        /// <summary>The host's ribbon: the host's own tabs and those the add-ins create.</summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
        public static IntPtr ApplicationWindow { get; set; } = IntPtr.Zero;
    }
}
