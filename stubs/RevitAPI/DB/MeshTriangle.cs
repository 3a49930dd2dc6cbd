// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MeshTriangle, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class MeshTriangle : APIObject
    {
        private readonly Mesh mesh; private readonly int[] indices;
        internal MeshTriangle(Mesh mesh, int[] indices) { this.mesh = mesh; this.indices = indices; }
        public XYZ get_Vertex(int index) => mesh.vertices[indices[index]];
        public uint get_Index(int index) => (uint)indices[index];
    }
}
