// Stand-in for EO.Base (embedded browser, not served): the process-wide browser runtime. No worker process is started here.
using System;

namespace EO.Base
{
	public static class Runtime
	{
		public static string WorkerProcessExecutable { get; private set; }
		public static bool EnableEOWP { get; set; }
		public static bool IsShutdown { get; private set; }

		public static event EventHandler<ExceptionEventArgs> Exception;
		public static event EventHandler<CrashDataEventArgs> CrashDataAvailable;

		public static void InitWorkerProcessExecutable(string path)
		{
			WorkerProcessExecutable = path;
		}

		public static void Shutdown()
		{
			IsShutdown = true;
		}

		/// <summary>Raised by the stand-in engine when it fails.</summary>
		internal static void OnException(Exception ex) => Exception?.Invoke(null, new ExceptionEventArgs(ex));
	}
}
