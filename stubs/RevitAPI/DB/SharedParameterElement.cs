// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SharedParameterElement, written from the add-ins' calls.
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>A shared parameter known to the model: its GUID and its definition.</summary>
    public class SharedParameterElement : Element
    {
        internal Definition definition;

        public Guid GuidValue { get; internal set; }

        public Definition GetDefinition() => definition;
    }
}
