// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mesh, written from the add-ins' calls.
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
    public class Mesh : GeometryObject
    {
        internal readonly List<XYZ> vertices = new List<XYZ>();
        internal readonly List<int[]> triangles = new List<int[]>();
        internal Mesh() { }
        public IList<XYZ> Vertices => vertices;
        public int NumTriangles => triangles.Count;
        public MeshTriangle get_Triangle(int index) => new MeshTriangle(this, triangles[index]);
        /// <summary>The stand-in keeps no normals of its own: each triangle's normal follows from its corners.</summary>
        public DistributionOfNormals DistributionOfNormals => DistributionOfNormals.OnEachFacet;
        public XYZ GetNormal(int index)
        {
            var t = triangles[index];
            return (vertices[t[1]] - vertices[t[0]]).CrossProduct(vertices[t[2]] - vertices[t[0]]).Normalize();
        }
        public Mesh get_Transformed(Transform transform) { var m = new Mesh(); m.vertices.AddRange(vertices.Select(transform.OfPoint)); m.triangles.AddRange(triangles); return m; }
    }
}
