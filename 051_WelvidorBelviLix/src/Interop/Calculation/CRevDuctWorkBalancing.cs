// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): ductwork balancing: the pressure drops of the network, written on the ducts' connectors, that the dampers are balanced against.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDuctWorkBalancing : CRevDuctWorkPressureDropCalculation
    {
    }
}
