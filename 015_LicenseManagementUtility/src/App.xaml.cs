/*
 * Starts the license utility: it registers a dispatcher exception logger, reads an optional UI
 * culture from the command-line arguments, merges machine-wide registry settings into the user
 * settings, initializes the Flexnet libraries and builds the main window with its view model. RSS
 * messages load on a separate STA thread while the product lists are filled. The window is shown
 * only after that, followed by optional upgrade and uplift notices. Any exception during this
 * sequence is shown in an error dialog, logged, and ends the application.
 */
namespace LicenseManagementUtility
{
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Net;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Windows;
  using System.Windows.Threading;
  using FlexNet;
  using LMULogger = LicenseCheckUtils.LMULogger;
  using LicenseManagementUtility.Models;
  using LicenseManagementUtility.Properties;
  using LicenseManagementUtility.Utils;
  using LicenseManagementUtility.ViewModels;
  using LicenseManagementUtility.Views;

  /// <summary>
  /// Interaction logic for App
  /// </summary>
  public partial class App : Application
  {
    /// <summary>
    /// This method is called before a Window opens
    /// </summary>
    /// <param name="e">Parameter</param>
    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);

      // Registered right after the base startup so that exceptions raised on the UI dispatcher
      // from here on reach the logging handler below.
      this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(this.OnDispatcherUnhandledException);

      LMULogger.Debug("More log data v3.");
      LMULogger.Info("OnStartup");

      string lastSetCultureName = string.Empty;

      SetMenuDropAlignment();

