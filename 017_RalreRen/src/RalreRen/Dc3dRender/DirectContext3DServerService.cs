/*
 * Wraps Revit's DirectContext3D multi-server service in a lazily created singleton that finds
 * registered servers by id and unregisters them. Each method fetches the built-in service from
 * ExternalServiceRegistry on every call and scans its registered ids one by one, caching nothing.
 */
using System;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.DB.ExternalService;

namespace RalreRen.Dc3dRender
{
    public partial class DirectContext3DServerService
    {
        private static DirectContext3DServerService _instance;

        public static DirectContext3DServerService Instance
        {
            get
            {
                // The instance is built on first access, and the private constructor makes this
                // getter the only way to get one.
                if (_instance == null)
                {
                    _instance = new DirectContext3DServerService();
                }

                return _instance;
            }
        }

        private DirectContext3DServerService()
        {
        }

        public T GetOrDefualtServer<T>(Guid id) where T : class, IDirectContext3DServer, IDirectContext3DServerRuntimeInfo
        {
            // An empty id is rejected before the registry is queried.
            if (Guid.Empty == id)
            {
                throw new ArgumentNullException();
            }
            MultiServerService multiServerService =
                ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.
                    DirectContext3DService) as MultiServerService;
            // The as-cast gives null when the registered service is not a MultiServerService, and
            // that is raised as a generic exception.
            if (multiServerService == null)
            {
                throw new Exception("Internal Exception!");
            }
            foreach (Guid registeredServer in multiServerService.GetRegisteredServerIds())
            {
                if (registeredServer.Equals(id))
                {
                    // A server of another type makes this cast throw InvalidCastException rather
                    // than return null.
                    return (T) multiServerService.GetServer(registeredServer);
                }
            }
            // An id that is not registered returns null, since T is constrained to a class.
            return default(T);
        }

        public bool UnregisterServer(Guid id)
        {
            MultiServerService multiServerService =
                ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.
                    DirectContext3DService) as MultiServerService;
            if (multiServerService == null)
            {
                throw new Exception("Internal Exception!");
            }
            foreach (Guid registeredServer in multiServerService.GetRegisteredServerIds())
            {
                if (registeredServer.Equals(id))
                {
                    var server = (IDirectContext3DServerRuntimeInfo) multiServerService.GetServer(registeredServer);
                    if (server != null)
                    {
                        // The server's own UnregisterServer runs first, and the server is then
                        // removed from the service whatever that result was; the method returns
                        // the server's result.
                        bool serverResult = server.UnregisterServer();
                        multiServerService.RemoveServer(registeredServer);
                        return serverResult;
                    }
                }
            }
            // False when no registered id matches or the matching server is null.
            return false;
        }
    }
}
