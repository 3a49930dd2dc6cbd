// BelviLix element and calculation layer (Welvidor.BelviLix): the calculation modes of a system type (CRevSystem.changeCalculationMode).
namespace Welvidor.BelviLix
{
    public enum DuctCalculationMethod
    {
        DoNotCalculate = 0
    }
}
