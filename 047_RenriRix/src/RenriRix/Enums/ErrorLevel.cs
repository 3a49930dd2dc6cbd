namespace RenriRix.Enums
{
    /// <summary>
    /// Error level for compatibility with MagiPlot C# interface
    /// </summary>
    public enum ErrorLevel
    {
        FATAL = 3,
        ERROR = 2,
        WARNING = 1,
        INFO = 0
    }
}
