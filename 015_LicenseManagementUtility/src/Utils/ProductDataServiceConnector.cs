/*
 * Queries a license information service over TCP. Each public query goes through MakeQuery, which
 * opens a fresh socket, sends the command as ASCII, reads until the server closes its side, then
 * closes the socket in a finally block. A host name is resolved again on every query, preferring
 * the first IPv4 address over the first IPv6 one. Failures in resolving, connecting, sending and
 * reading are logged and rethrown as LicenseInformationServiceConnectionException carrying the
 * address and port. GetMaxBorrowTime turns an empty or non-numeric reply into 30.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NorroVan;
using LMULogger = LicenseCheckUtils.LMULogger;
using LicenseManagementUtility.Properties;

namespace LicenseManagementUtility.Utils
{
    /// <summary>
    /// Send commands to license information service and then gets the response 
    /// </summary>
    public class ProductDataServiceConnector
    {
        /// <summary>
        /// Set once by the constructor after validation; OpenSocket resolves it again on every
        /// query.
        /// </summary>
        private readonly string serverAddress;
        private readonly int serverPort;
        public const string FailedConnection = "connection failed";

        /// <summary>
        /// Replaced by OpenSocket on every query, so calls on one instance share this socket and
        /// the two fields below.
        /// </summary>
        private Socket clientSocket;

        /// <summary>
        /// Both are overwritten by OpenSocket before each connect, either parsed from a literal
        /// address or picked from the DNS result.
        /// </summary>
        private IPAddress ipaddress;
        private AddressFamily addressFamily;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDataServiceConnector" /> class.
        /// </summary>
        /// <param name="address">The server address.</param>
        /// <param name="port">The server port</param>
        public ProductDataServiceConnector(string address, int port)
        {
            // The receive buffer size; a longer reply is simply read in several chunks.
            ReadByteArraySize = 512;
            // Only a null or empty address and port zero are rejected here; nothing is resolved or
            // connected until the first query.
            if (string.IsNullOrEmpty(address))
            {
                throw new ConnectionException(Resources.LLISAddressIsEmpty);
            }

            if (port == 0)
            {
                throw new ConnectionException(Resources.LLISPortIsZero);
            }

            serverAddress = address;
            serverPort = port;
            LMULogger.Debug("ProductDataServiceConnector:  address " + serverAddress + " .port: " +
                                    serverPort);
        }

        private int ReadByteArraySize { get; set; }

        /// <summary>
        /// Gets the product data by sending a GetProductData command to the license information service
        /// </summary>
        /// <returns>Product data as raw string</returns>
        public string GetLicenseDataTSDump()
        {
            // Returns the raw reply unparsed, which is an empty string if the server closes
            // without sending anything.
            string response = MakeQuery("GetProductData");
            LMULogger.Debug("TS dump: " + response);
            return response;
        }


        /// <summary>
        /// Fetches max borrow time from the server. Also handles different error numbers.
        /// </summary>
        public int GetMaxBorrowTime()
        {
            string response = MakeQuery("GetMaxBorrowTime");
            // An empty reply carries no value, so the default of 30 is used.
            if (string.IsNullOrEmpty(response))
            {
                LMULogger.Error("GetMaxBorrowTime response was null empty.");
                return 30;
            }

            int borrowTime;
            // int.TryParse accepts surrounding whitespace, so a reply of "45\r\n" yields 45, while
            // "45 days" fails and takes the branch below.
            if (!int.TryParse(response, out borrowTime))
            {
                LMULogger.Warn("Max borrow time is not a number or it's not configured in the server or server does not support it." + response);
                // The three known error replies only choose the log message; each of them, like
                // any other non-numeric reply, returns 30.
                if (response.Equals(LicenseManagementCommons.ErrorInvalidRequest))
                {
                    LMULogger.Info(
                        "License server does not have max borrow time feature. Update server to make it work.");
                    return 30;
                }
                
                if (response.Equals(LicenseManagementCommons.ErrorMaxBorrowTimeNotConfigured))
                {
                    LMULogger.Info("Maximum borrow time is not configured in license server. Using default value " +
                        30 + " days.");
                    return 30;

                }

                if (response.Equals(LicenseManagementCommons.ErrorMaxBorrowTimeIsEmpty))
                {
                    LMULogger.Info("Maximum borrow time is empty in license server's configuration. Using default value " +
                        30 + " days.");
                    return 30;
                }

                // Any other non-numeric reply also gets the default of 30.
                return 30;
            }

            return borrowTime;

        }

        /// <summary>
        /// Form the query and then send it and get the response
        /// </summary>
        /// <param name="queryCommand">The command to send to license information service</param>
        private string MakeQuery(string queryCommand)
        {
            // Stays empty only if the server sends nothing; on an exception the finally block
            // closes the socket and the exception propagates instead of returning.
            var response = string.Empty;
            try
            {
                // The order is fixed: a reply is only read after the full command was sent, and
                // the reply ends when the server closes the connection.
                OpenSocket();
                SendQuery(queryCommand);
                response = ReadResponse();
                LMULogger.Debug(string.Format("Responce for query '{0}': {1} ", queryCommand, response));
            }
            finally
            {
                // Runs even when sending or reading throws, so a query never leaves its connection
                // open.
                CloseSocket();
            }
            return response;
        }

        /// <summary>
        /// Opens the socket.
        /// </summary>
        private void OpenSocket()
        {
            try
            {
                // A literal IPv4 or IPv6 address is used as is and supplies its own family;
                // anything else goes to DNS.
                if (!IPAddress.TryParse(serverAddress, out ipaddress))
                {
                    var hostEntry = Dns.GetHostEntry(serverAddress);
                    IPAddress[] ipv4 = Array.FindAll(hostEntry.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);
                    IPAddress[] ipv6 = Array.FindAll(hostEntry.AddressList, a => a.AddressFamily == AddressFamily.InterNetworkV6);
                    LMULogger.Debug("IPv4: " + ipv4.Aggregate(string.Empty, (current, add) => current + add.ToString() + " "));
                    LMULogger.Debug("IPv6: " + ipv6.Aggregate(string.Empty, (current, add) => current + add.ToString() + " "));
                    // Only the first address of the preferred family is tried; there is no
                    // fallback to other addresses if connecting to it fails.
                    if (ipv4.Length > 0)
                    {
                        ipaddress = ipv4[0];
                        addressFamily = AddressFamily.InterNetwork;
                    }
                    else if (ipv6.Length > 0)
                    {
                        ipaddress = ipv6[0];
                        addressFamily = AddressFamily.InterNetworkV6;
                    }
                    else
                    {
                        // A host with no IPv4 or IPv6 addresses is treated like a failed lookup
                        // and wrapped by the catch below.
                        throw new Exception(Resources.NoDNSInfo);
                    }
                }
                else
                {
                    addressFamily = ipaddress.AddressFamily;
                }
            }
            catch (Exception ex)
            {
                // Catches both DNS errors and the exception thrown just above, so every resolution
                // failure reaches the caller as the same exception type.
                var errorInConnection = string.Format(Resources.NoDNSInfo,
                    Resources.ConnectionToLocalLicenseInformationServiceFailed, serverAddress);
                LMULogger.Error(errorInConnection + ex.Message);
                throw new LicenseInformationServiceConnectionException(errorInConnection, ex, serverAddress,
                    serverPort);
            }
            try
            {
                LMULogger.Debug("Address: " + ipaddress + " family: " + addressFamily);
                // The socket family must match the chosen address, otherwise Connect to an IPv6
                // endpoint on an IPv4 socket would fail.
                clientSocket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
                clientSocket.Connect(new IPEndPoint(ipaddress, serverPort));
            }
            catch (Exception ex)
            {
                var errorConnecting = String.Format(Resources.NoConnectionTOLLIS,
                                                         Resources.ConnectionToLocalLicenseInformationServiceFailed,
                                                         serverAddress, serverPort);
                LMULogger.WriteException(errorConnecting, ex);
                throw new LicenseInformationServiceConnectionException(errorConnecting, ex,
                                                                        serverAddress, serverPort);
            }
        }

        /// <summary>
        /// Closes the socket.
        /// </summary>
        private void CloseSocket()
        {
            // Skips sockets that do not exist yet or are not connected, which keeps the finally
            // block in MakeQuery from throwing after OpenSocket failed early.
            if (clientSocket == null || !clientSocket.Connected) return;
            clientSocket.Shutdown(SocketShutdown.Both);
            clientSocket.Close();
        }

        /// <summary>
        /// Sends the query.
        /// </summary>
        /// <param name="queryCommand">The query command.</param>
        private void SendQuery(string queryCommand)
        {
            try
            {
                LMULogger.Debug("Send query: " + queryCommand);
                // Send returns the number of bytes written; zero or less means nothing went out.
                // ASCII encoding turns any non-ASCII character into '?'.
                if (clientSocket.Send(Encoding.ASCII.GetBytes(queryCommand)) <= 0)
                    throw new ConnectionException(
                        String.Format(Resources.CantSendQueryToLLIS,
                                      Resources.ConnectionToLocalLicenseInformationServiceFailed,
                                      serverAddress, serverPort), serverAddress, serverPort);
            }
            catch (ConnectionException)
            {
                // Passes the zero-bytes error through unchanged so the generic handler below does
                // not wrap it a second time.
                throw;
            }
            catch (Exception ex)
            {
                var errorSendQuery = String.Format(Resources.CantSendQueryToLLIS,
                                                        Resources.ConnectionToLocalLicenseInformationServiceFailed,
                                                        serverAddress, serverPort);
                LMULogger.WriteException(errorSendQuery, ex);
                throw new LicenseInformationServiceConnectionException(errorSendQuery, ex,
                                                                        serverAddress, serverPort);
            }
        }

        /// <summary>
        /// Reads the response.
        /// </summary>
        /// <returns>The response</returns>
        private String ReadResponse()
        {
            var bytes = new byte[ReadByteArraySize];
            var responseString = string.Empty;
            try
            {
                int bytesRec;

                // Reads until Receive returns 0, which happens only when the server shuts down its
                // side. A 700-byte reply arrives as 512, then 188, then 0 bytes. ASCII maps one
                // byte to one character, so decoding each chunk separately cannot split a
                // character.
                do
                {
                    LMULogger.Debug("Receive data.");
                    bytesRec = clientSocket.Receive(bytes, bytes.Length, SocketFlags.None);
                    responseString += Encoding.ASCII.GetString(bytes, 0, bytesRec);
                }
                while (bytesRec > 0);
            }
            catch (Exception ex)
            {
                var errorGetResponse = String.Format(Resources.NoResponseFromLLIS,
                                                    Resources.ConnectionToLocalLicenseInformationServiceFailed,
                                                    serverAddress, serverPort);
                LMULogger.WriteException(errorGetResponse, ex);
                throw new LicenseInformationServiceConnectionException(errorGetResponse, ex,
                                                                        serverAddress, serverPort);
            }
            // Holds all chunks joined in order; an empty string if the server closed without
            // sending.
            return responseString;
        }
    }
}
