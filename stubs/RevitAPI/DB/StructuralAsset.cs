// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.StructuralAsset, written from the add-ins' calls.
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
    public class StructuralAsset : APIObject
    {
        public StructuralAsset(string name, StructuralAssetClass assetClass) { Name = name; StructuralAssetClass = assetClass; }
        public string Name { get; set; }
        public StructuralAssetClass StructuralAssetClass { get; }
        public double Density { get; set; }
        public StructuralBehavior Behavior { get; set; } = StructuralBehavior.Isotropic;
    }
}
