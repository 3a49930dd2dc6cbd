/*
 * Tests the maintenance check's licence queries. These are the maintenance answer with empty
 * storage, line-item data from a locally served service, borrowable network licences parsed from
 * the licence information service's text dump, and the connection errors for addresses with
 * nothing listening. Local servers stand in for the services. The network server settings are
 * cleared again in finally blocks.
 */
using System;
using System.Collections.Generic;
using LicenseCheckUtils;
using LicenseManagementUtility;
using LicenseManagementUtility.Models;
using MaintenanceCheck.Models;
using MaintenanceCheck.Utils;
using Xunit;

namespace MaintenanceCheck.Tests
{
    /// <summary>
    /// The licence settings live in the (per-user) registry, so these tests run one at a time and
    /// put the settings back.
    /// </summary>
    public class LicenseCheckTests
    {
        /// <summary>
        /// This line separates the product blocks in the information service's text dump built
        /// below.
        /// </summary>
        private const string Separator = "--------------------------------------------------------------------";

        [Fact]
        public void MaintenanceCheckRefusesWithTheEmptyTrustedStorage()
        {
            var local = new List<Product>();
            // With the trusted storage empty, no local product is found, which the maintenance
            // check below relies on.
            FlexnetUtility.Instance.TrustedStorageContents(new List<StandAloneProduct>(), new List<NetworkProduct>(), local, true);
            Assert.Empty(local);

            // HasMaintenance answers null when there is no licence to check.
            Assert.Null(new LicenseCheck(false).HasMaintenance(Platform.Revit));
        }

        [Fact]
        public void LineItemDataIsReadFromTheServiceStoredForTheActivationId()
        {
            const string lineItem =
                "<FnoLineItem xmlns=\"http://schemas.datacontract.org/2004/07/FnoLineItemInfoService\">" +
                "<LineItemExists>true</LineItemExists><ActivationID>ACT-7</ActivationID>" +
                "<ProductName>Ventilation for Revit Stand Alone</ProductName><ProductState>Available</ProductState>" +
                "<NumberOfCopies>1</NumberOfCopies><RemainingCopies>1</RemainingCopies><Permanent>true</Permanent>" +
                "<LicenseDataIsSet>true</LicenseDataIsSet></FnoLineItem>";
            using (var servers = new LocalServers())
            {
                string url = servers.ServeHttp(lineItem);
                // The mapping value lists a name and two addresses, both pointing at the local
                // server.
                Settings.Instance.SetServerMapping(new Dictionary<string, string> { { "ACT-7", "Local," + url + "," + url } });
                try
                {
                    // The product's fields are filled from the served line item. Permanent true
                    // becomes the Expiration text "Permanent", and the Available state with one
                    // remaining copy yields DeployedActivatable.
                    Product product = new Utils.Utils().UpdateDataFromServer(new Product { ActivationID = "ACT-7" }, new List<Product>());

                    Assert.StartsWith("/FnoItemData/FnoLineItemInfoService/ACT-7?apikey=", servers.LastHttpPath);
                    Assert.Equal("Ventilation for Revit Stand Alone", product.Name);
                    Assert.Equal(ProductState.Available, product.FNOState);
                    Assert.Equal(LicenseState.DeployedActivatable, product.State);
                    Assert.Equal("Permanent", product.Expiration);
                }
                finally
                {
                    Settings.Instance.SetServerMapping(new Dictionary<string, string>());
                }
            }
        }

        [Fact]
        public void BorrowableLicencesComeFromTheLicenceInformationService()
        {
            // Three product blocks: a permanent enabled one, one whose expiration date lies in the
            // past, and a disabled one. The test expects only the first back, with Name taken from
            // NAME= without the VERSION part.
            string dump = Separator + "\nProduct ID: NAME=Piping Network;VERSION=2024\nEntitlement ID: ACT-N1\n" +
                          "Expiration date: permanent\nStatus: ENABLED\nHybrid: 0\n" +
                          Separator + "\nProduct ID: NAME=Piping Network;VERSION=2019\nEntitlement ID: ACT-N2\n" +
                          "Expiration date: 01-jan-2020\nStatus: ENABLED\n" +
                          Separator + "\nProduct ID: NAME=Sewerage Network;VERSION=2024\nEntitlement ID: ACT-N3\n" +
                          "Expiration date: permanent\nStatus: DISABLED\n" + Separator + "\n";
            using (var servers = new LocalServers())
            {
                // The GetProductData query gets the dump, and every other query gets "14", which
                // ends up as the server's MaxBorrowTime.
                int port = servers.ServeQueries(query => query == "GetProductData" ? dump : "14");
                // The address carries no port, so the borrow port setting supplies it.
                Settings.Instance.NetworkLicenseServerAddress = "127.0.0.1";
                Settings.Instance.NetworkLicenseBorrowPort = port;
                try
                {
                    var errors = new List<ConnectionException>();
                    List<NetworkProduct> products = FlexnetUtility.Instance.GetBorrowableLicensesFromLicenseServers(errors);

                    Assert.Empty(errors);
                    NetworkProduct product = Assert.Single(products);
                    Assert.Equal("ACT-N1", product.ActivationID);
                    Assert.Equal("Piping Network", product.Name);
                    Assert.Equal(LicenseState.Activated, product.State);
                    Assert.Equal(14, Settings.Instance.NetworkServers[0].MaxBorrowTime);
                }
                finally
                {
                    Settings.Instance.NetworkLicenseServerAddress = null;
                    Settings.Instance.NetworkLicenseBorrowPort = -1;
                }
            }
        }

        [Fact]
        public void WrongServerAddressesGiveTheConnectionErrors()
        {
            int closedPort = LocalServers.FreePort();
            var product = new Product
            {
                ActivationID = "ACT-7",
                ActivationServer = new FnoLineItemData.ActivationServer("Local", "", "http://127.0.0.1:" + closedPort)
            };
            // The first address is empty and the second points at the closed port. The message
            // names the second address, and the product stays Unknown.
            Assert.Null(new FNOLineItemDataConnector().GetProductData(product));
            Assert.StartsWith("No connection to the licence data service http://127.0.0.1:" + closedPort, product.Message);
            Assert.Equal(LicenseState.Unknown, product.State);

            Settings.Instance.NetworkLicenseServerAddress = "127.0.0.1";
            Settings.Instance.NetworkLicenseBorrowPort = closedPort;
            try
            {
                var errors = new List<ConnectionException>();
                // An unreachable server gives an empty list plus exactly one
                // LicenseInformationServiceConnectionException. The exception carries the host and
                // port in its message and the port in ServerPort.
                Assert.Empty(FlexnetUtility.Instance.GetBorrowableLicensesFromLicenseServers(errors));
                var error = Assert.IsType<LicenseInformationServiceConnectionException>(Assert.Single(errors));
                Assert.Equal("Connection to the licence information service failed. No connection to 127.0.0.1, port " + closedPort + ".", error.Message);
                Assert.Equal(closedPort, error.ServerPort);
            }
            finally
            {
                Settings.Instance.NetworkLicenseServerAddress = null;
                Settings.Instance.NetworkLicenseBorrowPort = -1;
            }
        }
    }
}
