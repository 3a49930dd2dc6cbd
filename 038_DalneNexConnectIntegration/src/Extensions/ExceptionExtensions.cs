/*
 * Wraps an extension exception in MCConnectException, deriving both code and level from its Level.
 * An unmapped Level throws here.
 */
using DalneNex.Connect.Common.Exceptions;
using DalneNex.Connect.Extension.Exceptions;

namespace DalneNex.Connect.Integration.Extensions
{
    public static class ExceptionExtensions
    {
        public static MCConnectException ToMCCException(this MCCExtensionException exception)
        {
            return new MCConnectException(exception.Level.ToConnectErrorCode(), exception.FriendlyMessage, exception.DeveloperMessage, exception.Level.ToConnectErrorLevel(), exception.InnerException);
        }
    }
}
