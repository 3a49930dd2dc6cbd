// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DirectContext3D.VertexBuffer, written from the add-ins' calls.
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
    public class VertexBuffer : IDisposable
    {
        internal float[] data; internal bool mapped;
        public VertexBuffer(int sizeInFloats) { data = new float[sizeInFloats]; }
        public void Map(int mapSizeInFloats) => mapped = true;
        public void Unmap() => mapped = false;
        public bool IsValid() => data != null;
        public VertexStreamPositionNormalColored GetVertexStreamPositionNormalColored() => new VertexStreamPositionNormalColored(this);
        public VertexStreamPositionColored GetVertexStreamPositionColored() => new VertexStreamPositionColored(this);
        public VertexStreamPosition GetVertexStreamPosition() => new VertexStreamPosition(this);
        public void Dispose() { data = null; }
    }
}
