namespace DalneNex.Connect.Common.Enums
{
    /// <summary>
    /// How serious a Connect message is. The numbers of the four main levels match the controller's
    /// ErrorLevel and the extension SDK's ErrorLevel (Information 0 ... Critical 3); the other names
    /// stand for one of those four.
    /// </summary>
    public enum ConnectErrorLevel
    {
        DEBUG = -1,
        Information = 0,
        Info = Information,
        INFO = Information,
        UserFriendly = Information,
        Warning = 1,
        Warn = Warning,
        Error = 2,
        ERROR = Error,
        Exception = Error,
        Default = Error,
        Critical = 3,
        Fatal = Critical,
        FatalError = Critical,
        High = Critical,
    }
}
