// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): domestic water balancing: the pressure drops of the circulation network, written on the pipes' connectors.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevPipeWorkWaterBalancing : CRevPipeWorkPressureDropCalculation
    {
    }
}
