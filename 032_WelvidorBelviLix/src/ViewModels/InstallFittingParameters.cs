/*
 * Fitting parameter sets; NoParameters, zero, is the default of an unset value.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum InstallFittingParameters
    {
        NoParameters = 0,
        SFittingParameters,
        YFittingParameters,
        BFittingParameters
    }
}
