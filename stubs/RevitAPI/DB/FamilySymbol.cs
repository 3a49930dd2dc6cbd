// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilySymbol, written from the add-ins' calls.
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
    public class FamilySymbol : ElementType
    {
        internal ElementId familyId = ElementId.InvalidElementId;
        internal FamilySymbol() { }
        /// <summary>The family's instance parameters with this type's values, which its new instances take.</summary>
        internal readonly List<Parameter> instanceParameters = new List<Parameter>();
        public Family Family => Document?.GetElement(familyId) as Family;
        public bool IsActive { get; internal set; } = true;
        public void Activate() => IsActive = true;
        public override ElementType Duplicate(string name) => base.Duplicate(name);
    }
}
