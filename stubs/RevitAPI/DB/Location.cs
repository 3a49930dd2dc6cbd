// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Location, written from the add-ins' calls.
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
    public abstract class Location : APIObject
    {
        internal Element owner;
        public bool Move(XYZ translation) => Carry(Transform.CreateTranslation(translation));
        public bool Rotate(Line axis, double angle) => Carry(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
        internal abstract bool MoveBy(Transform transform);
        // the owner's connectors go with it
        internal bool Carry(Transform transform)
        {
            var moved = MoveBy(transform);
            var manager = owner is MEPCurve m ? m.ConnectorManager : owner is FamilyInstance f ? f.connectors : owner is FabricationPart fp ? fp.ConnectorManager : null;
            if (manager != null)
                foreach (var c in manager.list)
                {
                    // the origin first: moving it keeps the turn it had, for a rollback
                    c.Origin = transform.OfPoint(c.Origin);
                    c.CoordinateSystem.BasisX = transform.OfVector(c.CoordinateSystem.BasisX); c.CoordinateSystem.BasisY = transform.OfVector(c.CoordinateSystem.BasisY); c.CoordinateSystem.BasisZ = transform.OfVector(c.CoordinateSystem.BasisZ);
                }
            return moved;
        }
    }
}
