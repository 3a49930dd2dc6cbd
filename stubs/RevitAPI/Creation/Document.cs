// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Creation.Document, written from the add-ins' calls.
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
    public class Document : ItemFactoryBase
    {
        internal Document(Autodesk.Revit.DB.Document document) : base(document) { }
        public ICollection<ElementId> NewFamilyInstances2(List<FamilyInstanceCreationData> dataList)
            => dataList.Select(d => (d.Level != null ? NewFamilyInstance(d.Location, d.Symbol, d.Level, d.StructuralType) : NewFamilyInstance(d.Location, d.Symbol, d.StructuralType)).Id).ToList();
        public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2) => Fitting(PartType.Transition, connector1, connector2);
        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) => Fitting(PartType.Elbow, connector1, connector2);
        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2) => Fitting(PartType.Union, connector1, connector2);
        public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3) => Fitting(PartType.Tee, connector1, connector2, connector3);
        /// <summary>
        /// The cross fitting is given PartType.Tee here, whereas Revit's cross fittings report
        /// PartType.Cross.
        /// </summary>
        public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4) => Fitting(PartType.Tee, connector1, connector2, connector3, connector4);
        /// <summary>
        /// The takeoff is joined to whichever of the curve's existing connectors lies nearest,
        /// whereas Revit adds a new connector on the curve.
        /// </summary>
        public FamilyInstance NewTakeoffFitting(Connector connector, MEPCurve curve) => Fitting(PartType.TapAdjustable, connector, curve.ConnectorManager.list.OrderBy(c => c.Origin.DistanceTo(connector.Origin)).First());
        /// <summary>A fitting placed where the connectors meet, with one connector of its own joined to each of them.</summary>
        private FamilyInstance Fitting(PartType partType, params Connector[] connectors)
        {
            // No fitting family is looked up from the routing preferences, so this never fails for
            // lack of one the way Revit does.
            var at = connectors[0].Origin;
            var fitting = new FamilyInstance { category = document.Settings.Categories.get_Item(connectors[0].Domain == Domain.DomainPiping ? BuiltInCategory.OST_PipeFitting : BuiltInCategory.OST_DuctFitting), name = partType.ToString(), location = new LocationPoint(at, 0) };
            fitting.MEPModel = new MechanicalFitting { owner = fitting, PartType = partType };
            foreach (var c in connectors) fitting.connectors.Add(c.Domain, c.Origin, c.CoordinateSystem.BasisZ.Negate());
            document.AddElement(fitting);
            for (int i = 0; i < connectors.Length; i++) fitting.connectors.list[i].ConnectTo(connectors[i]);
            return fitting;
        }
        public Room NewRoom(Level level, UV point)
        {
            var room = new Room { levelId = level.Id, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms), location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation), 0) };
            return document.AddElement(room);
        }
        public RoomTag NewRoomTag(LinkElementId roomId, UV point, ElementId viewId)
            => document.AddElement(new RoomTag { Room = document.GetElement(roomId.HostElementId) as Room, OwnerViewId = viewId, location = new LocationPoint(new XYZ(point.U, point.V, 0), 0) });
        public ModelCurveArray NewRoomBoundaryLines(SketchPlane sketchPlane, CurveArray curves, View view)
        {
            var array = new ModelCurveArray();
            foreach (Curve c in curves) array.Append((ModelCurve)NewModelCurve(c, sketchPlane));
            return array;
        }
        public FlexPipe NewFlexPipe(IList<XYZ> points, FlexPipeType flexPipeType)
        {
            var p = new FlexPipe { typeId = flexPipeType.Id, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_FlexPipeCurves) };
            p.Place(Line.CreateBound(points[0], points[points.Count - 1]));
            p.Points = points.ToList();
            return document.AddElement(p);
        }
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
    }
}
