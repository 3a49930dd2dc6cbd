// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Creation.ItemFactoryBase, written from the add-ins' calls.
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
    public class ItemFactoryBase : IDisposable
    {
        internal readonly Autodesk.Revit.DB.Document document;
        internal ItemFactoryBase(Autodesk.Revit.DB.Document document) { this.document = document; }
        private FamilyInstance Place(XYZ location, FamilySymbol symbol, Level level, Element host, ElementId viewId)
        {
            var f = new FamilyInstance { typeId = symbol.Id, name = symbol.Name, category = symbol.Family?.FamilyCategory ?? symbol.Category, location = new LocationPoint(location, 0), levelId = level?.Id ?? ElementId.InvalidElementId, Host = host };
            if (viewId != null) f.OwnerViewId = viewId;
            foreach (var p in symbol.parameters.Where(p => p.Definition.Name.StartsWith("Instance:")).ToList()) f.parameters.Add(new Parameter(f, p.Definition, p.StorageType, p.value));
            foreach (var p in symbol.instanceParameters) f.parameters.Add(new Parameter(f, p.Definition, p.StorageType, p.value) { GUID = p.GUID });
            f.MEPModel = new MechanicalEquipment { owner = f };
            // an instance placed on a level keeps its height above it (Offset, Elevation from Level)
            if (level != null)
            {
                f.AddParameter("Offset", BuiltInParameter.RBS_OFFSET_PARAM, StorageType.Double, location.Z - level.Elevation);
                f.AddParameter("Elevation from Level", BuiltInParameter.INSTANCE_ELEVATION_PARAM, StorageType.Double, location.Z - level.Elevation);
            }
            return document.AddElement(f);
        }
        /// <summary>
        /// structuralType is ignored by every overload here, while Revit uses it to set the
        /// structural usage of the placed instance.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) => Place(location, symbol, null, null, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => Place(location, symbol, level, null, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) => Place(location, symbol, null, host, null);
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) => Place(location, symbol, level, host, null);
        /// <summary>
        /// referenceDirection is dropped and the rotation is always 0, whereas Revit turns the
        /// instance to follow that direction on the host.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType) => Place(location, symbol, null, host, null);
        public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView) => Place(origin, symbol, null, null, specView.Id);
        /// <summary>
        /// Only the line's start point is used, so the instance gets a point location; Revit places
        /// a line-based family along the whole line.
        /// </summary>
        public FamilyInstance NewFamilyInstance(Line line, FamilySymbol symbol, View specView) => Place(line.GetEndPoint(0), symbol, null, null, specView.Id);
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            ModelCurve c = geometryCurve is Line ? new ModelLine() : geometryCurve is Arc ? (ModelCurve)new ModelArc() : new ModelCurve();
            c.location = new LocationCurve(geometryCurve); c.SketchPlane = sketchPlane; c.category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            return document.AddElement(c);
        }
        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            DetailCurve c = geometryCurve is Line ? new DetailLine() : new DetailCurve();
            c.location = new LocationCurve(geometryCurve); c.OwnerViewId = view.Id; c.category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            return document.AddElement(c);
        }
        public Dimension NewDimension(View view, Line line, ReferenceArray references) => NewDimension(view, line, references, null);
        public Dimension NewDimension(View view, Line line, ReferenceArray references, DimensionType dimensionType)
        {
            var d = new Dimension { Curve = line, References = references, OwnerViewId = view.Id, typeId = dimensionType?.Id ?? ElementId.InvalidElementId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Dimensions) };
            if (references.Size == 2)
            {
                XYZ P(Reference r) { var e = document.GetElement(r); return e?.Location is LocationPoint lp ? lp.Point : e?.Location is LocationCurve lc ? lc.Curve.Evaluate(0.5, true) : r.GlobalPoint; }
                var a = P(references.get_Item(0)); var b = P(references.get_Item(1));
                if (a != null && b != null) d.Value = Math.Abs((b - a).DotProduct(line.Direction));
            }
            return document.AddElement(d);
        }
        /// <summary>
        /// reference, bend and hasLeader are ignored and the value is simply refPt.Z, whereas Revit
        /// reads the elevation from the referenced geometry and draws the leader when asked.
        /// </summary>
        public SpotDimension NewSpotElevation(View view, Reference reference, XYZ origin, XYZ bend, XYZ end, XYZ refPt, bool hasLeader)
            => document.AddElement(new SpotDimension { OwnerViewId = view.Id, Value = refPt.Z, Curve = Line.CreateBound(origin, end.IsAlmostEqualTo(origin) ? origin + XYZ.BasisX : end) });
        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            // a new group has a type of its own, named as Revit names it
            var type = document.AddElement(new GroupType { name = "Group " + (document.elements.Values.OfType<GroupType>().Count() + 1), category = document.Settings.Categories.get_Item(BuiltInCategory.OST_IOSModelGroups) });
            var g = new Group { typeId = type.Id, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_IOSModelGroups) };
            document.AddElement(g);
            foreach (var id in elementIds) { var e = document.GetElement(id); if (e != null) { e.GroupId = g.Id; g.members.Add(id); } }
            return g;
        }
        /// <summary>
        /// Only the group element is added, with no members, whereas Revit also places copies of
        /// the group type's member elements.
        /// </summary>
        public Group PlaceGroup(XYZ location, GroupType groupType)
            => document.AddElement(new Group { typeId = groupType.Id, location = new LocationPoint(location, 0), category = document.Settings.Categories.get_Item(BuiltInCategory.OST_IOSModelGroups) });
        public void Dispose() { }
    }
}
