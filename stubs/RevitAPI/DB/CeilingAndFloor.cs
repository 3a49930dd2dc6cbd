// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.CeilingAndFloor, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class CeilingAndFloor : HostObject
    {
        internal CeilingAndFloor() { }
    }
}
