// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BuiltInFailures, written from the add-ins' calls.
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
    public static class BuiltInFailures
    {
        public static class OverlapFailures
        {
            public static FailureDefinitionId DuplicateInstances { get; } = new FailureDefinitionId(new Guid("5f4a1c10-0000-4000-8000-000000000001"));
            public static FailureDefinitionId SpaceSeparationLinesOverlap { get; } = new FailureDefinitionId(new Guid("5f4a1c10-0000-4000-8000-000000000002"));
        }
        public static class DimensionFailures
        {
            public static FailureDefinitionId SpotElevationMissesReference { get; } = new FailureDefinitionId(new Guid("5f4a1c10-0000-4000-8000-000000000003"));
        }
        public static class GeneralFailures
        {
            public static FailureDefinitionId DuplicateValue { get; } = new FailureDefinitionId(new Guid("5f4a1c10-0000-4000-8000-000000000004"));
        }
        public static class CopyPasteFailures
        {
            public static FailureDefinitionId ElementRenamedOnPaste { get; } = new FailureDefinitionId(new Guid("5f4a1c10-0000-4000-8000-000000000005"));
        }
    }
}
