/*
 * Converts between the extension ErrorLevel and the host ConnectErrorLevel, and maps a level to a
 * host error code.
 */
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Extension.Enums;
using System;

namespace DalneNex.Connect.Integration.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// These are plain numeric casts, so they depend on both enums sharing values. An unmatched
        /// value passes through without an exception.
        /// </summary>
        public static ConnectErrorLevel ToConnectErrorLevel(this ErrorLevel level)
        {
            return (ConnectErrorLevel)level;
        }

        public static ErrorLevel ToErrorLevel(this ConnectErrorLevel level)
        {
            return (ErrorLevel)level;
        }

        /// <summary>
        /// Converts an 'ErrorLevel' to as equivalent 'ConnectErrorCode'
        /// </summary>
        public static ConnectErrorCode ToConnectErrorCode(this ErrorLevel level)
        {
            // Unlike the casts, this throws for any level it does not list.
            // ErrorHandler.ShowMessage calls it only inside matching cases.
            switch (level)
            {
                case ErrorLevel.Error:
                    return ConnectErrorCode.ExtensionError;
                case ErrorLevel.Critical:
                    return ConnectErrorCode.ExtensionCritical;
                case ErrorLevel.Warning:
                    return ConnectErrorCode.ExtensionWarning;
                case ErrorLevel.Information:
                    return ConnectErrorCode.ExtensionInformation;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), $"Value ({level}) is not yet supported in {nameof(ToConnectErrorCode)}.");
            }
        }
    }
}
