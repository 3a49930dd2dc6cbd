namespace Welvidor.RevitCommonUtils.Trace
{
    /// <summary>
    /// The add-ins' trace: lines with a level, written to the .NET trace listeners and the add-ins' log.
    /// </summary>
    public static partial class MTrace
    {
        public const MTraceLevel Error = MTraceLevel.Error;
        public const MTraceLevel Warning = MTraceLevel.Warning;
        public const MTraceLevel Note = MTraceLevel.Info;

        public static void WriteLine(MTraceLevel level, string format, params object[] args)
        {
            WriteLine(level, string.Format(format, args));
        }

        /// <summary>
        /// Writes the line to the trace listeners and hands it on to the add-ins' log file
        /// (BelviLixLog), where errors, warnings and notes go at their own levels.
        /// </summary>
        public static void WriteLine(MTraceLevel level, string message)
        {
            System.Diagnostics.Trace.WriteLine(message, level == Error ? "Error" : level == Warning ? "Warning" : "Note");
            if (level == Error)
            {
                global::BelviLix.Log.LogHelper.Error(message);
            }
            else if (level == Warning)
            {
                global::BelviLix.Log.LogHelper.Warn(message);
            }
            else
            {
                global::BelviLix.Log.LogHelper.Info(message);
            }
        }

        /// <summary>A note.</summary>
        public static void WriteLine(string message)
        {
            WriteLine(Note, message);
        }
    }
}
