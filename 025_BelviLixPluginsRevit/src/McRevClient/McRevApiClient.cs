using System;
using Autodesk.Revit.DB.ExternalService;
using Welvidor.BelviLix.API;
using V5 = Welvidor.BelviLix.API.V5;

namespace BelviLix.Plugins.McRevClient
{
    /// <summary>
    /// The plug-ins' client of the BelviLix API: a server of BelviLix's API access service (registered by
    /// the BelviLix add-in's start), which answers it with the API's access, or denies it. Without
    /// BelviLix no access is granted, and the product services take their no-access paths
    /// (pressure-drop parameters on the family, flow warnings).
    /// </summary>
    public class McRevApiClient : IExternalServer, V5.Client.IApiAccessServer
    {
        public McRevApiClient(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; }

        public static bool ApiAccessGranted => ApiAccess != null;

        /// <summary>The API's access object that BelviLix granted; none without BelviLix.</summary>
        public static object ApiAccess { get; private set; }

        /// <summary>
        /// Attaches this client to BelviLix's API access service; the service answers it once Revit has
        /// started and a document is open.
        /// </summary>
        public void Initialize(object application)
        {
            ExternalServiceRegistry.GetService(GetServiceId())?.AddServer(this);
        }

        public Guid ApiVersionRequired => new Guid(V5.ApiModule.ApiVersionId);

        public void OnAccessGranted(V5.IApiAccess api)
        {
            ApiAccess = api;
        }

        /// <summary>A denial leaves the client without access.</summary>
        public void OnAccessDenied(ApiAccessFailureCode errorCode)
        {
        }

        public string GetName() => ClientId;

        /// <summary>One server id a client id, the same in every session.</summary>
        public Guid GetServerId()
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ClientId)));
        }

        public ExternalServiceId GetServiceId() => new ExternalServiceId(new Guid(V5.ApiModule.AccessServiceId));

        public string GetDescription() => "BelviLix API client of " + ClientId;

        public string GetVendorId() => "MAGI";
    }
}
