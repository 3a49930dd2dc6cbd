// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.VertexStream, written from the add-ins' calls.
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
    public abstract class VertexStream : IDisposable
    {
        protected readonly VertexBuffer buffer; protected int at;
        internal VertexStream(VertexBuffer buffer) { this.buffer = buffer; }
        protected void Put(params float[] values) { foreach (var v in values) if (at < buffer.data.Length) buffer.data[at++] = v; }
        public void Dispose() { }
    }
}
