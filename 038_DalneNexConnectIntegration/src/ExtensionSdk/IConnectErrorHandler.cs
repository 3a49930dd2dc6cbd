using DalneNex.Connect.Extension.Enums;
using DalneNex.Connect.Extension.Exceptions;

namespace DalneNex.Connect.Extension.Internal.Interfaces
{
    /// <summary>
    /// Connect's error handling as extensions use it.
    /// </summary>
    public interface IConnectErrorHandler
    {
        string DefaultErrorMessageEnglish { get; }
        string DefaultErrorMessageLocalized { get; }
        void HandleError(MCCExtensionException exception);
        void HandleError(MCCExtensionException exception, ErrorLevel level);
        void ShowMessage(string message, ErrorLevel level);
    }
}
