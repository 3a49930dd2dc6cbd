/*
 * Adds a soft-or-hard clash flag to MeshInfo, so the clash server's SetColor can pick the soft or
 * hard colour for each mesh.
 */
namespace RalreRen.Dc3dRender.Clash {
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.DirectContext3D;
    using Autodesk.Revit.DB.ExtensibleStorage;
    using System.Runtime.InteropServices;

    class MeshInfoClashResult : MeshInfo {
        #region Member variables

        /// <summary>
        /// Fixed at construction; it decides which of the two colours SetColor in the clash server
        /// applies.
        /// </summary>
        bool _ifSoftCollision;

        #endregion


        #region Constructors

        public MeshInfoClashResult(Mesh mesh, XYZ normal,
            ColorWithTransparency color, [MarshalAs(UnmanagedType.U1)] bool ifSoftCollision)
            : base(mesh, normal, color) {
            _ifSoftCollision = ifSoftCollision;
        }
        #endregion


        #region Properties

        public bool IfSoftCollision {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get {
                return _ifSoftCollision;
            }
        }
        #endregion
        /// <summary>
        /// Replaces only the inherited colour field; the mesh and normal stay as constructed.
        /// </summary>
        public void SetColor(ColorWithTransparency color) {
            this.m_colorWithTransparency = color;
        }
    }
}
