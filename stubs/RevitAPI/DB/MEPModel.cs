// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPModel, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public abstract class MEPModel : APIObject
    {
        internal FamilyInstance owner;
        public ConnectorManager ConnectorManager => owner?.connectors;
        /// <summary>
        /// Always empty in this stub, unlike Revit, which returns the electrical systems the
        /// element belongs to.
        /// </summary>
        public ElectricalSystemSet GetElectricalSystems() => new ElectricalSystemSet();
        public ISet<ElectricalSystem> GetAllElectricalSystems() => new HashSet<ElectricalSystem>(owner?.Document?.elements.Values.OfType<ElectricalSystem>().Where(s => s.members.Contains(owner) || s.BaseEquipment == owner) ?? Enumerable.Empty<ElectricalSystem>());
    }
}
