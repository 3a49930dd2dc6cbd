using System;
using DalneNex.Connect.Extension.Enums;

namespace DalneNex.Connect.Extension.Exceptions
{
    /// <summary>
    /// An extension's error, with a text for the user, one for the log and its level.
    /// </summary>
    public class MCCExtensionException : Exception
    {
        public MCCExtensionException(string friendlyMessage, string developerMessage, ErrorLevel level = ErrorLevel.Error, Exception innerException = null)
            : base(friendlyMessage, innerException)
        {
            DeveloperMessage = developerMessage;
            Level = level;
        }

        public string FriendlyMessage => Message;
        public string DeveloperMessage { get; }
        public ErrorLevel Level { get; }
    }
}
