namespace RalreRen.Dc3dRender {
    using System;
    using Autodesk.Revit.DB;

    /// <summary>
    /// What the render service and the businesses ask of a registered server.
    /// </summary>
    public interface IDirectContext3DServerRuntimeInfo {
        Guid Uid { get; }

        Document AssociateDocument { get; }

        View AssociateViewOrDefualt { get; }

        bool UnregisterServer();

        void Rebuild();
    }
}
