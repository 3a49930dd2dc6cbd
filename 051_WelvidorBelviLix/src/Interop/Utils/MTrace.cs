// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): the add-in's trace, handed on to the common trace of Welvidor.RevitCommonUtils.
namespace Welvidor.BelviLix.Interop.Utils
{
    public static class MTrace
    {
        public const MTraceLevel Error = MTraceLevel.Error;
        public const MTraceLevel Warning = MTraceLevel.Warning;
        public const MTraceLevel Note = MTraceLevel.Note;

        public static void WriteLine(MTraceLevel level, string message)
        {
            Welvidor.RevitCommonUtils.Trace.MTrace.WriteLine((int)level, message);
        }

        public static void WriteLine(MTraceLevel level, string format, params object[] args)
        {
            Welvidor.RevitCommonUtils.Trace.MTrace.WriteLine((int)level, format, args);
        }
    }
}
