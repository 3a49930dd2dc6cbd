// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MechanicalFitting, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class MechanicalFitting : MEPModel
    {
        internal MechanicalFitting() { }
        public PartType PartType { get; internal set; }
    }
}
