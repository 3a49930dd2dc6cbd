/*
 * Holds the meshes to draw in a dictionary keyed by render id. AddMesh hands out ids from a
 * counter, so the first id is 1 and ids are not reused after removal. RemoveMesh deletes by id,
 * and other members read the map, for example to compute bounds or recolour.
 */
namespace RalreRen.Dc3dRender {
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.DirectContext3D;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using Autodesk.Revit.DB.Analysis;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    
    public partial class FaceWithColorRenderDirectContext3DServer : DirectContext3DServerBase
    {
        #region Member variables

        /// <summary>
        /// The last id handed out, 0 before the first AddMesh.
        /// </summary>
        protected int _currentRenderId;
        protected IDictionary<int, MeshInfo> _renderId2MeshInfo;

        #endregion


        #region Constructors

        public FaceWithColorRenderDirectContext3DServer(View view) : base(view) {
            _currentRenderId = 0;
            _renderId2MeshInfo = new Dictionary<int, MeshInfo>();
        }

        public FaceWithColorRenderDirectContext3DServer(Document doc) : base(doc) {
            _currentRenderId = 0;
            _renderId2MeshInfo = new Dictionary<int, MeshInfo>();
        }

        #endregion


        #region Render element handling

        /// <summary>
        /// Add element to render
        /// </summary>
        /// <param name="mesh">MeshInfo</param>
        /// <returns>Returns RenderId</returns>
        public int AddMesh(MeshInfo mesh) {
            // The counter is incremented before use; for example, after three adds and the removal
            // of id 2, the next add still gets 4.
            _currentRenderId = _currentRenderId + 1;
            _renderId2MeshInfo.Add(_currentRenderId, mesh);

            System.GC.KeepAlive(this);
            return _currentRenderId;
        }

        /// <summary>
        /// Try to remove element from render
        /// </summary>
        /// <param name="id">RenderId</param>
        /// <returns>True if removed</returns>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool RemoveMesh(int id) {
            // An unknown id returns false and leaves the map unchanged.
            if (_renderId2MeshInfo.ContainsKey(id)) {
                bool result = _renderId2MeshInfo.Remove(id);
                System.GC.KeepAlive(this);
                return result;
            }

            System.GC.KeepAlive(this);
            return false;
        }
        #endregion
    }
}
