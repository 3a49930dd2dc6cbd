/*
 * Code-behind for the main window, whose view model is assigned by the application after
 * construction. Closing the window disposes the Flexnet libraries through that view model. Mouse
 * clicks on a product list open a modal details dialog. The help command opens a compiled help
 * file for the current UI culture, falling back to English, and hyperlinks open in the system's
 * default handler.
 */
namespace LicenseManagementUtility
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Navigation;
  using LMULogger = LicenseCheckUtils.LMULogger;
  using LicenseManagementUtility.Models;
  using LicenseManagementUtility.Utils;
  using LicenseManagementUtility.ViewModels;
  using LicenseManagementUtility.Views;

  /// <summary>
  /// Contains logic for LicenseManagementView
  /// </summary>
  public partial class LicenseManagementView : Window
  {
    private LicenseActionVM licenseActionVM;

    /// <summary>
    /// Initializes a new instance of the LicenseManagementView class
    /// </summary>
    public LicenseManagementView()
    {
      LMULogger.Info("LMU started.");

      this.InitializeComponent();

      this.StandAloneProductListView.SelectionChanged += new SelectionChangedEventHandler(this.StandAloneProductListSelectionChanged);
    }

    /// <summary>
    /// Gets or sets the view model
    /// </summary>
    public LicenseActionVM ViewModel
    {
      get
      {
        return this.licenseActionVM;
      }

      set
      {
        this.licenseActionVM = value;
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      // The view model is set only after construction, so a window closed before that skips
      // disposal.
      if (this.licenseActionVM != null)
      {
        this.licenseActionVM.DisposeFlexnetLibraries();
      }

      LMULogger.Info("Main window closed.");
    }

    private void StandAloneProductListSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// This methods opens LineItemStatusView
    /// </summary>
    /// <param name="sender">Parameter</param>
    /// <param name="e">Parameter</param>
    public void ShowLineItemStatusView(object sender, MouseButtonEventArgs e)
    {
      // The sender must be the ListView holding products; a click with no selection yields null
      // and does nothing.
      Product selectedSlmProduct = (Product)((ListView)sender).SelectedItem;

      if (selectedSlmProduct == null)
      {
        return;
      }

      LineItemStatusView itemStatusView = ViewUtils.PopulateDetailsView(selectedSlmProduct, this);
      // ShowDialog blocks until the details dialog is dismissed, and the dialog is then closed
      // explicitly.
      itemStatusView.ShowDialog();
      itemStatusView.Close();
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void OpenHelp(object sender, RoutedEventArgs e)
    {
      string lmuInstallationDirectory = string.Empty;

      try
      {
        // The help path is built under the common application data folder, not under the program
        // folder.
        lmuInstallationDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        if (string.IsNullOrEmpty(lmuInstallationDirectory))
        {
          throw new Exception("LMU install dir value not found from the registry.");
        }

        string currentCulture = "en";

        try
        {
          // Uses the UI culture that startup may have set from the culture argument; if reading it
          // fails, "en" stays.
          currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
        }
        catch
        {
          // Skip.
        }

        // For example, with culture "de-DE" this gives "<CommonAppData>\BelviLix License
        // Management Utility\Help\license_management_userguide_de-DE.chm". An invariant culture
        // gives an empty name and an "..._.chm" file name.
        string document = string.Format(
                      "{0}{1}\\license_management_userguide_{2}.chm",
                      lmuInstallationDirectory,
                      "\\BelviLix License Management Utility\\Help",
                      currentCulture);

        // If the localized file is missing, the English file is opened instead. A missing English
        // file makes Process.Start throw, which is logged below.
        if (File.Exists(document))
        {
          Process.Start(document);
        }
        else
        {
          Process.Start(string.Format(
                      "{0}{1}\\license_management_userguide_{2}.chm",
                      lmuInstallationDirectory,
                      "\\BelviLix License Management Utility\\Help",
                      "en"));
        }
      }
      catch (Exception error)
      {
        LMULogger.Error(string.Format("Help file not found from:  {0}. Error: {1}", lmuInstallationDirectory, error.Message));
      }
    }

    private void Hyperlink_RequestNavigate(Object sender, RequestNavigateEventArgs e)
    {
      try
      {
        // Opens the link's absolute URI with the shell; any failure is only logged.
        Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
      }
      catch
      {
        LMULogger.Error("RSS feed url is invalid: " + e.Uri);
      }
      finally
      {
        // Marked handled even on failure, so the hyperlink itself does not try to navigate.
        e.Handled = true;
      }
    }
  }
}
