namespace RalreRen.Dc3dRender {
    using System;
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Events;

    /// <summary>
    /// The render servers of one document that belong together under one Uid.
    /// </summary>
    public interface IDirectContext3DServerRenderBusiness {
        bool OnViewActivated(object sender, ViewActivatedEventArgs arg);

        Guid Uid { get; }

        Document Doc { get; }

        ICollection<DirectContext3DServerBase> RenderServers { get; }

        IDirectContext3DServerRuntimeInfo GetServer(View view);

        bool AddServer(DirectContext3DServerBase customServer);
    }
}
