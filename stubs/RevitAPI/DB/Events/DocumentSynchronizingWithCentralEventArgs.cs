// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Events.DocumentSynchronizingWithCentralEventArgs, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Events
{
    /// <summary>
    /// Carries only Document and an Options object that starts as a fresh default here, while
    /// Revit's class also gives the sync's comments and central location.
    /// </summary>
    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSynchronizingWithCentralEventArgs(Document document) : base(document) { }
        public SynchronizeWithCentralOptions Options { get; internal set; } = new SynchronizeWithCentralOptions();
    }
}
