/*
 * Runs the storage connector against a CloudServer started in-process over a CloudStore that holds
 * one user. xUnit builds a fresh instance per test, so each test gets its own store, server and
 * connector, and Dispose shuts that server down afterwards. The success test signs in first, then
 * drives the project and file calls in order, checking each result against what it sent.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CloudServices;
using JaldeMex.EAP.EstorageConnector;
using Xunit;

namespace JaldeMexEAPEstorageConnector.Tests
{
    public class EstorageConnectorTests : System.IDisposable
    {
        private readonly CloudServer server;
        private readonly EstorageConnector connector;

        public EstorageConnectorTests()
        {
            var store = new CloudStore();
            store.AddUser("alice", "secret");
            // Listening on port 0 makes the system choose a free loopback port. The listener is
            // then stopped so CloudServer can bind that same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new CloudServer(port, store);
            server.Start();
            // The connector takes the "/plm/" base and the "/ims/token" address, both on the same
            // test server.
            connector = new EstorageConnector(server.BaseUrl + "/plm/", server.BaseUrl + "/ims/token");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void SignedInUserCreatesProjectUploadsListsAndDownloadsAFile()
        {
            Assert.False(string.IsNullOrEmpty(connector.Authenticate("alice", "secret")));

            Project created = connector.CreateProject(new Project { title = "Plant A", description = "LV board" });
            Assert.Contains(connector.GetProjectsForUser(), p => p.id == created.id && p.title == "Plant A");

            byte[] data = Encoding.UTF8.GetBytes("<project>plant A</project>");
            var file = new SpimFile { fileName = "plant.elm", mimeType = "application/xml", description = "saved", encodedData = SpimFile.ReadToBase64String(new MemoryStream(data)) };
            SpimFile stored = connector.AddFileToProject(file, created.id);

            Assert.Equal("plant.elm", connector.GetFileListFromProject(created.id).Single().fileName);
            var downloaded = new MemoryStream();
            connector.GetFileDataFromProject(stored.id).fileData.CopyTo(downloaded);
            // The bytes read back must equal the UTF-8 bytes that were base64-encoded into
            // encodedData.
            Assert.Equal(data, downloaded.ToArray());
        }

        [Fact]
        public void WrongPasswordGivesNoToken()
        {
            // A rejected password yields null, where the success test only requires a non-empty
            // token.
            Assert.Null(connector.Authenticate("alice", "wrong"));
        }
    }
}
