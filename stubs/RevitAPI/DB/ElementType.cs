// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementType, written from the add-ins' calls.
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
    public partial class ElementType : Element
    {
        /// <summary>A family type's family's name, which follows the family's renaming.</summary>
        public string FamilyName => (this as FamilySymbol)?.Family?.Name ?? "";
        public bool CanBeDeleted => true;
        /// <summary>
        /// No check for a name already in use; Revit throws an ArgumentException for such a name.
        /// </summary>
        public virtual ElementType Duplicate(string name)
        {
            var copy = (ElementType)MemberwiseCloneElement();
            copy.name = name;
            Document.AddElement(copy);
            return copy;
        }
        internal Element MemberwiseCloneElement()
        {
            var copy = (Element)MemberwiseClone();
            typeof(Element).GetField("parameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(copy, new List<Parameter>());
            foreach (var p in parameters) copy.parameters.Add(new Parameter(copy, p.Definition, p.StorageType, p.value));
            copy.UniqueId = Guid.NewGuid().ToString();
            return copy;
        }
    }
}
