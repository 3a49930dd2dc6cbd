// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Creation.FamilyInstanceCreationData, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.Creation
{
    public class FamilyInstanceCreationData
    {
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, StructuralType structuralType) { Location = location; Symbol = symbol; StructuralType = structuralType; }
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) : this(location, symbol, structuralType) { Level = level; }
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) : this(location, symbol, structuralType) { Host = host; }
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) : this(location, symbol, structuralType) { Host = host; Level = level; }
        /// <summary>
        /// Host is stored but NewFamilyInstances2 never reads it and places each instance by level
        /// or location alone, unlike Revit, which creates the instance on its host.
        /// </summary>
        internal XYZ Location; internal FamilySymbol Symbol; internal StructuralType StructuralType; internal Level Level; internal Element Host;
    }
}
