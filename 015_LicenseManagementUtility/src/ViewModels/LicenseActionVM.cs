/*
 * Drives the license management window: it holds the stand-alone, network and upgradeable product
 * lists, the selections and enable flags the views bind to, and the relay commands behind the
 * buttons. InitProductLists rebuilds those lists from trusted storage, activation server data and
 * the network license servers. Activate, return, upgrade, borrow and network return are each split
 * in two: a ...Run method on the UI thread checks guards, disables the actions and shows the
 * progress view, then StartWorker hands the matching ...Execute function to one shared
 * BackgroundWorker. That worker's completion handler reloads the lists and shows success or an
 * error dialog built from currentProduct. Manual request and response files, cleanup, repair and
 * report mailing run directly on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using CheckForUpdates.ViewModels;
using FlexNet;
using LMULogger = LicenseCheckUtils.LMULogger;
using LicenseManagementUtility.Models;
using LicenseManagementUtility.OpLog;
using LicenseManagementUtility.Properties;
using LicenseManagementUtility.Utils;
using LicenseManagementUtility.Views;
using StreamReader = System.IO.StreamReader;
using StreamWriter = System.IO.StreamWriter;

namespace LicenseManagementUtility.ViewModels
{
  public class LicenseActionVM: VMBase
  {
    /// <summary>
    /// Signature used with Dispatcher.BeginInvoke so worker-thread code can pass a status text to
    /// UpdateProgress on the progress view's thread.
    /// </summary>
    private delegate void UpdateProgressDelegate(string statusText);

    private LicenseManagementView licenseManagementView;

    /// <summary>
    /// One progress view is created in the constructor and reused for every worker operation; it is
    /// shown and collapsed rather than closed.
    /// </summary>
    private ActivationProgressView activationProgressView;
    /// <summary>
    /// Return date for the next borrow; BorrowNetworkLicensesExecute reads this field directly, and
    /// ShowBorrowViewExecute resets it to today before the borrow dialog opens.
    /// </summary>
    private DateTime returnDate;
    private string returnDateNote;
    private string cleanNote;
    private string repairNote;
    private StandAloneProduct selectedStandAloneProduct;
    private NetworkProduct selectedNetworkProduct;
    private string selectedActivationID;
    /// <summary>
    /// Product the running worker operation is about; the completion handler shows its Message in
    /// the error dialog on failure and then sets it back to null.
    /// </summary>
    private Product currentProduct;
    /// <summary>
    /// Product to be activated in place of the selected obsolete one during an upgrade; built from
    /// the selected product's update fields in UpgradeLicensesRun.
    /// </summary>
    private StandAloneProduct upgradeProduct;
    /// <summary>
    /// Product to drop from the stand-alone list; RemoveProductsExecute prefers it over the
    /// selection and clears it after a successful removal.
    /// </summary>
    private StandAloneProduct removeProduct;


    /// <summary>
    /// Last product shown in the operation error dialog, kept so SendErrorToSupportExecute can put
    /// its name, ID and messages in the report.
    /// </summary>
    private Product productWithErrors;

    private ObservableCollection<StandAloneProduct> standAloneProducts;
    /// <summary>
    /// Extra product list filled alongside the stand-alone and network lists by
    /// TrustedStorageContents and passed on to the server lookup helpers.
    /// </summary>
    private List<Product> allLocalProducts;
    private ObservableCollection<NetworkProduct> networkProducts;
    private ObservableCollection<StandAloneProduct> upgradeableStandAloneProducts;

    private bool enableNetworkLicenses;
    private bool enableCleanButton;
    private bool enableRepairButton;

    private bool activateActionEnabled;
    private bool returnActionEnabled;
    private bool borrowActionEnabled;
    private bool returnBorrowedActionEnabled;
    private bool removeActionEnabled;
    private bool upgradeActionEnabled;

    /// <summary>
    /// True from SetLicenseOperationRunning until the worker completes; while set, the ...Run
    /// methods return at once and the main window refuses to close.
    /// </summary>
    private bool licenseOperationRunning;
    private bool enableManualOperation;

    private string rssMessage;
    private string rssMessageUri;

    /// <summary>
    /// Single worker shared by all online license operations, so only one can run at a time.
    /// </summary>
    private BackgroundWorker activationWorker;
    /// <summary>
    /// Dispatcher of the progress view, captured on the UI thread in the constructor so the worker
    /// can post label updates back to that thread.
    /// </summary>
    private System.Windows.Threading.Dispatcher activationProgressViewispatcher;
    //Constructor------------->

    public LicenseActionVM(LicenseManagementView view)
    {
      // Field defaults leave every action disabled until a product is selected, and the
      // stand-alone and network selections start empty.
      LMULogger.Debug("LicenseActionVM init");
      licenseManagementView = view;
      returnDate = DefaultReturnDate;
      FirstBorrowDate = DateTime.Now;
      returnDateNote = string.Empty;
      cleanNote = string.Empty;
      repairNote = string.Empty;
      enableCleanButton = true;
      enableRepairButton = true;
      activateActionEnabled = false;
      returnActionEnabled = false;
      borrowActionEnabled = false;
      returnBorrowedActionEnabled = false;
      removeActionEnabled = false;
      upgradeActionEnabled = false;
      licenseOperationRunning = false;
      enableManualOperation = false;
      selectedStandAloneProduct = null;
      selectedNetworkProduct = null;
      currentProduct = null;
      upgradeProduct = null;
      removeProduct = null;

      // Colour of the RSS message text, stored as a hex colour string for binding.
      RSSMessageColor = "#DC2933";

      // The shared setting starts false on each construction, so the connection state has to be
      // set again before anything reads it as working.
      Settings.Instance.ConnectionToActivationServerWorks = false;

      StandAloneProducts = new ObservableCollection<StandAloneProduct>();
      allLocalProducts = new List<Product>();
      NetworkProducts = new ObservableCollection<NetworkProduct>();
      UpgradeableStandAloneProducts = new ObservableCollection<StandAloneProduct>();
      // Any add or remove in these collections re-raises the list property change so bindings that
      // depend on the whole list are refreshed.
      StandAloneProducts.CollectionChanged += StandAloneProducts_CollectionChanged;
      NetworkProducts.CollectionChanged += NetworkProducts_CollectionChanged;
      UpgradeableStandAloneProducts.CollectionChanged += UpgradeableStandAloneProducts_CollectionChanged;

      NewActivationID = string.Empty;

      // AddActivationIDCommand is a separate command object that holds this view model;
      // AddActivationID below is the relay version that also closes the dialog.
      AddActivationIDCommand = new AddProduct { ViewModel = this };
      // Commands given a window expect the view to pass its own Window as the command parameter;
      // the cast throws if something else is bound.
      AddActivationID = new CRelayCommand(window => AddActivationIDExecute((Window)window));

      CopyToClipboard = new CRelayCommand(param => CopyToClipboardExecute());

      ActivateLicenses = new CRelayCommand(param => ActivateLicensesRun());

      ReturnLicenses = new CRelayCommand(param => ReturnLicensesRun());

      UpgradeLicenses = new CRelayCommand(param => UpgradeLicensesRun());

      BorrowNetworkLicenses = new CRelayCommand(window => BorrowNetworkLicensesRun((Window)window));

      ReturnNetworkLicenses = new CRelayCommand(param => ReturnNetworkLicensesRun());

      ShowManualActivationView = new CRelayCommand(param => ShowManualActivationViewExecute());

      ShowManualReturnView = new CRelayCommand(param => ShowManualReturnViewExecute());

      GenerateActivationRequest = new CRelayCommand(window => GenerateActivationRequestExecute((Window)window));

      ProcessActivationResponse = new CRelayCommand(param => ProcessActivationResponseExecute());

      GenerateReturnRequest = new CRelayCommand(window => GenerateReturnRequestExecute((Window)window));

      ProcessReturnResponse = new CRelayCommand(param => ProcessReturnResponseExecute());

      RemoveProducts = new CRelayCommand(param => RemoveProductsExecute());

      CleanExpiredLicenses = new CRelayCommand(param => CleanExpiredLicensesExecute());

      RepairDisabledLicenses = new CRelayCommand(param => RepairDisabledLicensesExecute());

      SaveReport = new CRelayCommand(param => SaveReportExecute());
      EmailReport = new CRelayCommand(param => EmailReportExecute());

      SendErrorToSupport = new CRelayCommand(window => SendErrorToSupportExecute((Window)window));

      ShowSettings = new CRelayCommand(param => ShowSettingsExecute());

      ShowActivationIDView = new CRelayCommand(param => ShowActivationIDViewExecute());

      ShowBorrowView = new CRelayCommand(param => ShowBorrowViewExecute());

      ShowDetails = new CRelayCommand(param => ShowDetailsExecute());

      ShowLicenseRepairToolsView = new CRelayCommand(param => ShowLicenseRepairToolsViewExecute());

      // Created hidden and never closed, so ShowProgressWindow can show the same instance again
      // for the next operation.
      activationProgressView = new ActivationProgressView { Visibility = Visibility.Collapsed };
      activationProgressViewispatcher = activationProgressView.Dispatcher;
      enableNetworkLicenses = Settings.Instance.UseNetworkLicenses;

      //closing window during activation/return disabled
      Application.Current.MainWindow.Closing += MainWindow_Closing;

      //worker to handle license operations
      activationWorker = new BackgroundWorker();
      // Cancellation support only lets CancelAsync set CancellationPending; the DoWork handler
      // below runs the function to its end.
      activationWorker.WorkerSupportsCancellation = true;
      activationWorker.WorkerReportsProgress = true;

      // The argument is the Func<string> passed by StartWorker; its returned text becomes
      // e.Result, either "ok" plus any extra text or an error message.
      activationWorker.DoWork += (sender, e) => { e.Result = ((Func<string>)e.Argument)(); };
      // The progress view's Cancel button forwards to CancelProcess.
      activationProgressView.Cancel += CancelProcess;

      // Runs back on the UI thread when the worker finishes, whether the function returned
      // normally or threw.
      activationWorker.RunWorkerCompleted += (s, args) =>
        {
          licenseOperationRunning = false;

          // Lists are rebuilt first so product states changed by the worker, such as Activated or
          // Borrowed, appear before any dialog is shown.
          InitProductLists(true);
          NotifyPropertyChanged("StandAloneProducts");
          NotifyPropertyChanged("NetworkProducts");

          string result = null;
          try
          {
            // Reading Result on a BackgroundWorker whose DoWork threw raises a
            // TargetInvocationException that wraps the original, so the catch reports the inner
            // message too.
            if (args != null && args.Result != null)
            {
              result = args.Result as string;
            }
          }
          catch (Exception threadException)
          {
            result =
              string.Format("Internal error. Thread ended with an error: {0} {1}.",
                threadException.Message,
                threadException.InnerException != null ? threadException.InnerException.Message : string.Empty);
            if (currentProduct != null)
            {
              currentProduct.Message += result;
            }
            LMULogger.Error(result);
          }

          // Success means the result text starts with "ok"; every Execute function starts its
          // result with "ok" and replaces it with the product's error message on failure.
          if (result != null && result.StartsWith("ok"))
          {
            activationProgressView.ProgressLabel = "ok";
            // Holds the "ok" label on screen for two seconds before the view collapses; this
            // blocks the UI thread for that time.
            Thread.Sleep(2000);

            activationProgressView.Visibility = Visibility.Collapsed;

            //remove the old product after update (can only be done after successful activation)
            if (removeProduct != null)
            {
              // During an upgrade the old product can only be dropped after the new one activated;
              // its state was already set to DeployedActivatable by the return step, so
              // RemoveProductsExecute accepts it.
              RemoveProductsExecute();
            }
          }
          else
          {
            activationProgressView.Visibility = Visibility.Collapsed;
            // With no current product the result text itself is shown; a null result (for example
            // an exception with no readable result) gets a generic message pointing to the log.
            if (currentProduct == null)
            {
              if (result != null)
              {
                ShowLMUErrorWindow(result, "Error", licenseManagementView, true);
              }
              else
              {
                ShowLMUErrorWindow("Unknown error, see log file.", Resources.ActivationFailed,
                  licenseManagementView, true);
              }
            }
            else
            {
              ShowLicenseOperationErrorWindow(currentProduct);
            }
          }
          // Cleared so a later error dialog does not report the product of an earlier operation.
          currentProduct = null;
        };
    }

    /// <summary>
    /// A second request while the worker is busy is dropped without notice; the caller has already
    /// switched the UI into running mode.
    /// </summary>
    private void StartWorker(Func<string> func)
    {
      if (activationWorker.IsBusy)
      {
        return;
      }

      activationWorker.RunWorkerAsync(func);
    }

    /// <summary>
    /// Stops the main window closing while an activation, return, borrow or upgrade is still
    /// running on the worker.
    /// </summary>
    private void MainWindow_Closing(object sender, CancelEventArgs e)
    {
      if (licenseOperationRunning)
      {
        e.Cancel = true;
      }
    }


    //Commands
    public AddProduct AddActivationIDCommand { get; set; }
    public CRelayCommand AddActivationID { get; set; }
    public CRelayCommand CopyToClipboard { get; set; }
    public CRelayCommand ShowActivationIDView { get; set; }
    public CRelayCommand ShowBorrowView { get; set; }
    public CRelayCommand ShowLicenseRepairToolsView { get; set; }
    public CRelayCommand ShowDetails { get; set; }
    public CRelayCommand ShowSettings { get; set; }
    public CRelayCommand RemoveProducts { get; set; }
    public CRelayCommand ActivateLicenses { get; set; }
    public CRelayCommand ReturnLicenses { get; set; }
    public CRelayCommand UpgradeLicenses { get; set; }
    public CRelayCommand BorrowNetworkLicenses { get; set; }
    public CRelayCommand ReturnNetworkLicenses { get; set; }
    public CRelayCommand EmailReport { get; set; }
    public CRelayCommand SaveReport { get; set; }
    public CRelayCommand SendErrorToSupport { get; set; }
    public CRelayCommand ShowManualActivationView { get; set; }
    public CRelayCommand ShowManualReturnView { get; set; }
    public CRelayCommand GenerateActivationRequest { get; set; }
    public CRelayCommand ProcessActivationResponse { get; set; }
    public CRelayCommand GenerateReturnRequest { get; set; }
    public CRelayCommand ProcessReturnResponse { get; set; }
    public CRelayCommand CleanExpiredLicenses { get; set; }
    public CRelayCommand RepairDisabledLicenses { get; set; }

    //Lists
    public ObservableCollection<StandAloneProduct> StandAloneProducts
    {
      get { return standAloneProducts; }
      set
      {
        standAloneProducts = value;
        NotifyPropertyChanged("StandAloneProducts");
      }
    }

    public ObservableCollection<NetworkProduct> NetworkProducts
    {
      get { return networkProducts; }
      set
      {
        networkProducts = value;
        NotifyPropertyChanged("NetworkProducts");
      }
    }

    public ObservableCollection<StandAloneProduct> UpgradeableStandAloneProducts
    {
      get { return upgradeableStandAloneProducts; }
      set
      {
        upgradeableStandAloneProducts = value;
        NotifyPropertyChanged("UpgradeableStandAloneProducts");
      }
    }

    /// <summary>
    /// Read-only access to the list that InitProductLists refills; each reload replaces the list
    /// instance, so callers should not keep an old reference.
    /// </summary>
    public List<Product> AllLocalProducts
    {
      get { return allLocalProducts; }
    }

    /// <summary>
    /// True when the upgradeable list has at least one product that can be upgraded or uplifted.
    /// </summary>
    public bool TsHasLicensesToUpdate
    {
      get { return TSHasLicensesToUplift || TSHasLicensesToUpgrade; }
    }

    public bool TSHasLicensesToUpgrade
    {
      get
      {
        return UpgradeableStandAloneProducts.Any(p => p.State.Equals(LicenseState.ActivatedObsoleteUpgradeable));
      }
    }

    public bool TSHasLicensesToUplift
    {
      get
      {
        return UpgradeableStandAloneProducts.Any(p => p.State.Equals(LicenseState.ActivatedObsoleteUpliftable));
      }
    }

    /// <summary>
    /// IDs offered in the manual activation dialog: products not yet activated, or whose state is
    /// unknown or unidentified.
    /// </summary>
    public List<string> ManuallyActivatableLicenses
    {
      get
      {
        return (from lic in standAloneProducts
                where
                  lic.State == LicenseState.DeployedActivatable || lic.State == LicenseState.Unknown ||
                  lic.State == LicenseState.Unidentified
                select lic.ActivationID).ToList();
      }
    }

    /// <summary>
    /// IDs offered in the manual return dialog: activated products, including obsolete and
    /// upgradeable ones; uplift-only products are not included here.
    /// </summary>
    public List<string> ManuallyReturnableLicenses
    {
      get
      {
        return (from lic in standAloneProducts
                where
                  lic.State == LicenseState.Activated || lic.State == LicenseState.ActivatedObsolete ||
                  lic.State == LicenseState.ActivatedObsoleteUpgradeable
                select lic.ActivationID).ToList();
      }
    }

    //Licensing
    public DateTime DefaultReturnDate { get { return DateTime.Now; } }
    /// <summary>
    /// Start of the borrow period, fixed to the construction time; LastBorrowDate is computed from
    /// it.
    /// </summary>
    public DateTime FirstBorrowDate { get; set; }
    /// <summary>
    /// Latest date a borrow may run to, set when a network product is selected.
    /// </summary>
    public DateTime LastBorrowDate { get; set; }

    public DateTime ReturnDateSelected
    {
      get { return returnDate; }
      set
      {
        returnDate = value;
        NotifyPropertyChanged("ReturnDateSelected");
      }
    }

    public string ReturnDateNote
    {
      get { return returnDateNote; }
      set
      {
        returnDateNote = value;
        NotifyPropertyChanged("ReturnDateNote");
      }
    }

    public string RepairNote
    {
      get { return repairNote; }
      set
      {
        repairNote = value;
        NotifyPropertyChanged("RepairNote");
      }
    }

    public string CleanNote
    {
      get { return cleanNote; }
      set
      {
        cleanNote = value;
        NotifyPropertyChanged("CleanNote");
      }
    }

    public bool EnableCleanButton
    {
      get { return enableCleanButton; }
      set
      {
        enableCleanButton = value;
        NotifyPropertyChanged("EnableCleanButton");
      }
    }

    public bool EnableRepairButton
    {
      get { return enableRepairButton; }
      set
      {
        enableRepairButton = value;
        NotifyPropertyChanged("EnableRepairButton");
      }
    }

    /// <summary>
    /// Text bound to the add-activation-ID dialog; trimmed before it is used.
    /// </summary>
    public string NewActivationID { get; set; }

    public StandAloneProduct Product { get; set; }

    //Selections
    public StandAloneProduct SelectedStandAloneProduct
    {
      get { return selectedStandAloneProduct; }
      set
      {
        // The stand-alone list and the upgrade list share one selected product, so choosing here
        // clears the other list's selection first.
        if (licenseManagementView.UpgradeProductListView.SelectedItem != null)
        {
          licenseManagementView.UpgradeProductListView.SelectedItem = null;
        }

        selectedStandAloneProduct = value;

        if (selectedStandAloneProduct != null)
        {
          // Activation is offered for products that are deployed but not activated, or whose state
          // is unknown or unidentified.
          ActivateActionEnabled = selectedStandAloneProduct.State == LicenseState.DeployedActivatable ||
                                  selectedStandAloneProduct.State.Equals(LicenseState.Unknown) ||
                                  selectedStandAloneProduct.State.Equals(LicenseState.Unidentified);

          // Return is offered for every activated variant, and for an expired product only if it
          // is still marked activated.
          ReturnActionEnabled = selectedStandAloneProduct.State.Equals(LicenseState.Activated) ||
                                selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsolete) ||
                                selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) ||
                                selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpliftable) ||
                                (selectedStandAloneProduct.IsActivated &&
                                 selectedStandAloneProduct.State.Equals(LicenseState.Expired));

          // Removing is blocked for activated, activated-obsolete, upgradeable, broken and
          // disabled products; every other state, uplift-only included, may be removed.
          RemoveActionEnabled = !selectedStandAloneProduct.State.Equals(LicenseState.Activated) &&
                                !selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsolete) &&
                                !selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) &&
                                !selectedStandAloneProduct.State.Equals(LicenseState.Broken) &&
                                !selectedStandAloneProduct.State.Equals(LicenseState.Disabled);

          UpgradeActionEnabled = selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) || selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpliftable);
        }
        else
        {
          ActivateActionEnabled = false;
          ReturnActionEnabled = false;
          removeActionEnabled = false;
        }
      }
    }

    /// <summary>
    /// Bound to the upgrade list; it writes the same backing field as SelectedStandAloneProduct, so
    /// both properties always read the same product.
    /// </summary>
    public StandAloneProduct SelectedUpgradeableProduct
    {
      get { return selectedStandAloneProduct; }
      set
      {
        if (licenseManagementView.StandAloneProductListView.SelectedItem != null)
        {
          licenseManagementView.StandAloneProductListView.SelectedItem = null;
        }

        selectedStandAloneProduct = value;

        if (selectedStandAloneProduct != null)
        {
          UpgradeActionEnabled = selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) ||
                                 selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpliftable);
        }
      }
    }

    public NetworkProduct SelectedNetworkProduct
    {
      get { return selectedNetworkProduct; }
      set
      {
        selectedNetworkProduct = value;
        if (selectedNetworkProduct != null)
        {
          // Only a Borrowable product can be borrowed and only a Borrowed one can be returned.
          BorrowActionEnabled = selectedNetworkProduct.State == LicenseState.Borrowable;
          ReturnBorrowedActionEnabled = selectedNetworkProduct.State == LicenseState.Borrowed;

          // The last borrow date is the earlier of the start date plus the server's maximum borrow
          // days and the product's expiration day; a missing expiration counts as no limit. With a
          // 14-day maximum and expiry 10 days after the start, the expiry day wins.
          LastBorrowDate = FirstBorrowDate.AddDays(Utils.Utils.GetServerWithServerName(selectedNetworkProduct.ServerName).MaxBorrowTime).Date < (selectedNetworkProduct.ExpirationDate ?? DateTime.MaxValue).Date
            ? FirstBorrowDate.AddDays(Utils.Utils.GetServerWithServerName(selectedNetworkProduct.ServerName).MaxBorrowTime).Date
            : (selectedNetworkProduct.ExpirationDate ?? DateTime.MaxValue).Date;
        }
        else
        {
          BorrowActionEnabled = false;
          returnBorrowedActionEnabled = false;
        }
      }
    }

    /// <summary>
    /// Any assignment, null included, turns manual operation on.
    /// </summary>
    public string SelectedActivationID
    {
      get { return selectedActivationID; }
      set
      {
        selectedActivationID = value;
        EnableManualOperation = true;
      }
    }

    public bool EnableManualOperation
    {
      get { return enableManualOperation; }
      set
      {
        enableManualOperation = value;
        NotifyPropertyChanged("EnableManualOperation");
      }
    }

    //Current activation information
    public string CurrentLicenseInActivation { get; set; }

    public string CurrentErrorMessage { get; set; }

    public string CurrentDetailedErrorMessage { get; set; }

    //global settings
    public bool EnableNetworkLicenses
    {
      get { return enableNetworkLicenses; }
      set
      {
        enableNetworkLicenses = value;
        NotifyPropertyChanged("EnableNetworkLicenses");
      }
    }

    /// <summary>
    /// Stored in the shared settings, so other code reading Settings sees the same value; the
    /// setter also notifies bindings here.
    /// </summary>
    public bool ConnectionToActivationServerWorks
    {
      get
      {
        return Settings.Instance.ConnectionToActivationServerWorks;
      }
      set
      {
          Settings.Instance.ConnectionToActivationServerWorks = value;
        NotifyPropertyChanged("ConnectionToActivationServerWorks");
      }
    }

    /// <summary>
    /// Read-only view of the setting; ShowSettingsExecute raises its change notice after the
    /// settings dialog is confirmed.
    /// </summary>
    public bool UseActivationServer
    {
      get { return Settings.Instance.UseActivationServer; }
    }

    #region Command control

    public bool ActivateActionEnabled
    {
      get { return activateActionEnabled; }
      set
      {
        activateActionEnabled = value;
        NotifyPropertyChanged("ActivateActionEnabled");
      }
    }

    public bool ReturnActionEnabled
    {
      get { return returnActionEnabled; }
      set
      {
        returnActionEnabled = value;
        NotifyPropertyChanged("ReturnActionEnabled");
      }
    }

    public bool UpgradeActionEnabled
    {
      get { return upgradeActionEnabled; }
      set
      {
        upgradeActionEnabled = value;
        NotifyPropertyChanged("UpgradeActionEnabled");
      }
    }

    public bool BorrowActionEnabled
    {
      get { return borrowActionEnabled; }
      set
      {
        borrowActionEnabled = value;
        NotifyPropertyChanged("BorrowActionEnabled");
      }
    }

    public bool ReturnBorrowedActionEnabled
    {
      get { return returnBorrowedActionEnabled; }
      set
      {
        returnBorrowedActionEnabled = value;
        NotifyPropertyChanged("ReturnBorrowedActionEnabled");
      }
    }

    public bool RemoveActionEnabled
    {
      get { return removeActionEnabled; }
      set
      {
        removeActionEnabled = value;
        NotifyPropertyChanged("RemoveActionEnabled");
      }
    }

    #endregion

    public string RSSMessage
    {
      get { return rssMessage; }
      set
      {
        rssMessage = value;
        NotifyPropertyChanged("RSSMessage");
      }
    }

    public string RSSMessageUri
    {
      get { return rssMessageUri; }
      set
      {
        rssMessageUri = value;
        NotifyPropertyChanged("RSSMessageUri");
      }
    }

    public string RSSMessageColor { get; set; }

    //Collection changed
    private void StandAloneProducts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      NotifyPropertyChanged("StandAloneProducts");
    }

    private void NetworkProducts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      NotifyPropertyChanged("NetworkProducts");
    }

    private void UpgradeableStandAloneProducts_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      NotifyPropertyChanged("UpgradeableStandAloneProducts");
    }

    //Disable license operation controls
    private void SetLicenseOperationRunning()
    {
      // Must run before StartWorker: the flag blocks new operations and window closing, and the
      // action buttons stay off until a new selection recomputes them.
      licenseOperationRunning = true;
      
      ActivateActionEnabled = false;
      ReturnActionEnabled = false;
      BorrowActionEnabled = false;
      ReturnBorrowedActionEnabled = false;
      RemoveActionEnabled = false;
      UpgradeActionEnabled = false;

      // The wait cursor stays until InitProductLists resets it in the worker's completion handler.
      Mouse.OverrideCursor = Cursors.Wait;
    }

    //Populate license lists using information from trusted storage and network license servers
    public void InitProductLists(bool update)
    {
      // Each call replaces all four list instances; the setters notify bindings of the new
      // objects, and views bound to the old collections are refreshed that way.
      LMULogger.Debug("InitProductLists start");
      // Re-initialize license lists
      StandAloneProducts = new ObservableCollection<StandAloneProduct>();
      NetworkProducts = new ObservableCollection<NetworkProduct>();
      allLocalProducts = new List<Product>();
      UpgradeableStandAloneProducts = new ObservableCollection<StandAloneProduct>();

      Mouse.OverrideCursor = Cursors.Wait;

      // Get Trusted Storage contents (=activated stand-alone licenses and borrowed network licenses)
      LMULogger.Debug("Get licenses from trusted storage.");
      try
      {
        // Fills the stand-alone, network and all-products lists from trusted storage in one call.
        FlexnetUtility.Instance.TrustedStorageContents(StandAloneProducts, NetworkProducts, AllLocalProducts, false);
        //Remove disabled duplicates
        Utils.Utils utils = new Utils.Utils();
        // Replaces the list with a copy without disabled duplicates; the loop below works on this
        // new instance.
        StandAloneProducts = new ObservableCollection<StandAloneProduct>(Utils.Utils.RemoveDisabledDuplicates(StandAloneProducts.ToList()));
        foreach (StandAloneProduct p in StandAloneProducts)
        {
          // A null answer means the server gave no data for the product; the saved activation
          // server for its ID is used instead when one is stored.
          StandAloneProduct prodFromServer = utils.UpdateDataFromServer(p, AllLocalProducts);
          if (prodFromServer == null)
          {
            if (!Settings.Instance.GetActivationServer(p.ActivationID).IsEmpty())
            {
              p.ActivationServer = Settings.Instance.GetActivationServer(p.ActivationID);
            }
            continue;
          }

          //use name from server
          if (!string.IsNullOrEmpty(prodFromServer.Name))
          {
            p.Name = prodFromServer.Name;
          }

          p.ActivationServer = prodFromServer.ActivationServer;
          // When the server and local states already agree, the product keeps its state and its
          // update fields are not copied.
          if (prodFromServer.State.Equals(p.State))
          {
            continue;
          }

          // Server and local states are combined: server Obsolete with local Activated becomes
          // ActivatedObsolete; server ObsoleteUpgradeable with a non-activated local product
          // becomes Obsolete; server DeployedActivatable with local Activated becomes
          // ActivatedLocallyReturnedInServer. Combinations not listed keep the local state.
          if (prodFromServer.State.Equals(LicenseState.Obsolete) && p.State.Equals(LicenseState.Activated))
            p.State = LicenseState.ActivatedObsolete;
          else if (prodFromServer.State.Equals(LicenseState.ObsoleteUpgradeable) &&
                   p.State.Equals(LicenseState.Activated))
            p.State = LicenseState.ActivatedObsoleteUpgradeable;
          else if (prodFromServer.State.Equals(LicenseState.ObsoleteUpliftable) &&
                   p.State.Equals(LicenseState.Activated))
            p.State = LicenseState.ActivatedObsoleteUpliftable;
          else if (prodFromServer.State.Equals(LicenseState.ObsoleteUpgradeable) &&
                   !p.State.Equals(LicenseState.Activated) &&
                   !p.State.Equals(LicenseState.ActivatedObsoleteUpgradeable))
            p.State = LicenseState.Obsolete;

          else if (prodFromServer.State.Equals(LicenseState.DeployedActivatable))
              if (p.State.Equals(LicenseState.Activated))
                  p.State = LicenseState.ActivatedLocallyReturnedInServer;

          // Update data is copied only for an upgradeable product the server says has an update,
          // or for any uplift-only product; every other product skips the copy.
          if ((!prodFromServer.HasUpdate || !p.State.Equals(LicenseState.ActivatedObsoleteUpgradeable)) && !p.State.Equals(LicenseState.ActivatedObsoleteUpliftable))
            continue;

          p.UpdateProductActivationId = prodFromServer.UpdateProductActivationId;
          p.UpdateProductIsActivatable = prodFromServer.UpdateProductIsActivatable;
          p.UpdateProductName = prodFromServer.UpdateProductName;
          p.HasUpdate = prodFromServer.HasUpdate;
        }

        // The same product objects appear in both the stand-alone and the upgradeable lists, so a
        // state change on one shows in both.
        foreach (StandAloneProduct prod in standAloneProducts.Where(prod => prod.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) || prod.State.Equals(LicenseState.ActivatedObsoleteUpliftable)))
          UpgradeableStandAloneProducts.Add(prod);

        // Runs after the state merge, so products appended here are not matched against server
        // states in the loop above.
        utils.AppendAddedLicenses(StandAloneProducts, Settings.Instance.UseActivationServer, AllLocalProducts);
      }
      catch (Exception ex)
      {
        // A failure anywhere in the trusted storage step leaves the lists partly filled; the
        // network step below still runs.
        string errorMessage = Resources.GetTrustedStorageContentFailed + ":" + Environment.NewLine + ex.Message
                              + Environment.NewLine;

        LMULogger.Error(errorMessage);
        ShowLMUErrorWindow(errorMessage, Resources.ActivatedLicensesListInitializationFailed, licenseManagementView, true);
      }

      LMULogger.Debug("Get network licenses from license server.");
      try
      {
        // Network servers are only queried when network licenses are enabled in the settings.
        if (Settings.Instance.UseNetworkLicenses)
        {
          List<ConnectionException> connectionExceptions = GetBorrowableLicensesFromLicenseServer();

          if (connectionExceptions.Any())
          {
            // Only the first connection failure is reported; products from servers that did answer
            // were already added to the list before this throw.
            throw connectionExceptions.First();
          }
        }
      }
      catch (LicenseInformationServiceConnectionException licenIException)
      {
        string errorMessage = String.Format(Resources.CantConnectToLicenseServerError, licenIException.ServerName,
          licenIException.ServerPort);
        errorMessage += Environment.NewLine + Environment.NewLine +
                        String.Format(Resources.ErrorDetails, licenIException.Message);
        LMULogger.Error(errorMessage);
        ShowLMUErrorWindow(errorMessage, Resources.NetworkLicenseListInitializationFailed, licenseManagementView, true);
      }
      catch (ConnectionException connectionException)
      {
        string errorMessage = String.Format(Resources.CantConnectToLicenseServerError, connectionException.ServerName, connectionException.ServerPort);
        errorMessage += Environment.NewLine + Environment.NewLine + String.Format(Resources.ErrorDetails, connectionException.Message);
        LMULogger.Error(errorMessage);
        ShowLMUErrorWindow(errorMessage, Resources.NetworkLicenseListInitializationFailed, licenseManagementView, true);
      }
      catch (Exception ex2)
      {
        // For other errors the server name and port are not known from the exception, so the
        // configured address and borrow port are shown.
        string errorMessage = String.Format(Resources.CantConnectToLicenseServerError, Settings.Instance.NetworkLicenseServerAddress, Settings.Instance.NetworkLicenseBorrowPort);

        errorMessage += Environment.NewLine + string.Format(Resources.ErrorDetails, ex2.Message);

        LMULogger.Error(errorMessage);
        ShowLMUErrorWindow(errorMessage, Resources.NetworkLicenseListInitializationFailed, licenseManagementView, true);
      }

      // Any network product, such as a borrowed one from trusted storage, switches the network
      // section on; this method never switches it off.
      if (NetworkProducts.Any())
      {
        EnableNetworkLicenses = true;
      }

      // Ends every wait cursor set before a reload, including those from the worker operations,
      // cleanup and repair.
      Mouse.OverrideCursor = DefaultCursor;
      LMULogger.Debug("InitProductLists end");
    }
    
    //Add new borrowable licenses from flexnet licence server to NetworkProducts list (search borrowable licenses from every network license server) 
    private List<ConnectionException> GetBorrowableLicensesFromLicenseServer()
    {
      // The exception list is filled by the call instead of throwing, so one unreachable server
      // does not stop the others from being read.
      List<ConnectionException> connectionExceptions = new List<ConnectionException>();
      List<NetworkProduct> borrowables = FlexnetUtility.Instance.GetBorrowableLicensesFromLicenseServers(connectionExceptions);

      List<NetworkProduct> unborrowed = new List<NetworkProduct>();
      foreach (var prod in borrowables)
      {
        bool alreadyAdded = false;
        foreach (var item in NetworkProducts)
        {
          // An ID already present, for example a license borrowed and listed from trusted storage,
          // is not added again as borrowable. The check only looks at entries present before this
          // call, so two borrowables with the same ID both get added.
          if (item.ActivationID.Equals(prod.ActivationID))
          {
            alreadyAdded = true;
            break;
          }
        }
        if (!alreadyAdded)
        {
          unborrowed.Add(prod);
        }
      }

      foreach (var item in unborrowed)
      {
        NetworkProducts.Add(item);
      }

      return connectionExceptions;
    }

    //Dispose the borrow and request FlexApis
    public void DisposeFlexnetLibraries()
    {
      FlexnetUtility.Instance.DisposeFlexnetLibraries();
    }

    #region Activation

    //Add a new activation ID to the list of stand-alone products
    private void AddActivationIDExecute(Window addActivationIDWindow)
    {
      // Surrounding spaces are removed and written back to the bound property before the checks
      // run.
      NewActivationID = NewActivationID.Trim();
      Mouse.OverrideCursor = Cursors.Wait;
      
      AddActivationIDToStandAloneProducts(NewActivationID, true);

      Mouse.OverrideCursor = DefaultCursor;
      // The dialog closes whether or not the ID was added; any rejection was already shown as a
      // message.
      addActivationIDWindow.Close();
    }

    private void AddActivationIDToStandAloneProducts(string activationID, bool showWarningMessages)
    {
      // Rejections are logged always but shown only when showWarningMessages is true; the upgrade
      // path passes false so it adds silently.
      if (String.IsNullOrEmpty(activationID))
      {
        string message = String.Format(Resources.ActivationIDIsEmpty, activationID);
        LMULogger.Info(message);
        if (showWarningMessages)
        {
          ShowLMUErrorWindow(message, null, licenseManagementView, true);
        }
        return;
      }

      // Stand-alone licenses are refused on a virtual machine before any server call is made.
      if (Utils.Utils.RunningOnVirtualMachine())
      {
        LMULogger.Error(Resources.StandAloneLicensesDoesNotWorkInVirtualMachine);
        if (showWarningMessages)
        {
        ShowLMUErrorWindow(Resources.StandAloneLicensesDoesNotWorkInVirtualMachine, "",
          licenseManagementView, true);
        }
        return;
      }

      // IDs are compared exactly, so the same ID with different letter case counts as a new
      // product.
      if (
        StandAloneProducts.Select(p => p.ActivationID).ToList().Find(a => a.Equals(activationID)) != null)
      {
        string message = String.Format(Resources.ActivationIDAlreadyAdded, activationID);
        LMULogger.Info(message);
        if (showWarningMessages)
        {
        ShowLMUErrorWindow(message, null, licenseManagementView, true);
        }
        return;
      }

      StandAloneProduct newProduct = new StandAloneProduct(activationID);

      if (Settings.Instance.UseActivationServer)
      {
        // With an activation server, product data is fetched and merged into the new product
        // before it is listed.
        FNOLineItemDataConnector connector = new FNOLineItemDataConnector();
        NorroVan.FnoLineItem newfnoProduct = connector.GetProductData(newProduct);

        // A failed lookup only shows the product's message; the product is still added to the list
        // below without server data.
        if ((newfnoProduct == null) ||
            (Utils.Utils.AppendFNODataToProduct(newfnoProduct, newProduct, AllLocalProducts) == false))
        {
          if (showWarningMessages)
          {
          ShowLMUErrorWindow(newProduct.Message, null, licenseManagementView, true);
          }
        }
        else if (newProduct.Name.ToLower().Contains("network"))
        {
          // A product whose name contains "network" in any letter case is refused here, since
          // network licenses are borrowed, not added by ID.
          string message = String.Format(Resources.WrongLicenseModel, newProduct.Name);
          LMULogger.Info(message);
          if (showWarningMessages)
          {
          ShowLMUErrorWindow(message, null, licenseManagementView, true);
          }
          return;
        }
      }

      StandAloneProducts.Add(newProduct);
      // Persists the activation servers of the current list so they can be read back when the
      // server gives no data.
      Utils.Utils.StoreStandAloneServers(StandAloneProducts);
    }

    private void CopyToClipboardExecute()
    {
      if (SelectedStandAloneProduct == null)
      {
        return;
      }

      // The clipboard can be held by another process, so setting it is tried up to ten times with
      // 10 ms pauses, about 100 ms in all.
      for (int i = 0; i < 10; i++)
      {
        try
        {
          Clipboard.SetText(SelectedStandAloneProduct.ActivationID);
          return;
        }
        catch
        {
          Thread.Sleep(10);
        }
      }

      // Shown only after all ten attempts failed.
      MessageBox.Show(Resources.CannotOpenClipboard, Resources.BelviLixLicenseManagementUtility,
        MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
    }

    private void ActivateLicensesRun()
    {
      // Ignored while another operation runs, since the worker can only take one at a time.
      if (licenseOperationRunning)
      {
        return;
      }

      // Without an activation server the manual request/response dialog is opened instead of an
      // online activation.
      if (!Settings.Instance.UseActivationServer)
      {
        ShowManualActivationViewExecute();
        return;
      }

      if (Utils.Utils.RunningOnVirtualMachine())
      {
        LMULogger.Error(String.Format(Resources.StandAloneLicensesDoesNotWorkInVirtualMachine +
                        "License {0} Activation ID: {1}.", selectedStandAloneProduct.ActivationID,
                        SelectedStandAloneProduct.Name));
        ShowLMUErrorWindow(Resources.StandAloneLicensesDoesNotWorkInVirtualMachine, "", licenseManagementView, true);
        return;
      }

      // The operation flag, current product and progress view must all be set before the worker
      // starts, because the completion handler reads them.
      SetLicenseOperationRunning();
      currentProduct = SelectedStandAloneProduct;

      ShowProgressWindow(Resources.ConnectingToServer);

      StartWorker(ActivateLicensesExecute);
    }

    /// <summary>
    /// Runs on the worker thread, so UI changes go through the dispatcher and the returned text is
    /// the only signal back to the completion handler.
    /// </summary>
    private string ActivateLicensesExecute()
    {
      string resultOk = "ok";
      var updateProgress = new UpdateProgressDelegate(UpdateProgress);

      // No selection returns a plain message, which fails the "ok" check and is shown as the error
      // text.
      if (SelectedStandAloneProduct == null)
      {
        return Resources.SelectProductToActivate;
      }
      StandAloneProduct p = SelectedStandAloneProduct;

      try
      {
        LMULogger.Info(String.Format(Resources.ActivateProduct, p.Name, p.ActivationID, p.State));

        // BeginInvoke queues the label update without waiting, so the worker continues at once.
        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.ActivationInProgress });

        //reset connections
        FlexnetUtility.Instance.Reset();

        // The activation's text is appended to "ok", keeping the success prefix the completion
        // handler checks for.
        resultOk += FlexnetUtility.Instance.ActivateProduct(p.ActivationID, p.ActivationServer.ActivationServerUrl);

        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.ActivationSuccessful });

        OperationsLogger.WriteLog("Activate", p.ActivationID, p.Name);

        // Set only after the server call succeeded; on any exception the state stays as it was.
        p.State = LicenseState.Activated;
        LMULogger.Info(String.Format(Resources.ActivatedProduct, p.Name, p.ActivationID, p.State));
      }
      catch (CreateClientException createClientException)
      {
        // Each failure fills Message and DetailedMessage on the product for the error dialog and
        // returns the Message as the result.
        p.Message = Resources.ActivationFailed + ": " + Resources.ActivationApplicationInitFailed;
        p.DetailedMessage = createClientException.Message + Environment.NewLine +
                            (createClientException.InnerException != null
                              ? createClientException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (SendRequestException sendException)
      {
        // For send failures the library's last recorded error gives the user-facing text instead
        // of the exception message.
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.ActivationFailed + ": " + error.ErrorMessage;
        p.DetailedMessage = error.DetailedErrorMessage + Environment.NewLine +
                            (sendException.InnerException != null ? sendException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      catch (Exception exception)
      {
        p.Message = Resources.ActivationFailedUnkownError + ": " + exception.Message;
        p.DetailedMessage = (exception.InnerException != null ? exception.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      // Returns "ok" plus server text on success, or the product's error message.
      return resultOk;
    }

    #endregion

    #region Return

    //Return the licence represented by the selected StandAloneProduct object
    private void ReturnLicensesRun()
    {
      if (licenseOperationRunning)
      {
        return;
      }

      if (!Settings.Instance.UseActivationServer)
      {
        ShowManualReturnViewExecute();
        return;
      }

      SetLicenseOperationRunning();
      currentProduct = SelectedStandAloneProduct;

      ShowProgressWindow(Resources.ConnectingToServer);

      StartWorker(ReturnLicensesExecute);
    }

    /// <summary>
    /// Worker-thread return of the selected stand-alone product; same result convention as
    /// activation.
    /// </summary>
    private string ReturnLicensesExecute()
    {
      string resultOk = "ok";
      var updateProgress = new UpdateProgressDelegate(UpdateProgress);

      if (SelectedStandAloneProduct == null)
      {
        return Resources.SelectProductToReturn;
      }

      StandAloneProduct p = SelectedStandAloneProduct;
      try
      {
        LMULogger.Info(String.Format(Resources.ReturnProduct, p.Name, p.ActivationID, p.State));

        //Call via invoke method of activationProgressView because access from another thread
        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.Returning });

        string activationId = p.ActivationID;
        //reset connections
        FlexnetUtility.Instance.Reset();
        // The product's fulfillment ID is handed to the shared utility before the return call uses
        // it.
        FlexnetUtility.Instance.FulfillmentId = p.FulfillmentID;
        FlexnetUtility.Instance.ReturnProduct(activationId, p.ActivationServer.ActivationServerUrl);

        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.ReturnSuccessful });

        OperationsLogger.WriteLog("Return", p.ActivationID, p.Name);

        // A returned product goes back to deployed-but-activatable, so it can be activated again
        // or removed.
        p.State = LicenseState.DeployedActivatable;
        LMULogger.Info(String.Format(Resources.ReturnedProduct, p.Name, p.ActivationID, p.State));
      }
      catch (CreateActReturnException createException)
      {
        p.Message = Resources.ReturnFailed + ": " + Resources.ReturnApplicationInitFailed;
        p.DetailedMessage = createException.Message + Environment.NewLine +
                            (createException.InnerException != null ? createException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (ActivationReturnException actException)
      {
        // For this return failure the exception message is the headline and the library's last
        // error goes into the details.
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.ReturnFailed + ": " + actException.Message;
        p.DetailedMessage = error.ErrorMessage + Environment.NewLine + error.DetailedErrorMessage +
                            Environment.NewLine +
                            (actException.InnerException != null ? actException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (SendActReturnException sendException)
      {
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.ReturnFailed + ": " + error.ErrorMessage;
        p.DetailedMessage = error.DetailedErrorMessage + Environment.NewLine +
                            (sendException.InnerException != null ? sendException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      catch (Exception exception)
      {
        p.Message = Resources.ReturnFailed + ": " + exception.Message;
        p.DetailedMessage = exception.InnerException != null ? exception.InnerException.Message : string.Empty;
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      return resultOk;
    }

    #endregion

    #region Upgrade

    private void UpgradeLicensesRun()
    {

      // The upgrade is refused while another operation runs and, below, when no activation server
      // is configured.
      if (licenseOperationRunning)
      {
        return;
      }
      // Upgrading needs a return and a new activation in one go, which only the online path
      // supports.
      if (!Settings.Instance.UseActivationServer)
      {
        ShowLMUErrorWindow("License upgrade is not possible offline. Return license manually and activate new license.", "Offline upgrade is not possible.", licenseManagementView, true);
        return;
      }

      SetLicenseOperationRunning();

      LMULogger.Info(String.Format("Upgrade started to product {0},{1} state {2}.", selectedStandAloneProduct.Name,
        selectedStandAloneProduct.ActivationID, selectedStandAloneProduct.State));
      currentProduct = selectedStandAloneProduct;
      // The replacement product takes its ID and name from the update fields copied in
      // InitProductLists.
      upgradeProduct = new StandAloneProduct
      {
        ActivationID = selectedStandAloneProduct.UpdateProductActivationId,
        Name = selectedStandAloneProduct.UpdateProductName
      };
      // For a product in a plain obsolete-upgradeable or uplift state the old entry is removed
      // right away and the error dialog will report the new product.
      if (selectedStandAloneProduct.State.Equals(LicenseState.ObsoleteUpgradeable) || selectedStandAloneProduct.State.Equals(LicenseState.ObsoleteUpliftable))
      {
        removeProduct = selectedStandAloneProduct;
        RemoveProductsExecute();
        currentProduct = upgradeProduct;
      }

      // Adds the new ID to the list without showing warnings, so an already-present ID is quietly
      // skipped.
      AddActivationIDToStandAloneProducts(upgradeProduct.ActivationID, false);

      ShowProgressWindow(Resources.ConnectingToServer);

      StartWorker(UpgradeLicensesExecute);
    }
    
    /// <summary>
    /// Runs on the worker thread: returns the old license when still activated, then activates the
    /// replacement.
    /// </summary>
    private string UpgradeLicensesExecute()
    {
      string resultOk = "ok";
      //reset connections
      FlexnetUtility.Instance.Reset();
      if (SelectedStandAloneProduct != null)
      {
        // An activated obsolete product is returned first; if that fails the upgrade stops with
        // the return's error and nothing is activated.
        if (selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpgradeable) || selectedStandAloneProduct.State.Equals(LicenseState.ActivatedObsoleteUpliftable))
        {
          resultOk = ReturnLicensesExecute();
          if (resultOk != "ok")
          {
            return resultOk;
          }
          // Marks the returned product for removal, which the completion handler does only after
          // the new activation succeeds.
          removeProduct = selectedStandAloneProduct;
        }
      }
      // The return's "ok" text is dropped so the result describes only the new activation.
      resultOk = "ok";

      var updateProgress = new UpdateProgressDelegate(UpdateProgress);

      try
      {
        LMULogger.Info(String.Format(Resources.ActivateProduct, upgradeProduct.Name, upgradeProduct.ActivationID,
          upgradeProduct.State));

        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.UpgradeInProgress });

        resultOk += FlexnetUtility.Instance.ActivateProduct(upgradeProduct.ActivationID, upgradeProduct.ActivationServer.ActivationServerUrl);

        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.UpgradeSuccessful });

        OperationsLogger.WriteLog("Activate", upgradeProduct.ActivationID, upgradeProduct.Name);

        upgradeProduct.State = LicenseState.Activated;
        LMULogger.Info(String.Format(Resources.ActivatedProduct, upgradeProduct.Name, upgradeProduct.ActivationID,
          upgradeProduct.State));
      }
      catch (CreateClientException createClientException)
      {
        upgradeProduct.Message = Resources.ActivationFailed + ": " + Resources.ActivationApplicationInitFailed;
        upgradeProduct.DetailedMessage = createClientException.Message + Environment.NewLine +
                                         (createClientException.InnerException != null
                                           ? createClientException.InnerException.Message
                                           : string.Empty);
        LMULogger.Error(upgradeProduct.Message);

        resultOk = upgradeProduct.Message;        
      }
      catch (SendRequestException sendException)
      {
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        upgradeProduct.Message = Resources.ActivationFailed + ": " + error.ErrorMessage;
        upgradeProduct.DetailedMessage = error.DetailedErrorMessage + Environment.NewLine +
                                         (sendException.InnerException != null
                                           ? sendException.InnerException.Message : string.Empty);
        LMULogger.Error(upgradeProduct.Message);

        resultOk = upgradeProduct.Message;
      }
      catch (Exception exception)
      {
        upgradeProduct.Message = Resources.ActivationFailedUnkownError + ": " + exception.Message;
        upgradeProduct.DetailedMessage = (exception.InnerException != null
          ? exception.InnerException.Message : string.Empty);
        LMULogger.Error(upgradeProduct.Message);

        resultOk = upgradeProduct.Message;
      }
      // The selection field is cleared so no action stays bound to the old product after the
      // upgrade.
      selectedStandAloneProduct = null;
      return resultOk;
    }

    #endregion

    #region Borrow

    private void BorrowNetworkLicensesRun(Window borrowWindow)
    {

      if (licenseOperationRunning)
      {
        return;
      }

      // Looked up before validation so the server's maximum borrow time can bound the return date.
      NetworkServer server = Utils.Utils.GetServerWithServerName(SelectedNetworkProduct.ServerName);

      // Three checks in order: date before today, later than now plus the maximum borrow days, or
      // after the expiration day. With a 7-day maximum, a date 10 days ahead gets the latest-date
      // note and the dialog stays open.
      if (ReturnDateSelected.Date < DateTime.Now.Date)
      {
        ReturnDateNote = Resources.ReturnDateCantBeInPast;
      }
      else if (ReturnDateSelected > (DateTime.Now.AddDays(server.MaxBorrowTime)))
      {
        ReturnDateNote = Resources.LatestReturnDateIs + DateTime.Now.AddDays(server.MaxBorrowTime).ToShortDateString();
      }
      else if (selectedNetworkProduct.ExpirationDate.HasValue && ReturnDateSelected.Date > selectedNetworkProduct.ExpirationDate.Value.Date)
      {
        ReturnDateNote = Resources.LatestReturnDateIs + selectedNetworkProduct.ExpirationDate.Value.Date;
      }
      else
      {
        // Only a valid date closes the borrow window and starts the worker.
        SetLicenseOperationRunning();
       
        borrowWindow.Close();
        currentProduct = SelectedNetworkProduct;

        ShowProgressWindow(Resources.ConnectingToServer);

        StartWorker(BorrowNetworkLicensesExecute);
      }
    }

    /// <summary>
    /// Worker-thread borrow of the selected network product until the chosen return date.
    /// </summary>
    private string BorrowNetworkLicensesExecute()
    {
      NetworkProduct p = SelectedNetworkProduct;
      string resultOk = "ok";

      var updateProgress = new UpdateProgressDelegate(UpdateProgress);

      try
      {
        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.Borrowing });

        LMULogger.Info(String.Format(Resources.BorrowProduct, p.Name, p.ActivationID, p.State, returnDate.ToShortDateString()));
        NetworkServer server = Utils.Utils.GetServerWithServerName(p.ServerName);
        // The borrow's text is appended to "ok" so success still passes the prefix check.
        resultOk += FlexnetUtility.Instance.BorrowNetworkProduct(p.ActivationID, returnDate, server);

        OperationsLogger.WriteLog("Borrow", p.ActivationID, p.Name);

        p.State = LicenseState.Borrowed;
        // Records which server lent this ID so the network return can go back to the same server.
        Settings.Instance.SaveBorrowPair(p.ActivationID, p.ServerName);
        LMULogger.Info(String.Format(Resources.BorrowedProduct, p.Name, p.ActivationID, p.State, returnDate.ToShortDateString()));
      }
      catch (ReturnDateException returnEx)
      {
        // Return date problems carry their own message and have no detailed text.
        p.Message = Resources.BorrowFailed + ": " + returnEx.Message;
        p.DetailedMessage = string.Empty;

        LMULogger.Error(p.Message);
        resultOk = p.Message;        
      }

      catch (CreateClientException createClientException)
      {
        p.Message = Resources.BorrowFailed + ": " + Resources.ActivationApplicationInitFailed;
        p.DetailedMessage = createClientException.Message + Environment.NewLine +
                            (createClientException.InnerException != null ? createClientException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (SendRequestException sendException)
      {
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.BorrowFailed + ": " + error.ErrorMessage;
        p.DetailedMessage = error.DetailedErrorMessage + Environment.NewLine +
                            (sendException.InnerException != null ? sendException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      catch (Exception exception)
      {
        p.Message = Resources.BorrowFailed + ": " + exception.Message;
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      return resultOk;
    }

    private void ReturnNetworkLicensesRun()
    {
      if (licenseOperationRunning)
      {
        return;
      }

      SetLicenseOperationRunning();
      currentProduct = SelectedNetworkProduct;

      ShowProgressWindow(Resources.ConnectingToServer);

      StartWorker(ReturnNetworkLicensesExecute);
    }

    /// <summary>
    /// Worker-thread return of a borrowed network license; same result convention as the other
    /// operations.
    /// </summary>
    private string ReturnNetworkLicensesExecute()
    {
      string resultOk = "ok";
      var updateProgress = new UpdateProgressDelegate(UpdateProgress);

      if (SelectedNetworkProduct == null)
      {
        return Resources.SelectProductToReturn;
      }
      NetworkProduct p = SelectedNetworkProduct;
      try
      {
        activationProgressViewispatcher.BeginInvoke(updateProgress, new object[] { Resources.ReturningNetworkLicense });

        LMULogger.Info(String.Format(Resources.ReturnProduct, p.Name, p.ActivationID, p.State));

        string activationId = p.ActivationID;

        // Uses the server recorded at borrow time; when none was recorded the lookup gives null
        // and the fallback below runs.
        NetworkServer server = Utils.Utils.GetServerWithServerName(Settings.Instance.GetBorrowServer(false, activationId));

        bool returnSuccess = false;
        
        if (server != null)
        {
          FlexnetUtility.Instance.FulfillmentId = p.FulfillmentID;
          FlexnetUtility.Instance.ReturnNetworkProduct(activationId, server);
          returnSuccess = true;          
        }
        else
        {
          // Tries each configured server in turn, ignoring failures, and stops at the first that
          // accepts the return.
          foreach (var item in Settings.Instance.NetworkServers)
          {
            try
            {
              FlexnetUtility.Instance.ReturnNetworkProduct(activationId, item);
              returnSuccess = true;
              break;
            }
            catch (Exception)
            {
            }
          }
        }

        // No server accepted the return, so a general error is raised and handled by the last
        // catch below.
        if (!returnSuccess)
        {
          throw new Exception(string.Format(Resources.LicenseCanBeReturnedNoReturnServer, p.Name));
        }

        OperationsLogger.WriteLog("Return network", p.ActivationID, p.Name);

        // The license becomes borrowable again, its return date is cleared and the saved lender
        // server is forgotten.
        p.State = LicenseState.Borrowable;
        p.ReturnDate = DateTime.MinValue;
        Settings.Instance.RemoveBorrowPair(false, activationId);
        LMULogger.Info(String.Format(Resources.ReturnedProduct, p.Name, p.ActivationID, p.State));
      }
      catch (CreateActReturnException createException)
      {
        p.Message = Resources.ReturnFailed + ": " + Resources.ReturnApplicationInitFailed;
        p.DetailedMessage = createException.Message + Environment.NewLine +
                            (createException.InnerException != null ? createException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (ActivationReturnException actException)
      {
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.ReturnFailed + ": " + actException.Message;
        p.DetailedMessage = error.ErrorMessage + Environment.NewLine + error.DetailedErrorMessage +
                            Environment.NewLine +
                            (actException.InnerException != null ? actException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;        
      }
      catch (SendActReturnException sendException)
      {
        ErrorMessageContainer error = FlexnetUtility.Instance.GetLastError();
        p.Message = Resources.ReturnFailed + ": " + error.ErrorMessage;
        p.DetailedMessage = error.DetailedErrorMessage + Environment.NewLine +
                            (sendException.InnerException != null ? sendException.InnerException.Message : string.Empty);
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      catch (Exception exception)
      {
        p.Message = Resources.ReturnFailed + ": " + exception.Message;
        LMULogger.Error(p.Message);

        resultOk = p.Message;
      }
      return resultOk;

    }

    #endregion

    #region Activation and return

    private void ShowManualActivationViewExecute()
    {
      // Clears any ID left from an earlier dialog before the dialog binds to this view model.
      SelectedActivationID = null;
      enableManualOperation = false;

      ManualActivationView manualActivationView = new ManualActivationView
      {
        Owner = licenseManagementView,
        DataContext = this
      };
      // Modal, so the request and response commands run while the dialog is open and share this
      // view model's state.
      manualActivationView.ShowDialog();
    }

    private void ShowManualReturnViewExecute()
    {
      SelectedActivationID = null;
      enableManualOperation = false;

      ManualReturnView manualReturnView = new ManualReturnView
      {
        Owner = licenseManagementView,
        DataContext = this
      };
      manualReturnView.ShowDialog();
    }

    //Create a request file for license key activation at the license management web server
    private void GenerateActivationRequestExecute(Window window)
    {
      // Nothing is written or mailed until an activation ID is chosen in the dialog.
      if (string.IsNullOrEmpty(SelectedActivationID))
      {
        ShowLMUErrorWindow(Resources.SelectActivationID, Resources.NothingSelected, window, true);
        return;
      }

      string requestFileName = Helpers.GetReqFilename("ActivationRequest.xml");
      if (string.IsNullOrEmpty(requestFileName))
      {
        return;
      }

      StreamWriter sw = null;

      try
      {
        // The file is opened and emptied before the request is generated, so a failing request
        // leaves an empty file behind.
        sw = new StreamWriter(requestFileName, false, System.Text.Encoding.ASCII);
        string request = FlexnetUtility.Instance.GenerateActivationRequest(SelectedActivationID);

        OperationsLogger.WriteLog("Generate manual activate", SelectedActivationID, string.Empty);

        sw.Write(request);
        // The request file goes to license support as an attachment; the dialog closes only when
        // sending reports success.
        if (Helpers.SendEmail("license.support@vendor.example", "Activation request", "", requestFileName))
        {
          window.Close();
        }
      }
      catch (Exception ex)
      {
        // Single needs exactly one product with the selected ID in the stand-alone list; otherwise
        // it throws from inside the catch.
        StandAloneProduct p =
          StandAloneProducts.Single(prod => prod.ActivationID.Equals(SelectedActivationID));

        p.Message = Resources.GeneratingManualActivationRequestFailed;
        p.DetailedMessage = ex.Message;

        ShowLicenseOperationErrorWindow(p);
      }
      finally
      {
        if (sw != null)
        {
          sw.Close();
        }
      }
      // Lists reload in every case, success or failure, so the state from trusted storage is
      // shown.
      InitProductLists(true);
      NotifyPropertyChanged("StandAloneProducts");
    }

    //Process an activation response file produced in the license management web server
    private void ProcessActivationResponseExecute()
    {
      // No file chosen means the user cancelled, so nothing is reloaded.
      string responseFileName = Helpers.GetRespFilename();
      if (string.IsNullOrEmpty(responseFileName))
      {
        return;
      }

      StreamReader sr = null;

      try
      {
        sr = new StreamReader(responseFileName, System.Text.Encoding.ASCII);
        string responseText = sr.ReadToEnd();
        sr.Close();

        // The whole response text is handed to the library, which updates trusted storage; the
        // list reload below shows the result.
        FlexnetUtility.Instance.ProcessActivationResponse(responseText);

        OperationsLogger.WriteLog("Process manual activate", string.Empty, string.Empty);
      }
      catch (Exception ex)
      {
        ShowLMUErrorWindow(ex.Message, Resources.ProcessingManualActivationRequestFailed, licenseManagementView, true);
      }
      finally
      {
        if (sr != null)
        {
          sr.Close();
        }
      }

      InitProductLists(true);
      NotifyPropertyChanged("StandAloneProducts");
    }

    //Create a request file for license key return at the license management web server
    private void GenerateReturnRequestExecute(Window window)
    {
      // Same flow as the activation request, but for a return.
      if (string.IsNullOrEmpty(SelectedActivationID))
      {
        ShowLMUErrorWindow(Resources.SelectActivationID, Resources.NothingSelected, window, true);
        return;
      }

      string requestFileName = Helpers.GetReqFilename("ReturnRequest.xml");
      if (string.IsNullOrEmpty(requestFileName))
      {
        return;
      }

      StreamWriter sw = null;

      try
      {
        // Here the request is generated before the file is opened, so a failing request does not
        // touch an existing file.
        string request = FlexnetUtility.Instance.GenerateReturnRequest(SelectedActivationID);

        OperationsLogger.WriteLog("Generate manual return", SelectedActivationID, string.Empty);

        sw = new StreamWriter(requestFileName, false, System.Text.Encoding.ASCII);
        sw.Write(request);
        if (Helpers.SendEmail("license.support@vendor.example", "Return request", "", requestFileName))
        {
          window.Close();
        }
      }
      catch (Exception ex)
      {
        StandAloneProduct p =
          StandAloneProducts.Single(prod => prod.ActivationID.Equals(SelectedActivationID));
        p.Message = Resources.GeneratingManualReturnRequestFailed;
        p.DetailedMessage = ex.Message;

        ShowLicenseOperationErrorWindow(p);
      }
      finally
      {
        if (sw != null)
        {
          sw.Close();
        }
      }
      InitProductLists(true);
      NotifyPropertyChanged("StandAloneProducts");
    }

    //Process a return response file produced in the license management web server
    private void ProcessReturnResponseExecute()
    {
      // Same flow as processing an activation response, but for a return.
      string responseFileName = Helpers.GetRespFilename();
      if (string.IsNullOrEmpty(responseFileName))
      {
        return;
      }

      StreamReader sr = null;

      try
      {
        sr = new StreamReader(responseFileName, System.Text.Encoding.ASCII);
        string responseText = sr.ReadToEnd();

        FlexnetUtility.Instance.ProcessReturnResponse(responseText);
        
        OperationsLogger.WriteLog("Process manual return", string.Empty, string.Empty);
      }
      catch (Exception ex)
      {
        ShowLMUErrorWindow(ex.Message, Resources.ProcessingManualReturnRequestFailed, licenseManagementView, true);
      }
      finally
      {
        if (sr != null)
        {
          sr.Close();
        }
      }

      InitProductLists(true);
      NotifyPropertyChanged("StandAloneProducts");
    }

    #endregion

    //Remove the selected (or replaced) license from the list of stand-alone products
    private void RemoveProductsExecute()
    {
      // Uses the pending removeProduct from an upgrade when set, else the current selection.
      if (removeProduct == null && selectedStandAloneProduct == null)
      {
        ShowLMUErrorWindow(Resources.SelectProductToRemove, null, licenseManagementView, true);
        return;
      }

      StandAloneProduct selectedItem = removeProduct != null ? removeProduct : selectedStandAloneProduct;
      // Activated or borrowed licenses must be returned first; other activated variants are not
      // blocked by this check.
      if (selectedItem.State == LicenseState.Activated || selectedItem.State == LicenseState.Borrowed)
      {
        ShowLMUErrorWindow(String.Format(Resources.LicenseActivatedReturn, selectedItem.Name, selectedItem.ActivationID), null, licenseManagementView, true);
        return;
      }

      try
      {
        LMULogger.Info(String.Format(Resources.RemoveProduct, selectedItem.Name, selectedItem.ActivationID, selectedItem.State));
        // Matches by activation ID, not by object, since the product may come from a rebuilt list;
        // First throws if the ID is gone, which the catch reports.
        StandAloneProducts.Remove(StandAloneProducts.First(p => p.ActivationID.Equals(selectedItem.ActivationID)));
        removeProduct = null;
        LMULogger.Info(String.Format(Resources.RemovedProduct, selectedItem.Name, selectedItem.ActivationID, selectedItem.State));
      }
      catch (Exception removeEx)
      {
        selectedItem.Message = Resources.RemoveFailed + ": " + removeEx.Message;

        LMULogger.Error(selectedItem.Message);
        ShowLicenseOperationErrorWindow(selectedItem);
      }
      // Saved servers and the reloaded lists follow even when removal failed.
      Utils.Utils.StoreStandAloneServers(StandAloneProducts);
      InitProductLists(true);
      NotifyPropertyChanged("StandAloneProducts");
    }

    //Remove all expired licenses from Trusted storage and Network licenses server
    private void CleanExpiredLicensesExecute()
    {
      // Wait cursor and disabled button; InitProductLists at the end resets the cursor, while the
      // button stays off until the repair tools dialog is opened again.
      Mouse.OverrideCursor = Cursors.Wait;
      EnableCleanButton = false;
      ObservableCollection<StandAloneProduct> _standAloneProducts = new ObservableCollection<StandAloneProduct>();
      ObservableCollection<NetworkProduct> _networkProducts = new ObservableCollection<NetworkProduct>();

      // Reads a separate copy of trusted storage, so the visible lists are not changed during the
      // cleanup.
      FlexnetUtility.Instance.TrustedStorageContents(_standAloneProducts, _networkProducts, null, true);

      foreach (var item in _networkProducts)
      {
        try
        {
          // Borrowed licenses count as expired only a day after their return date; one due 12
          // hours ago is kept, one due two days ago is returned.
          if (item.ReturnDate < DateTime.Now.AddDays(-1))
          {
            LMULogger.Info(String.Format("Clean Expired License {0} / {1}. state {2}", item.ActivationID, item.Name,
              item.State));
            // Tries every configured server until one takes the return; failures are ignored.
            foreach (var server in Settings.Instance.NetworkServers)
            {
              try
              {
                FlexnetUtility.Instance.ReturnNetworkProduct(item.ActivationID, server);
                break;
              }
              catch (Exception)
              {
              }
            }
          }
        }
        catch (Exception exception)
        {
          LMULogger.Warn(String.Format("Clean Expired Licenses failed in {0} / {1}. Reason: {2}", item.ActivationID,
            item.Name, exception.Message));
        }
      }

      foreach (var item in _standAloneProducts)
      {
        try
        {
          // Non-permanent stand-alone licenses more than a day past expiry are repaired; a failure
          // is logged and the next item is tried.
          if (item.ExpirationDate < DateTime.Now.AddDays(-1) && !item.IsPermanent)
          {
            LMULogger.Info(String.Format("Clean Expired License {0} / {1}. state {2}", item.ActivationID, item.Name,
              item.State));
            FlexnetUtility.Instance.Repair(item.ActivationID, item.ActivationServer.ActivationServerUrl);
          }
        }
        catch (Exception exception)
        {
          LMULogger.Warn(String.Format("Clean Expired Licenses failed in {0} / {1}. Reason: {2}", item.ActivationID,
            item.Name, exception.Message));
        }
      }

      // Reload then refresh both lists and set the done note shown in the dialog.
      InitProductLists(true);
      NotifyPropertyChanged("NetworkProducts");
      NotifyPropertyChanged("StandAloneProducts");
      CleanNote = Resources.CleaningDone;

    }

    //Repair broken and disabled licenses and reactivate those still valid
    private void RepairDisabledLicensesExecute()
    {
      // Same pattern as cleanup: wait cursor, button disabled, private copy of trusted storage.
      Mouse.OverrideCursor = Cursors.Wait;
      EnableRepairButton = false;
      ObservableCollection<StandAloneProduct> _standAloneProducts = new ObservableCollection<StandAloneProduct>();
      ObservableCollection<NetworkProduct> _networkProducts = new ObservableCollection<NetworkProduct>();

      FlexnetUtility.Instance.TrustedStorageContents(_standAloneProducts, _networkProducts, null, true);


      foreach (var item in _standAloneProducts)
      {
        if (item.IsBroken || item.State == LicenseState.Disabled)
        {
          // Broken or disabled entries are skipped when the visible list already holds the same ID
          // as activated.
          if (standAloneProducts.FirstOrDefault(p => p.ActivationID.Equals(item.ActivationID) && p.IsActivated) == null)
          {
            try
            {
              LMULogger.Info(string.Format("Repair Disabled License {0} / {1}. state {2}", item.ActivationID,
                item.Name, item.State));
              // Repair and reactivation are caught separately, so a failed repair still lets
              // reactivation be tried.
              FlexnetUtility.Instance.Repair(item.ActivationID, item.ActivationServer.ActivationServerUrl);
            }
            catch (Exception exception)
            {
              LMULogger.Warn(String.Format("Repair Disabled Licenses failed in {0} / {1}. Reason: {2}",
                item.ActivationID, item.Name, exception.Message));
            }
            try
            {
              // Reactivation is tried for permanent licenses and those not yet past expiry.
              if (item.ExpirationDate >= DateTime.Now || item.IsPermanent)
              {
                LMULogger.Info(String.Format("Activate Disabled License {0} / {1} from state {2}", item.Name,
                  item.ActivationID, item.State));
                FlexnetUtility.Instance.ActivateProduct(item.ActivationID, item.ActivationServer.ActivationServerUrl);
              }
            }
            catch (Exception exception)
            {
              LMULogger.Warn(String.Format("Activate Disabled Licenses failed in {0} / {1}. Reason: {2}",
              item.ActivationID, item.Name, exception.Message));
            }
          }
        }
      }

      // Reload ends the wait cursor and shows the repaired states.
      InitProductLists(true);
      NotifyPropertyChanged("NetworkProducts");
      NotifyPropertyChanged("StandAloneProducts");

      RepairNote = Resources.RepairDone;
    }

    //Display more details of a license (in a separate window)
    private void ShowDetailsExecute()
    {
      // A stand-alone selection wins over a network one when both are set.
      Product prod;
      if (selectedStandAloneProduct != null)
      {
        prod = selectedStandAloneProduct;
      }
      else if (selectedNetworkProduct != null)
      {
        prod = selectedNetworkProduct;
      }
      else
      {
        ShowLMUErrorWindow(Resources.SelectProduct, null, licenseManagementView, true);
        return;
      }

      LineItemStatusView lineItemStatusView = ViewUtils.PopulateDetailsView(prod, licenseManagementView);

      // Close after the modal dialog returns makes sure the window is gone.
      lineItemStatusView.ShowDialog();
      lineItemStatusView.Close();
    }

    //Show settings window (for adding license servers etc.)
    private void ShowSettingsExecute()
    {
      // Settings changes only take effect when the dialog returns true.
      SettingsView settingsView = new SettingsView
      {
        Owner = licenseManagementView
      };

      bool? result = settingsView.ShowDialog();
      // Refreshes network and activation server flags, labels, server lists and products from the
      // new settings.
      if (result.HasValue && result.Value)
      {
        EnableNetworkLicenses = Settings.Instance.UseNetworkLicenses;
        // The label is visible while network licenses are off and hidden when they are on.
        licenseManagementView.label4.Visibility = EnableNetworkLicenses ? Visibility.Hidden : Visibility.Visible;
        NotifyPropertyChanged("UseActivationServer");
        licenseManagementView.label5.Visibility = UseActivationServer ? Visibility.Hidden : Visibility.Visible;
        Utils.Utils.ReadFNOServers();
        InitProductLists(false);
        NotifyPropertyChanged("NetworkProducts");
        NotifyPropertyChanged("StandAloneProducts");
      }
    }

    //Show the window for adding new activation ID:s
    private void ShowActivationIDViewExecute()
    {
      // Clears the input before each opening of the add-ID dialog.
      NewActivationID = string.Empty;

      AddActivationIDView addActivationIDView = new AddActivationIDView
      {
        Owner = licenseManagementView,
        DataContext = this,
        WindowStartupLocation = WindowStartupLocation.CenterOwner
      };
      addActivationIDView.ShowDialog();
    }

    //Show the window for borrowing a network license
    private void ShowBorrowViewExecute()
    {
      // A network product must be chosen before the borrow dialog can open.
      if (SelectedNetworkProduct == null)
      {
        ShowLMUErrorWindow(Resources.SelectProductToBorrow, null, licenseManagementView, true);
        return;
      }

      // Fields are set directly; the dialog is created afterwards, so its bindings read the fresh
      // values when it opens.
      BorrowActionEnabled = false;
      returnDateNote = string.Empty;
      returnDate = DefaultReturnDate;

      BorrowView borrowNetworkView = new BorrowView
      {
        Owner = licenseManagementView,
        DataContext = this
      };
      borrowNetworkView.ShowDialog();
    }

    //Show the license repair tools window with the Clean and Repair buttons
    private void ShowLicenseRepairToolsViewExecute()
    {
        // Notes and buttons are reset before each opening so results of an earlier cleanup or
        // repair are not shown.
        cleanNote = string.Empty;
        repairNote = string.Empty;
        enableCleanButton = true;
        enableRepairButton = true;

        LicenseRepairToolsView manualReturnView = new LicenseRepairToolsView
        {
            Owner = licenseManagementView,
            DataContext = this,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };
        manualReturnView.ShowDialog();

    }

    //show a progress view when a licence operation is ongoing
    private void ShowProgressWindow(string message)
    {
      // WPF refuses an owner window that has not been shown, so the owner is set only while the
      // main view is visible.
      if (licenseManagementView.IsVisible)
      {
        activationProgressView.Owner = licenseManagementView;
      }
      
      activationProgressView.Show();
      activationProgressView.ProgressLabel = message;
    }

    //Called by the activation worker, updates progress view label
    private void UpdateProgress(string statusText)
    {
      // Runs on the progress view's thread via the dispatcher.
      activationProgressView.ProgressLabel = statusText;
    }

    private void CancelProcess(object sender, EventArgs e)
    {
      // Sets CancellationPending on the worker.
      activationWorker.CancelAsync();
    }

    //shows the license error dialog window
    private void ShowLicenseOperationErrorWindow(Product product)
    {
      // Owned by the main view only while that view is visible.
      LicenseOperationErrorDialogView licenceOperationErrorDialogView = new LicenseOperationErrorDialogView();
      if (licenseManagementView.Visibility == Visibility.Visible)
      {
        licenceOperationErrorDialogView.Owner = licenseManagementView;
      }

      licenceOperationErrorDialogView.DataContext = this;

      if (product != null)
      {
        // Kept for SendErrorToSupportExecute.
        productWithErrors = product;

        CurrentLicenseInActivation = product.Name;


        // An empty message leaves the previous error text in place.
        if (!String.IsNullOrEmpty(product.Message))
        {
          CurrentErrorMessage = product.Message.Trim();
        }
        if (!String.IsNullOrEmpty(product.DetailedMessage))
        {
          CurrentDetailedErrorMessage = product.DetailedMessage.Trim();
        }
      }
      else
      {
        CurrentLicenseInActivation = "-";
      }
      licenceOperationErrorDialogView.ShowDialog();
    }

    /// <summary>
    /// Mouse.OverrideCursor value after a wait: no override, so each control shows its own cursor.
    /// </summary>
    private static readonly Cursor DefaultCursor = null;

    /// <summary>
    /// Whether the user ticked "don't show again" in the last notice shown by ShowLMUErrorWindow.
    /// </summary>
    public bool DontShowMessageView { get; set; }

    /// <summary>
    /// Shows a message to the user: an error, or (isError false) a notice that can be hidden for
    /// later runs, see DontShowMessageView.
    /// </summary>
    public void ShowLMUErrorWindow(string message, string title, Window owner, bool isError)
    {
      // Stores the dialog's "don't show again" answer.
      DontShowMessageView = ErrorDialogView.ShowMessage(message, title, owner, isError);
    }

    //Save technical information that helps in identify problems
    public void SaveReportExecute()
    {
      // An empty name means the save dialog was cancelled.
      string reportFileName = Helpers.GetSaveFilename("TechnicalReport.txt", Resources.ReportFiles, "*.txt");
      if (string.IsNullOrEmpty(reportFileName))
      {
        return;
      }

      string errorString = string.Empty;

      // On failure the helper returns the reason in errorString, which is added to the message.
      if (!Helpers.SaveToFile(reportFileName, Helpers.MakeErrorReport(), ref errorString))
      {
        ShowLMUErrorWindow(Resources.CantMakeErrorReport + Environment.NewLine + errorString,
          Resources.CantMakeErrorReport, licenseManagementView, true);
      }
    }

    //Email technical information that helps in identify problems (copy to temporary file because all files can not be sent directly)
    public void EmailReportExecute()
    {
      // The report is saved to the temp folder under a name with the day in yyyy-MM-dd form.
      string tempPath = Path.GetTempPath();
      var tempFile = "TechnicalReport_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
      var errorReport = Helpers.MakeErrorReport();

      string errorString = string.Empty;

      // Writing the temp copy must succeed before any mail is tried.
      if (!Helpers.SaveToFile(tempPath + tempFile.Replace(':', '_'), errorReport, ref errorString))
      {
        ShowLMUErrorWindow(Resources.CantEmailErrorReport + Environment.NewLine + errorString,
          Resources.CantEmailErrorReport, licenseManagementView, true);
        return;
      }

      try
      {
        // The mail body is the report text itself; no attachment is passed.
        Helpers.SendEmail("license.support@vendor.example", "Error report", errorReport, null);
      }
      catch (Exception ex)
      {
        ShowLMUErrorWindow(ex.Message, Resources.CantSendReportEmail, licenseManagementView, true);
      }
    }

    //Email license error report to license support (copy to temporary file because all files can not be sent directly)
    public void SendErrorToSupportExecute(Window window)
    {
      // Nothing to send until an operation error dialog has stored a product.
      if (productWithErrors == null)
      {
        LMULogger.Error("SendErrorToSupportExecute called but none product has errors");
        return;
      }

      string tempPath = Path.GetTempPath();
      var tempFile = "ErrorReport_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
      // The report starts with the product name and ID, then its messages, then the general
      // technical report.
      var errorReport = "License: " + productWithErrors.Name + " " + productWithErrors.ActivationID +
                        Environment.NewLine;
      errorReport += productWithErrors.Messages;
      errorReport += Helpers.MakeErrorReport();

      string errorString = string.Empty;

      if (!Helpers.SaveToFile(tempPath + tempFile.Replace(':', '_'), errorReport, ref errorString))
      {
        ShowLMUErrorWindow(Resources.CantEmailErrorReport + Environment.NewLine + errorString,
          Resources.CantEmailErrorReport, licenseManagementView, true);
        return;
      }

      try
      {
        Helpers.SendEmail("license.support@vendor.example", "Error report", errorReport, null);
      }
      catch (Exception ex)
      {
        ShowLMUErrorWindow(ex.Message, Resources.CantSendReportEmail, licenseManagementView, true);
      }

      // The error window closes after the send attempt, whether or not it succeeded.
      window.Close();
    }
  }
}
