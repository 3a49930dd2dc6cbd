// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): pipework balancing: the pressure drops of the network, written on the pipes' connectors, that the valves are balanced against.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPipeWorkBalancing : CRevPipeWorkPressureDropCalculation
    {
    }
}
