// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExternalService.ExternalService, written from the add-ins' calls.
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
    /// Keeps registered servers by ID plus a list of active ones; AddServer replaces a server with
    /// the same ID, and RemoveServer drops an ID from both.
    /// </summary>
    public abstract class ExternalService
    {
        internal readonly Dictionary<Guid, IExternalServer> servers = new Dictionary<Guid, IExternalServer>();
        internal readonly List<Guid> activeServers = new List<Guid>();
        internal ExternalService(ExternalServiceId serviceId, string name, string description) { ServiceId = serviceId; Name = name; Description = description; }
        public ExternalServiceId ServiceId { get; }
        public string Name { get; }
        public string Description { get; }
        public bool IsValidObject => true;
        public void AddServer(IExternalServer server) { servers[server.GetServerId()] = server; }
        public void RemoveServer(Guid serverId) { servers.Remove(serverId); activeServers.Remove(serverId); }
        public IExternalServer GetServer(Guid serverId) => servers.TryGetValue(serverId, out var s) ? s : null;
        public IList<Guid> GetRegisteredServerIds() => servers.Keys.ToList();
        public int NumberOfServers => servers.Count;
    }
}
