// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementTransformUtils, written from the add-ins' calls.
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
    public static partial class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) => MoveElements(document, new List<ElementId> { elementToMove }, translation);
        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            foreach (var id in elementsToMove)
            {
                var e = document.GetElement(id);
                // a family's connector has no location: its origin moves
                if (e is ConnectorElement connector) connector.Origin += translation;
                else e?.Location?.Move(translation);
            }
        }
        public static void RotateElement(Document document, ElementId elementToRotate, Line axis, double angle) => RotateElements(document, new List<ElementId> { elementToRotate }, axis, angle);
        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            foreach (var id in elementsToRotate)
            {
                var e = document.GetElement(id);
                // a point's turn is about Z: a turn about -Z is the opposite of one about +Z
                if (e?.Location is LocationPoint lp)
                {
                    double was = lp.Rotation;
                    lp.Rotate(axis, angle);
                    lp.Rotation = was + angle * Math.Sign(axis.Direction.Z);
                    document.Change(e, "Rotation", () => lp.Rotation = was);
                }
                else e?.Location?.Rotate(axis, angle);
            }
        }
        public static IList<ElementId> MirrorElements(Document document, ICollection<ElementId> elementsToMirror, Plane plane, bool mirrorCopies)
        {
            var t = Transform.CreateReflection(plane);
            var ids = mirrorCopies ? CopyElements(document, elementsToMirror, XYZ.Zero) : elementsToMirror;
            foreach (var id in ids)
            {
                var e = document.GetElement(id);
                e?.Location?.Carry(t);
                if (e is FamilyInstance f) f.Mirrored = !f.Mirrored;
            }
            return ids.ToList();
        }
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation) => CopyElements(document, new List<ElementId> { elementToCopy }, translation);
        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementsToCopy, XYZ translation)
        {
            var ids = new List<ElementId>();
            foreach (var id in elementsToCopy)
            {
                var e = document.GetElement(id);
                if (e == null) continue;
                var copy = Copy(e, document);
                copy.Location?.Move(translation);
                ids.Add(copy.Id);
            }
            return ids;
        }
        /// <summary>
        /// The options argument is ignored here; in Revit it decides how type names that already
        /// exist in the destination are handled.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options)
        {
            var ids = new List<ElementId>();
            foreach (var id in elementsToCopy)
            {
                var e = sourceDocument.GetElement(id);
                if (e == null) continue;
                var copy = Copy(e, destinationDocument);
                if (transform != null) copy.Location?.Carry(transform);
                ids.Add(copy.Id);
            }
            return ids;
        }
        // a copy with its own id, parameters, extensible storage, location and (for MEP curves and family instances) unconnected connectors
        private static Element Copy(Element e, Document into)
        {
            var copy = (Element)Activator.CreateInstance(e.GetType(), true);
            copy.name = e.name; copy.category = e.category; copy.typeId = e.typeId; copy.levelId = e.levelId; copy.OwnerViewId = e.OwnerViewId;
            foreach (var p in e.parameters) copy.parameters.Add(new Parameter(copy, p.Definition, p.StorageType, p.value));
            foreach (var entity in e.entities) copy.entities[entity.Key] = new Entity(entity.Value);
            if (e.Location is LocationPoint lp) copy.location = new LocationPoint(lp.Point, lp.Rotation);
            if (e is MEPCurve m && copy is MEPCurve mc) mc.Place(((LocationCurve)m.Location).Curve);
            else if (e.Location is LocationCurve lc) copy.location = new LocationCurve(lc.Curve);
            if (e is FamilyInstance f && copy is FamilyInstance fc)
            {
                fc.MEPModel = new MechanicalEquipment { owner = fc };
                foreach (var c in f.connectors.list) fc.connectors.Add(c.Domain, c.Origin, c.CoordinateSystem.BasisZ);
            }
            return into.AddElement(copy);
        }
    }
}
