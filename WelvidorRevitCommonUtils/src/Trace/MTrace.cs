namespace Welvidor.RevitCommonUtils.Trace
{
    /// <summary>
    /// The add-ins' trace: lines with a level, written to the .NET trace listeners.
    /// </summary>
    public static class MTrace
    {
        public const int Error = 1;
        public const int Warning = 2;
        public const int Note = 3;

        public static void WriteLine(int level, string format, params object[] args)
        {
            WriteLine(level, string.Format(format, args));
        }

        public static void WriteLine(int level, string message)
        {
            System.Diagnostics.Trace.WriteLine(message, level == Error ? "Error" : level == Warning ? "Warning" : "Note");
        }
    }
}
