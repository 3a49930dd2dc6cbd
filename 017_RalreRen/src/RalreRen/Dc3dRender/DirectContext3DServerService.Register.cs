/*
 * Hooks a DirectContext3D server into Revit. It fetches the built-in service as a multi-server
 * service, adds the server, and appends the server's id to the current active ids, so servers that
 * were already active stay active.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.DB.ExternalService;

namespace RalreRen.Dc3dRender
{
    public partial class DirectContext3DServerService
    {
        /// <summary>
        /// Registers a server with the DirectContext3D service and makes it active beside the servers
        /// already active.
        /// </summary>
        public void RegisterServer(IDirectContext3DServer server)
        {
            MultiServerService multiServerService =
                ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.
                    DirectContext3DService) as MultiServerService;
            // The cast gives null when the service is not a MultiServerService, and nothing is
            // registered in that case.
            if (multiServerService == null)
            {
                throw new System.Exception("Internal Exception!");
            }
            multiServerService.AddServer(server);
            IList<System.Guid> serverIds = multiServerService.GetActiveServerIds();
            serverIds.Add(server.GetServerId());
            multiServerService.SetActiveServers(serverIds);
        }
    }
}
