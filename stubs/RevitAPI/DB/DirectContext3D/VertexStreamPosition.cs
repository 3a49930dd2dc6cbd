// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.VertexStreamPosition, written from the add-ins' calls.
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
    public class VertexStreamPosition : VertexStream
    {
        internal VertexStreamPosition(VertexBuffer buffer) : base(buffer) { }
        public void AddVertex(VertexPosition vertex) => Put((float)vertex.Position.X, (float)vertex.Position.Y, (float)vertex.Position.Z);
    }
}
