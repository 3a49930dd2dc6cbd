// BelviLix element and calculation layer (Welvidor.BelviLix): an element's geometry, its solids, faces and points, read through the Revit API.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevElementGeometry
    {
        private readonly Element element;
        private readonly bool symbolGeometry;

        /// <summary>The element's geometry; with symbolGeometry a family instance gives its symbol's geometry, untransformed, else the geometry as placed.</summary>
        public CRevElementGeometry(Element element, bool symbolGeometry)
        {
            this.element = element;
            this.symbolGeometry = symbolGeometry;
        }

        /// <summary>The solids of the element, those of its family instances included, that have a volume.</summary>
        public List<Solid> getGeometrySolids(Options options) => Objects(options).OfType<Solid>().Where(s => s.Volume > 0 || s.Faces.Size > 0).ToList();

        /// <summary>The faces of the element's solids, with the default options.</summary>
        public List<Face> faces => getGeometrySolids(new Options { ComputeReferences = true }).SelectMany(s => s.Faces.Cast<Face>()).ToList();

        /// <summary>The points of the element's geometry: the ends of its curves and edges, and the vertices of its meshes.</summary>
        public List<XYZ> getGeometryPoints(Options options)
        {
            var points = new List<XYZ>();
            foreach (var geometryObject in Objects(options))
            {
                switch (geometryObject)
                {
                    case Curve curve: points.AddRange(curve.Tessellate()); break;
                    case Solid solid:
                        foreach (Edge edge in solid.Edges) points.AddRange(edge.AsCurve()?.Tessellate() ?? new List<XYZ>());
                        break;
                    case Mesh mesh: points.AddRange(mesh.Vertices); break;
                }
            }
            return points;
        }

        private IEnumerable<GeometryObject> Objects(Options options)
        {
            var geometry = element?.get_Geometry(options);
            return geometry == null ? Enumerable.Empty<GeometryObject>() : Flatten(geometry);
        }

        private IEnumerable<GeometryObject> Flatten(GeometryElement geometry)
        {
            foreach (var geometryObject in geometry)
            {
                if (geometryObject is GeometryInstance instance)
                {
                    foreach (var inner in Flatten(symbolGeometry ? instance.GetSymbolGeometry() : instance.GetInstanceGeometry())) yield return inner;
                }
                else if (geometryObject is GeometryElement nested)
                {
                    foreach (var inner in Flatten(nested)) yield return inner;
                }
                else
                {
                    yield return geometryObject;
                }
            }
        }
    }
}