      try
      {
        LMULogger.Info("Args: " + e.Args.Aggregate<string, string>(string.Empty, (c, a) => c + a));

        // Each argument loses its first character, which is usually a switch prefix. For example,
        // "/CI:de-DE" becomes "CI:de-DE", passes the length and prefix test, and sets the UI
        // culture to "de-DE". The length test needs at least two characters after "CI:". If
        // several culture arguments are given, the last one wins.
        foreach (string s in e.Args)
        {
          string arg = s.Substring(1);
          if (arg.Length > 4 && arg.Substring(0, 3) == "CI:")
          {
            lastSetCultureName = arg.Substring(3);
            try
            {
              Thread.CurrentThread.CurrentUICulture = new CultureInfo(lastSetCultureName);
            }
            catch
            {
              LMULogger.Warn(string.Format("Language given as paramter ('{0}') is not supported. Using default language (en)", lastSetCultureName));
              lastSetCultureName = "en";
            }
          }
        }

        // Replaces the process-wide protocol setting, so every later web request, including the
        // RSS load started below, uses TLS 1.2.
        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

        // Activation-server use defaults to on unless the user setting has been stored explicitly.
        if (!Settings.Instance.IsUseActivationServerSet)
        {
          Settings.Instance.UseActivationServer = true;
        }

        // -1 means there is no machine-wide port; any other value overrides the user's port on
        // every start.
        if (Settings.Instance.HKLMNetworkLicenseBorrowPort != -1)
        {
          Settings.Instance.NetworkLicenseBorrowPort = Settings.Instance.HKLMNetworkLicenseBorrowPort;
        }

        // A machine-wide server address only fills an empty user address, and it also turns
        // network licenses on.
        if (!string.IsNullOrEmpty(Settings.Instance.HKLMNetworkServerAddress) && string.IsNullOrEmpty(Settings.Instance.NetworkLicenseServerAddress))
        {
          Settings.Instance.NetworkLicenseServerAddress = Settings.Instance.HKLMNetworkServerAddress;
          Settings.Instance.UseNetworkLicenses = true;
        }

        FlexnetUtility.Instance.InitializeFlexnetLibraries();

        LMULogger.Info(Utils.Utils.VirtualMachineStatus());

        // The window is kept collapsed so nothing appears while the product lists load; it becomes
        // visible only after InitProductLists.
        LicenseManagementView mainView =
          new LicenseManagementView { Visibility = Visibility.Collapsed };

        LicenseActionVM licenseActionViewModel =
          new LicenseActionVM(mainView);
        mainView.DataContext = licenseActionViewModel;
        mainView.ViewModel = licenseActionViewModel;

        RSSWorker rss = new RSSWorker(licenseActionViewModel, lastSetCultureName);

        // The RSS message is fetched on its own STA thread so startup does not wait for it. The
        // thread gets the view model and the culture name, which is empty when no culture argument
        // was given.
        Thread thread = new Thread(new ThreadStart(rss.LoadRSSMessage));
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();

        Utils.Utils.ReadFNOServers();

        LMULogger.Debug("Registry settings:");
        LMULogger.Debug(
          "Network servers in registry (current user): "
          + Settings.Instance.NetworkLicenseServerAddress);
        LMULogger.Debug(
          "Network servers in registry (local machine): "
          + Settings.Instance.HKLMNetworkServerAddress);
        LMULogger.Debug(
          "Network port in registry (current user): "
          + Settings.Instance.NetworkLicenseBorrowPort);
        LMULogger.Debug(
          "Network port in registry (local machine): "
          + (Settings.Instance.HKLMNetworkLicenseBorrowPort == -1
            ? "-"
            : Settings.Instance.HKLMNetworkLicenseBorrowPort.ToString()));
        LMULogger.Debug(
          "Use network licenses: "
          + Settings.Instance.UseNetworkLicenses);

        licenseActionViewModel.EnableNetworkLicenses = Settings.Instance.UseNetworkLicenses;

        licenseActionViewModel.InitProductLists(false);

        LMULogger.Debug("Product init done, show window.");

        mainView.Visibility = Visibility.Visible;
        mainView.Show();

        // Both notices are gated by the same setting, so ticking "don't show" in the upgrade
        // notice also suppresses the uplift notice that follows.
        if (licenseActionViewModel.TSHasLicensesToUpgrade && Settings.Instance.ShowUpgradeMessage)
        {
          LMULogger.Debug("Show upgrade window.");

          // The resource text is formatted with the number of standalone products in the
          // upgradeable state and a double line break.
          string affectedLicenses = string.Format(
              Environment.NewLine + LicenseManagementUtility.Properties.Resources.UpgradeableLicensesMessage,
              licenseActionViewModel.UpgradeableStandAloneProducts.Count(l => l.State.Equals(LicenseState.ActivatedObsoleteUpgradeable)),
              Environment.NewLine + Environment.NewLine);

          licenseActionViewModel.ShowLMUErrorWindow(
            affectedLicenses,
            LicenseManagementUtility.Properties.Resources.LicenseUpgradeAvailable,
            mainView,
            false);

          // Stores the choice the user made in the dialog that just closed, so later starts
          // respect it.
          Settings.Instance.ShowUpgradeMessage = !licenseActionViewModel.DontShowMessageView;
        }

        if (licenseActionViewModel.TSHasLicensesToUplift && Settings.Instance.ShowUpgradeMessage)
        {
          LMULogger.Debug("Show uplift window.");

          string affectedLicenses = string.Format(
              Environment.NewLine + LicenseManagementUtility.Properties.Resources.UpliftableLicensesMessage,
              licenseActionViewModel.UpgradeableStandAloneProducts.Count(l => l.State.Equals(LicenseState.ActivatedObsoleteUpliftable)),
              Environment.NewLine + Environment.NewLine);
          licenseActionViewModel.ShowLMUErrorWindow(
            affectedLicenses,
            LicenseManagementUtility.Properties.Resources.LicenseUpliftAvailable,
            mainView,
            false);

          Settings.Instance.ShowUpgradeMessage = !licenseActionViewModel.DontShowMessageView;
        }

        LMULogger.Debug("Window is visible - running.");
      }
      catch (Exception ex)
      {
        string exOriginalMessage = ex.Message;
        string exStackTrace = ex.StackTrace;
        string exExMessage = (ex.InnerException != null) ? ex.InnerException.Message : string.Empty;
        string exSource = ex.Source;
        string exMessage;

        // Installer, handle and init failures get the activation-service message, and everything
        // else gets the general initialization message; each is followed by the original exception
        // text.
        if (ex is InstallError)
        {
          exMessage = LicenseManagementUtility.Properties.Resources.ActivationServiceInstallationFailed + ": " + Environment.NewLine + exOriginalMessage;
        }
        else if (ex is OpenHandleException || ex is InitException)
        {
          exMessage = LicenseManagementUtility.Properties.Resources.ActivationServiceInstallationFailed + ": " + Environment.NewLine + exOriginalMessage;
        }
        else
        {
          exMessage = LicenseManagementUtility.Properties.Resources.LMUInitFailed + ": " + Environment.NewLine + exOriginalMessage;
        }

        // For non-CLS exceptions, the wrapped object's text is appended directly after the
        // message.
        RuntimeWrappedException wrappedException = ex as RuntimeWrappedException;
        if (wrappedException != null)
        {
          exMessage += "Non-CLS compliant exception caught. " + (wrappedException.WrappedException == null ? string.Empty : wrappedException.WrappedException.ToString());
        }

        ErrorDialogView dlg = new ErrorDialogView
        {
          WindowStartupLocation = WindowStartupLocation.CenterScreen,
          Topmost = true,
          Title = LicenseManagementUtility.Properties.Resources.InstallationFailure
        };

        dlg.ErrorTextBlock.Text = exMessage;

        // The modal dialog blocks until it is closed, and logging and shutdown follow. The main
        // window may not exist or be visible at this point, so shutdown is requested explicitly.
        dlg.ShowDialog();

        LMULogger.Error(string.Concat(exOriginalMessage, "\r\n\n", exStackTrace, "\r\n\n", exSource, "\r\n\n", exExMessage));

        App.Current.Shutdown();
      }
    }

    /// <summary>
    /// This method is called when an exception occurs in WPF framework.
    /// </summary>
    /// <param name="sender">Parameter</param>
    /// <param name="e">Parameter</param>
    private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      // Only a Win32Exception with native error code 0 is marked handled. Every other exception is
      // logged and left unhandled, so WPF's default handling continues.
      Win32Exception ex = e.Exception as Win32Exception;

      if (ex != null)
      {
        LMULogger.Error("WPF related exception: " + ex.Message + " ST:" + Environment.NewLine + ex.StackTrace);
      }
      else
      {
        LMULogger.Error("Unhandled exception: " + e.Exception.Message + " ST:" + Environment.NewLine + e.Exception.StackTrace);
      }

      if (ex != null && ex.NativeErrorCode == 0)
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// An exception can be thrown when calling the ShowDialog method if the MenuDropAlignment property value is true (as it is by default on Windows XP operating systems).
    /// This method can be used as a workaround for the exception.
    /// </summary>
    public static void SetMenuDropAlignment()
    {
      try
      {
        // The private static field behind the property is set through reflection. The
        // null-conditional call does nothing if the field is not found, and any other failure is
        // only logged.
        if (SystemParameters.MenuDropAlignment)
        {
          // System.Windows.SystemParameters.MenuDropAlignment property
          // Sets the alignment of submenus and drop-down menus relative to their associated menus.
          typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, false);
        }
      }
      catch (Exception error)
      {
        LMULogger.Error("Cannot change Menu Drop Alignment, because of " + error.Message);
      }
    }
  }
}
