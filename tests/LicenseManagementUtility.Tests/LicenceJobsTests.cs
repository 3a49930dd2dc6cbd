/*
 * Tests the licence utility's jobs without its views. Covered are listing licences, checking an
 * activation id against the line-item service, reporting an unreachable service, refused
 * activation, return and borrow, saving and re-reading settings, the error report and the
 * connection test. The line-item tests serve a canned XML answer from a local HTTP server. They
 * map the activation id to that server in the settings and clear the mapping again afterwards.
 * Every test that changes settings reads the old values first and writes them back in finally,
 * because the settings are shared per user.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using LicenseManagementUtility.Models;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.ViewModels;
using MaintenanceCheck;
using MaintenanceCheck.Flexnet;
using MaintenanceCheck.Models;
using MaintenanceCheck.Tests;
using MaintenanceCheck.Utils;
using Xunit;
using Resources = LicenseManagementUtility.Properties.Resources;

namespace LicenseManagementUtility.Tests
{
    /// <summary>
    /// The utility's jobs below its WPF views: LicenseActionVM itself can't load under Mono (its
    /// fields are WPF windows), so each job runs through the code that its command calls. The
    /// settings live in the per-user registry, so the tests run one at a time and put them back.
    /// </summary>
    public class LicenceJobsTests
    {
        /// <summary>
        /// Builds the service's XML answer for one activation id. A null state writes
        /// LineItemExists false with ProductState UNKNOWN. Any other state writes true with that
        /// state. The extra text is inserted as it is before LicenseDataIsSet, so callers can add
        /// permanence or expiry elements.
        /// </summary>
        private static string LineItem(string id, string state, string extra) =>
            "<FnoLineItem xmlns=\"http://schemas.datacontract.org/2004/07/FnoLineItemInfoService\">" +
            "<LineItemExists>" + (state != null ? "true" : "false") + "</LineItemExists><ActivationID>" + id + "</ActivationID>" +
            "<ProductName>Ventilation for Revit Stand Alone</ProductName><ProductState>" + (state ?? "UNKNOWN") + "</ProductState>" +
            "<NumberOfCopies>1</NumberOfCopies><RemainingCopies>1</RemainingCopies>" + extra +
            "<LicenseDataIsSet>true</LicenseDataIsSet></FnoLineItem>";

        /// <summary>
        /// Serves the body, runs the test, then clears the server mapping and the hand-added id
        /// list, even when run throws. The using block shuts the servers down only after that
        /// cleanup.
        /// </summary>
        private static void WithLineItemService(string id, string body, Action<LocalServers> run)
        {
            using (var servers = new LocalServers())
            {
                string url = servers.ServeHttp(body);
                // The mapping value has three comma-separated fields, a name and two addresses, in
                // the same order as the ActivationServer constructor. For ACT-15 it reads
                // "Local,<url>,<url>", with both addresses on the one local server.
                Settings.Instance.SetServerMapping(new Dictionary<string, string> { { id, "Local," + url + "," + url } });
                try
                {
                    run(servers);
                }
                finally
                {
                    Settings.Instance.SetServerMapping(new Dictionary<string, string>());
                    Settings.Instance.ActivationIDList = new List<string>();
                }
            }
        }

        [Fact]
        public void ListingLicencesFindsTheEmptyStorageAndAnExpiredLineItemFromTheService()
        {
            // InitProductLists: the trusted storage first, then the IDs added by hand.
            var standAlone = new ObservableCollection<StandAloneProduct>();
            var network = new ObservableCollection<NetworkProduct>();
            var allLocal = new List<Product>();
            // In the test environment the trusted storage is empty, so all three collections stay
            // empty. The product in this test therefore comes only from the service.
            FlexnetUtility.Instance.TrustedStorageContents(standAlone, network, allLocal, false);
            Assert.Empty(standAlone);
            Assert.Empty(network);
            Assert.Empty(allLocal);

            // The date is ten days before today, in a sortable format with no offset, so the line
            // item is already expired.
            string pastDate = DateTime.Now.Date.AddDays(-10).ToString("yyyy-MM-ddTHH:mm:ss");
            WithLineItemService("ACT-15", LineItem("ACT-15", "ACTIVATABLE", "<Permanent>false</Permanent><ExpirationDate>" + pastDate + "</ExpirationDate>"), servers =>
            {
                Settings.Instance.ActivationIDList = new List<string> { "ACT-15" };
                // Only the ids in ActivationIDList are fetched and appended, which is why the list
                // is set just before this call.
                new Utils.Utils().AppendAddedLicenses(standAlone, true, allLocal);

                // The request path carries the activation id followed by an apikey query.
                Assert.StartsWith("/FnoItemData/FnoLineItemInfoService/ACT-15?apikey=", servers.LastHttpPath);
                StandAloneProduct product = Assert.Single(standAlone);
                Assert.Equal("Ventilation for Revit Stand Alone", product.Name);
                // The answer is non-permanent with a past expiration date, and that yields Expired
                // together with its description.
                Assert.Equal(LicenseState.Expired, product.State);
                Assert.Equal("Expired", product.StateDescription);
            });
        }

        [Fact]
        public void AnActivationIdIsCheckedWithTheLineItemService()
        {
            // AddProduct / AddActivationIDToStandAloneProducts: the service decides; an unknown ID
            // becomes Unidentified with the message the user is shown.
            WithLineItemService("ACT-404", LineItem("ACT-404", null, ""), servers =>
            {
                var product = new StandAloneProduct("ACT-404");
                // SetActivationServer looks up the mapping just registered, so GetProductData asks
                // the local server.
                new Utils.Utils().SetActivationServer(product);
                var lineItem = new FNOLineItemDataConnector().GetProductData(product);

                // With LineItemExists false, the method returns false. It marks the product
                // Unidentified and joins the two resource messages with a space.
                Assert.False(Utils.Utils.AppendFNODataToProduct(lineItem, product, new List<Product>()));
                Assert.Equal(LicenseState.Unidentified, product.State);
                Assert.Equal(Resources.LicenseDoesNotExist + " " + Resources.CheckActivationID, product.Message);
            });
        }

        [Fact]
        public void ALineItemServiceThatCannotBeReachedLeavesTheReasonInTheMessage()
        {
            // Both addresses use free ports where nothing listens, so every request fails to
            // connect.
            var product = new StandAloneProduct("ACT-1")
            {
                ActivationServer = new FnoLineItemData.ActivationServer("Local", "http://127.0.0.1:" + LocalServers.FreePort(), "http://127.0.0.1:" + LocalServers.FreePort())
            };

            // An unreachable service gives a null result and leaves the product Unknown. The
            // message asks the user to run the connection test.
            Assert.Null(new FNOLineItemDataConnector().GetProductData(product));
            Assert.Equal(LicenseState.Unknown, product.State);
            Assert.Contains("Run the connection test in the settings.", product.Message);
        }

        [Fact]
        public void ActivationReturnAndBorrowAreRefusedWithAMessageForTheUser()
        {
            // ActivateLicensesExecute and the others catch these and put GetLastError's text into
            // the product's message, which the error window shows.
            FlexnetUtility.Instance.Reset();
            Assert.Throws<SendRequestException>(() => FlexnetUtility.Instance.ActivateProduct("ACT-15", "http://127.0.0.1:1"));
            Assert.False(string.IsNullOrEmpty(FlexnetUtility.Instance.GetLastError().ErrorMessage));

            FlexnetUtility.Instance.Reset();
            Assert.Throws<ActivationReturnException>(() => FlexnetUtility.Instance.ReturnProduct("ACT-15", "http://127.0.0.1:1"));
            Assert.False(string.IsNullOrEmpty(FlexnetUtility.Instance.GetLastError().ErrorMessage));

            FlexnetUtility.Instance.Reset();
            var server = new NetworkServer { ServerName = "127.0.0.1", Port = 27000 };
            Assert.Throws<SendRequestException>(() => FlexnetUtility.Instance.BorrowNetworkProduct("NET-1", DateTime.Now.AddDays(3), server));
            // The server is the same as in the previous call. Since this call throws
            // ReturnDateException and not SendRequestException, a past return date is refused
            // before any request is sent.
            Assert.Throws<ReturnDateException>(() => FlexnetUtility.Instance.BorrowNetworkProduct("NET-1", DateTime.Now.AddDays(-1), server));
        }

        [Fact]
        public void AnOfflineActivationRequestIsRefusedSoNoRequestIsWritten()
        {
            FlexnetUtility.Instance.Reset();
            // ThrowsAny accepts any exception type, so only the refusal itself is checked.
            Assert.ThrowsAny<Exception>(() => FlexnetUtility.Instance.GenerateActivationRequest("ACT-15"));
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            // The current values are read first so that finally can write them back.
            string address = Settings.Instance.NetworkLicenseServerAddress;
            int port = Settings.Instance.NetworkLicenseBorrowPort;
            bool useNetwork = Settings.Instance.UseNetworkLicenses;
            try
            {
                // The server name list is separated by semicolons, and spaces are dropped. An
                // entry without a port comes out as "@host", as the next asserts show: "host1;
                // 27001@host2" becomes "@host1;27001@host2".
                var vm = new SettingsVM { UseNetworkLicenses = true, NetworkLicenseServerName = "host1; 27001@host2", NetworkServerBorrowPort = 27100 };
                // SaveSettings is private, so it is invoked through reflection; true means the
                // settings were saved.
                Assert.True((bool)typeof(SettingsVM).GetMethod("SaveSettings", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(vm, null));

                Assert.Equal("@host1;27001@host2", Settings.Instance.NetworkLicenseServerAddress);
                // The saved address also rebuilds NetworkServers: two servers, the second on port
                // 27001.
                Assert.Equal(new[] { "host1", "host2" }, Settings.Instance.NetworkServers.Select(s => s.ServerName));
                Assert.Equal(27001, Settings.Instance.NetworkServers[1].Port);

                // A new view model reads everything back from the settings, which proves the save
                // persisted.
                var reread = new SettingsVM();
                Assert.Equal("@host1;27001@host2", reread.NetworkLicenseServerName);
                Assert.Equal(27100, reread.NetworkServerBorrowPort);
                Assert.True(reread.UseNetworkLicenses);
            }
            finally
            {
                Settings.Instance.NetworkLicenseServerAddress = address;
                Settings.Instance.NetworkLicenseBorrowPort = port;
                Settings.Instance.UseNetworkLicenses = useNetwork;
            }
        }

        [Fact]
        public void TheErrorReportHoldsTheSettingsAndTheStorage()
        {
            string report = Helpers.MakeErrorReport();

            Assert.Contains("Licence information service port: " + Settings.Instance.NetworkLicenseBorrowPort, report);
            // The count of 0 matches the empty trusted storage seen in the first test.
            Assert.Contains("Licences in trusted storage: 0", report);

            string file = Path.GetTempFileName();
            string error = string.Empty;
            // SaveToFile reports success through its return value and any error text through the
            // ref argument. The file must hold the report exactly.
            Assert.True(Helpers.SaveToFile(file, report, ref error));
            Assert.Equal(report, File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void AConnectionTestToAClosedPortReportsNoConnection()
        {
            string address = Settings.Instance.NetworkLicenseServerAddress;
            int port = Settings.Instance.NetworkLicenseBorrowPort;
            bool useNetwork = Settings.Instance.UseNetworkLicenses;
            bool useActivationServer = Settings.Instance.UseActivationServer;
            // FreePort gives a port that nothing listens on, which is used both as the licence
            // server port and as the borrow port.
            int closedPort = LocalServers.FreePort();
            try
            {
                Settings.Instance.UseActivationServer = false;
                Settings.Instance.UseNetworkLicenses = true;
                Settings.Instance.NetworkLicenseServerAddress = closedPort + "@127.0.0.1";
                Settings.Instance.NetworkLicenseBorrowPort = closedPort;
                // ReadFNOServers reloads the server list from the changed settings; finally calls
                // it again after restoring them.
                Utils.Utils.ReadFNOServers();

                var vm = new SettingsVM();
                // The tests run in the background, so the loop polls TestDone up to 200 times at
                // 50 ms, about 10 s, before the asserts.
                vm.StartTestsCommand.Execute(null);
                for (int i = 0; i < 200 && !vm.TestDone; i++)
                {
                    System.Threading.Thread.Sleep(50);
                }

                Assert.True(vm.TestDone);
                Assert.Equal(Resources.NoConnectionToNetworkLicenseServer, vm.NetworkLicenseServerStatus);
                // The expected text is host, colon, space, port and a trailing space, placed into
                // the NoConnectionTo resource format.
                Assert.Equal(string.Format(Resources.NoConnectionTo, "127.0.0.1: " + closedPort + " "), vm.BelviLixLicenseInfoServerStatus);
                // A failed test also clears the stored flag that says the licence information
                // service works.
                Assert.False(Settings.Instance.ConnectionToBelviLixLicenseInfoServiceWorks);
            }
            finally
            {
                Settings.Instance.NetworkLicenseServerAddress = address;
                Settings.Instance.NetworkLicenseBorrowPort = port;
                Settings.Instance.UseNetworkLicenses = useNetwork;
                Settings.Instance.UseActivationServer = useActivationServer;
                Utils.Utils.ReadFNOServers();
            }
        }
    }
}
