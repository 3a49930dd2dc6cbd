// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPModel, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public abstract class MEPModel : APIObject
    {
        internal FamilyInstance owner;
        public ConnectorManager ConnectorManager => owner?.connectors;
        public ElectricalSystemSet GetElectricalSystems() => new ElectricalSystemSet();
    }
}
