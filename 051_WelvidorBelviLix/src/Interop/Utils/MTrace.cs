// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
using Welvidor.RevitCommonUtils.Trace;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// The trace under the name the interop layer's callers use: it hands every line on to the
    /// shared trace (Welvidor.RevitCommonUtils.Trace.MTrace).
    /// </summary>
    public static class MTrace
    {
        public const MTraceLevel Error = Welvidor.RevitCommonUtils.Trace.MTrace.Error;
        public const MTraceLevel Warning = Welvidor.RevitCommonUtils.Trace.MTrace.Warning;
        public const MTraceLevel Note = Welvidor.RevitCommonUtils.Trace.MTrace.Note;

        public static void WriteLine(MTraceLevel level, string message) => Welvidor.RevitCommonUtils.Trace.MTrace.WriteLine(level, message);

        public static void WriteLine(string message) => Welvidor.RevitCommonUtils.Trace.MTrace.WriteLine(message);
    }
}
