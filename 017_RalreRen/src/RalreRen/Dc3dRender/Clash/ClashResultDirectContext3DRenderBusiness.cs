/*
 * Keeps one render business for each Revit document, stored under a fixed GUID, and that business
 * holds the clash-result DirectContext3D servers for individual views. GetSpatialFieldManager
 * finds the business for the view's document in DirectContext3DServerManager, creating and
 * registering it on first use. It then returns the server already attached to that view, or
 * creates one and adds it. The instance methods send a rebuild, a colour pair or an enable flag to
 * every server in RenderServers. Regeneration asks Revit to redraw the open views so those changes
 * appear. Id is assigned by the static constructor before any member can use it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using System.Runtime.InteropServices;


using RalreRen;

using RalreRen.Dc3dRender.Clash;
namespace RalreRen.Dc3dRender.Clash
{
    partial class ClashResultDirectContext3DRenderBusiness : DirectContext3DServerRenderBusinessBase
    {
        /// <summary>
        /// Key under which DirectContext3DServerManager stores this business for each document,
        /// returned through Uid. It is assigned once, in the static constructor.
        /// </summary>
        public static Guid Id;

        private Autodesk.Revit.DB.Document _doc;

        /// <summary>
        /// Servers visited by Rebuild, SetRenderColor and SetRenderEnabled. The last two cast each
        /// entry to IClashResultConfiguration, so an entry without that interface makes the cast
        /// throw InvalidCastException.
        /// </summary>
        private ICollection<DirectContext3DServerBase> _arrServer;

        public override Guid Uid
        {
            get
            {
                return Id;
            }
        }

        public override Autodesk.Revit.DB.Document Doc
        {
            get
            {
                return _doc;
            }
        }

        public override ICollection<DirectContext3DServerBase> RenderServers
        {
            get
            {
                return _arrServer;
            }
        }

        /// <summary>
        /// Reports the activation as handled and changes nothing.
        /// </summary>
        public override bool OnViewActivated(object sender, ViewActivatedEventArgs arg)
        {
            return true;
        }

        /// <summary>
        /// Both ref ints are ignored and left unchanged; the call simply forwards to the
        /// one-argument overload.
        /// </summary>
        public static ClashResultRenderInViewDirectContext3DServer GetSpatialFieldManager(View view, ref int __unnamed001, ref int __unnamed002)
        {
            return ClashResultDirectContext3DRenderBusiness.GetSpatialFieldManager(view);
        }

        /// <summary>
        /// Get-or-create on two levels: first the business for view.Document, then the server for
        /// view. Returns null when the view is null or when the new server is rejected.
        /// </summary>
        public static ClashResultRenderInViewDirectContext3DServer GetSpatialFieldManager(View view)
        {
            if (null == view)
            {
                return null;
            }

            IDirectContext3DServerRenderBusiness orDefaultRenderBusiness = DirectContext3DServerManager.Instance.GetOrDefaultRenderBusiness(view.Document, Id);

            if (null == orDefaultRenderBusiness)
            {
                // On the first request for a document, the business is created and registered, so
                // later calls for any view of that document find it instead of creating another.
                orDefaultRenderBusiness = new ClashResultDirectContext3DRenderBusiness(view.Document);
                DirectContext3DServerManager.Instance.AddRenderBusiness(view.Document, orDefaultRenderBusiness);
            }

            ClashResultRenderInViewDirectContext3DServer spDirectContext3DServerClash;
            IDirectContext3DServerRuntimeInfo server = orDefaultRenderBusiness.GetServer(view);
            if (null == server)
            {
                spDirectContext3DServerClash = new ClashResultRenderInViewDirectContext3DServer(view);
                // If AddServer refuses the server, it is dropped and null is returned, so callers
                // must check for null.
                if (!orDefaultRenderBusiness.AddServer(spDirectContext3DServerClash))
                {
                    return null;
                }
            }
            else
            {
                // The as-cast gives null when a server of another type is registered for this
                // view, and that null is returned unchanged.
                spDirectContext3DServerClash = (server as ClashResultRenderInViewDirectContext3DServer);
            }

            return spDirectContext3DServerClash;
        }

        /// <summary>
        /// Despite its name this does not force a new server: it takes the same get-or-create path,
        /// so a server that already exists is returned. The int is ignored.
        /// </summary>
        public static ClashResultRenderInViewDirectContext3DServer CreateSpatialFieldManager(View view, int __unnamed001)
        {
            return ClashResultDirectContext3DRenderBusiness.GetSpatialFieldManager(view);
        }


        public void Rebuild()
        {
            foreach (DirectContext3DServerBase current in _arrServer)
            {
                current.Rebuild();
            }
            // Keeps this object reachable by the garbage collector at least until the loop has
            // finished.
            GC.KeepAlive(this);
        }

        public void Regeneration()
        {
            // The UIDocument wrapper around _doc exists only for this call and is disposed right
            // after UpdateAllOpenViews, which redraws open views so the servers' new output is
            // shown.
            using (Autodesk.Revit.UI.UIDocument uiDocument = new Autodesk.Revit.UI.UIDocument(_doc))
            {
                uiDocument.UpdateAllOpenViews();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Passes both colours unchanged to each server's SetColor.
        /// </summary>
        public void SetRenderColor(Autodesk.Revit.DB.ColorWithTransparency softColor, Autodesk.Revit.DB.ColorWithTransparency hardColor)
        {
            foreach (DirectContext3DServerBase current in _arrServer)
            {
                ((IClashResultConfiguration)current).SetColor(softColor, hardColor);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Each server receives the same flag.
        /// </summary>
        public void SetRenderEnabled(bool ifRenderEnabled)
        {
            foreach (DirectContext3DServerBase current in _arrServer)
            {
                ((IClashResultConfiguration)current).SetRenderEnabled(ifRenderEnabled);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs before the first use of the class, so Id is set before Uid or
        /// GetSpatialFieldManager reads it.
        /// </summary>
        static ClashResultDirectContext3DRenderBusiness()
        {
            Guid guid = new Guid("87a583b2-95e5-4b4d-8457-445efdc12ec1");
            ClashResultDirectContext3DRenderBusiness.Id = guid;
        }
    }
}
