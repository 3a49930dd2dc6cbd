using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using AccountService;
using BelviLix.Cloud.Account.Client;
using BelviLix.Plugins.SH.UI;
using BrabeRex;
using Xunit;
using ZalveZo;

// The support-hanger settings (SHCommonSettings) are process-wide: the dialogs' tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLixPluginsSHUI.Tests
{
    // The cloud calculation's sign-in dialog, its account checked by the account client (018) against the account service stand-in.
    public class CloudLoginTests : IDisposable
    {
        private readonly AccountServer server;
        private readonly LoginConfiguration saved = SHAccount.LoginServer;

        public CloudLoginTests()
        {
            SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
            SHCommonSettings.SHAppDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            Directory.CreateDirectory(SHCommonSettings.SHAppDataPath);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string baseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new AccountServer(baseUrl + "/", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json"));
            server.Start();
            // the setting that points the sign-in at this machine
            SHAccount.LoginServer = new LoginConfiguration
            {
                ClientCredentials = "dGVzdC1jbGllbnQ6c2VjcmV0",
                LoginApi = baseUrl + "/connect/token",
                AccessItemApi = baseUrl + "/api/accessitems",
                RoleApi = baseUrl + "/api/projectmember/{projectId}/rights",
            };
            // message boxes are read and answered with their first button
            System.Windows.Forms.Application.Idle += AnswerMessageBoxes;
        }

        private readonly System.Collections.Generic.List<string> boxes = new System.Collections.Generic.List<string>();

        private void AnswerMessageBoxes(object sender, EventArgs e)
        {
            foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
            {
                boxes.Add(box.Text);
                box.Close();
            }
        }

        public void Dispose()
        {
            System.Windows.Forms.Application.Idle -= AnswerMessageBoxes;
            SHAccount.LoginServer = saved;
            server.Dispose();
            Directory.Delete(SHCommonSettings.SHAppDataPath, true);
        }

        /// <summary>The user types the account and password into the dialog and presses its login button.</summary>
        private static void SignIn(string account, string password)
        {
            // the WPF stand-in's queue of the user's steps on the next dialog (the tests compile against WPF's reference assemblies)
            var steps = (System.Collections.Generic.Queue<Action<Window>>)typeof(Window).GetField("UserActions").GetValue(null);
            steps.Enqueue(w =>
            {
                var vm = new ReflectedVM(w.DataContext);
                vm.Set("AccountStr", account);
                vm.Set("PasswordStr", password);
                ((System.Windows.Input.ICommand)vm.Get("LoginCommand")).Execute(null);
            });
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndTheRightOneSignsIn()
        {
            SHCommonSettings.IsLogIn = false;
            SHCommonSettings.CloudUserID = null;
            SignIn("designer@example.com", "wrong");
            // refused: then the account's login page is handed to the desktop, which Mono here can't do (it throws)
            Exception opened = Record.Exception(() => Assert.False(new CalculateStressDirector().showCloudLoginDialog(IntPtr.Zero)));
            Assert.True(opened == null || opened is System.ComponentModel.Win32Exception, opened?.ToString());
            Assert.False(SHCommonSettings.IsLogIn);
            Assert.Null(SHCommonSettings.CloudUserID);
            Assert.Contains(SHCommonSettings.SHResourceManager.GetString("UI_WaringTitle"), boxes);

            SignIn("designer@example.com", "pass-123");
            Assert.True(new CalculateStressDirector().showCloudLoginDialog(IntPtr.Zero));
            Assert.True(SHCommonSettings.IsLogIn);
            Assert.Equal("6f1c2d3e-0000-4000-8000-000000000001", SHCommonSettings.CloudUserID);
            Assert.Equal(new[] { "m1", "m2" }, SHCommonSettings.ManuCodeAuthorized);
            Assert.True(File.Exists(SHAccount.AccountFileName()));
        }

        private sealed class ReflectedVM
        {
            private readonly object target;
            public ReflectedVM(object target) => this.target = target;
            public void Set(string name, object value) => target.GetType().GetProperty(name).SetValue(target, value);
            public object Get(string name) => target.GetType().GetProperty(name).GetValue(target);
        }
    }
}
