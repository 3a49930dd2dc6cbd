// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Plumbing.FlexPipe, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Plumbing
{
    public class FlexPipe : MEPCurve
    {
        internal FlexPipe() : base(Domain.DomainPiping) { }
        public IList<XYZ> Points { get; set; } = new List<XYZ>();
        public FlexPipeType FlexPipeType => Document?.GetElement(typeId) as FlexPipeType;
    }
}
