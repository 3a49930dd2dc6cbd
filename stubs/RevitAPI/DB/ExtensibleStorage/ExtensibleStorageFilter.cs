// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.ExtensibleStorageFilter, written from the add-ins' calls.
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
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class ExtensibleStorageFilter : ElementQuickFilter
    {
        private readonly Guid schemaGuid;
        public ExtensibleStorageFilter(Guid schemaGuid) : base(false) { this.schemaGuid = schemaGuid; }
        internal override bool Test(Element element) => element.entities.ContainsKey(schemaGuid);
    }
}
