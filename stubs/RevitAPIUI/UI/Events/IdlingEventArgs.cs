// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Events.IdlingEventArgs, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : RevitAPISingleEventArgs
    {
        internal IdlingEventArgs() { }
        /// <summary>Set when a handler asks Revit to raise Idling again at once.</summary>
        internal bool RaiseWithoutDelay;
        public void SetRaiseWithoutDelay() => RaiseWithoutDelay = true;
    }
}
