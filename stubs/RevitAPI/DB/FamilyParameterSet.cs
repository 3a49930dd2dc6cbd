// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyParameterSet, written from the add-ins' calls.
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
    public class FamilyParameterSet : APIObject, IEnumerable
    {
        private readonly List<FamilyParameter> items = new List<FamilyParameter>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        /// <summary>
        /// This stub always returns true and keeps duplicates, whereas Revit returns false for an
        /// item already in the set.
        /// </summary>
        public bool Insert(FamilyParameter item) { items.Add(item); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
