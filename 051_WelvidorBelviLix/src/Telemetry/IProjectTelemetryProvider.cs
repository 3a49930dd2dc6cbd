/*
 * Supplies the data bundle for a project's telemetry.
 */
namespace Welvidor.BelviLix.Telemetry
{
    interface IProjectTelemetryProvider
    {
        DataBundle GetDataBundle();
    }
}
