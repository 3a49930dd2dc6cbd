using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Welvidor.BelviLix.API;
using Welvidor.BelviLix.API.V1;
using Welvidor.BelviLix.Interop.Utils;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Services
{
	/// <summary>
	/// Part 9/9!
	/// 
	/// API service that processes access requests from plugins. 
	/// </summary>
	public class ApiAccessService : IMultiServerService
	{

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="app">Host application.</param>
		/// <param name="appInfo">Application info object.</param>
		public ApiAccessService(ControlledApplication app, IMcInfo appInfo)
		{
			application = app;
			appInfoV1 = appInfo;

			// This fixed ID is the key plugins use to attach their servers. Changing it breaks
			// every existing plugin.
			serviceId = new ExternalServiceId(new Guid("CB418246-BE6C-4B5A-83CF-397F4BD706E7"));
		}


        #region IExternalService

        public static ExternalServiceOptions Options
		{ 
			get
            {
				// A new options object is returned on each read.
				return new ExternalServiceOptions()
				{
					// Not our business to reveal..
					IsPublic = false,
					// Nor record..
					IsRecordable = false
				};
            }
		}

		public ExternalServiceId GetServiceId()
		{
			return serviceId;
		}


		public string GetName()
		{
			return "BelviLix for Revit API Access Service";
		}


		public string GetVendorId()
		{
			return "MAGI";
		}


		public string GetDescription()
		{
			return "The main entrypoint to get the access to the MCREV API.";
		}


		/// <summary>
		/// Require server to provide API version GUID that certainly has access to this service.
		/// ..meaning that it extends Autodesk.Revit.DB.ExternalService.IExternalServer and by that chance comes with built-in server ID and version ID.
		/// without those we got a dead weight, how comes?!
		/// </summary>
		/// <param name="server">Server to check.</param>
		/// <returns>True if server has required ID's.</returns>
		public bool IsValidServer(IExternalServer server)
		{	 
			// A null server gives a null id, which is not Guid.Empty. It is still rejected,
			// because the final type test fails for null.
			Guid? id = server?.GetServerId();

			if (id == Guid.Empty) {
				return false;
			}


			// Validity merely depends on wheter server implements IApiVersionDependent.
			// WIll be validated at Execute() when instace is available.


			// Consider: API version as the ONLY discriminator of api classes. Absolutely must be implemented.
			return server is IApiVersionDependent;

		}


		/// <summary>
		/// Handles execution of API access.
		/// 
		/// Details are evaluated and when successful, the requested API is instantiated and returned to requesting server.
		/// Server instance is wrapped by ApiAccessServerWrapper - providing several convenient methods to 
		/// minimize the amount of actual code the plugin must provide.
		/// </summary>
		/// <param name="server">Server.</param>
		/// <param name="document">Document.</param>
		/// <param name="data">Service data.</param>
		/// <returns>True if success. 
		/// When return = true, the durable ExternalServiceId can be obtained with GetDurableServiceId()</returns>
		public bool Execute(IExternalServer server, Document document, IExternalData data)
		{
			using (new MTraceFunc("ApiAccessService.Execute")) {

				IApiVersionDependent ads = server as IApiVersionDependent;
				if (ads == null) {
					MTrace.WriteLine(MTrace.Error, "API: Invalid server, how come?!");
					return false;
				}

				Guid sguid = server.GetServerId();

				MTrace.WriteLine(MTrace.Note, String.Format("API: Server: {0}", sguid));
				application?.WriteJournalComment(String.Format("BelviLix API: Executing service for server: {0} / {1}", server.GetName(), sguid), true);


				// AccessedServers is static, so each server ID gets one full evaluation per
				// process, across all service instances. Any later request is denied as
				// InactiveService.
				if (AccessedServers.Contains(sguid)) {
					MTrace.WriteLine(MTrace.Warning, "API: Recurring API request");
					return ExecuteApiAccess(ads, ApiAccessFailureCode.InactiveService);
				}

				// The ID is recorded before validation. A server denied here for version reasons
				// is also answered with InactiveService on a retry, not re-evaluated.
				AccessedServers.Add(sguid);


				// The consistency check runs first. For example, a V2 client interface that
				// declares version 3 is denied as InvalidServerConfiguration, not as
				// UnsupportedApiVersion.
				if (!ValidateVersionConsistency(ads)) {
					MTrace.WriteLine(MTrace.Note, "API: Inconsistent server version");
					return ExecuteApiAccess(ads, ApiAccessFailureCode.InvalidServerConfiguration);
				}

				// server requests access to requested api version
				if (IsVersionSupported(ads.ApiVersionRequired)) {
					MTrace.WriteLine(MTrace.Note, "API: So far so good");
					return ExecuteApiAccess(ads);
				}
				else {
					// we don't support requested version -> access denied.. :(
					MTrace.WriteLine(MTrace.Note, "API: Incompatible version, exit");
					// Every branch answers the server through ExecuteApiAccess. The return value
					// therefore means "server was answered", not "access granted".
					return ExecuteApiAccess(ads, ApiAccessFailureCode.UnsupportedApiVersion);
				}
			} // using MTraceFunc
		}


		/// <summary>
		/// Not supported by our plugins at the moment.
		/// </summary>
		/// <param name="document">Document.</param>
		/// <param name="oldServers">Old servers.</param>
		/// <returns>See Revit API.</returns>
		public DisparityResponse OnServersDisparity(Document document, IList<Guid> oldServers)
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Not supported by our plugins at the moment.
		/// </summary>
		/// <param name="document">Document.</param>
		/// <param name="cause">Change cause.</param>
		/// <param name="oldServers">Old servers.</param>
		public void OnServersChanged(Document document, ServerChangeCause cause, IList<Guid> oldServers)
		{
            throw new NotSupportedException();
        }


		/// <summary>
		/// Not supported by our plugins at the moment.
		/// </summary>
		/// <param name="server">Server i.</param>
		/// <param name="document">Current document.</param>
		/// <param name="data">Data given to servie.</param>
		/// <returns>Where can we execute the service i.e. request API's - if the server states it can also execute,
		/// we forget the server. if it cannot, we'll stay around and serve.</returns>
		public bool CanExecute(IExternalServer server, Document document, IExternalData data)
		{
			if (server == null) {
				MTrace.WriteLine(MTrace.Note, "API: Server was null, ignoring!");
				return false;
			}

			// Every non-null server is accepted for execution. Filtering happens in IsValidServer
			// and Execute.
			return true;
		}


		#endregion IExternalService




		/// <summary>
		/// Executes API access.
		/// </summary>
		/// <param name="server">API Server</param>
		/// <param name="code">Failure code, API specification does not apply when this is given.
		/// -1 for success, any other code gets propagated to server.</param>
		/// <returns>True if success, False if failure.</returns>
		private bool ExecuteApiAccess(IApiVersionDependent server, ApiAccessFailureCode code = (ApiAccessFailureCode)(-1))
		{
			using (new MTraceFunc("ApiAccessService.ExecuteApiAccess")) {

				bool res = false;

				if (server != null) {

					// Server should implement an interface from which we can retrieve the version number (SPEC!)

					MTrace.WriteLine(MTrace.Note, "API: Server of any version");
					res = ExecuteApiAccessAnyVer(server, code);
				}
				else {
					MTrace.WriteLine(MTrace.Warning, "API: Couldn't respond to server.");
				}

				MTrace.WriteLine(MTrace.Note, string.Format("API: Exit with {0}", res));
				return res;
			}
		}


		/// <summary>
		/// Executes API access for any type of server.
		/// </summary>
		/// <param name="server">Server that requests API access.</param>
		/// <param name="code">API Failure code. If this is something else but -1, request will fail.</param>
		/// <returns>True always.</returns>
		private bool ExecuteApiAccessAnyVer(IApiVersionDependent server, ApiAccessFailureCode code = (ApiAccessFailureCode)(-1))
		{
			// if we got no server, we got no clients :(
			if (server == null) {
				return false;
			}

			short nver;
			try {
				nver = ApiUtils.ApiVersionNumber(server.ApiVersionRequired);
			}
			catch (InvalidOperationException) {
				// An unknown version id is denied through the newest client interface the server implements.
				nver = (short)(server is Welvidor.BelviLix.API.V5.Client.IApiAccessServer ? 5 : server is Welvidor.BelviLix.API.V4.Client.IApiAccessServer ? 4 :
					server is Welvidor.BelviLix.API.V3.Client.IApiAccessServer ? 3 : server is Welvidor.BelviLix.API.V2.Client.IApiAccessServer ? 2 : 1);
			}

			// The wrapper is built on both paths because grants and denials are both delivered
			// through it.
			ApiAccessServerWrapper aaswrp = new ApiAccessServerWrapper(server, nver);

			if (code != (ApiAccessFailureCode)(-1)) {

				string msg = "Access deniend (" + code.ToString() + ")";
				MTrace.WriteLine(MTrace.Note, "API: " + msg);
				application?.WriteJournalComment("BelviLix API: " + msg, true);

				aaswrp.OnAccessDenied(code);

			}
			else {

				// respond with our IApiAccess
				object oapi = AccessFactoryMethod(nver);


				// Grants only if the factory result implements at least one versioned IApiAccess.
				// Otherwise the server is denied with InvalidServerConfiguration.
				if ((oapi is API.V1.IApiAccess) || (oapi is API.V2.IApiAccess) || (oapi is API.V3.IApiAccess) || (oapi is API.V4.IApiAccess) || (oapi is API.V5.IApiAccess)) {

					MTrace.WriteLine(MTrace.Note, "API: Granting access...");
					application?.WriteJournalComment("BelviLix API: Granting access...", true);

					aaswrp.OnAccessGranted(oapi);

                    application?.WriteJournalComment("BelviLix API: Access granted", true);
					MTrace.WriteLine(MTrace.Note, "API: Access granted");

				}
				else {

					string msg = "Access deniend #2 (" + ApiAccessFailureCode.InvalidServerConfiguration.ToString() + ")";
					MTrace.WriteLine(MTrace.Note, "API: " + msg);
					application?.WriteJournalComment("BelviLix API: " + msg, true);

					aaswrp.OnAccessDenied(ApiAccessFailureCode.InvalidServerConfiguration);

                    application?.WriteJournalComment("BelviLix API: Access denied", true);
					MTrace.WriteLine(MTrace.Note, "API: Access denied");

				}
			}

			// Returns true after either a grant or a denial. Only a null server yields false.
			return true;
		}


		/// <summary>
		/// Validates that there is version consistency, meaning that version numbers of IApiVesionDependent and IApiServer are the same.
		/// </summary>
		/// <param name="server">Server.</param>
		/// <returns>True if versions match, false in all other cases.</returns>
		private bool ValidateVersionConsistency(IApiVersionDependent server)
		{
			// version number has dedicated means to get
			short nver;
			try {
				nver = ApiUtils.ApiVersionNumber(server.ApiVersionRequired);
			}
			catch (InvalidOperationException) {
				MTrace.WriteLine(MTrace.Warning, "API: InvalidOperationException cauth.");
				return false;
			}

			// Each client interface counts only when paired with its own version number. A server
			// implementing several interfaces passes if any one pairing matches.
			if (server is Welvidor.BelviLix.API.V1.Client.IApiAccessServer && nver == 1) {
				return true;
			}
			else if (server is Welvidor.BelviLix.API.V2.Client.IApiAccessServer && nver == 2) {
				return true;
			}
			else if (server is Welvidor.BelviLix.API.V3.Client.IApiAccessServer && nver == 3) {
				return true;
			}
			else if (server is Welvidor.BelviLix.API.V4.Client.IApiAccessServer && nver == 4) {
				return true;
			}
			else if (server is Welvidor.BelviLix.API.V5.Client.IApiAccessServer && nver == 5) {
				return true;
			}

			return false;
		}


		/// <summary>
		/// Factory method for API access.
		/// </summary>
		/// <param name="ver">Api version to create by version number.</param>
		/// <returns>Api access instance.</returns>
		private object AccessFactoryMethod(short ver)
		{
			// One ApiAccess type serves every version, with a new Api per grant. This is reached
			// only after IsVersionSupported has passed, so ver is 1 to 5 here. Adding a version
			// means updating this limit, IsVersionSupported, ValidateVersionConsistency and the
			// interface test in ExecuteApiAccessAnyVer together.
			if (ver <= 5) {
				return new ApiAccess(this.appInfoV1, new Api());
			}

			throw new InvalidOperationException("Invalid API version requested.");
		}


		/// <summary>
		/// Determines whether given API version is supported.
		/// </summary>
		/// <param name="versionId">Version ID to check.</param>
		/// <returns>True if version is supported, False if it's not.</returns>
		private bool IsVersionSupported(System.Guid versionId)
		{

			// An InvalidOperationException from ApiVersionNumber is treated as "unsupported". Any
			// other exception propagates to the caller.
			try {

				if (ApiUtils.ApiVersionNumber(versionId) == 1) {
					return true;
				}
				if (ApiUtils.ApiVersionNumber(versionId) == 2) {
					return true;
				}
				if (ApiUtils.ApiVersionNumber(versionId) == 3) {
					return true;
				}
				if (ApiUtils.ApiVersionNumber(versionId) == 4) {
					return true;
				}
				if (ApiUtils.ApiVersionNumber(versionId) == 5) {
					return true;
				}

			}
			catch (InvalidOperationException) {
				MTrace.WriteLine(MTrace.Warning, "API: InvalidOperationException cauth.");
				return false;
			}

			return false;
		}

        /// <summary>
		/// Stores already accessed servers, never stores more than 1 of any given guid.
		/// Workaround for recurring API requests.
		/// </summary>
        static readonly HashSet<Guid> AccessedServers = new HashSet<Guid>();

        /// <summary>
        /// Service ID.
        /// </summary>
        private ExternalServiceId serviceId;

		/// <summary>
		/// IMcInfo
		/// </summary>
		private Welvidor.BelviLix.API.V1.IMcInfo appInfoV1;

		/// <summary>
		/// Stores application.
		/// Prior API v3 it's used to write journal comments as servers don't have access to this. 
		/// As of v3 we don't need comments anymore.
		/// </summary>
		private ControlledApplication application;

	}
}
