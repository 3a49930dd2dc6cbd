using BrabeRex;

namespace AldaZa
{
    /// <summary>
    /// Modify command that reports no telemetry.
    /// </summary>
    public class SHModifyCommand : SHBaseCommand
    {
        public SHModifyCommand()
            : base()
        {
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
