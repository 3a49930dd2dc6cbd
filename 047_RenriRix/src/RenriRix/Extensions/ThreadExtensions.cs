/*
 * Stack-trace helpers that report whether any frame's source file path contains the assembly name,
 * and that render the frames as a list, an array or a newline-joined string.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using RenriRix.Utils;

namespace RenriRix.Extensions
{
	public static class ThreadExtensions
	{
		/// <summary>
		/// This method is used to check if the thread is from MCC.
		/// </summary>
		public static bool ThreadStackContainsCurrentModuleCode(this Thread thread)
		{
			StackTrace threadStackTrace = thread.GetStackTrace();
			string moduleName = AssemblyInfoHandler.AssemblyName;
			// GetFileName is null when no debug symbols are available, and such frames count as
			// non-matching rather than throwing.
			return threadStackTrace.GetFrames().ToList().Exists(sf => sf.GetFileName()?.Contains(moduleName) == true);
		}


		public static StackTrace GetStackTrace(this Thread thread)
		{
			return new StackTrace();
		}

		public static List<string> GetStackTraceStringList(this Thread thread)
		{
			return thread.GetStackTrace().GetFrames().ToList().ConvertAll(frame => frame.ToString());
		}

		public static string[] GetStackTraceStringArray(this Thread thread)
		{
			return thread.GetStackTraceStringList()?.ToArray();
		}

		public static string GetStackTraceString(this Thread thread)
		{
			List<string> stackTraceStringList = thread.GetStackTraceStringList();
			return string.Join("\n", stackTraceStringList);
		}
	}
}
