/*
 * Fills one rendering pass's buffers from its collected meshes. All vertices are written first, in
 * mesh order, each carrying its mesh's single normal and colour. Then all triangles are written,
 * with their indices shifted into that shared vertex range. It relies on VertexBufferCount and
 * PrimitiveCount already holding the totals of vertices and triangles across m_meshInfos, and on
 * each buffer being mapped before writing and unmapped afterwards.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.DirectContext3D;

namespace RalreRen
{
    public partial class RevitDirectContext3DRenderingServer
    {
        /// <summary>
        /// Packs the meshes of one pass into a vertex buffer of coloured vertices with their face normal,
        /// and their triangles into an index buffer, as ProcessEdges does for the edges.
        /// </summary>
        protected void ProcessFaces(RenderingPassBufferStorage bufferStorage)
        {
            List<MeshInfo> meshes = bufferStorage.m_meshInfos;
            if (meshes.Count == 0 || bufferStorage.VertexBufferCount == 0 || bufferStorage.PrimitiveCount == 0)
            {
                // With nothing to draw, the buffers stay unset; KeepAlive keeps this server
                // reachable until the method returns.
                GC.KeepAlive(this);
                return;
            }
            bufferStorage.m_formatBits = VertexFormatBits.PositionNormalColored;
            // The buffer size is the floats per vertex times the vertex total of the whole pass,
            // not of one mesh.
            int vertexSizeInFloats = VertexPositionNormalColored.GetSizeInFloats() * bufferStorage.VertexBufferCount;
            VertexBuffer vertexBuffer = new VertexBuffer(vertexSizeInFloats);
            bufferStorage.m_vertexBuffer = vertexBuffer;
            vertexBuffer.Map(vertexSizeInFloats);
            VertexStreamPositionNormalColored vertexStream = vertexBuffer.GetVertexStreamPositionNormalColored();
            foreach (MeshInfo meshInfo in meshes)
            {
                foreach (XYZ vertex in meshInfo.m_mesh.Vertices)
                {
                    vertexStream.AddVertex(new VertexPositionNormalColored(vertex, meshInfo.m_normalDir, meshInfo.m_colorWithTransparency));
                }
            }
            vertexBuffer.Unmap();

            // IndexBufferCount is stored in short ints, not in triangles.
            int indexSize = IndexTriangle.GetSizeInShortInts() * bufferStorage.PrimitiveCount;
            bufferStorage.IndexBufferCount = indexSize;
            IndexBuffer indexBuffer = new IndexBuffer(indexSize);
            bufferStorage.m_indexBuffer = indexBuffer;
            indexBuffer.Map(indexSize);
            IndexStreamTriangle indexStream = indexBuffer.GetIndexStreamTriangle();
            int offset = 0;
            foreach (MeshInfo meshInfo in meshes)
            {
                Mesh mesh = meshInfo.m_mesh;
                for (int i = 0; i < mesh.NumTriangles; i++)
                {
                    MeshTriangle triangle = mesh.get_Triangle(i);
                    indexStream.AddTriangle(new IndexTriangle(offset + (int)triangle.get_Index(0), offset + (int)triangle.get_Index(1), offset + (int)triangle.get_Index(2)));
                }
                // The offset maps each mesh's local indices into the shared buffer: if the first
                // mesh has 4 vertices, the second mesh's triangle (0,1,2) is written as (4,5,6).
                offset += mesh.Vertices.Count;
            }
            indexBuffer.Unmap();
            // The format and effect are built from the same bits as the vertex buffer, so drawing
            // uses a matching layout.
            bufferStorage.m_vertexFormat = new VertexFormat(bufferStorage.m_formatBits);
            bufferStorage.m_effectInstance = new EffectInstance(bufferStorage.m_formatBits);
            GC.KeepAlive(this);
        }
    }
}
