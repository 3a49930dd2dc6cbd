/*
 * Runs each sign-in test against an account server on a free loopback port, pointing
 * SHAccount.LoginServer at it and restoring the earlier configuration afterwards. xUnit builds a
 * new instance for every test, so each test gets its own server, and Dispose undoes the global
 * change even when the test failed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using AccountService;
using BelviLix.Cloud.Account.Client;
using Xunit;
using ZalveZo;

namespace QuanoZo.Tests
{
    // The cloud sign-in of the stress calculation and settings dialogs, against the account service stand-in.
    public class AccountTests : IDisposable
    {
        private readonly AccountServer server;
        /// <summary>
        /// A field initializer, so this is read before the constructor replaces the configuration.
        /// </summary>
        private readonly LoginConfiguration saved = SHAccount.LoginServer;

        public AccountTests()
        {
            // Port 0 makes the system pick a free port, which is read and released for the server
            // to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var baseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new AccountServer(baseUrl + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json"));
            server.Start();
            SHAccount.LoginServer = new LoginConfiguration
            {
                ClientCredentials = "dGFyzT3jtHotcsD7c3OsylD7",
                LoginApi = baseUrl + "/connect/token",
                AccessItemApi = baseUrl + "/api/accessitems",
                RoleApi = baseUrl + "/api/projectmember/{projectId}/rights"
            };
        }

        public void Dispose()
        {
            SHAccount.LoginServer = saved;
            server.Dispose();
        }

        [Fact]
        public void SignInGivesTheAccountsManufacturersAndSession()
        {
            var codes = new List<string>();
            ResponseStatus status = SHAccount.PrivateDBFromServer("designer@example.com", "pass-123", codes, out bool isPrivate, out string userId, out string token);

            Assert.Equal(ResponseStatus.Success, status);
            // A successful sign-in fills the passed list with the account's manufacturer codes.
            Assert.Equal(new[] { "m1", "m2" }, codes);
            Assert.True(isPrivate);
            Assert.Equal("6f1c2d3e-0000-4000-8000-000000000001", userId);
            Assert.False(string.IsNullOrEmpty(token));
        }

        [Fact]
        public void WrongPasswordIsRefusedWithNoSession()
        {
            var codes = new List<string>();
            ResponseStatus status = SHAccount.PrivateDBFromServer("designer@example.com", "wrong", codes, out bool isPrivate, out string userId, out string token);

            Assert.Equal(ResponseStatus.InvalidUsernameOrPassword, status);
            // On refusal the list stays empty and no token is issued.
            Assert.Empty(codes);
            Assert.Null(token);
        }
    }
}
