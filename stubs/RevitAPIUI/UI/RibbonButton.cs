// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonButton, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data) : base(data) { Image = data.Image; LargeImage = data.LargeImage; }
        public System.Windows.Media.ImageSource Image { get; set; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
    }
}
