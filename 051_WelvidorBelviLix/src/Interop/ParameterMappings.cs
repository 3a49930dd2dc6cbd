// BelviLix element and calculation layer (Welvidor.BelviLix): the values the add-in maps onto project parameters of the user's choice.
namespace Welvidor.BelviLix
{
    public enum ParameterMappings
    {
        enumReverbTime,
        enumAbsorptionCoefficient,
        enumSPLTotal
    }
}
