namespace RalreRen.Dc3dRender {
    using System.Collections.Generic;
    using Autodesk.Revit.DB;

    public partial class FaceWithColorRenderDirectContext3DServer {
        /// <summary>
        /// Builds the face buffers from the added meshes, a new buffer every 10000 meshes as
        /// CreateBufferStorageForElement does, and an empty edge buffer; returns the number of meshes.
        /// </summary>
        public override int CreateBufferStorage2Render(DisplayStyle displayStyle) {
            this.m_transparentFaceBufferStorageList = new List<RenderingPassBufferStorage>();
            this.m_edgeBufferStorage = new RenderingPassBufferStorage(displayStyle);
            RenderingPassBufferStorage storage = null;
            int count = 0;
            foreach (MeshInfo meshInfo in _renderId2MeshInfo.Values) {
                if (count % 10000 == 0) {
                    storage = new RenderingPassBufferStorage(displayStyle);
                    this.m_transparentFaceBufferStorageList.Add(storage);
                }
                storage.m_meshInfos.Add(meshInfo);
                storage.VertexBufferCount += meshInfo.m_mesh.Vertices.Count;
                storage.PrimitiveCount += meshInfo.m_mesh.NumTriangles;
                count++;
            }
            this.ProcessEdges(this.m_edgeBufferStorage);
            foreach (RenderingPassBufferStorage passStorage in this.m_transparentFaceBufferStorageList) {
                this.ProcessFaces(passStorage);
            }
            return count;
        }
    }
}
