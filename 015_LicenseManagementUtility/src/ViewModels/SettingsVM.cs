/*
 * Backs the license settings dialog. The constructor copies network-license and activation choices
 * from Settings.Instance into fields, and bound controls edit only those copies until SaveSettings
 * writes them back. Before writing, SaveSettings normalizes the server address list.
 * TestConnectionExecute saves the current choices and starts a BackgroundWorker whose DoWork runs
 * MakeTests. It then shows the ConnectionTest dialog modally while the worker runs, and afterwards
 * puts back three of the settings it had saved. MakeTests probes activation servers, the line item
 * service, network license servers and the borrow server in that order, reporting progress and
 * checking for cancellation between stages.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using FnoLineItemData;
using CheckForUpdates.ViewModels;
using LicenseManagementUtility.Models;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.Views;

namespace LicenseManagementUtility.ViewModels
{
    using static LicenseManagementUtility.Properties.Resources;
    /// <summary>
    /// Statuses, progress and TestDone are written from the worker thread during MakeTests and read
    /// by the ConnectionTest dialog, which takes this instance as its DataContext.
    /// </summary>
    public class SettingsVM : VMBase
    {
        private BackgroundWorker worker;
        private string networkLicenseServerAddress;
        private int networkLicenseServerBorrowPort;
        private string networkLicenseServerStatus;
        private string belviLixLicenseInfoServerStatus;
        private string belvilixLineItemInfoServiceStatus;
        private string activationServerStatus;
        private bool useNetworkLicenses;
        private bool workOffline;
        private bool useActivationServer;

        private int currentProgress;
        private bool testDone;
        public SettingsVM()
        {
            // The command parameter is cast to Window, so the view must pass the dialog window
            // itself.
            SaveSettingsAndCloseWindow = new CRelayCommand((window) => SaveSettingsAndCloseWindowExecute((Window)window));
            TestConnection = new CRelayCommand((p) => TestConnectionExecute());
            // These values are only copies; Settings.Instance changes only when SaveSettings runs.
            networkLicenseServerBorrowPort = Settings.Instance.NetworkLicenseBorrowPort;
            networkLicenseServerAddress = Settings.Instance.NetworkLicenseServerAddress;
            useNetworkLicenses = Settings.Instance.UseNetworkLicenses;
            useActivationServer = Settings.Instance.UseActivationServer;
            // Offline mode is derived rather than stored: it is true only when both activation
            // server use and network licenses are off, e.g. false/false gives true.
            workOffline = !useActivationServer && !useNetworkLicenses;
            testDone = false;
            // The lambdas read worker when the command is invoked, not here, so creating worker
            // after this line works; CanExecute blocks a second start while a run is in progress.
            StartTestsCommand = new CRelayCommand(o => worker.RunWorkerAsync(), o => !worker.IsBusy);

            worker = new BackgroundWorker();
            worker.DoWork += DoWork;
            worker.ProgressChanged += ProgressChanged;
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;

            // BackgroundWorker raises RunWorkerCompleted after normal completion, cancellation or
            // an exception in DoWork, so TestDone becomes true in each of these cases.
            worker.RunWorkerCompleted += (s, args) =>
            {
                TestDone = true;
            };
        }
        /// <summary>
        /// Command for starting test
        /// </summary>
        public CRelayCommand StartTestsCommand { get; set; }

        /// <summary>
        /// Current progress
        /// </summary>
        public int CurrentProgress
        {
            get { return currentProgress; }
            private set
            {
                if (currentProgress != value)
                {
                    currentProgress = value;
                    NotifyPropertyChanged("CurrentProgress");
                }
            }
        }

        /// <summary>
        /// Event handler method to update CurrentProgress value
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">parameters of the event</param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BackgroundWorker raises ProgressChanged on the context that called RunWorkerAsync,
            // which here is the UI thread, so the bound progress value is updated from there.
            CurrentProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// Helper method to make tests
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">parameters of the event</param>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            MakeTests(sender, e);
        }
        /// <summary>
        /// Command for closing the window
        /// </summary>
        public CRelayCommand SaveSettingsAndCloseWindow { get; set; }

        public CRelayCommand TestConnection { get; set; }
        /// <summary>
        /// Gets or sets the value of server name or IP address specified for a network license server.
        /// </summary>
        /// <value>
        /// The name of the network license server.
        /// </value>
        public string NetworkLicenseServerName
        {
            get => networkLicenseServerAddress;
            set
            {
                networkLicenseServerAddress = value;
                NotifyPropertyChanged("NetworkLicenseServerName");
            }
        }

        /// <summary>
        /// Gets or sets the value of port specified for a network license server.
        /// </summary>
        /// <value>
        /// The borrow port of the network license server.
        /// </value>
        public int NetworkServerBorrowPort
        {
            get => networkLicenseServerBorrowPort;
            set
            {
                networkLicenseServerBorrowPort = value;
                NotifyPropertyChanged("NetworkServerBorrowPortName");
            }
        }

        /// <summary>
        /// Status of network license server
        /// </summary>
        public string NetworkLicenseServerStatus
        {
            get => networkLicenseServerStatus;
            set
            {
                networkLicenseServerStatus = value;
                NotifyPropertyChanged("NetworkLicenseServerStatus");
            }
        }

        /// <summary>
        /// Status of BelviLix license server
        /// </summary>
        public string BelviLixLicenseInfoServerStatus
        {
            get => belviLixLicenseInfoServerStatus;
            set
            {
                belviLixLicenseInfoServerStatus = value;
                NotifyPropertyChanged("BelviLixLicenseInfoServerStatus");
            }
        }

        /// <summary>
        /// Status of line item info service
        /// </summary>
        public string BelviLixLineItemInfoServiceStatus
        {
            get => belvilixLineItemInfoServiceStatus;
            set
            {
                belvilixLineItemInfoServiceStatus = value;
                NotifyPropertyChanged("BelviLixLineItemInfoServiceStatus");
            }
        }

        /// <summary>
        /// Status of activation server
        /// </summary>
        public string ActivationServerStatus
        {
            get => activationServerStatus;
            set
            {
                activationServerStatus = value;
                NotifyPropertyChanged("ActivationServerStatus");
            }
        }

        /// <summary>
        /// Determines when to enable checkbox of UseNetworkLicenses
        /// </summary>
        public bool EnableUseNetworkLicensesCheckBox
        {
            get 
            {
                // The checkbox is enabled only while the HKLMNetworkServerAddress setting is null
                // or empty.
                if (string.IsNullOrEmpty(Settings.Instance.HKLMNetworkServerAddress))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// Determines if user is going to use network licenses in BelviLix
        /// </summary>
        public bool UseNetworkLicenses
        {
            get => useNetworkLicenses;
            set
            {
                useNetworkLicenses = value;
                // Unchecking clears only the local address. Checking again reloads address and
                // port from Settings, but only when a non-empty address is stored there.
                if (!useNetworkLicenses)
                {
                    networkLicenseServerAddress = string.Empty;
                    NotifyPropertyChanged("NetworkLicenseServerName");
                }
                else
                {
                    if(!string.IsNullOrEmpty(Settings.Instance.NetworkLicenseServerAddress))
                    {
                        networkLicenseServerAddress = Settings.Instance.NetworkLicenseServerAddress;
                        networkLicenseServerBorrowPort = Settings.Instance.NetworkLicenseBorrowPort;
                        NotifyPropertyChanged("NetworkLicenseServerName");
                        NotifyPropertyChanged("NetworkServerBorrowPort");
                    }
                }
                NotifyPropertyChanged("UseNetworkLicenses");
                // Recomputed after every change so WorkOffline stays in step with both choices.
                WorkOffline = !useActivationServer && !useNetworkLicenses;
            }
        }
        /// <summary>
        /// Determines if user is going to work offline
        /// </summary>
        public bool WorkOffline
        {
            get => workOffline;
            set
            {
                workOffline = value;
                NotifyPropertyChanged("WorkOffline");
            }
        }

        /// <summary>
        /// Determines if user is going to use manual activation
        /// </summary>
        public bool UseManualActivation
        {
            // The setter ignores the incoming value and always selects manual activation. It
            // notifies both properties so that paired controls refresh together.
            get => !useActivationServer;
            set
            {
                useActivationServer = false;
                NotifyPropertyChanged("UseManualActivation");
                NotifyPropertyChanged("UseActivationServer");
                WorkOffline = !useActivationServer && !useNetworkLicenses;
            }
        }

        /// <summary>
        /// Determines if user is going to use activation server
        /// </summary>
        public bool UseActivationServer
        {
            get => useActivationServer;
            set
            {
                // Like UseManualActivation, this ignores the value and always selects the
                // activation server.
                useActivationServer = true;
                NotifyPropertyChanged("UseActivationServer");
                NotifyPropertyChanged("UseManualActivation");
                WorkOffline = !useActivationServer && !useNetworkLicenses;
            }
        }

        /// <summary>
        /// Determines if the test is done
        /// </summary>
        public bool TestDone
        {
            get => testDone;
            set
            {
                testDone = value;
                NotifyPropertyChanged("TestDone");
                NotifyPropertyChanged("CloseBtnText");
            }
        }

        /// <summary>
        /// Text what will be displayed in the window button
        /// </summary>
        public string CloseBtnText
        {
            get
            {
                // The button reads "Cancel" while a test run is pending and "Close" once
                // RunWorkerCompleted has set TestDone.
                if (testDone) return "Close";
                return "Cancel";
            }
            set
            {
                NotifyPropertyChanged("CloseBtnText");
            }
        }

        /// <summary>
        /// Handles the dialog's Cancel event. MakeTests checks CancellationPending only between
        /// stages and after each network server, so a probe already running finishes first.
        /// </summary>
        private void CancelProcess(object sender, EventArgs e)
        {
            WorkOffline = true;
            worker.CancelAsync();
        }

        /// <summary>
        /// Writes backing fields directly without notifications; the ConnectionTest dialog, created
        /// afterwards, reads these values when it binds.
        /// </summary>
        private void InitStates()
        {
            belviLixLicenseInfoServerStatus = NotTested;
            networkLicenseServerStatus = NotTested;
            belvilixLineItemInfoServiceStatus = NotTested;
            activationServerStatus = NotTested;
        }

        private void MakeTests(object sender, DoWorkEventArgs e)
        {
            var servers = Settings.Instance.GetAllActivationServers().ToList();

            // Splits 90% of the bar into equal integer steps, two per activation server and two
            // per network server for each enabled feature. With 2 activation and 1 network server
            // both enabled, the step is 90/6 = 15, and reports go 15, 30, 45, 60, 75 before the
            // final 100. Math.Max keeps the divisor at least 1 when nothing is enabled.
            int maxProgress = 90 / (Math.Max(2 * servers.Count * (Settings.Instance.UseActivationServer ? 1 : 0) + 2 * Settings.Instance.NetworkServers.Count * (Settings.Instance.UseNetworkLicenses ? 1 : 0), 1));
            int currentProcess = 0;
            worker.ReportProgress(0);


            #region tests for activation server and line item service

            ConnectionTester connectionTester = new ConnectionTester();
            // Set true before testing, so when activation servers are not used the status still
            // reads ConnectionOK.
            Settings.Instance.ConnectionToActivationServerWorks = true;

            List<string> failedActivationServers = new List<string>();

            if (Settings.Instance.UseActivationServer)
            {
                foreach (var server in servers)
                {
                    // Each server is probed at its ActivationService endpoint, built by appending
                    // the path to the configured URL.
                    if (!connectionTester.TestFlexnetOperationsServer(server.ActivationServerUrl + "/flexnet/services/ActivationService"))
                    {
                        failedActivationServers.Add(server.ActivationServerName);
                        Settings.Instance.ConnectionToActivationServerWorks = false;
                    }

                    worker.ReportProgress(++currentProcess * maxProgress);
                }
            }
            // Failed server names are joined with a trailing space each, e.g. failures on A and B
            // give "A B " inside the NoConnectionTo format.
            ActivationServerStatus = Settings.Instance.ConnectionToActivationServerWorks ? ConnectionOK : string.Format(NoConnectionTo, failedActivationServers.Aggregate(string.Empty, (msg, failed) => msg + failed + " "));
            worker.ReportProgress(currentProcess * maxProgress);
            System.Threading.Thread.Sleep(100);
            // First cancellation point, reached only after all activation servers have been
            // probed.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }


            // The line item service is tested per activation server only when activation servers
            // are used; otherwise its status keeps the value set by InitStates.
            if (Settings.Instance.UseActivationServer)
            {
                List<string> failedLineItemService = new List<string>();

                Settings.Instance.ConnectionToLineItemDataServiceWorks = true;
                foreach (var server in servers )
                {
                    if (!connectionTester.TestLineItemDataServiceConnection(server.FnoLineItemDataServerUrl))
                    {
                        Settings.Instance.ConnectionToLineItemDataServiceWorks = false;
                        failedLineItemService.Add(server.ActivationServerName);
                    }

                    worker.ReportProgress(++currentProcess * maxProgress);
                }
                BelviLixLineItemInfoServiceStatus = Settings.Instance.ConnectionToLineItemDataServiceWorks ? ConnectionOK : string.Format(NoConnectionTo, failedLineItemService.Aggregate(string.Empty, (msg, failed) => msg + failed + " "));
            }
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            #endregion

            System.Threading.Thread.Sleep(100);

            #region tests for network license servers

            // Reset to true even when the network test is skipped below, so a skipped stage does
            // not leave an earlier failure flag set.
            Settings.Instance.ConnectionToNetworkLicenseServerWorks = true;
            List<NetworkServer> failedServers = new List<NetworkServer>();

            if (Settings.Instance.UseNetworkLicenses && Settings.Instance.NetworkServers.Count > 0)
            {
                foreach(NetworkServer server in Settings.Instance.NetworkServers)
                {
                    if(!connectionTester.TestNetworkLicenseServer(server))
                    {
                        Settings.Instance.ConnectionToNetworkLicenseServerWorks = false;
                        failedServers.Add(server);
                    }

                    worker.ReportProgress(++currentProcess * maxProgress);
                    Thread.Sleep(20);
                    // Checked after each server so that cancelling stops between network probes
                    // rather than at the end of the stage.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                var statusString = ConnectionOK;
                if (!Settings.Instance.ConnectionToNetworkLicenseServerWorks)
                {
                    // When every server failed, a single generic message is shown. Otherwise only
                    // the failed servers are listed, with the port appended when it is non-zero,
                    // e.g. "srv1:27000 srv2 ".
                    if (failedServers.Count == Settings.Instance.NetworkServers.Count)
                    {
                        statusString = NoConnectionToNetworkLicenseServer;
                    }
                    else
                    {
                        statusString = string.Format(NoConnectionTo, failedServers.Aggregate(string.Empty, (current, failed) => current + failed.ServerName + (failed.Port == 0 ? string.Empty : ":" + failed.Port) + " "));
                    }
                }
                NetworkLicenseServerStatus = statusString;
            }

            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            #endregion

            System.Threading.Thread.Sleep(100);

            #region test for borrow server
            if (Settings.Instance.UseNetworkLicenses && Settings.Instance.NetworkServers.Count > 0)
            {
                List<ConnectionException> exceptions = new List<ConnectionException>();
                // TestBorrowServer fills the exceptions list as well as returning a result. A
                // failure with an empty list falls back to the generic borrow-server message.
                Settings.Instance.ConnectionToBelviLixLicenseInfoServiceWorks = connectionTester.TestBorrowServer(exceptions);
                if (Settings.Instance.ConnectionToBelviLixLicenseInfoServiceWorks)
                {
                    BelviLixLicenseInfoServerStatus = ConnectionOK;
                }
                else
                {
                    BelviLixLicenseInfoServerStatus = exceptions.Any() ?
                        string.Format(NoConnectionTo, exceptions.Aggregate(string.Empty, (current, failed) => $"{current}{failed.ServerName}: {failed.ServerPort} ")) :
                        NoConnectionToBelviLixLicenseInfoServer;
                }
            }
            #endregion
            // Completes the bar whatever integer rounding left in maxProgress.
            worker.ReportProgress(100);
        }

        private void SaveSettingsAndCloseWindowExecute(Window window)
        {
            if (SaveSettings())
            {
                window.DialogResult = true;
                window.Close();
            }
        }

        private bool SaveSettings()
        {
            // Validation happens before anything is written, so a rejected save leaves Settings
            // untouched and keeps the window open.
            if (useNetworkLicenses && string.IsNullOrEmpty(networkLicenseServerAddress))
            {
                ShowLMUErrorWindow(ServerAddressCannotBeEmpty, EmptyValue, null, true);
                return false;
            }
            Settings.Instance.UseNetworkLicenses = useNetworkLicenses;
            if (useNetworkLicenses)
            {
                string newValue = string.Empty;
                // Entries are split on ';', trimmed, and get an '@' prefix when they lack one. For
                // example, "27000@srvA; srvB" becomes "27000@srvA;@srvB".
                var addresses = networkLicenseServerAddress.Split(';').ToList();
                foreach (string addr in addresses)
                {
                    if (addr.IndexOf('@') == -1)
                    {
                        newValue += $"@{addr.Trim()}";
                    }
                    else
                    {
                        newValue += addr.Trim();
                    }
                    if (addr != addresses.Last())
                    {
                        newValue += ";";
                    }
                }
                Settings.Instance.NetworkLicenseServerAddress = newValue;
                // Called after the normalized address has been stored and before the borrow port
                // is written.
                Utils.Utils.ReadFNOServers();
                Settings.Instance.NetworkLicenseBorrowPort = NetworkServerBorrowPort;
            }
            else
            {
                Settings.Instance.NetworkLicenseServerAddress = string.Empty;
                // With network licenses off, the address is cleared and the port is stored as -1.
                Settings.Instance.NetworkLicenseBorrowPort = -1;
            }
            Settings.Instance.UseActivationServer = UseActivationServer;
            return true;
        }
        /// <summary>
        /// As LicenseActionVM.ShowLMUErrorWindow. The owner is typed loosely so that SaveSettings,
        /// which calls this, does not load the window classes until a message is shown.
        /// </summary>
        private void ShowLMUErrorWindow(string message, string title, object owner, bool isError)
        {
            // An owner that is not a Window becomes null through the as cast; SaveSettings passes
            // null.
            ErrorDialogView.ShowMessage(message, title, owner as Window, isError);
        }

        private void TestConnectionExecute()
        {
            InitStates();

            // Snapshots the stored network values so the test can run with unsaved edits and then
            // put them back.
            var address = Settings.Instance.NetworkLicenseServerAddress;
            var port = Settings.Instance.NetworkLicenseBorrowPort;
            var useNw = Settings.Instance.UseNetworkLicenses;

            // The result is ignored. If validation fails, the error window appears and the tests
            // run against the values already stored in Settings.
            SaveSettings();


            // Sets the field directly; the dialog created next binds and reads the fresh value.
            testDone = false;
            ConnectionTest ctw = new ConnectionTest
            {
                DataContext = this,
                Top = 400,
                Left = 600 // estimates, for 1920*1080 monitor middle of the screen
            };

            ctw.Cancel += CancelProcess;

            // Execute calls RunWorkerAsync; CanExecute is false if a previous run is still busy.
            if (StartTestsCommand.CanExecute(null))
            {
                StartTestsCommand.Execute(null);
            }

            // The dialog is shown only while the worker is still running. ShowDialog blocks here
            // until the dialog closes.
            if (worker.IsBusy)
            {
                ctw.ShowDialog();
            }
            // Only these three values are put back; the UseActivationServer value written by
            // SaveSettings stays in Settings.
            Settings.Instance.NetworkLicenseServerAddress = address;
            Settings.Instance.NetworkLicenseBorrowPort = port;
            Settings.Instance.UseNetworkLicenses = useNw;
        }
    }
}
