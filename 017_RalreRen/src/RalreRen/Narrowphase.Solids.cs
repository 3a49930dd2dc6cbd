using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace RalreRen
{
    internal partial class Narrowphase
    {
        /// <summary>
        /// The solids of a clash element in host coordinates with their boxes, read from the Revit element
        /// when allowed; none when the element has no primitives or may not be read.
        /// </summary>
        private unsafe List<SolidBoundingBox> GetClashSolidBoundingBox(ZenvaTo.ClashPrimitives* primitives, Element revitEle, Transform linkTrans, bool bCanCreate)
        {
            List<SolidBoundingBox> result = new List<SolidBoundingBox>();
            if (primitives == null || !bCanCreate || revitEle == null)
            {
                return result;
            }
            List<Solid> solids = new List<Solid>();
            List<Mesh> meshes = new List<Mesh>();
            RevitCommon.GetElementGeometrysByRevit(revitEle, solids, meshes);
            bool moved = linkTrans != null && !linkTrans.IsIdentity;
            foreach (Solid solid in solids)
            {
                result.Add(new SolidBoundingBox(moved ? SolidUtils.CreateTransformed(solid, linkTrans) : solid));
            }
            foreach (Mesh mesh in meshes)
            {
                result.Add(new SolidBoundingBox(moved ? mesh.get_Transformed(linkTrans) : mesh));
            }
            return result;
        }
    }
}
