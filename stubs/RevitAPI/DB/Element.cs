// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Element, written from the add-ins' calls.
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
    public partial class Element : IDisposable
    {
        internal readonly List<Parameter> parameters = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        internal ElementId typeId = ElementId.InvalidElementId;
        internal ElementId levelId = ElementId.InvalidElementId;
        internal Category category;
        internal string name = "";
        internal Location location;
        internal bool deleted;
        protected Element() { }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();
        public bool IsValidObject => !deleted;
        public virtual string Name
        {
            get => name;
            set { var old = name; Document?.Change(this, "Name", () => name = old); name = value; }
        }
        public Category Category => category;
        public ElementId LevelId => levelId;
        public Location Location => location;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;
        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;
        public bool Pinned { get; set; }
        public ParameterSet Parameters { get { var set = new ParameterSet(); foreach (var p in parameters) set.Insert(p); return set; } }
        public IList<Parameter> GetOrderedParameters() => parameters.ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId) => parameters.FirstOrDefault(p => p.Definition.builtIn == parameterId) ?? OwnParameter(parameterId);
        /// <summary>A built-in parameter that every element of its kind has, made when first asked (a view's display style, a room's name).</summary>
        internal virtual Parameter OwnParameter(BuiltInParameter parameterId) => null;
        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid) ?? BoundParameter(guid);
        public Parameter get_Parameter(Definition definition) => parameters.FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition.Name);
        public Parameter LookupParameter(string name) => parameters.FirstOrDefault(p => p.Definition.Name == name) ?? BoundParameter(name);
        public IList<Parameter> GetParameters(string name) => parameters.Where(p => p.Definition.Name == name).ToList();
        public ElementId GetTypeId() => typeId;
        public ElementId ChangeTypeId(ElementId typeId) { var old = this.typeId; Document?.Change(this, "Type", () => this.typeId = old); this.typeId = typeId; return Id; }
        public bool IsHidden(View view) => view != null && view.hidden.Contains(Id);
        /// <summary>
        /// Always true in this stub, unlike Revit, which checks whether the element can be hidden
        /// in that view.
        /// </summary>
        public bool CanBeHidden(View view) => true;
        /// <summary>The box of an element's solid: given by the model file (box=), or a curve element's curve
        /// grown by half its diameter, width or height. The stand-in keeps solids as boxes.</summary>
        internal BoundingBoxXYZ shapeBox;
        internal BoundingBoxXYZ ShapeBox()
        {
            if (shapeBox != null) return shapeBox;
            if (!(location is LocationCurve lc)) return null;
            double Size(BuiltInParameter p) => get_Parameter(p)?.AsDouble() ?? 0;
            double d = Math.Max(Math.Max(Size(BuiltInParameter.RBS_CURVE_DIAMETER_PARAM), Size(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER)),
                Math.Max(Size(BuiltInParameter.RBS_CURVE_WIDTH_PARAM), Size(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)));
            if (d <= 0) return null;
            var pts = lc.Curve.Tessellate();
            var r = new XYZ(d / 2, d / 2, d / 2);
            return new BoundingBoxXYZ { Min = new XYZ(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)) - r, Max = new XYZ(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)) + r };
        }
        /// <summary>
        /// The view argument is ignored here. An element with no box shape but a point location
        /// gets a zero-size box at that point. Revit instead bounds the element's real geometry
        /// and, when given a view, its extent in that view.
        /// </summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view)
        {
            var shape = ShapeBox();
            if (shape != null) return new BoundingBoxXYZ { Min = shape.Min, Max = shape.Max };
            if (location is LocationPoint lp) return new BoundingBoxXYZ { Min = lp.Point, Max = lp.Point };
            if (location is LocationCurve lc)
            {
                var pts = lc.Curve.Tessellate();
                return new BoundingBoxXYZ { Min = new XYZ(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)), Max = new XYZ(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)) };
            }
            return null;
        }
        /// <summary>
        /// Only ComputeReferences is read from the options. The result holds at most one box-shaped
        /// solid, unlike Revit, which returns the element's actual geometry.
        /// </summary>
        public GeometryElement get_Geometry(Options options)
        {
            var geometry = new GeometryElement();
            var box = ShapeBox();
            if (box != null)
            {
                var d = box.Max - box.Min;
                var solid = new Solid { box = new BoundingBoxXYZ { Min = box.Min, Max = box.Max }, volume = d.X * d.Y * d.Z }.WithBoxFaces();
                // a face asked with references refers to its element
                if (options?.ComputeReferences == true) foreach (var face in solid.faces) face.Reference = new Reference(this);
                geometry.objects.Add(solid);
            }
            return geometry;
        }
        public Entity GetEntity(Schema schema) => entities.TryGetValue(schema.GUID, out var e) ? new Entity(e) : new Entity();
        public void SetEntity(Entity entity)
        {
            var guid = entity.Schema.GUID;
            var had = entities.TryGetValue(guid, out var old);
            Document?.Change(this, "Entity " + entity.Schema.SchemaName, () => { if (had) entities[guid] = old; else entities.Remove(guid); });
            entities[guid] = new Entity(entity);
        }
        public bool DeleteEntity(Schema schema)
        {
            if (!entities.TryGetValue(schema.GUID, out var old)) return false;
            Document?.Change(this, "Entity " + schema.SchemaName, () => entities[schema.GUID] = old);
            return entities.Remove(schema.GUID);
        }
        public IList<Guid> GetEntitySchemaGuids() => entities.Keys.ToList();
        public ICollection<ElementId> GetDependentElements(ElementFilter filter) => Document.elements.Values.Where(e => e.OwnerOf(this) && (filter == null || filter.PassesElement(e))).Select(e => e.Id).ToList();
        internal virtual bool OwnerOf(Element other) => false;
        public ElementId WorksetId { get; internal set; } = new ElementId(0);
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
        public virtual void Dispose() { }
        internal Parameter AddParameter(string name, BuiltInParameter builtIn, StorageType storageType, object value)
        {
            var p = new Parameter(this, new InternalDefinition(name, builtIn), storageType, value);
            parameters.Add(p);
            return p;
        }
        internal Parameter EnsureParameter(BuiltInParameter builtIn, StorageType storageType)
            => get_Parameter(builtIn) ?? AddParameter(builtIn.ToString(), builtIn, storageType, null);
        public static ChangeType GetChangeTypeAny() => new ChangeType("any");
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType("add");
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType("delete");
        public static ChangeType GetChangeTypeGeometry() => new ChangeType("geometry");
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) => new ChangeType("parameter " + parameterId);
        /// <summary>
        /// Ignores the reference and returns the first object of the element's geometry, whereas
        /// Revit gives the object that the reference points to.
        /// </summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => get_Geometry(new Options()).FirstOrDefault();
        /// <summary>
        /// Always empty in this stub, as is the local list below, unlike Revit, which lists the
        /// elements this one monitors.
        /// </summary>
        public IList<ElementId> GetMonitoredLinkElementIds() => new List<ElementId>();
        public IList<ElementId> GetMonitoredLocalElementIds() => new List<ElementId>();
    }
}
