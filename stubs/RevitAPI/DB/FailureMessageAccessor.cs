// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FailureMessageAccessor, written from the add-ins' calls.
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
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Failing element IDs are always empty and resolutions never offered here, unlike Revit's
    /// messages.
    /// </summary>
    public class FailureMessageAccessor : APIObject
    {
        internal FailureSeverity severity; internal string description; internal FailureDefinitionId id;
        public FailureSeverity GetSeverity() => severity;
        public string GetDescriptionText() => description;
        public FailureDefinitionId GetFailureDefinitionId() => id;
        public ICollection<ElementId> GetFailingElementIds() => new List<ElementId>();
        public bool HasResolutions() => false;
        public string GetDefaultResolutionCaption() => "";
    }
}
