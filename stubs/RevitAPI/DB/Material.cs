// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Material, written from the add-ins' calls.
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
    public class Material : Element
    {
        internal Material() { }
        public Color Color { get; set; } = new Color(128, 128, 128);
        public int Transparency { get; set; }
        public string MaterialClass { get; set; } = "";
        public string MaterialCategory { get; set; } = "";
        /// <summary>
        /// Unlike Revit, which rejects a name already in use, this stub accepts duplicate material
        /// names.
        /// </summary>
        public static ElementId Create(Document document, string name) => document.AddElement(new Material { name = name, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Materials) }).Id;
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
    }
}
