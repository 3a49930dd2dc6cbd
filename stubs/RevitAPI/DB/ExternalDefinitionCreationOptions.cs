// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExternalDefinitionCreationOptions, written from the add-ins' calls.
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
    /// <summary>
    /// Carries the settings for a new shared-parameter definition; Visible and UserModifiable start
    /// true.
    /// </summary>
    public class ExternalDefinitionCreationOptions : APIObject
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType) { Name = name; Type = dataType; }
        public string Name { get; set; }
        public ForgeTypeId Type { get; set; }
        public Guid GUID { get; set; }
        public string Description { get; set; }
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
    }
}
