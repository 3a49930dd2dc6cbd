using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExternalService;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Services
{
	/// <summary>
	/// Represents execution of a service so that it can be prepared in service ctor but not executed until we are sure
	/// that early runtime services are executed.
	/// This is a wrapper of sorts to organize execution of ther service after certain point during revit startup process.
	/// </summary>
	public class ServiceExecutionBundle
	{
		/// <summary>
		/// Constructs singleserver service execition.
		/// </summary>
		/// <param name="es">Service instance.</param>
		/// <param name="ed">Service data.</param>
		/// <param name="eso">Service options.</param>
		public ServiceExecutionBundle(ISingleServerService es, IExternalData ed, ExternalServiceOptions eso) 
			: this((IExternalService)es, ed, eso)
		{
		}


		/// <summary>
		/// Constructs multiserver service execution.
		/// </summary>
		/// <param name="es">Service instance.</param>
		/// <param name="ed">Service data.</param>
		/// <param name="eso">Service options.</param>
		/// <param name="ep">Multiserver execution policy.</param>
		public ServiceExecutionBundle(IMultiServerService es, IExternalData ed, ExternalServiceOptions eso, ExecutionPolicy ep) 
			: this ((IExternalService)es, ed, eso)
		{
			// Only the multi-server constructor sets a policy. For single-server bundles,
			// MultiServerPolicy keeps its default value and Register ignores it.
			MultiServerPolicy = ep;
		}


		/// <summary>
		/// Service key, Guid.EMpty & !IsRegistered when unregistered.
		/// </summary>
		private Guid serviceKey = Guid.Empty;


		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="es">Service instance.</param>
		/// <param name="ed">Service data.</param>
		/// <param name="eso">Service options.</param>
		private ServiceExecutionBundle(IExternalService es, IExternalData ed, ExternalServiceOptions eso)
		{
			Service = es;
			Data = ed;
			Options = eso;
		}


		/// <summary>
		/// Service instance.
		/// </summary>
		public IExternalService Service
		{
			get; 
			private set;
		}


		/// <summary>
		/// Service data.
		/// </summary>
		public IExternalData Data
		{
			get; 
			private set;
		}


		/// <summary>
		/// Service options.
		/// </summary>
		public ExternalServiceOptions Options
		{
			get; 
			private set;
		}


		/// <summary>
		/// Execution policy for multiserver service.
		/// </summary>
		public ExecutionPolicy MultiServerPolicy
		{
			get; 
			private set;
		}


		/// <summary>
		/// True if multiserver service.
		/// </summary>
		public bool IsMultiService
		{
			get
			{
				return Service is IMultiServerService;
			}
		}


		/// <summary>
		/// True if service registered to Revit.
		/// </summary>
		public bool IsRegistered
		{
			get 
			{
				// Guid.Empty is the "not registered" marker. Register replaces it with the key
				// returned by the registry.
				return serviceKey != Guid.Empty;
			}
		}


		/// <summary>
		/// Wrapper to execute the service.
		/// </summary>
		/// <returns>REsult reported by underlying service.
		/// InvalidOperationException if service has no been registered.</returns>
		public ExternalServiceResult Execute()
		{
			if (!IsRegistered) {
				throw new InvalidOperationException("Cannot execute unregistered service");
			}

			// The registry executes by the key from Register, so Register must come first, as the
			// guard above enforces.
			return ExternalServiceRegistry.ExecuteService(serviceKey, Data);
		}


		/// <summary>
		/// Registers the service to Revit.
		/// Registration takes care of the actual return type so the done here has to match.
		/// </summary>
		public void Register()
		{
			// RegisterService has separate overloads for the two service kinds, so the runtime
			// type picks the overload. Only the multi-server overload takes the execution policy.
			if (IsMultiService) {
				serviceKey = ExternalServiceRegistry.RegisterService((IMultiServerService)Service, Options, MultiServerPolicy);
			} else {
				serviceKey = ExternalServiceRegistry.RegisterService((ISingleServerService)Service, Options);
			}
		}
	}





	/// <summary>
	/// Manages execution of a single external service.
	/// MCREV deals with *A SINGLE* early runtime service. If that exists and known it's then managed as 'managed resource'
	/// to specifically know is it registered or not.
	/// </summary>
	public class ServiceExecution
	{

		/// <summary>
		/// Add new exec to cache.
		/// </summary>
		private static List<ServiceExecution> cache;


		/// <summary>
		/// Static ctor.
		/// </summary>
		static ServiceExecution()
		{
			// The cache keeps every ServiceExecution, and the state its handlers capture,
			// reachable for the whole process. Entries are never removed.
			cache = new List<ServiceExecution>();
		}


		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="service">Service to bundle.</param>
		private ServiceExecution(ServiceExecutionBundle service)
		{
			this.service = service;
		}


		/// <summary>
		/// Handles executing a single runtime service by listening for Revit startup events and executes the service
		/// when both, application isn initialized and a document is opened.
		/// </summary>
		/// <param name="app">Application.</param>
		/// <param name="seb">Service bundle.</param>
		/// <returns>ServiceExecution.</returns>
		public static ServiceExecution SingleStartupExecution(ControlledApplication app, ServiceExecutionBundle seb)
		{
			ServiceExecution exec = new ServiceExecution(seb);

			// All three handlers capture these shared flags. The service runs once both conditions
			// hold, whichever event arrives first.
			bool executed = false;
			bool initOk = false;
			bool docOk = false;

            app.ApplicationInitialized += (object s, ApplicationInitializedEventArgs a) =>
			{
				MTrace.WriteLine(MTrace.Note, "ApplicationInitialized received.");

				initOk = true;

                if (initOk && docOk && !executed)
				{
                    // executed becomes true only on success. After Failed or Unhandled, the next
                    // document open or create event tries again.
                    executed = exec.ExecuteService();
                }
			};

			app.DocumentOpened += (object s, DocumentOpenedEventArgs a) =>
			{
				MTrace.WriteLine(MTrace.Note, "DocumentOpened received.");

				docOk = true;

                if (initOk && docOk && !executed)
				{
                    executed = exec.ExecuteService();
                }
            };


			// Creating a new document satisfies the document condition just as opening one does.
			app.DocumentCreated += (object s, DocumentCreatedEventArgs a) =>
			{
				MTrace.WriteLine(MTrace.Note, "DocumentCreated received.");

				docOk = true;

                if (initOk && docOk && !executed)
                {
                    executed = exec.ExecuteService();
                }
            };

			// Handlers stay subscribed after a successful run. They keep firing but skip execution
			// because executed is true.
			cache.Add(exec);

			return exec;
		}


		/// <summary>
		/// Executes service when required.
		/// </summary>
		/// <returns>True is success else False</returns>
		private bool ExecuteService()
		{
			using (MTraceFunc f = new MTraceFunc(MethodInfo.GetCurrentMethod())) {

				MTrace.WriteLine(MTrace.Note, "Executing API service.");

				// Throws InvalidOperationException if the bundle was never registered. The
				// exception would escape into the host's event handler, so Register must happen
				// before the first of these events.
				ExternalServiceResult exr = service.Execute();
				if (exr == ExternalServiceResult.Failed) {
					MTrace.WriteLine(MTrace.Error, "Executing API service failed.");
				}
				else if (exr == ExternalServiceResult.Unhandled) {
					MTrace.WriteLine(MTrace.Note, "Executing API service was unhandled (no servers).");
				}
				else {
					MTrace.WriteLine(MTrace.Note, "Executing API service succeeded, exit");
					// Any result other than Failed or Unhandled counts as success.
					return true;
				}

				MTrace.WriteLine(MTrace.Warning, "Failed, exit");
				return false;
			}

		}


        /// <summary>
        /// Stores execution service bundle.
        /// </summary>
        private readonly ServiceExecutionBundle service;
	}
}
