/*
 * Keeps a set of Revit solids grouped by color and draws them as a DirectContext3D server, so that
 * they show up in the document's views without being model elements. The DrawSolid and DrawSolids
 * calls replace the stored dictionary and drop any built buffers. On the next RenderScene call,
 * CreateBufferStorageForElement rebuilds the buffers: it triangulates the faces it keeps into face
 * pass storages and fills an edge storage. Those storages are then flushed as triangle lists and
 * line lists. GetBoundingBox and CanExecute tell Revit where the graphics lie and which views they
 * belong to.
 */
namespace RalreRen
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.DirectContext3D;
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.UI;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms; 

    /// <summary>
    /// Pairs one triangulated face with the normal it was chosen by and the color of the dictionary
    /// entry it came from.
    /// </summary>
    public class MeshInfo
    {
        public Mesh m_mesh;

        public XYZ m_normalDir;

        public ColorWithTransparency m_colorWithTransparency;

        public MeshInfo(Mesh mesh, XYZ normal, ColorWithTransparency color)
        {
            this.m_mesh = mesh;
            this.m_normalDir = normal;
            this.m_colorWithTransparency = color;
        }
    }

    /// <summary>
    /// Holds everything one draw call needs: the source meshes or edge polylines, their vertex,
    /// index and primitive totals, and the GPU buffers, vertex format and effect built from them.
    /// </summary>
    public class RenderingPassBufferStorage
    {
        public DisplayStyle m_displayStyle;
        public VertexFormatBits m_formatBits;
        public List<MeshInfo> m_meshInfos;
        /// <summary>
        /// Each inner list is one polyline, and each pair of neighbouring points in it becomes one
        /// line segment.
        /// </summary>
        public List<List<XYZ>> m_edgeXYZs;
        /// <summary>
        /// Triangles for a face storage or line segments for the edge storage, passed to
        /// FlushBuffer as the primitive count.
        /// </summary>
        public int PrimitiveCount;
        public int VertexBufferCount;
        public int IndexBufferCount;
        public VertexBuffer m_vertexBuffer;
        public IndexBuffer m_indexBuffer;
        public VertexFormat m_vertexFormat;
        public EffectInstance m_effectInstance;

        public RenderingPassBufferStorage(DisplayStyle displayStyle)
        {
            this.m_displayStyle = displayStyle;
            this.m_meshInfos = new List<MeshInfo>();
            this.m_edgeXYZs = new List<List<XYZ>>();
        }

        /// <summary>
        /// Reports whether the buffers must be rebuilt, which happens when the display style
        /// changed or when there are primitives to draw but any of the four GPU objects is missing
        /// or invalid.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool needsUpdate(DisplayStyle newDisplayStyle)
        {
            if (newDisplayStyle != this.m_displayStyle)
            {
                return true;
            }
            // A storage with nothing to draw never holds buffers, so with an unchanged style it
            // counts as up to date.
            if (this.PrimitiveCount > 0)
            {
                VertexBuffer buffer = this.m_vertexBuffer;
                if (!(((buffer != null) && buffer.IsValid()) && (((this.m_indexBuffer != null) && this.m_indexBuffer.IsValid()) && (((this.m_vertexFormat != null) && this.m_vertexFormat.IsValid()) && ((this.m_effectInstance != null) && this.m_effectInstance.IsValid())))))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }
    }

    public partial class RevitDirectContext3DRenderingServer : IDirectContext3DServer
    {
        /// <summary>
        /// Generated anew for each instance, so two servers built for the same document still
        /// register under distinct ids.
        /// </summary>
        protected Guid m_guid;
        protected Document m_document;
        /// <summary>
        /// When set, CanExecute limits drawing to this one view; when null, the server draws in the
        /// document's views apart from rendering views.
        /// </summary>
        protected Autodesk.Revit.DB.View m_activeView;
        /// <summary>
        /// Read only while buffers are being built, in CreateBufferStorageForElement.
        /// </summary>
        protected bool m_onlyDrawTopFaceOfSolid;
        /// <summary>
        /// Null until one of the Draw methods runs; RenderScene draws nothing and GetBoundingBox
        /// returns the default box while it is null.
        /// </summary>
        protected Dictionary<ColorWithTransparency, List<Solid>> m_colorAndSolidsDic;
        /// <summary>
        /// Face storages, with a new one started after each 10000 faces; null whenever the data has
        /// to be rebuilt.
        /// </summary>
        protected List<RenderingPassBufferStorage> m_transparentFaceBufferStorageList;
        protected RenderingPassBufferStorage m_edgeBufferStorage;
        protected string m_timeInfoString;
        protected Stopwatch m_timeWatch;

        public RevitDirectContext3DRenderingServer(Document doc)
            : this(doc, null)
        {
        }

        /// <summary>
        /// Defaults to keeping only upward or downward planar faces, so curved and side faces are
        /// skipped unless SetFaceRenderingOption changes this.
        /// </summary>
        public RevitDirectContext3DRenderingServer(Document doc, Autodesk.Revit.DB.View activeView)
        {
            Guid guid = Guid.NewGuid();
            this.m_guid = guid;
            this.m_document = doc;
            this.m_activeView = activeView;
            this.m_onlyDrawTopFaceOfSolid = true;
            this.m_timeInfoString = "";
            this.m_timeWatch = new Stopwatch();
        }

        public Document GetDocument()
        {
            return this.m_document;
        }

        /// <summary>
        /// Buffers already built are kept, so a new value only shows once a Draw call has cleared
        /// them and RenderScene rebuilds.
        /// </summary>
        public void SetFaceRenderingOption([MarshalAs(UnmanagedType.U1)] bool onlyDrawTopFaceOfSolid)
        {
            this.m_onlyDrawTopFaceOfSolid = onlyDrawTopFaceOfSolid;
        }

        /// <summary>
        /// Replaces whatever was shown with one solid in one color; a null solid leaves an empty
        /// dictionary, so nothing is drawn.
        /// </summary>
        public void DrawSolid(Solid solid, ColorWithTransparency colorWithTransparency)
        {
            Dictionary<ColorWithTransparency, List<Solid>> colorAndSolidsDic = this.m_colorAndSolidsDic;
            if (colorAndSolidsDic != null)
            {
                // The old dictionary is replaced by an empty one, so a dictionary passed in earlier
                // by the caller keeps its contents.
                this.m_colorAndSolidsDic = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
            }
            if (solid != null)
            {
                this.m_colorAndSolidsDic = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
                List<Solid> solidList = new List<Solid>();
                solidList.Add(solid);
                this.m_colorAndSolidsDic.Add(colorWithTransparency, solidList);
            }
            // Clearing the buffers makes the next RenderScene see null storage and rebuild from
            // the new dictionary.
            this.RemoveRenderingData();
        }

        /// <summary>
        /// Replaces the shown solids with the caller's color groups.
        /// </summary>
        public void DrawSolids(Dictionary<ColorWithTransparency, List<Solid>> colorAndSolidsDic)
        {
            Dictionary<ColorWithTransparency, List<Solid>> dictionary = this.m_colorAndSolidsDic;
            if (dictionary != null)
            {
                this.m_colorAndSolidsDic = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
            }
            // A null or empty argument leaves an empty dictionary in place, which shows
            // nothing.
            if ((colorAndSolidsDic != null) && (colorAndSolidsDic.Count > 0))
            {
                // The caller's dictionary is stored as is, so solids the caller adds to or removes
                // from it later are used at the next rebuild.
                this.m_colorAndSolidsDic = colorAndSolidsDic;
            }
            this.RemoveRenderingData();
        }

        /// <summary>
        /// Shows the given solids in one shared color; a null or empty list leaves an empty
        /// dictionary.
        /// </summary>
        public void DrawSolids(List<Solid> solidList, ColorWithTransparency colorWithTransparency)
        {
            Dictionary<ColorWithTransparency, List<Solid>> colorAndSolidsDic = this.m_colorAndSolidsDic;
            if (colorAndSolidsDic != null)
            {
                this.m_colorAndSolidsDic = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
            }
            if ((solidList != null) && (solidList.Count > 0))
            {
                Dictionary<ColorWithTransparency, List<Solid>> dictionary = new Dictionary<ColorWithTransparency, List<Solid>>(new ColorWithTransparencyComparer());
                this.m_colorAndSolidsDic = dictionary;
                dictionary.Add(colorWithTransparency, solidList);
            }
            this.RemoveRenderingData();
        }

        /// <summary>
        /// Called by Revit for each view and pass; it rebuilds buffers when needed and flushes face
        /// triangles during the transparent pass and edge lines otherwise.
        /// </summary>
        public virtual void RenderScene(Autodesk.Revit.DB.View view, DisplayStyle displayStyle)
        {
            try
            {
                if (this.m_colorAndSolidsDic != null)
                {
                    // Buffers are always built and checked in flat colors, whatever style the view
                    // reports.
                    displayStyle = DisplayStyle.FlatColors;
                    List<RenderingPassBufferStorage> transparentFaceBufferStorageList = this.m_transparentFaceBufferStorageList;
                    // A rebuild happens when storage is missing, for example after a Draw call
                    // cleared it, or when any buffer has become invalid.
                    if (((transparentFaceBufferStorageList == null) || this.needsUpdate(transparentFaceBufferStorageList, DisplayStyle.FlatColors)) || 
                        ((this.m_edgeBufferStorage == null) || this.m_edgeBufferStorage.needsUpdate(DisplayStyle.FlatColors)))
                    {
                        this.m_timeInfoString = "";
                        int primitiveCount = this.CreateBufferStorageForElement(DisplayStyle.FlatColors);
                    }
                    bool skipEdges = false;
                    // Faces are flushed only in the transparent pass, which Revit calls because
                    // UseInTransparentPass returns true.
                    if (DrawContext.IsTransparentPass())
                    {
                        foreach (RenderingPassBufferStorage passStorage in this.m_transparentFaceBufferStorageList)
                        {
                            int count = passStorage.PrimitiveCount;
                            if (count > 0)
                            {
                                // Each storage has its own buffers and index numbering, so each
                                // one needs its own flush.
                                DrawContext.FlushBuffer(passStorage.m_vertexBuffer, passStorage.VertexBufferCount, passStorage.m_indexBuffer, passStorage.IndexBufferCount, passStorage.m_vertexFormat, passStorage.m_effectInstance, PrimitiveType.TriangleList, 0, count);
                            }
                        }
                        skipEdges = (displayStyle == DisplayStyle.Shading);
                    }
                    if (!skipEdges)
                    {
                        // The edge storage is created in every rebuild, so it is not null here
                        // once the check above has run.
                        RenderingPassBufferStorage edgePassStorage = this.m_edgeBufferStorage;
                        int edgeCount = edgePassStorage.PrimitiveCount;
                        if (edgeCount > 0)
                        {
                            DrawContext.FlushBuffer(edgePassStorage.m_vertexBuffer, edgePassStorage.VertexBufferCount, edgePassStorage.m_indexBuffer, edgePassStorage.IndexBufferCount, edgePassStorage.m_vertexFormat, edgePassStorage.m_effectInstance, PrimitiveType.LineList, 0, edgeCount);
                        }
                    }
                }
            }
            catch (Exception eReason)
            { MessageBox.Show(eReason.ToString(), "BelviLix"); }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Joins the bounding boxes of all stored solids and widens the result by a margin, so that
        /// Revit knows the region to redraw.
        /// </summary>
        public virtual Autodesk.Revit.DB.Outline GetBoundingBox(Autodesk.Revit.DB.View view)
        {
            Outline outline;
            try
            {
                // Used as is when there is no dictionary or no solid gives a box, which yields a
                // cube from -1.5 to 1.5 on each axis.
                double minX = -1.0;
                double minY = -1.0;
                double minZ = -1.0;
                double maxZ = 1.0;
                double maxX = 1.0;
                double maxY = 1.0;
                bool initialized = false;


                Dictionary<ColorWithTransparency, List<Solid>> colorAndSolidsDic = this.m_colorAndSolidsDic;
                if (colorAndSolidsDic != null)
                {
                    foreach (List<Solid> solids in colorAndSolidsDic.Values)
                    {
                        foreach (Solid solid in solids)
                        {
                            try
                            {
                                //compute bounding box after the transform
                                {
                                    BoundingBoxXYZ boundingBoxXYZ = solid.GetBoundingBox();
                                    if(null == boundingBoxXYZ)
                                    {
                                        // Solids that have no box are left out of the union.
                                        continue;
                                    }
                                    Transform transform = boundingBoxXYZ.Transform;
                                    if ((transform != null) && !transform.IsIdentity)
                                    {
                                        XYZ boundMin = boundingBoxXYZ.Min;
                                        XYZ boundMax = boundingBoxXYZ.Max;
                                        // Maps the box corners through the box's transform, so
                                        // that every box is joined in the same coordinates.
                                        RevitCommon.GetBoundingBoxCoor(boundingBoxXYZ, transform, ref boundMin, ref boundMax);
                                        boundingBoxXYZ.Min = boundMin;
                                        boundingBoxXYZ.Max = boundMax;
                                    }
                                    XYZ boxMin = boundingBoxXYZ.Min;
                                    XYZ boxMax = boundingBoxXYZ.Max;
                                    // The first box found replaces the default values, so that
                                    // they do not take part in the union.
                                    if (!initialized)
                                    {
                                        maxX = boxMax.X;
                                        minX = boxMin.X;
                                        maxY = boxMax.Y;
                                        minY = boxMin.Y;
                                        maxZ = boxMax.Z;
                                        minZ = boxMin.Z;
                                        initialized = true;
                                    }
                                    else
                                    {
                                        if (boxMin.X < minX)
                                        {
                                            minX = boxMin.X;
                                        }
                                        if (boxMin.Y < minY)
                                        {
                                            minY = boxMin.Y;
                                        }
                                        if (boxMin.Z < minZ)
                                        {
                                            minZ = boxMin.Z;
                                        }
                                        if (boxMax.X > maxX)
                                        {
                                            maxX = boxMax.X;
                                        }
                                        if (boxMax.Y > maxY)
                                        {
                                            maxY = boxMax.Y;
                                        }
                                        if (boxMax.Z > maxZ)
                                        {
                                            maxZ = boxMax.Z;
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A solid whose box cannot be read is skipped, and the rest are
                                // still joined.
                                continue;
                            }
                        }
                    }
                }
                // For example, a joined box from (0,0,0) to (10,5,3) gives an outline from
                // (-0.5,-0.5,-0.5) to (10.5,5.5,3.5).
                double margin = 0.5;
                
                outline = new Outline(new XYZ(minX - margin, minY - margin, minZ - margin), new XYZ(maxX + margin, maxY + margin, maxZ + margin));
            }
            catch (Exception eReason)
            {
                MessageBox.Show(eReason.ToString(), "BelviLix");
                throw;
            }
            return outline;
        }

        /// <summary>
        /// Draws only in views of this server's document; if an active view was given, only in that
        /// view, and otherwise in any view that is not a rendering view.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanExecute(Autodesk.Revit.DB.View view)
        {
            if (!view.Document.Equals(this.m_document))
            {
                GC.KeepAlive(this);
                return false;
            }
            // A given active view decides on its own, and the view type is not checked in that
            // case.
            if (this.m_activeView != null)
            {
                if (this.m_activeView.Id == view.Id)
                {
                    GC.KeepAlive(this);
                    return true;
                }
                return false;
            }
            if (view.ViewType == ViewType.Rendering)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        public virtual Guid GetServerId()
        {
            return this.m_guid;
        }

        public virtual string GetVendorId()
        {
            return "BelviLix Group";
        }

        public virtual ExternalServiceId GetServiceId()
        {
            ExternalServiceId directContext3DService = Autodesk.Revit.DB.ExternalService.ExternalServices.BuiltInExternalServices.DirectContext3DService;
            GC.KeepAlive(this);
            return directContext3DService;
        }

        public virtual string GetName()
        {
            return "Revit DirectContext3D Rendering Server.";
        }

        public virtual string GetDescription()
        {
            return "Revit DirectContext3D Rendering Server For Clear Height Analysis.";
        }

        public virtual string GetApplicationId()
        {
            return "";
        }

        public virtual string GetSourceId()
        {
            return "";
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UsesHandles()
        {
            return false;
        }

        /// <summary>
        /// Must stay true, because RenderScene flushes face buffers only during the transparent
        /// pass.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UseInTransparentPass(Autodesk.Revit.DB.View view)
        {
            return true;
        }

        /// <summary>
        /// True if any face storage needs an update; an empty list returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool needsUpdate(List<RenderingPassBufferStorage> transparentFaceBufferStorageList, DisplayStyle displayStyle)
        {
            foreach (RenderingPassBufferStorage item in transparentFaceBufferStorageList)
            {
                if (item.needsUpdate(displayStyle))
                {
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds all storage from the dictionary and returns the number of faces kept. It skips
        /// faces that are too small or filtered out and triangulates the rest into storages of at
        /// most 10000 faces each. It then builds the GPU buffers for the edges and faces.
        /// </summary>
        protected int CreateBufferStorageForElement(DisplayStyle displayStyle)
        {
            if (this.m_colorAndSolidsDic == null)
            {
                return 0;
            }
            // The old storage is dropped here and not disposed.
            this.m_transparentFaceBufferStorageList = new List<RenderingPassBufferStorage>();
            this.m_edgeBufferStorage = new RenderingPassBufferStorage(displayStyle);
            int pointCount = 0;
            RenderingPassBufferStorage transparentFacePassStorage = null;
            foreach (KeyValuePair<ColorWithTransparency, List<Solid>> colorAndSolids in this.m_colorAndSolidsDic)
            {
                foreach (Solid solid in colorAndSolids.Value)
                {
                    try
                    {
                        foreach (Face face in solid.Faces)
                        {
                            // Faces with an area below one millionth are skipped, so they add no
                            // mesh and do not count toward the 10000-face split.
                            if (0.000001 > face.Area)
                            {
                                continue;
                            }
                            XYZ faceNormal = null;
                            PlanarFace planarFace = face as PlanarFace;
                            if (planarFace == null)
                            {
                                BoundingBoxUV boundingBox = face.GetBoundingBox();
                                // A curved face gets its normal at the middle of its UV box,
                                // though with the top-face option on such faces are skipped
                                // anyway.
                                faceNormal = face.ComputeNormal((0.5 * boundingBox.Min) + (0.5 * boundingBox.Max));
                            }
                            else
                            {
                                faceNormal = planarFace.FaceNormal;
                            }
                            // With the option on, only planar faces whose normal lies within 0.1
                            // of +Z or -Z are kept, so both upward and downward faces pass.
                            if ((this.m_onlyDrawTopFaceOfSolid) && ((planarFace == null) || !(faceNormal.IsAlmostEqualTo(XYZ.BasisZ, 0.1) || faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, 0.1))))
                            {
                                continue;
                            }
                            // The expression is pointCount modulo 10000, so a new storage starts
                            // at face 0, 10000, 20000 and so on, which keeps each storage's vertex
                            // count bounded.
                            if ((pointCount - ((pointCount / 0x2710) * 0x2710)) == 0)
                            {
                                transparentFacePassStorage = new RenderingPassBufferStorage(displayStyle);
                                this.m_transparentFaceBufferStorageList.Add(transparentFacePassStorage);
                            }
                            // Vertex and triangle totals are added up here, because
                            // ProcessFaces-style buffer building needs them to size the buffers
                            // beforehand.
                            Mesh mesh = face.Triangulate();
                            MeshInfo meshInfo = new MeshInfo(mesh, faceNormal, colorAndSolids.Key);
                            transparentFacePassStorage.m_meshInfos.Add(meshInfo);
                            transparentFacePassStorage.VertexBufferCount = mesh.Vertices.Count + transparentFacePassStorage.VertexBufferCount;
                            transparentFacePassStorage.PrimitiveCount = mesh.NumTriangles + transparentFacePassStorage.PrimitiveCount;
                            pointCount++;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Edges are built before the faces, and both go to new storages whose display style is
            // the one passed in.
            this.ProcessEdges(this.m_edgeBufferStorage);
            foreach (RenderingPassBufferStorage passStorage in this.m_transparentFaceBufferStorageList)
            {
                this.ProcessFaces(passStorage);
            }
            // If an exception hits a solid's face loop, that solid's remaining faces are dropped,
            // but its earlier faces stay counted and stored.
            return pointCount;
        }

        /// <summary>
        /// Writes every edge polyline point into one position-only vertex buffer, then adds one
        /// line index for each pair of neighbouring points. The buffer sizes come from
        /// VertexBufferCount and PrimitiveCount, which must already match m_edgeXYZs.
        /// </summary>
        protected void ProcessEdges(RenderingPassBufferStorage bufferStorage)
        {
            List<List<XYZ>> edgeList = bufferStorage.m_edgeXYZs;
            // With no polylines, the storage keeps zero primitives and null buffers, which
            // needsUpdate treats as up to date.
            if (edgeList.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }
            bufferStorage.m_formatBits = VertexFormatBits.Position;
            List<int> listOfOffsets = new List<int>();
            listOfOffsets.Add(0);
            // The buffer size is given in floats, so the vertex count is multiplied by the floats
            // per position.
            int vertexDataSetSizeInFloats = VertexPosition.GetSizeInFloats() * bufferStorage.VertexBufferCount;
            VertexBuffer vertexBuffer = new VertexBuffer(vertexDataSetSizeInFloats);
            bufferStorage.m_vertexBuffer = vertexBuffer;
            // Vertices can only be added while the buffer is mapped; Unmap must follow before the
            // buffer is drawn.
            vertexBuffer.Map(vertexDataSetSizeInFloats);
            VertexStreamPosition vertexStream = vertexBuffer.GetVertexStreamPosition();
            foreach (List<XYZ> edgeVertices in edgeList)
            {
                foreach (XYZ xyz in edgeVertices)
                {
                    VertexPosition position = new VertexPosition(xyz);
                    vertexStream.AddVertex(position);
                }
                // The offsets record where each polyline starts in the vertex buffer; polylines of
                // 3 and 2 points give offsets 0, 3 and 5.
                listOfOffsets.Add(listOfOffsets[(listOfOffsets.Count - 1)] + edgeVertices.Count);
            }
            vertexBuffer.Unmap();
            int index = 0;
            // The index buffer is sized in short ints, so each line takes IndexLine's short-int
            // size.
            int indexCountList = IndexLine.GetSizeInShortInts() * bufferStorage.PrimitiveCount;
            bufferStorage.IndexBufferCount = indexCountList;
            int indexBufferSize = indexCountList;
            IndexBuffer indexBuffer = new IndexBuffer(indexBufferSize);
            bufferStorage.m_indexBuffer = indexBuffer;
            indexBuffer.Map(indexBufferSize);
            IndexStreamLine indexLine = bufferStorage.m_indexBuffer.GetIndexStreamLine();
            foreach (List<XYZ> edgeVertices in edgeList)
            {
                int offset = listOfOffsets[index];
                // A polyline with fewer than two points adds no lines, but its points still take
                // up vertex slots.
                if (1 < edgeVertices.Count)
                {
                    int vertexIndex = offset + 1;
                    int negativeOffset = -offset;
                    do
                    {
                        // Continuing the example, the first polyline gives lines (0,1) and (1,2),
                        // and the second gives (3,4).
                        indexLine.AddLine(new IndexLine(vertexIndex - 1, vertexIndex));
                        vertexIndex++;
                    }
                    while ((negativeOffset + vertexIndex) < edgeVertices.Count);
                }
                index++;
            }
            indexBuffer.Unmap();
            // The vertex format and the effect both use position only, matching the vertex stream
            // written above.
            bufferStorage.m_vertexFormat = new VertexFormat(bufferStorage.m_formatBits);
            bufferStorage.m_effectInstance = new EffectInstance(bufferStorage.m_formatBits);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Drops the face and edge storages so that the next RenderScene rebuilds them, disposing
        /// any storage that implements IDisposable.
        /// </summary>
        protected void RemoveRenderingData()
        {
            List<RenderingPassBufferStorage> transparentFaceBufferStorageList = this.m_transparentFaceBufferStorageList;
            if (transparentFaceBufferStorageList != null)
            {
                foreach (RenderingPassBufferStorage storage in transparentFaceBufferStorageList)
                {
                    IDisposable disposable = storage as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                this.m_transparentFaceBufferStorageList.Clear();
                // Null, not just empty, is what RenderScene checks to start a rebuild.
                this.m_transparentFaceBufferStorageList = null;
                if (this.m_document != null)
                {
                    // Asks Revit to redraw so the cleared or replaced graphics appear, but only
                    // when face storage had existed.
                    new UIDocument(this.m_document).UpdateAllOpenViews();
                }
            }
            RenderingPassBufferStorage edgeBufferStorage = this.m_edgeBufferStorage;
            if (edgeBufferStorage != null)
            {
                IDisposable disposable = edgeBufferStorage as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                this.m_edgeBufferStorage = null;
            }
        }
    }

}
