// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SynchronizeWithCentralOptions, written from the add-ins' calls.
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
    public class SynchronizeWithCentralOptions : APIObject
    {
        public string Comment { get; set; } = "";
        public bool SaveLocalBefore { get; set; }
        public bool SaveLocalAfter { get; set; }
        internal RelinquishOptions relinquish;
        public void SetRelinquishOptions(RelinquishOptions relinquishOptions) => relinquish = relinquishOptions;
        public RelinquishOptions GetRelinquishOptions() => relinquish;
    }
}
