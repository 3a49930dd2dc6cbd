// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FamilyParameter, written from the add-ins' calls.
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
    public class FamilyParameter : APIObject
    {
        internal FamilyParameter(Definition definition, bool isInstance, StorageType storageType) { Definition = definition; IsInstance = isInstance; StorageType = storageType; }
        public Definition Definition { get; }
        public bool IsInstance { get; internal set; }
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? Guid.Empty;
        public StorageType StorageType { get; }
        public string Formula { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public bool IsReadOnly => false;
        /// <summary>
        /// This stub returns the definition's spec id, whereas Revit returns a unit id.
        /// </summary>
        public ForgeTypeId GetUnitTypeId() => Definition.GetDataType();
    }
}
