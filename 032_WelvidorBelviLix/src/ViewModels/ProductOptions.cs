/*
 * Option sets per product kind; NoOptions is zero, the default value.
 */
namespace Welvidor.BelviLix.ViewModels
{
    public enum ProductOptions
    {
        NoOptions = 0,
        RadiatorOptions,
        WaterRadiatorOptions,
        PipeDeviceOptions,
        ElectricalOptions
    }
}
