// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): dry sprinkler system: the same hydraulics as the wet one once the pipes have filled with water.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevDrySprinklerCalculation : CRevPipeWorkPressureDropCalculation
    {
    }
}
