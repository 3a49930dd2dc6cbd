// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Events.FileExportingEventArgs, written from the add-ins' calls.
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
    public class FileExportingEventArgs : RevitAPIPreDocEventArgs
    {
        internal FileExportingEventArgs(Document document, string path) : base(document) { Path = path; }
        public string Path { get; }
        public ImportExportFileFormat Format { get; internal set; }
    }
}
