/*
 * Converts a Revit Mesh into a list of Triangle objects, skipping triangles with a missing vertex
 * and those the Triangle constructor rejects, such as coincident or collinear points. Returns
 * null, not an empty list, for a null mesh, a mesh without triangles, or when no triangle is kept.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
namespace Welvidor.BelviLix.Common.Geometry.Pfv
{
	public static class MeshUtil
	{
		public static List<Triangle> GetTriangles(Mesh mesh)
		{
			if (mesh == null)
			{
				return null;
			}

			int numTriangles = mesh.NumTriangles;
			if (numTriangles <= 0)
			{
				return null;
			}
			List<Triangle> triangles = null;

			for (int i = 0; i < numTriangles; i++)
			{
				MeshTriangle triangle = mesh.get_Triangle(i);
				if (triangle != null)
				{
					XYZ rt = triangle.get_Vertex(0);
					XYZ up = triangle.get_Vertex(1);
					XYZ lt = triangle.get_Vertex(2);

					if (rt != null && up != null && lt != null)
					{
						Vertex v1 = new Vertex(rt);
						Vertex v2 = new Vertex(up);
						Vertex v3 = new Vertex(lt);

						Triangle t = null;
						try
						{
							t = new Triangle(v1, v2, v3);
						}
						catch (Exception)
						{
							// Vertex.CompareTolerance must be set beforehand. Otherwise its
							// InvalidOperationException is caught here too and every triangle is
							// skipped.
							continue;
						}

						if (triangles == null)
						{
							triangles = new List<Triangle>();
						}
						triangles.Add(t);
					}
				}
			}
			return triangles;
		}

	}
}
