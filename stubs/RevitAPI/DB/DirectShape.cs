// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectShape, written from the add-ins' calls.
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
    public class DirectShape : Element
    {
        internal readonly List<GeometryObject> shape = new List<GeometryObject>();
        internal DirectShape() { }
        public string ApplicationId { get; set; } = "";
        public ElementId TypeId => GetTypeId();
        public string ApplicationDataId { get; set; } = "";
        public static DirectShape CreateElement(Document document, ElementId categoryId)
            => document.AddElement(new DirectShape { category = Category.GetCategory(document, categoryId) });
        /// <summary>
        /// The stub takes the list without checking it, while Revit rejects a shape that fails its
        /// geometry validation.
        /// </summary>
        public void SetShape(IList<GeometryObject> shape) { this.shape.Clear(); this.shape.AddRange(shape); Document?.Change(this, "shape", () => { }); }
        public void AppendShape(IList<GeometryObject> shape) { this.shape.AddRange(shape); Document?.Change(this, "shape", () => { }); }
        public static bool IsValidCategoryId(ElementId categoryId, Document document) => Category.GetCategory(document, categoryId) != null;
        public void SetName(string name) => Name = name;
        public bool IsValidGeometry(GeometryObject geometry) => geometry is Solid || geometry is Mesh || geometry is Curve;
        public bool IsValidShape(IList<GeometryObject> shape) => shape.All(IsValidGeometry);
    }
}
