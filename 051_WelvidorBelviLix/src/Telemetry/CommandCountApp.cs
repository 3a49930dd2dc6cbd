/*
 * Names the application a command count belongs to: Revit or BelviLix.
 */
namespace Welvidor.BelviLix.Telemetry
{
    enum CommandCountApp
    {
        Revit,
        BelviLix
    }
}
