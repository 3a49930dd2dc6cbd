/*
 * Wraps another project telemetry provider and sets three text properties on the bundle it
 * returns, with values fixed at construction.
 */
namespace Welvidor.BelviLix.Telemetry
{
    /// <summary>
    /// Adds an installed product (its manufacturer, code and product class) to a project telemetry
    /// message.
    /// </summary>
    class ProjectProductTelemetry : ProjectTelemetryBase
    {
        private readonly string manufacturer;
        private readonly string product;
        private readonly string productClass;

        public ProjectProductTelemetry(IProjectTelemetryProvider decorable, string manufacturer, string product, string productClass) : base(decorable)
        {
            this.manufacturer = manufacturer;
            this.product = product;
            this.productClass = productClass;
        }

        public override DataBundle GetDataBundle()
        {
            // Without a wrapped provider the base class supplies the bundle, so this decorator can
            // also start a chain.
            DataBundle bundle = Decorable?.GetDataBundle() ?? base.GetDataBundle();
            // A null value is sent as an empty string, so all three properties are always set.
            bundle.SetProperty(TelemetryProperties.Manufacturer, manufacturer ?? string.Empty);
            bundle.SetProperty(TelemetryProperties.ProductCode, product ?? string.Empty);
            bundle.SetProperty(TelemetryProperties.ProductClass, productClass ?? string.Empty);
            return bundle;
        }
    }
}
