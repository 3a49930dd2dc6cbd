// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.AddInId, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class AddInId : IEquatable<AddInId>
    {
        public AddInId(Guid val) { GUID = val; }
        public Guid GUID { get; }
        /// <summary>
        /// Always gives an empty name here, where Revit returns the name the add-in was registered
        /// with.
        /// </summary>
        public string GetAddInName() => "";
        public Guid GetGUID() => GUID;
        public bool Equals(AddInId other) => other != null && other.GUID == GUID;
        public override bool Equals(object obj) => Equals(obj as AddInId);
        public override int GetHashCode() => GUID.GetHashCode();
    }
}
