// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.FieldBuilder, written from the add-ins' calls.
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
    /// <summary>
    /// Writes documentation, spec and sub-schema GUID straight onto its Field with no checks, while
    /// Revit rejects a spec that does not suit the field's value type.
    /// </summary>
    public class FieldBuilder : IDisposable
    {
        internal readonly Field field;
        internal FieldBuilder(Field field) { this.field = field; }
        public FieldBuilder SetDocumentation(string documentation) { field.Documentation = documentation; return this; }
        public FieldBuilder SetSpec(ForgeTypeId specTypeId) { field.spec = specTypeId; return this; }
        public FieldBuilder SetSubSchemaGUID(Guid guid) { field.SubSchemaGUID = guid; return this; }
        public void Dispose() { }
    }
}
