// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExternalService.ExternalServiceRegistry, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExternalService
{
    public static class ExternalServiceRegistry
    {
        internal static readonly Dictionary<Guid, ExternalService> services = new Dictionary<Guid, ExternalService>();
        public static ExternalService GetService(ExternalServiceId serviceId) => services.TryGetValue(serviceId.Guid, out var s) ? s : services[serviceId.Guid] = new MultiServerService(serviceId, "", "");
        public static bool IsServiceRegistered(ExternalServiceId serviceId) => services.ContainsKey(serviceId.Guid);
        public static void RegisterService(ExternalService service) => services[service.ServiceId.Guid] = service;
        public static ExternalServiceResult ExecuteService(ExternalServiceId serviceId, IExternalData data)
        {
            var service = GetService(serviceId);
            var server = service.GetServer(service.activeServers.Count > 0 ? service.activeServers[0] : Guid.Empty);
            return server == null ? ExternalServiceResult.Unhandled : ExternalServiceResult.Succeeded;
        }
        public static ExternalServiceResult ExecuteService(ExternalServiceId serviceId, Guid serverId, IExternalData data) => GetService(serviceId).GetServer(serverId) == null ? ExternalServiceResult.Unhandled : ExternalServiceResult.Succeeded;
    }
}
