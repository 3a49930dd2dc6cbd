/*
 * Turns clash faces into triangulated meshes for one view and stores them in the inherited
 * id-to-mesh map, where callers can recolour, remove or clear them. In a view whose runtime type
 * is exactly ViewPlan, only planar faces whose normal is within 0.1 of straight up or down are
 * meshed. Ids come from AddMesh and start at 1, and a skipped face gives -1. CanExecute gates
 * drawing on an enable flag and also sets the shared _ifStopRenderTemporary flag. RenderScene in
 * the base class reads that flag and draws nothing while the view is in a temporary view mode.
 */
namespace RalreRen.Dc3dRender.Clash {
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Analysis;
    using RalreRen.Dc3dRender;

    internal class ClashResultRenderInViewDirectContext3DServer : FaceWithColorRenderDirectContext3DServer,
        IClashResultConfiguration, IClashResultRenderManager {

        /// <summary>
        /// Set true by the constructor and changed only by SetRenderEnabled; when false, CanExecute
        /// refuses before any other check.
        /// </summary>
        private bool _ifRenderEnabled;

        public ClashResultRenderInViewDirectContext3DServer(View view) : base(view) {
            // Compares exact runtime types, so an object of a type derived from ViewPlan would not
            // turn on the top-face filter.
            if (view.GetType() == typeof(ViewPlan)) {
                // Makes CreateMeshInfo and AddSpatialFieldPrimitive reject non-planar faces and
                // faces whose normal is not close to ±Z.
                this.m_onlyDrawTopFaceOfSolid = true;
            }

            _ifRenderEnabled = true;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool CanExecute(View dBView) {
            if (!_ifRenderEnabled) {
                return false;
            }

            if (!base.CanExecute(dBView)) {
                return false;
            }
            // While none of these six temporary modes is active, rendering proceeds normally. If
            // any one is active, the method still returns true, but the flag makes RenderScene
            // swap in empty storages and flush nothing.
            if (!dBView.IsInTemporaryViewMode(TemporaryViewMode.RevealHiddenElements)
                && !dBView.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate)
                && !dBView.IsInTemporaryViewMode(TemporaryViewMode.RevealConstraints)
                && !dBView.IsInTemporaryViewMode(TemporaryViewMode.TemporaryViewProperties)
                && !dBView.IsInTemporaryViewMode(TemporaryViewMode.PreviewFamilyVisibility)
                && !dBView.IsInTemporaryViewMode(TemporaryViewMode.WorksharingDisplay)) {
                this._ifStopRenderTemporary = false;
            } else {
                this._ifStopRenderTemporary = true;
            }

            return true;
        }
        public override Outline GetBoundingBox(View dBView) {
            // Builds the union of every vertex of every stored mesh: the first vertex seeds a
            // zero-size outline and each later vertex grows it.
            Outline outline = null;

            foreach (KeyValuePair<int, MeshInfo> meshEntry in this._renderId2MeshInfo) {
                foreach (XYZ vertex in meshEntry.Value.m_mesh.Vertices) {
                    if (outline == null) {
                        outline = new Outline(vertex, vertex);
                    } else {
                        outline.AddPoint(vertex);
                    }
                }
            }

            // With no meshes, or no vertices, the view's crop box is used so the server still
            // reports a finite extent.
            if (outline == null) {
                outline = new Outline(dBView.CropBox.Min, dBView.CropBox.Max);
            }
            System.GC.KeepAlive(this);
            return outline;
        }
        /// <summary>
        /// Gives each clash mesh the colour of its kind; the buffers are rebuilt by the caller.
        /// </summary>
        public virtual void SetColor(ColorWithTransparency softColor, ColorWithTransparency hardColor) {
            // Only MeshInfoClashResult entries are recoloured; any other MeshInfo in the map keeps
            // its colour.
            foreach (MeshInfo meshInfo in this._renderId2MeshInfo.Values) {
                MeshInfoClashResult clashMesh = meshInfo as MeshInfoClashResult;
                if (clashMesh != null) {
                    clashMesh.SetColor(clashMesh.IfSoftCollision ? softColor : hardColor);
                }
            }
        }

        public virtual void SetRenderEnabled([MarshalAs(UnmanagedType.U1)] bool ifRenderEnabled) {
            _ifRenderEnabled = ifRenderEnabled;
        }
        #region IClashResultRenderManager Members

        public virtual ICollection<int> AddRenderPrimitiveData(ICollection<Face> arrFace, ColorWithTransparency color, [MarshalAs(UnmanagedType.U1)] bool ifSoftCollision) {
            // Returns one id per face in input order, with -1 for each rejected face, so the list
            // is as long as the input collection.
            ICollection<int> result = new List<int>(arrFace.Count);
            foreach (Face current in arrFace) {
                int item = this.AddRenderPrimitiveData(current, color, ifSoftCollision);
                result.Add(item);
            }
            System.GC.KeepAlive(this);
            return result;
        }

        public virtual int AddRenderPrimitiveData(Face face, ColorWithTransparency color, [MarshalAs(UnmanagedType.U1)] bool ifSoftCollision) {
            // A null face throws, while a face that CreateMeshInfo rejects gives -1 instead.
            if (face == null) {
                throw new System.ArgumentNullException();
            }

            MeshInfoClashResult meshInfoClashResult = this.CreateMeshInfo(face, color, ifSoftCollision);
            if (meshInfoClashResult == null) {
                return -1;
            }

            return AddMesh(meshInfoClashResult);
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public virtual bool RemoveRenderPrimitiveData(int faceId) {
            // AddMesh increments its counter from 0 before use, so no valid id is below 1 and such
            // ids are refused without a lookup.
            if (faceId < 1) {
                return false;
            }

            return this.RemoveMesh(faceId);
        }

        public virtual void Clear() {
            // Meshes are dropped before the buffers are disposed. _currentRenderId is not reset,
            // so ids handed out after Clear keep counting up.
            this._renderId2MeshInfo.Clear();
            base.RemoveRenderingData();
        }

        private MeshInfoClashResult CreateMeshInfo(Face face, ColorWithTransparency color, [MarshalAs(UnmanagedType.U1)] bool ifSoft) {
            // Faces with an area below 1E-06 in Revit internal units are skipped and give no mesh.
            if (face.Area < 1E-06) {
                System.GC.KeepAlive(this);
                return null;
            }
            XYZ normal;
            PlanarFace planarFace = face as PlanarFace;
            // For a curved face the normal is taken at the centre of its UV bounding box; for
            // example, a box from (0,0) to (2,4) gives UV (1,2).
            if (planarFace == null) {
                BoundingBoxUV boundingBox = face.GetBoundingBox();
                UV uv = 0.5 * (boundingBox.Min + boundingBox.Max);
                normal = face.ComputeNormal(uv);
            } else {
                normal = planarFace.FaceNormal;
            }
            // In plan views any non-planar face is dropped, and so is a planar face whose normal
            // is not within 0.1 of +Z or -Z, such as a wall face with normal (1,0,0).
            if (this.m_onlyDrawTopFaceOfSolid) {
                if (planarFace == null) {
                    System.GC.KeepAlive(this);
                    return null;
                }
                if (!normal.IsAlmostEqualTo(XYZ.BasisZ, 0.1)
                    && !normal.IsAlmostEqualTo(-XYZ.BasisZ, 0.1)) {
                    System.GC.KeepAlive(this);
                    return null;
                }
            }
            MeshInfoClashResult result = new MeshInfoClashResult(face.Triangulate(), normal, color, ifSoft);
            System.GC.KeepAlive(this);
            return result;
        }

        public virtual IList<int> GetRegisteredResults() {
            // Returns a new list of the current ids, so later adds or removals do not change it.
            List<int> result = new List<int>(this._renderId2MeshInfo.Keys);
            System.GC.KeepAlive(this);
            return result;
        }

        public virtual void RemoveSpatialFieldPrimitive(int idx) {
            // Removes the entry for this id if present and silently ignores an unknown id.
            if (this._renderId2MeshInfo.ContainsKey(idx)) {
                this._renderId2MeshInfo.Remove(idx);
            }
            System.GC.KeepAlive(this);
        }

        public virtual void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints,
            FieldValues fieldValues, int resultIndex) {
        }

        public virtual int AddSpatialFieldPrimitive() {
            return -1;
        }

        public virtual int AddSpatialFieldPrimitive(Curve curve, Transform trf, ColorWithTransparency color,
            [MarshalAs(UnmanagedType.U1)] bool ifSoftCollision) {
            return -1;
        }

        public virtual int AddSpatialFieldPrimitive(Face face, Transform trf, ColorWithTransparency color,
            [MarshalAs(UnmanagedType.U1)] bool ifSoftCollision) {
            // Unlike AddRenderPrimitiveData, a null face or transform returns -1 instead of
            // throwing.
            if (face == null || trf == null)
            {
                System.GC.KeepAlive(this);
                return -1;
            }

            XYZ normal;
            PlanarFace planarFace = face as PlanarFace;
            if (planarFace == null)
            {
                BoundingBoxUV boundingBox = face.GetBoundingBox();
                UV uv = 0.5 * (boundingBox.Min + boundingBox.Max);
                normal = face.ComputeNormal(uv);
            }
            else
            {
                normal = planarFace.FaceNormal;
            }

            // The filter tests the normal before the transform is applied. CreateMeshInfo then
            // repeats the area, planarity and normal checks.
            if (this.m_onlyDrawTopFaceOfSolid)
            {
                if (!normal.IsAlmostEqualTo(XYZ.BasisZ, 0.1)
                    && !normal.IsAlmostEqualTo(-XYZ.BasisZ, 0.1)) {
                    System.GC.KeepAlive(this);
                    return -1;
                }
            }

            MeshInfoClashResult meshInfoClashResult = this.CreateMeshInfo(face, color, ifSoftCollision);
            if (meshInfoClashResult == null) {
                return -1;
            }
            // For a non-identity transform, the mesh from CreateMeshInfo is replaced by a freshly
            // triangulated mesh moved by trf. The normal is rotated with OfVector, which ignores
            // translation.
            if (!trf.IsIdentity) {
                meshInfoClashResult = new MeshInfoClashResult(face.Triangulate().get_Transformed(trf),
                    trf.OfVector(normal), color, ifSoftCollision);
            }

            return AddMesh(meshInfoClashResult);
        }

        #endregion
    }
}
