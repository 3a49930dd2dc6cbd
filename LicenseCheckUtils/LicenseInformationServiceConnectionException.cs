using System;

namespace LicenseCheckUtils
{
    /// <summary>
    /// The socket connection to a licence information service failed.
    /// </summary>
    public class LicenseInformationServiceConnectionException : ConnectionException
    {
        public LicenseInformationServiceConnectionException(string message, Exception innerException, string serverName, int serverPort)
            : base(message, innerException, serverName, serverPort)
        {
        }
    }
}
