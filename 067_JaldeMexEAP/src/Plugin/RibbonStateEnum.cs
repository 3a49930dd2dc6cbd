/*
 * Ribbon states, with Unknown first so it is the default value.
 */
namespace JaldeMex.EAP.Plugin
{
    public enum RibbonStateEnum
    {
        Unknown,
        ProjectOpenState,
        ImportState,
        MigratedState,
        CalculationDoneState
    }
}
