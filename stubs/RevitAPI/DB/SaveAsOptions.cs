// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SaveAsOptions, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class SaveAsOptions : APIObject
    {
        public bool OverwriteExistingFile { get; set; }
        public bool Compact { get; set; }
        public int MaximumBackups { get; set; } = 3;
        internal WorksharingSaveAsOptions worksharing;
        public void SetWorksharingOptions(WorksharingSaveAsOptions worksharingOptions) => worksharing = worksharingOptions;
    }
}
