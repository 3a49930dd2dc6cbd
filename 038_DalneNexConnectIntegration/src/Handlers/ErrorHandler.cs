/*
 * Routes extension error reporting into the host's ErrorUtils, as the one instance
 * ExtensionModuleHandler registers with the runtime. Extension exceptions are converted to
 * MCConnectException before handling, and messages go to error, warning or info display by level.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Exceptions;
using DalneNex.Connect.Extension.Enums;
using DalneNex.Connect.Extension.Exceptions;
using DalneNex.Connect.Extension.Internal.Interfaces;
using DalneNex.Connect.Integration.Extensions;
using RenriRix.Enums;
using ErrorLevel = DalneNex.Connect.Extension.Enums.ErrorLevel;

namespace DalneNex.Connect.Integration.Handlers
{
    public class ErrorHandler : IConnectErrorHandler
    {
        private ErrorHandler()
        {
        }

        public string DefaultErrorMessageEnglish => ErrorUtils.GetDefaultErrorMessage();
        public string DefaultErrorMessageLocalized => ErrorUtils.GetDefaultErrorMessage(true);

        public void HandleError(MCCExtensionException exception)
        {
            // With no level given, the error is passed with false and shown in the
            // BelviLix-contained dialog.
            ErrorUtils.HandleError(exception.ToMCCException(), false, MessageViewMethod.BelviLixContainedDialog);
        }

        public void HandleError(MCCExtensionException exception, ErrorLevel level)
        {
            ErrorUtils.HandleError(exception.ToMCCException(), level.ToConnectErrorLevel());
        }

        public void ShowMessage(string message, ErrorLevel level)
        {
            // Error and Critical both use the error display but keep separate codes,
            // ExtensionError and ExtensionCritical. Any other level shows nothing.
            switch (level)
            {
                case ErrorLevel.Error:
                    ErrorUtils.ShowErrorMessage(message, level.ToConnectErrorCode());
                    break;
                case ErrorLevel.Critical:
                    ErrorUtils.ShowErrorMessage(message, level.ToConnectErrorCode());
                    break;
                case ErrorLevel.Warning:
                    ErrorUtils.ShowWarningMessage(message, level.ToConnectErrorCode());
                    break;
                case ErrorLevel.Information:
                    ErrorUtils.ShowInfoMessage(message, level.ToConnectErrorCode());
                    break;
                default:
                    break;
            }
        }

        public static ErrorHandler Instance { get; } = new ErrorHandler();
    }
}
