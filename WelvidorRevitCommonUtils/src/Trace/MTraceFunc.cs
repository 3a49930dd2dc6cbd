/*
 * Writes a "> name" note when constructed and a matching "< name" note when disposed, so a using
 * block around a method body brackets everything it traces.
 */
using System;
using System.Reflection;

namespace Welvidor.RevitCommonUtils.Trace
{
    /// <summary>
    /// Traces the entry to a method and, when disposed, its exit.
    /// </summary>
    public class MTraceFunc : IDisposable
    {
        private readonly string name;

        public MTraceFunc(MethodBase method)
        {
            // A method without a declaring type gives ".Name", because the null-conditional yields
            // null and null concatenates as empty.
            name = method == null ? "?" : method.DeclaringType?.Name + "." + method.Name;
            MTrace.WriteLine(MTrace.Note, "> " + name);
        }

        public MTraceFunc(string name)
        {
            this.name = name ?? "?";
            MTrace.WriteLine(MTrace.Note, "> " + this.name);
        }

        public void Dispose()
        {
            MTrace.WriteLine(MTrace.Note, "< " + name);
        }
    }
}
