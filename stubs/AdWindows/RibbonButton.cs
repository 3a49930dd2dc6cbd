// Stand-in for the host ribbon library (Autodesk.Windows) (host program, not served): Autodesk.Windows.RibbonButton, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public class RibbonButton : RibbonItem
    {
        /// <summary>What a click on the button runs; the host gives each of its buttons one.</summary>
        public System.Windows.Input.ICommand CommandHandler { get; set; }
    }
}
