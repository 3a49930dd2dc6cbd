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
    /// <summary>
    /// Maps service IDs to services, creating a MultiServerService on the first GetService, and
    /// keeps add-in services under execution keys returned from registration.
    /// </summary>
    public static class ExternalServiceRegistry
    {
        internal static readonly Dictionary<Guid, ExternalService> services = new Dictionary<Guid, ExternalService>();
        public static ExternalService GetService(ExternalServiceId serviceId) => services.TryGetValue(serviceId.Guid, out var s) ? s : services[serviceId.Guid] = new MultiServerService(serviceId, "", "");
        public static bool IsServiceRegistered(ExternalServiceId serviceId) => services.ContainsKey(serviceId.Guid);
        public static void RegisterService(ExternalService service) => services[service.ServiceId.Guid] = service;
        private static readonly Dictionary<Guid, (IExternalService service, ExecutionPolicy policy)> custom = new Dictionary<Guid, (IExternalService, ExecutionPolicy)>();
        public static Guid RegisterService(ISingleServerService service, ExternalServiceOptions options) => Register(service, ExecutionPolicy.FirstMatchOnly);
        public static Guid RegisterService(IMultiServerService service, ExternalServiceOptions options, ExecutionPolicy executionPolicy) => Register(service, executionPolicy);
        private static Guid Register(IExternalService service, ExecutionPolicy policy)
        {
            var id = service.GetServiceId();
            if (!services.ContainsKey(id.Guid)) services[id.Guid] = new MultiServerService(id, service.GetName(), service.GetDescription());
            var key = Guid.NewGuid();
            custom[key] = (service, policy);
            return key;
        }
        /// <summary>Runs a registered add-in service on each active server of it (all servers, if none is set active).</summary>
        public static ExternalServiceResult ExecuteService(Guid executionKey, IExternalData data)
        {
            if (!custom.TryGetValue(executionKey, out var entry)) return ExternalServiceResult.Failed;
            var registry = services[entry.service.GetServiceId().Guid];
            // With no active server set, every registered server is tried in dictionary order.
            var ids = registry.activeServers.Count > 0 ? registry.activeServers : registry.servers.Keys.ToList();
            bool handled = false;
            foreach (var id in ids)
            {
                var server = registry.GetServer(id);
                if (server == null || !entry.service.IsValidServer(server)) continue;
                if (entry.service is IMultiServerService multi && !multi.CanExecute(server, null, data)) continue;
                handled |= entry.service.Execute(server, null, data);
                if (handled && entry.policy == ExecutionPolicy.FirstMatchOnly) break;
            }
            return handled ? ExternalServiceResult.Succeeded : ExternalServiceResult.Unhandled;
        }
        /// <summary>
        /// Runs no server and only checks that the first active one exists, while Revit executes
        /// the service's servers.
        /// </summary>
        public static ExternalServiceResult ExecuteService(ExternalServiceId serviceId, IExternalData data)
        {
            var service = GetService(serviceId);
            var server = service.GetServer(service.activeServers.Count > 0 ? service.activeServers[0] : Guid.Empty);
            return server == null ? ExternalServiceResult.Unhandled : ExternalServiceResult.Succeeded;
        }
        public static ExternalServiceResult ExecuteService(ExternalServiceId serviceId, Guid serverId, IExternalData data) => GetService(serviceId).GetServer(serverId) == null ? ExternalServiceResult.Unhandled : ExternalServiceResult.Succeeded;
    }
}
