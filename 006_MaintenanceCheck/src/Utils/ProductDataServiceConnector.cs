/*
 * Queries a network license server over plain TCP. Each public call opens a new connection, sends
 * one ASCII command, reads until the server closes its side, and closes the socket in a finally
 * block. The host is used as is when it parses as an IP address; otherwise DNS is asked, and the
 * first IPv4 address is preferred over the first IPv6 one. Connection, send and receive failures
 * are logged and rethrown with the server address and port attached, while GetMaxBorrowTime falls
 * back to 30 days on an empty or non-numeric reply.
 */
using NorroVan;
using LicenseCheckUtils;
using MaintenanceCheck.Properties;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace MaintenanceCheck.Utils
{
    public class ProductDataServiceConnector
    {
        private readonly string serverAddress;
        private readonly int serverPort;
        /// <summary>
        /// Reply text that callers treat as a failed query, alongside an empty reply.
        /// </summary>
        public const string FailedConnection = "connection failed";

        /// <summary>
        /// Replaced by each OpenSocket call and closed after every query, so one connector can run
        /// several queries in sequence.
        /// </summary>
        private Socket clientSocket;

        /// <summary>
        /// Resolved again on every OpenSocket call and kept between calls.
        /// </summary>
        IPAddress ipaddress;
        AddressFamily addressFamily;

        private int ReadByteArraySize { get; set; }

        public ProductDataServiceConnector(string address, int port)
        {
            // Each Receive call reads at most this many bytes.
            ReadByteArraySize = 512;
            if (string.IsNullOrEmpty(address))
            {
                throw new ConnectionException(Resources.LLISAddressIsEmpty);
            }
            // Only zero is checked here; other port values are left to the socket.
            if (port == 0)
            {
                throw new ConnectionException(Resources.LLISPortIsZero);
            }
            serverAddress = address;
            serverPort = port;
            LMULogger.Debug("ProductDataServiceConnector:  address " + serverAddress + " .port: " + serverPort.ToString());
        }

        /// <summary>
        /// Get license information from local network license management service.
        /// </summary>
        /// <returns></returns>
        public string GetLicenseDataTSDump()
        {
            string response = MakeQuery("GetProductData");
            LMULogger.Debug("TS dump: " + response);
            return response;
        }

        /// <summary>
        /// Get maximum borrow time defined in library settings
        /// </summary>
        /// <returns></returns>
        public int GetMaxBorrowTime()
        {
            // Any empty or non-numeric reply yields 30 days; the three known error replies only
            // decide which message is logged.
            string response = MakeQuery("GetMaxBorrowTime");
            if (string.IsNullOrEmpty(response))
            {
                LMULogger.Error("GetMaxBorrowTime response was null empty.");
                return 30;
            }
            int maxdays;
            if (!int.TryParse(response, out maxdays))
            {
                LMULogger.Warn("Max borrow time is not a number or it's not configured in the server or server does not support it." + response);

                if (response.Equals(NorroVan.LicenseManagementCommons.ErrorInvalidRequest))
                {
                    LMULogger.Info("License server does not have max borrow time feature. Update server to make it work.");
                    return 30;
                }

                if (response.Equals(NorroVan.LicenseManagementCommons.ErrorMaxBorrowTimeNotConfigured))
                {
                    LMULogger.Info("Maximum borrow time is not configured in license server. Using default value " + 30.ToString() + " days.");
                    return 30;
                }

                if (response.Equals(NorroVan.LicenseManagementCommons.ErrorMaxBorrowTimeIsEmpty))
                {
                    LMULogger.Info("Maximum borrow time is empty in license server's configuration. Using default value " + 30.ToString() + " days.");
                    return 30;
                }
                return 30;
            }
            // A numeric reply such as "14" is returned as 14.
            return maxdays;
        }


        private string MakeQuery(string queryCommand)
        {
            string response = string.Empty;
            try
            {
                // One query per connection: the server's close ends ReadResponse, and the finally
                // block closes the socket even when opening, sending or reading throws.
                OpenSocket();
                SendQuery(queryCommand);
                response = ReadResponse();

                LMULogger.Debug(String.Format("Responce for query '{0}': {1} ", queryCommand, response));
            }
            finally
            {
                CloseSocket();
            }
            return response;
        }

        private void OpenSocket()
        {
            try
            {
                // A literal address skips DNS, and its own family decides the socket type.
                if (!IPAddress.TryParse(this.serverAddress, out ipaddress))
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(this.serverAddress);

                    IPAddress[] ipv4Addresses = Array.FindAll(hostEntry.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork);
                    IPAddress[] ipv6Addresses = Array.FindAll(hostEntry.AddressList, a => a.AddressFamily == AddressFamily.InterNetworkV6);

                    LMULogger.Debug("IPv4: " + ipv4Addresses.Aggregate(string.Empty, (current, add) => current + add.ToString() + " "));
                    LMULogger.Debug("IPv6: " + ipv6Addresses.Aggregate(string.Empty, (current, add) => current + add.ToString() + " "));


                    if (ipv4Addresses.Length > 0)
                    {
                        ipaddress = ipv4Addresses[0];
                        this.addressFamily = AddressFamily.InterNetwork;
                    }
                    else if (ipv6Addresses.Length > 0)
                    {
                        ipaddress = ipv6Addresses[0];
                        this.addressFamily = AddressFamily.InterNetworkV6;
                    }
                    else
                    {
                        // Thrown inside the try, so it is caught below and rewrapped like any DNS
                        // failure.
                        throw new System.Exception(Resources.NoDNSInfo);
                    }
                }
                else
                {
                    this.addressFamily = ipaddress.AddressFamily;
                }
            }
            catch (System.Exception dnsException)
            {
                string errtxt = string.Format(Resources.NoDNSInfo, Resources.ConnectionToLocalLicenseInformationServiceFailed, this.serverAddress);
                LMULogger.Error(errtxt + dnsException.Message);
                throw new LicenseInformationServiceConnectionException(errtxt, dnsException, this.serverAddress, this.serverPort);
            }

            try
            {
                LMULogger.Debug("Address: " + ipaddress?.ToString() + " family: " + this.addressFamily.ToString());
                this.clientSocket = new Socket(
                    this.addressFamily,
                    SocketType.Stream,
                    ProtocolType.Tcp
                    );

                // Connection failures, such as an unreachable host, are logged with the exception
                // and wrapped with address and port.
                this.clientSocket.Connect(new System.Net.IPEndPoint(ipaddress, this.serverPort));
            }
            catch (System.Exception socketException)
            {
                string error = string.Format(Resources.NoConnectionTOLLIS, Resources.ConnectionToLocalLicenseInformationServiceFailed, this.serverAddress, this.serverPort);
                LMULogger.WriteException(error, socketException);
                throw new LicenseInformationServiceConnectionException(error, socketException, this.serverAddress, this.serverPort);
            }

        }

        private void CloseSocket()
        {
            if (this.clientSocket != null)
            {
                // Shutdown is only called on a connected socket; Close runs either way.
                if (this.clientSocket.Connected)
                {
                    this.clientSocket.Shutdown(SocketShutdown.Both);
                }
                this.clientSocket.Close();
            }
        }

        private void SendQuery(string queryCommand)
        {
            try
            {
                LMULogger.Debug("Send query: " + queryCommand);
                // A send that reports zero bytes counts as a failure. The ConnectionException
                // raised for it passes through unwrapped, while any other send error is wrapped.
                if (this.clientSocket.Send(Encoding.ASCII.GetBytes(queryCommand)) <= 0)
                {
                    throw new ConnectionException(string.Format(Resources.CantSendQueryToLLIS, Resources.ConnectionToLocalLicenseInformationServiceFailed, this.serverAddress, this.serverPort), this.serverAddress, this.serverPort);
                }
            }
            catch (ConnectionException)
            {
                throw;
            }
            catch (System.Exception socketException)
            {
                string error = string.Format(Resources.CantSendQueryToLLIS, Resources.ConnectionToLocalLicenseInformationServiceFailed, this.serverAddress, this.serverPort);
                LMULogger.WriteException(error, socketException);
                throw new LicenseInformationServiceConnectionException(error, socketException, this.serverAddress, this.serverPort);
            }
        }

        private string ReadResponse()
        {
            byte[] buffer = new byte[this.ReadByteArraySize];
            string response = string.Empty;

            try
            {
                int count = 0;
                do
                {
                    LMULogger.Debug("Receive data.");
                    // Receive returns 0 once the server closes its side, which ends the loop; a
                    // 700-byte reply arrives as 512 and 188 bytes and then 0. Each chunk is
                    // decoded as ASCII, one character per byte.
                    count = this.clientSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    response += Encoding.ASCII.GetString(buffer, 0, count);

                } while (count > 0);
            }
            catch (System.Exception socketException)
            {
                string error = string.Format(Resources.NoResponseFromLLIS, Resources.ConnectionToLocalLicenseInformationServiceFailed, this.serverAddress, this.serverPort);
                LMULogger.WriteException(error, socketException);
                throw new LicenseInformationServiceConnectionException(error, socketException, this.serverAddress, this.serverPort);
            }

            return response;
        }
    }

}
