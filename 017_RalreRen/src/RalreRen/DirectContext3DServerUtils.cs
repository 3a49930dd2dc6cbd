/*
 * Registers, finds and removes Revit DirectContext3D rendering servers through the built-in
 * DirectContext3D external service. Adding a server registers it, appends its id to the service's
 * active server list, and refreshes the open views so it draws at once. Lookups and removals walk
 * the registered ids and cast each server to RevitDirectContext3DRenderingServer, skipping servers
 * of other types. Removal can refresh the views of the document the server was created with. The
 * class keeps no state of its own; everything lives in the external service registry.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;

namespace RalreRen
{
    public class DirectContext3DServerUtils
    {
        /// <summary>
        /// Add an external server.
        /// </summary>
        public static RevitDirectContext3DRenderingServer AddDirectContext3DServer(UIDocument uidoc)
        {
            // Binds the server to whatever view is active in the document at the moment of the
            // call.
            return AddDirectContext3DServer(uidoc, uidoc.Document.ActiveView);
        }

        /// <summary>
        /// Add an external server associate with the specific view.
        /// </summary>
        public static RevitDirectContext3DRenderingServer AddDirectContext3DServer(UIDocument uidoc, View renderView)
        {
            //Create an instance of the IExternalServiceCallback derived class.
            ExternalService externalServic = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DirectContext3DService);
            // The server keeps its document, and GetDocument on it is what the removal methods
            // below use to match servers to documents and to choose which views to refresh.
            RevitDirectContext3DRenderingServer externalServer = new RevitDirectContext3DRenderingServer(uidoc.Document, renderView);
            externalServic.AddServer(externalServer);

            // Registering alone does not make a server draw; its id must be among the active ids.
            // The current active list is read, extended and written back, so servers that were
            // already active stay active.
            MultiServerService multiServerService = externalServic as MultiServerService;
            IList<Guid> serverIds = multiServerService.GetActiveServerIds();
            serverIds.Add(externalServer.GetServerId());
            multiServerService.SetActiveServers(serverIds);

            // Forces a redraw so the new server's geometry appears without waiting for the next
            // view change.
            uidoc.UpdateAllOpenViews();

            return externalServer;
        }

        /// <summary>
        /// Search a server from the registered servers
        /// </summary>
        public static RevitDirectContext3DRenderingServer GetDirectContext3DServer(Guid serverId)
        {
            ExternalService externalService = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DirectContext3DService);
            MultiServerService multiServerService = externalService as MultiServerService;
            if (null == multiServerService)
                return null;

            // Searches the registered ids, not only the active ones. Returns null when the id is
            // not registered or when the registered server is not a
            // RevitDirectContext3DRenderingServer.
            foreach (Guid id in externalService.GetRegisteredServerIds())
            {
                if (id.Equals(serverId))
                {
                    return multiServerService.GetServer(id) as RevitDirectContext3DRenderingServer;
                }
            }
            return null;
        }

        /// <summary>
        /// Unregister one server from the active server; true when it was found and removed.
        /// <para>If also want to remove it from the scene, you should invoke Document.Regenerate to do that.</para>
        /// </summary>
        public static bool UnregisterDirectContext3DServer(Guid serverId, bool updateViews)
        {
            ExternalService externalService = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DirectContext3DService);
            MultiServerService multiServerService = externalService as MultiServerService;
            if (null != multiServerService)
            {
                Document document = null;
                foreach (Guid id in externalService.GetRegisteredServerIds())
                {
                    // Only the matching id is handled; if the server under that id is of another
                    // type it stays registered, document stays null and the method returns false.
                    if (!id.Equals(serverId))
                        continue;

                    RevitDirectContext3DRenderingServer svr = multiServerService.GetServer(id) as RevitDirectContext3DRenderingServer;
                    if (svr == null)
                        continue;

                    // The document is captured before removal so the views can be refreshed after
                    // the loop; a non-null document is also what makes the result true.
                    document = svr.GetDocument();

                    externalService.RemoveServer(id);
                }
                if (document != null && updateViews)
                {
                    // The server hands back only a DB Document, so a UIDocument is built from it
                    // to reach UpdateAllOpenViews.
                    UIDocument uiDocument = new UIDocument(document);
                    uiDocument.UpdateAllOpenViews();
                }
                return document != null;
            }
            return false;
        }

        /// <summary>
        /// Unregister all servers associated wtih the document
        /// </summary>
        public static void UnregisterAllD3DServersInDocument(Document document, bool updateViews)
        {
            if (document != null)
            {
                ExternalService externalService = ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DirectContext3DService);
                MultiServerService multiServerService = externalService as MultiServerService;
                if (null != multiServerService)
                {
                    // Ids are gathered first and removed in a second loop, so no removal happens
                    // while the registered-id list is being walked.
                    List<Guid> idsInDocument = new List<Guid>();
                    foreach (Guid id in externalService.GetRegisteredServerIds())
                    {
                        RevitDirectContext3DRenderingServer svr = multiServerService.GetServer(id) as RevitDirectContext3DRenderingServer;
                        if (svr == null)
                            continue;

                        // Servers are matched with Document.Equals against the document they were
                        // created with; servers of other documents are left registered.
                        if (!document.Equals(svr.GetDocument()))
                            continue;

                        idsInDocument.Add(id);
                    }

                    foreach (Guid id in idsInDocument)
                    {
                        externalService.RemoveServer(id);
                    }

                    // Views are refreshed whenever updateViews is set, even if no server was
                    // removed.
                    if (document != null && updateViews)
                    {
                        UIDocument uiDocument = new UIDocument(document);
                        uiDocument.UpdateAllOpenViews();
                    }
                }
            }
        }
    }
}
