// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): the level of a trace line.
namespace Welvidor.BelviLix.Interop.Utils
{
    public enum MTraceLevel
    {
        Error = 1,
        Warning = 2,
        Note = 3,
    }
}
