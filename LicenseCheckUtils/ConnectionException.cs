/*
 * Exception for licence-server connection failures that can carry the server name and port. The
 * message-only constructor leaves ServerName null and ServerPort 0, so a handler cannot rely on
 * them being set.
 */
using System;

namespace LicenseCheckUtils
{
    /// <summary>
    /// A licence server could not be reached or gave an unusable answer.
    /// </summary>
    public class ConnectionException : Exception
    {
        public ConnectionException(string message) : base(message)
        {
        }

        public ConnectionException(string message, string serverName, int serverPort) : base(message)
        {
            ServerName = serverName;
            ServerPort = serverPort;
        }

        public ConnectionException(string message, Exception innerException, string serverName, int serverPort)
            : base(message, innerException)
        {
            ServerName = serverName;
            ServerPort = serverPort;
        }

        public string ServerName { get; private set; }

        public int ServerPort { get; private set; }
    }
}
