/*
 * Runs the account client against an in-process account server on a local port. It signs in as a
 * known user to read access rights and manufacturers, and with a wrong password to get a refusal.
 * xUnit builds a fresh server and client for each test through the constructor and stops the
 * server through Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AccountService;
using BelviLix.Cloud.Account.Client;
using BelviLix.Cloud.Account.Client.SupportHanger;
using Xunit;

namespace BelviLixCloudAccountClient.Tests
{
    public class AccountClientTests : IDisposable
    {
        private readonly AccountServer server;
        private readonly AccountClient client;

        public AccountClientTests()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var baseUrl = "http://127.0.0.1:" + port;
            // The server reads its users from users.json next to the test binaries.
            server = new AccountServer(baseUrl + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json"));
            server.Start();
            // Every endpoint used by the login points at the local server.
            client = new AccountClient(new LoginConfiguration
            {
                ClientCredentials = "dGFyzT3jtHotcsD7c3OsylD7",
                LoginApi = baseUrl + "/connect/token",
                AccessItemApi = baseUrl + "/api/accessitems",
                RoleApi = baseUrl + "/api/projectmember/{projectId}/rights"
            });
        }

        public void Dispose() => server.Dispose();

        [Fact]
        public void SignInReadsRightsAndManufacturers()
        {
            var response = client.Login("designer@example.com", "pass-123");

            Assert.Equal(ResponseStatus.Success, response.Status);
            // The signed-in user has support hanger computing enabled but not framework computing.
            Assert.True(response.SupportHangerComputingEnabled());
            Assert.False(response.FrameworkComputingEnabled());
            var content = response.GetAccessContent(LoginResponseExtension.SupportHangerAccessName);
            Assert.Equal(new[] { "Hanger Works", "Rail Systems" }, content.Manufacturers.Select(m => m.Name));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var response = client.Login("designer@example.com", "wrong");

            Assert.Equal(ResponseStatus.InvalidUsernameOrPassword, response.Status);
            // A refused login carries no result.
            Assert.Null(response.Result);
        }
    }
}
