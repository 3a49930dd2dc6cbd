// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.Events.BeforeExecutedEventArgs, written from the add-ins' calls.
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class BeforeExecutedEventArgs : EventArgs
    {
        public BeforeExecutedEventArgs(Document activeDocument, RevitCommandId commandId) { ActiveDocument = activeDocument; CommandId = commandId; }
        public Document ActiveDocument { get; }
        public RevitCommandId CommandId { get; }
        public bool Cancel { get; set; }
    }
}
