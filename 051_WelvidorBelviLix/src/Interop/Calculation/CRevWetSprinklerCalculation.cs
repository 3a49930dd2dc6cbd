// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Calculation): wet sprinkler system: the sprinklers' flows summed into the pipes and their pressure drops, for the water the pipes hold.
namespace Welvidor.BelviLix.Interop.Calculation
{
    public class CRevWetSprinklerCalculation : CRevPipeWorkPressureDropCalculation
    {
    }
}
