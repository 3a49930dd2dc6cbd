namespace Welvidor.RevitCommonUtils.Trace
{
    /// <summary>
    /// The level of a trace line.
    /// </summary>
    public enum MTraceLevel
    {
        Error = 1,
        Warning = 2,
        Info = 3
    }
}
