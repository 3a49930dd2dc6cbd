using System;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Exceptions;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Handlers;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Logs and shows Connect's messages through the controller's error handler, with Connect's
    /// codes ("C" and the number) and levels.
    /// </summary>
    public static class ErrorUtils
    {
        public static string GetDefaultErrorMessage(bool localized = false) =>
            ResourceHandler.GetTextResource(ResourceCode.ErrorDefault, localized);

        private static string Code(ConnectErrorCode code) => "C" + ((int)code).ToString();

        private static ErrorLevel ToErrorLevel(ConnectErrorLevel level) =>
            level <= ConnectErrorLevel.Information ? ErrorLevel.INFO : (ErrorLevel)(int)level;

        public static void LogMessage(string message, ConnectErrorLevel level = ConnectErrorLevel.Information, ConnectErrorCode errorCode = ConnectErrorCode.General)
        {
            ErrorHandler.LogError(Code(errorCode), message, ToErrorLevel(level));
        }

        public static void LogError(string message, Exception exception, ConnectErrorLevel level = ConnectErrorLevel.Error, ConnectErrorCode errorCode = ConnectErrorCode.General)
        {
            LogMessage(message + " " + exception, level, errorCode);
        }

        /// <summary>
        /// Logs a Connect error; shown to the user as well when showMessage is set.
        /// </summary>
        public static void LogError(MCConnectException exception, bool showErrMessage = false)
        {
            if (showErrMessage)
                HandleError(exception, false, MessageViewMethod.ForceDialog);
            else
                LogMessage(exception.DeveloperMessage + " " + exception.InnerException, exception.Level, exception.ErrorCode);
        }

        /// <summary>
        /// Logs a controller error with its own code and level.
        /// </summary>
        public static void LogError(MCCException exception) =>
            ErrorHandler.LogError(exception);

        public static void LogError(string message, Exception exception, ConnectErrorLevel level, int errorCode) =>
            LogError(message, exception, level, (ConnectErrorCode)errorCode);

        public static void HandleError(Exception exception) =>
            HandleError(exception, ConnectErrorLevel.Error, ConnectErrorCode.General);

        /// <summary>
        /// Shows the given friendly message (or the default one) and logs the developer message.
        /// </summary>
        public static void HandleError(Exception exception, ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, bool throwErrorException)
        {
            ErrorHandler.HandleError(Code(errorCode), friendlyMessage ?? GetDefaultErrorMessage(true),
                (developerMessage + " " + exception).Trim(), ErrorLevel.ERROR, true);
            if (throwErrorException) throw exception;
        }

        /// <summary>
        /// Shows the default message for the error and logs it; reportError offers the user to
        /// report it.
        /// </summary>
        public static void HandleError(Exception exception, ConnectErrorCode errorCode, bool reportError)
        {
            var connectException = exception as MCConnectException;
            ErrorHandler.HandleError(Code(connectException?.ErrorCode ?? errorCode), connectException?.FriendlyMessage ?? GetDefaultErrorMessage(true),
                connectException?.DeveloperMessage ?? exception.ToString(), ErrorLevel.ERROR, reportError);
        }

        /// <summary>
        /// Shows the friendly message and logs the developer message, at the given level.
        /// </summary>
        public static void HandleError(Exception exception, ConnectErrorLevel level, ConnectErrorCode errorCode, string friendlyMessage, string developerMessage, bool throwErrorException)
        {
            ErrorHandler.HandleError(Code(errorCode), friendlyMessage ?? GetDefaultErrorMessage(true),
                (developerMessage + " " + exception).Trim(), ToErrorLevel(level), level >= ConnectErrorLevel.Error);
            if (throwErrorException) throw exception;
        }

        public static void HandleError(Exception exception, bool throwErrorException) =>
            HandleError(exception, ConnectErrorLevel.Error, ConnectErrorCode.General, throwErrorException);

        public static void HandleError(Exception exception, ConnectErrorCode errorCode) =>
            HandleError(exception, ConnectErrorLevel.Error, errorCode);

        public static void HandleError(Exception exception, ConnectErrorLevel level, ConnectErrorCode errorCode, bool throwErrorException = false)
        {
            var connectException = exception as MCConnectException;
            var message = connectException?.FriendlyMessage ?? GetDefaultErrorMessage(true);
            ErrorHandler.HandleError(Code(connectException?.ErrorCode ?? errorCode), message,
                connectException?.DeveloperMessage ?? exception.ToString(), ToErrorLevel(level), level >= ConnectErrorLevel.Error);
            if (throwErrorException) throw exception;
        }

        public static void HandleError(MCConnectException exception, bool throwErrorException = false, MessageViewMethod messageMethod = MessageViewMethod.DefaultForLevel)
        {
            ErrorHandler.HandleError(Code(exception.ErrorCode), exception.FriendlyMessage, exception.DeveloperMessage, ToErrorLevel(exception.Level),
                exception.Level >= ConnectErrorLevel.Error, messageMethod);
            if (throwErrorException) throw exception;
        }

        public static void HandleError(MCConnectException exception, ConnectErrorLevel level) =>
            HandleError(exception, level, exception.ErrorCode);

        public static void ShowErrorMessage(string message, ConnectErrorCode errorCode = ConnectErrorCode.General) =>
            ErrorHandler.HandleError(Code(errorCode), message, message, ErrorLevel.ERROR, false, MessageViewMethod.ForceDialog);

        public static void ShowWarningMessage(string message, ConnectErrorCode errorCode = ConnectErrorCode.General) =>
            ErrorHandler.HandleError(Code(errorCode), message, message, ErrorLevel.WARNING, false, MessageViewMethod.ForceDialog);

        public static void ShowInfoMessage(string message, ConnectErrorCode errorCode = ConnectErrorCode.General) =>
            ErrorHandler.HandleError(Code(errorCode), message, message, ErrorLevel.INFO, false, MessageViewMethod.ForceDialog);
    }
}
