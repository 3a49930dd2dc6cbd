/*
 * Base for a render business: a group of DirectContext3D servers found by view and added only
 * after registration with DirectContext3DServerService. Subclasses provide the Uid, the document,
 * the server collection and the handling of view activation.
 */
namespace RalreRen.Dc3dRender {
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Events;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public abstract class DirectContext3DServerRenderBusinessBase : IDirectContext3DServerRenderBusiness {
        #region IDirectContext3DServerRenderBusiness Members

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public abstract bool OnViewActivated(object sender, ViewActivatedEventArgs arg);

        public abstract Guid Uid { get; }

        public abstract Document Doc { get; }

        public abstract ICollection<DirectContext3DServerBase> RenderServers { get; }

        public virtual IDirectContext3DServerRuntimeInfo GetServer(View view) {
            // Returns the first server whose associated view is still valid and has the same Id as
            // the given view, or null.
            foreach (DirectContext3DServerBase item in this.RenderServers) {
                if (item.AssociateViewOrDefualt.IsValidObject && item.AssociateViewOrDefualt.Id == view.Id) {
                    return item;
                }
            }
            return null;
        }

        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public virtual bool AddServer(DirectContext3DServerBase customServer) {
            foreach (var item in this.RenderServers) {
                if (item.Uid == customServer.Uid) {
                    return false;
                }
            }
            var id = customServer.Uid;
            if (DirectContext3DServerService.Instance.GetOrDefualtServer<DirectContext3DServerBase>(id) != null) {
                return false;
            }

            DirectContext3DServerService.Instance.RegisterServer(customServer);

            this.RenderServers.Add(customServer);

            return true;
        }
        #endregion        
    }
}
