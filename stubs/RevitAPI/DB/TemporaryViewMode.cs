// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.TemporaryViewMode, written from the add-ins' calls.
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
    public enum TemporaryViewMode
    {
        None = 0, RevealHiddenElements = 1, TemporaryHideIsolate = 2, WorksharingDisplay = 3, TemporaryViewProperties = 4, PreviewFamilyVisibility = 5, RevealConstraints = 6
    }
}
