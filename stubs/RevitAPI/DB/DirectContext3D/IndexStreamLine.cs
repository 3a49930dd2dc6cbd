// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.IndexStreamLine, written from the add-ins' calls.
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
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;

namespace Autodesk.Revit.DB.DirectContext3D
{
    public class IndexStreamLine : IndexStream
    {
        internal IndexStreamLine(IndexBuffer buffer) : base(buffer) { }
        public void AddLine(IndexLine line) => Put(line.Index0, line.Index1);
    }
}
