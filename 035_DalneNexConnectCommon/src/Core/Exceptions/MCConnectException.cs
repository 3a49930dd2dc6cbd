using System;
using DalneNex.Connect.Common.Enums;

namespace DalneNex.Connect.Common.Exceptions
{
    /// <summary>
    /// An error of Connect with its code, the text for the user, the text for the log and its level.
    /// </summary>
    public class MCConnectException : Exception
    {
        public MCConnectException(ConnectErrorCode errorCode, string message, ConnectErrorLevel level, Exception innerException = null)
            : this(errorCode, message, message, level, innerException)
        {
        }

        public MCConnectException(ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, ConnectErrorLevel level = ConnectErrorLevel.Error, Exception innerException = null)
            : base(friendlyMessage, innerException)
        {
            ErrorCode = errorCode;
            DeveloperMessage = developerMessage;
            Level = level;
        }

        public ConnectErrorCode ErrorCode { get; }

        public string FriendlyMessage => Message;

        public string DeveloperMessage { get; }

        public ConnectErrorLevel Level { get; }
    }
}
