/*
 * Contract for a readiness flag that callers can both read and set.
 */
namespace Welvidor.BelviLix.GUI.Interfaces
{
    public interface IRevWindowReady
    {
        bool IsReady { get; set; }
    }
}
