/*
 * Runs the plug-in's sign-in, registration, token and project-file code against a CloudServer
 * started in the test process on a free loopback port. Each test gets a fresh instance, so the
 * constructor's setup and Dispose run once per test. The constructor points the PPR OAuth and SPIM
 * service URLs at that server and deletes the files a previous run may have left in isolated
 * storage. The tests then call the public classes as the plug-in would and assert on their
 * results.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CloudServices;
using JaldeMex.SRP.Integration;
using JaldeMex.SRP.Integration.Authentication;
using JaldeMex.SRP.Integration.Core;
using JaldeMex.SRP.Integration.Core.Models;
using JaldeMex.SRP.Integration.oAuth;
using JaldeMex.SRP.Integration.oAuth.Models;
using JaldeMex.SRP.Integration.Persistence.Contracts;
using JaldeMex.SRP.Integration.Persistence.Factories;
using JaldeMex.SRP.Integration.SPIM.Contracts;
using JaldeMex.SRP.Integration.SPIM.Factories;
using JaldeMex.SRP.Integration.SPIM.Models;
using Xunit;

namespace JaldeMexSRPIntegration.Tests
{
    public class CloudSignInAndProjectTests : IDisposable
    {
        private readonly CloudServer server;
        private readonly ApplicationContext context;
        private readonly IPersistenceStore persistenceStore;

        public CloudSignInAndProjectTests()
        {
            // The server's only account; tests that should succeed sign in with these credentials,
            // and the wrong-password test relies on any other password being refused.
            var store = new CloudStore();
            store.AddUser("alice", "secret");
            // Binding to port 0 makes the OS pick a free port; the listener is stopped at once so
            // CloudServer can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new CloudServer(port, store);
            server.Start();
            // These are shared Default settings, not per-instance values; the context and every
            // factory below use DeploymentEnvironment.PPR, so the PPR entries are the ones
            // redirected.
            AuthenticationSetting.Default.OAuthUrl_PPR = server.BaseUrl + "/oauth";
            BLMSetting.Default.SPIMServiceUrl_PPR = server.BaseUrl;

            context = new ApplicationContext(DeploymentEnvironment.PPR, "http://localhost/signed-in", "1.0", "state1",
                new ClientCredentials("eap-plugin", "client-secret".ToSecureString()), "en");
            // Isolated storage outlives the test process, so without this cleanup a registration
            // or stored token from one test would leak into the next; the first name matches the
            // context's client id and version.
            persistenceStore = new NonRoamingIsolatedStorageFactory().Create();
            foreach (string file in new[] { "eap-plugin.1.0.dat", "SE.BLM.dat" })
            {
                if (persistenceStore.Exists(file)) persistenceStore.Delete(file);
            }
        }

        public void Dispose()
        {
            // Stops the server each test started, so the port and listener do not outlive the
            // test.
            server.Dispose();
        }

        [Fact]
        public void SignedInUserRegistersThenListsUploadsAndDownloadsAProjectFile()
        {
            var registration = new PACERegistration(new BrowserSignIn(context, "alice", "secret"), persistenceStore);
            RegistrationEventArgs result = null;
            // The result is read right after Register returns, so the test relies on the event
            // being raised before Register returns; if it never fires, result stays null and the
            // next line throws.
            registration.OnRegistrationCompleted += (sender, e) => result = e;
            registration.Register();
            Assert.Equal(RegistrationResult.Success, result.RegistrationResult);
            Assert.Equal("alice", result.User.Id);
            Assert.True(registration.IsApplicationRegistered());

            // The token as the sign-in stores it for later sessions (PersistentTokenManager's file).
            var signIn = new BrowserSignIn(context, "alice", "secret");
            // A second sign-in fetches the token text directly, because registration alone leaves
            // nothing this test can hand to the token manager.
            string token = signIn.GetAuthenticationToken(signIn.GetUserId()).UnWrap();
            persistenceStore.Write("SE.BLM.dat", new DPAPIEncryption().Encrypt(token));
            // The manager is given the same store that now holds the encrypted token, and SPIM
            // calls draw their token from it.
            var tokenManager = new PersistentTokenManager(new DCESAuthenticationServiceFactory(DeploymentEnvironment.PPR).Create(), context.ClientCredentials, persistenceStore);
            ISPIMService spim = new SPIMServiceFactory(DeploymentEnvironment.PPR, tokenManager).Create();

            string projectId = spim.CreateProject(new Project { Name = "Plant A", Client = "ACME", StartDate = new DateTime(2026, 1, 5), Description = "LV board" });
            // The id returned by CreateProject must appear in the user's project list under the
            // name it was created with.
            Assert.Contains(spim.GetUserProjects().SpimObject, p => p.ObjectId == projectId && p.Name == "Plant A");

            // A GUID-named folder keeps repeated or parallel runs from reading each other's files.
            string folder = Path.Combine(Path.GetTempPath(), "spim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string local = Path.Combine(folder, "plant.xml");
            File.WriteAllText(local, "<project>plant A</project>");
            Assert.True(spim.UploadFile(projectId, local));

            // Single holds because the project is new and exactly one file was uploaded to it.
            SpimObject uploaded = spim.GetFiles(projectId).SpimObject.Single();
            Assert.Equal("plant.xml", uploaded.Name);
            string downloads = Directory.CreateDirectory(Path.Combine(folder, "down")).FullName;
            // The download is written under a different name in a separate folder, so the
            // read-back below compares the server's copy, not the original file.
            Assert.True(spim.DownloadFile(uploaded.ObjectId, "copy.xml", downloads));
            Assert.Equal("<project>plant A</project>", File.ReadAllText(Path.Combine(downloads, "copy.xml")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WrongPasswordFailsTheRegistration()
        {
            var registration = new PACERegistration(new BrowserSignIn(context, "alice", "wrong"), persistenceStore);
            RegistrationEventArgs result = null;
            registration.OnRegistrationCompleted += (sender, e) => result = e;
            registration.Register();
            Assert.Equal(RegistrationResult.Failure, result.RegistrationResult);
            // Failure must leave the application unregistered; the constructor's cleanup
            // guarantees no earlier registration would make this pass.
            Assert.False(registration.IsApplicationRegistered());
        }

        [Fact]
        public void ARefreshTokenUsedOnceIsRefusedWithNoToken()
        {
            var signIn = new BrowserSignIn(context, "alice", "secret");
            string token = signIn.GetAuthenticationToken(signIn.GetUserId()).UnWrap();
            // The token text is JSON, and its refresh_token field is the value passed to
            // RefreshToken.
            string refreshToken = (string)Newtonsoft.Json.Linq.JObject.Parse(token)["refresh_token"];
            var service = new DCESAuthenticationServiceFactory(DeploymentEnvironment.PPR).Create();

            // The first use of the refresh token must yield a new token.
            Assert.NotNull(service.RefreshToken(refreshToken.ToSecureString(), context.ClientCredentials));
            // The server answers 400 invalid_grant to the same refresh token a second time.
            Assert.Null(service.RefreshToken(refreshToken.ToSecureString(), context.ClientCredentials));
        }

        [Fact]
        public void AContextWithoutLanguageSignsInInEnglish()
        {
            // Same as the shared context but without the language argument.
            var noLanguage = new ApplicationContext(DeploymentEnvironment.PPR, "http://localhost/signed-in", "1.0", "state1",
                new ClientCredentials("eap-plugin", "client-secret".ToSecureString()));

            var registration = new PACERegistration(new BrowserSignIn(noLanguage, "alice", "secret"), persistenceStore);
            RegistrationEventArgs result = null;
            registration.OnRegistrationCompleted += (sender, e) => result = e;
            registration.Register();
            Assert.Equal(RegistrationResult.Success, result.RegistrationResult);
            // The sign-in address uses currentLanguage=en when the context was given no language.
            Assert.EndsWith("&currentLanguage=en", new ImplicitSignIn(noLanguage).Address().ToString());
        }

        [Fact]
        public void ATokenGotWithNoOneListeningIsHeldByTheManagerReturned()
        {
            var authentication = new BLMAuthentication(context, persistenceStore);
            // Its sign-in runs over HTTP in place of the WPF sign-in window it makes for itself.
            typeof(BLMAuthentication).GetField("_authenticationBase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(authentication, new BrowserSignIn(context, "alice", "secret"));

            // No handler is attached to the authentication object, and the test checks that
            // GetToken still returns a manager holding a usable token.
            var tokenManager = authentication.GetToken();
            Assert.IsType<MemTokenManager>(tokenManager);
            Assert.NotNull(tokenManager.GetToken());
            Assert.False(string.IsNullOrEmpty(tokenManager.GetToken().AccessToken.UnWrap()));
        }

        /// <summary>The implicit flow's sign-in address, which its WPF window would open.</summary>
        private class ImplicitSignIn : ImplicitCodeAuthentication
        {
            public ImplicitSignIn(ApplicationContext context) : base(context) { }

            /// <summary>
            /// Exposes the protected RequestUri so the test can inspect the address without opening
            /// a window.
            /// </summary>
            public Uri Address() => RequestUri();
        }
    }
}
