using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FnoLineItemData;
using LMULogger = LicenseCheckUtils.LMULogger;
using LicenseManagementUtility.Models;

namespace LicenseManagementUtility.Utils
{
    /// <summary>
    /// The settings window's connection tests: activation servers, line-item data services,
    /// network licence servers and their licence information services.
    /// </summary>
    public class ConnectionTester
    {
        /// <summary>
        /// Port of a licence server that is given without one.
        /// </summary>
        public const int DefaultLicenseServerPort = 27000;

        private const int TimeoutMilliseconds = 5000;

        /// <summary>
        /// True when the activation service answers an HTTP request, whatever its status.
        /// </summary>
        public bool TestFlexnetOperationsServer(string activationServiceUrl)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(activationServiceUrl);
                request.Timeout = TimeoutMilliseconds;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                e.Response.Close();
                return true;
            }
            catch (Exception e)
            {
                LMULogger.Warn($"No connection to activation server {activationServiceUrl}: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// True when the line-item data service at this address answers with OK.
        /// </summary>
        public bool TestLineItemDataServiceConnection(string fnoLineItemDataServerUrl)
        {
            var product = new StandAloneProduct
            {
                ActivationID = string.Empty,
                ActivationServer = new ActivationServer { FnoLineItemDataServerUrl = fnoLineItemDataServerUrl }
            };
            return new FNOLineItemDataConnector().TestConnection(ref product);
        }

        /// <summary>
        /// True when the licence server accepts a TCP connection on its port.
        /// </summary>
        public bool TestNetworkLicenseServer(NetworkServer server)
        {
            int port = server.Port == 0 ? DefaultLicenseServerPort : server.Port;
            try
            {
                using (var client = new TcpClient())
                {
                    if (client.ConnectAsync(server.ServerName, port).Wait(TimeoutMilliseconds))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LMULogger.Warn($"No connection to licence server {server.ServerName}:{port}: {e.GetBaseException().Message}");
                return false;
            }
            LMULogger.Warn($"No connection to licence server {server.ServerName}:{port}: timeout");
            return false;
        }

        /// <summary>
        /// Asks every licence server's information service for its borrowable licences. False
        /// when one fails; the failures that name a server are added to exceptions.
        /// </summary>
        public bool TestBorrowServer(List<ConnectionException> exceptions)
        {
            try
            {
                FlexnetUtility.Instance.GetBorrowableLicensesFromLicenseServers(exceptions);
            }
            catch (Exception e)
            {
                LMULogger.Warn("Licence information service test failed: " + e.Message);
                return false;
            }
            return !exceptions.Any();
        }
    }
}
