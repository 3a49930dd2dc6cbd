/*
 * Runs the update-check window for three solutions keyed "mcaca", "mcbrx" and "mcrev", whose
 * members carry the suffixes A, B and R. The constructor reads startup values from
 * Application.Current.Properties, shows an error dialog and shuts down when required inputs or
 * installs are missing, and picks database and symbol folders for each solution. CheckUpdates sets
 * CurrentSolution, which every loader and display step reads, then loads update lists through the
 * four update helpers and shows rows according to the stored settings and the Ch flags. Install
 * and download run synchronously with the window disabled, pushing a progress bar through the
 * dispatcher, and install reruns CheckUpdates afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CheckForUpdates.Models;
using CheckForUpdates.Utils;
using CheckForUpdates.Views;
using CheckForUpdatesLib;
using Microsoft.Win32;
using System.Windows.Forms;

using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace CheckForUpdates.ViewModels
{
    /// <summary>
    /// View model behind UpdateItemsWPF that also acts as the download progress listener. It holds
    /// direct references to the window's rows, grids and tabs, so many property setters and helpers
    /// change visibility in the view as a side effect rather than only through bindings.
    /// </summary>
    public class UpdateItemsVM : VMBase, IDownloadProgressListener
    {
        /// <summary>
        /// The window this view model drives; the Ch setters, HideAllIssues and the handlers set
        /// its rows' Visible flags and its tabs' Visibility directly.
        /// </summary>
        private UpdateItemsWPF updateItemsWPF;
        /// <summary>
        /// Separate non-modal window shown while a check runs; it is created hidden in the
        /// constructor and reused for every check by ShowProgressWindow and HideProgressWindow.
        /// </summary>
        private UpdateCheckInProgressWPF updateCheckInProgress;
        /// <summary>
        /// True only when the Admin startup property equals "admin" exactly, case included. Admin
        /// mode skips the none-installed shutdown, gives fallback folders to uninstalled solutions
        /// and forces the tabbed all-solutions view.
        /// </summary>
        private bool admin;
        /// <summary>
        /// Startup property McrevVersion; it is parsed as an integer once in the constructor and
        /// passed with revitVersion to every McRev lookup.
        /// </summary>
        private string mcrevVersion;
        /// <summary>
        /// Startup property RevitVersion; the constructor requires it to be non-empty when
        /// McrevVersion is above 2013.
        /// </summary>
        private string revitVersion;
        /// <summary>
        /// Bound to the progress bar's SetValue so CurrentProgressStatus can set the bar's Value
        /// through the dispatcher.
        /// </summary>
        private UpdateProgressBarDelegate updatePbDelegate;
        /// <summary>
        /// Bound to SetValue on the progress window itself; ShowProgressWindow and
        /// HideProgressWindow use it to switch that window's Visibility.
        /// </summary>
        private UpdateWindowDelegate updateWinDelegate;
        /// <summary>
        /// Bound to SetValue on the progress window's label; used to put the current check's
        /// message in it and to restore the default text.
        /// </summary>
        private UpdateWindowDelegate updateWinLabelDelegate;

        /// <summary>
        /// Order matters here: the helpers and commands are created first, the Ch setters then
        /// touch rows of updateItemsWPF, and only afterwards are the startup properties checked and
        /// folder locations chosen. updateItemsWPF must already have its named rows and progress
        /// bar built, because the delegates and setters bind to them in this constructor.
        /// </summary>
        public UpdateItemsVM(UpdateItemsWPF updateItemsWPF)
        {
            this.updateItemsWPF = updateItemsWPF;
            this.SettingsStorage = new SettingsStorage();
            this.DatabaseUpdates = new DatabaseUpdates();
            this.SymbolUpdates = new SymbolUpdates();
            this.LocalizationUpdates = new LocalizationUpdates();
            this.BelviLixUpdates = new BelviLixUpdates();
            // Each command ignores its parameter and calls the matching private Execute method.
            this.Settings = new CRelayCommand(param => SettingsExecute());
            this.SelectAllDatabasesA = new CRelayCommand(param => SelectAllDatabasesAExecute());
            this.SelectAllDatabasesB = new CRelayCommand(param => SelectAllDatabasesBExecute());
            this.SelectAllDatabasesR = new CRelayCommand(param => SelectAllDatabasesRExecute());
            this.SelectAllSymbolsA = new CRelayCommand(param => SelectAllSymbolsAExecute());
            this.SelectAllSymbolsB = new CRelayCommand(param => SelectAllSymbolsBExecute());
            this.SelectAllSymbolsR = new CRelayCommand(param => SelectAllSymbolsRExecute());
            this.InstallSelected = new CRelayCommand(param => InstallSelectedExecute());
            this.ChangeDatabaseLocationA = new CRelayCommand(param => ChangeDatabaseLocationAExecute());
            this.ChangeDatabaseLocationB = new CRelayCommand(param => ChangeDatabaseLocationBExecute());
            this.ChangeDatabaseLocationR = new CRelayCommand(param => ChangeDatabaseLocationRExecute());
            this.ChangeSymbolLocationA = new CRelayCommand(param => ChangeSymbolLocationAExecute());
            this.ChangeSymbolLocationB = new CRelayCommand(param => ChangeSymbolLocationBExecute());
            this.ChangeSymbolLocationR = new CRelayCommand(param => ChangeSymbolLocationRExecute());
            // The delegate is bound to this exact progress bar instance, so CurrentProgressStatus
            // always updates the bar that existed when the view model was built.
            updatePbDelegate = new UpdateProgressBarDelegate(updateItemsWPF.LoadingProgressBar.SetValue);
            // Created once and kept hidden until ShowProgressWindow calls Show on it.
            updateCheckInProgress = new UpdateCheckInProgressWPF();
            updateCheckInProgress.Visibility = Visibility.Hidden;
            updateWinLabelDelegate = new UpdateWindowDelegate(updateCheckInProgress.InProgressLabel.SetValue);
            updateWinDelegate = new UpdateWindowDelegate(updateCheckInProgress.SetValue);

            // Setting each Ch flag through its setter also makes the matching rows visible;
            // CheckUpdates later hides them all and shows only the chosen categories.
            this.DatabaseChA = true;
            this.SymbolChA = true;
            this.LocalizationChA = true;
            this.BelviLixChA = true;

            this.DatabaseChB = true;
            this.SymbolChB = true;
            this.LocalizationChB = true;
            this.BelviLixChB = true;

            this.DatabaseChR = true;
            this.SymbolChR = true;
            this.LocalizationChR = true;
            this.BelviLixChR = true;

            // Select-all toggles start false, so the first SelectAll command on a list marks every
            // item for install.
            this.IsDatabasesSelectedA = false;
            this.IsDatabasesSelectedB = false;
            this.IsDatabasesSelectedR = false;

            this.IsSymbolsSelectedA = false;
            this.IsSymbolsSelectedB = false;
            this.IsSymbolsSelectedR = false;

            // Application.Current.Properties is expected to hold Admin, RevitVersion, McrevVersion
            // and Solution before this view model is built; Issue and CustomTwoDPath are read
            // later. The comparison is case-sensitive, so "Admin" does not turn on admin mode.
            string adminString = Application.Current.Properties["Admin"] as String;
            this.admin = adminString.Equals("admin");

            this.revitVersion = Application.Current.Properties["RevitVersion"] as String;
            this.mcrevVersion = Application.Current.Properties["McrevVersion"] as String;

            // Installation is probed here only for folder setup; CheckUpdates probes again on
            // every check, so a later change in install state is seen there but not in these
            // folder choices.
            bool mca = McAca.IsInstalled();
            bool mcx = McBrx.IsInstalled();

            // Check that Revit version is given if Revit 2014 or above.
            if (Convert.ToInt32(mcrevVersion) > 2013 && this.revitVersion == String.Empty)
            {
                // Example: McrevVersion "2015" with RevitVersion "" makes the test true and shows
                // this dialog; "2013" skips it. Convert.ToInt32 returns 0 for a null string and
                // throws FormatException for non-numeric text, and a null RevitVersion does not
                // equal String.Empty, so it also skips the dialog.
                ErrorDialogWPF dialog = new ErrorDialogWPF();
                dialog.Topmost = true;
                // Every dialog in this class stamps the time with the format dd.MM.yyyy, two
                // spaces, then HH:mm:ss.
                dialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                dialog.MessagetextBlock.Text = "Revit version must be given with the commmand line parameter /RV:XXXX where "
                         + "the XXXX is year of the revit version.\n\n";
                dialog.ShowDialog();
                Application.Current.Shutdown();
            }
            // Only the R probe takes the two version strings; the A and B probes take no
            // arguments.
            bool mcr = McRev.IsInstalled(mcrevVersion, revitVersion);
            // Outside admin mode at least one of the three solutions must be installed, otherwise
            // the message tells the user to restart with the /admin parameter and the application
            // shuts down.
            if (!mca && !mcr && !mcx && !admin)
            {
                ErrorDialogWPF dialog = new ErrorDialogWPF();
                dialog.Topmost = true;
                dialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                dialog.MessagetextBlock.Text =
                    "None of the programs BelviLixforAutocad, BelviLixforRevit or BelviLixforBricsCAD"
                    + " are installed.\n\n"
                    + "Use /admin parameter and restart Check for Updates.";
                dialog.ShowDialog();
                Application.Current.Shutdown();
            }

            // Solution is compared against all_solutions, mcrev, mcaca and mcbrx; any other value
            // leaves all three check flags false, so no per-solution folder setup happens below.
            string solution = Application.Current.Properties["Solution"] as String;
            bool checkMCREV = false;
            if (solution == "all_solutions" || solution == "mcrev")
                checkMCREV = true;
            bool checkMCACA = false;
            if (solution == "all_solutions" || solution == "mcaca")
                checkMCACA = true;
            bool checkMCBRX = false;
            if (solution == "all_solutions" || solution == "mcbrx")
                checkMCBRX = true;

            // Folders are set only for a solution that is both requested and installed. The
            // product's own path wins; a null or empty result falls back to a folder under the
            // user's Downloads, created when absent. Example: with no product database path
            // DatabaseLocationA becomes UserProfile\Downloads\mcacaDatabases.
            if (checkMCACA && mca)
            {
                string mcaDBLocation = McAca.FindProductDataBasesPath();
                if (mcaDBLocation != null && !mcaDBLocation.Equals(String.Empty))
                    DatabaseLocationA = mcaDBLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcacaDatabases");
                    // Directory.CreateDirectory succeeds on an existing folder as well; the Exists
                    // test just skips that call.
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    DatabaseLocationA = dir;
                }
                // Same two-step choice for the A symbol folder, with mcacaSymbols as the fallback
                // name.
                string mcaSymbolLocation = McAca.Find2DSymbolsPath();
                if (mcaSymbolLocation != null && !mcaSymbolLocation.Equals(String.Empty))
                    SymbolLocationA = mcaSymbolLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcacaSymbols");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    SymbolLocationA = dir;
                }
            }
            if (checkMCBRX && mcx)
            {
                // Bricscad for Windows

                string mcbrxDBLocation = McBrx.FindProductDataBasesPath();
                if (mcbrxDBLocation != null && !mcbrxDBLocation.Equals(String.Empty))
                    DatabaseLocationB = mcbrxDBLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcbrxDatabases");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    DatabaseLocationB = dir;
                }
                string mcbrxSymbolLocation = McBrx.Find2DSymbolsPath();
                if (mcbrxSymbolLocation != null && !mcbrxSymbolLocation.Equals(String.Empty))
                    SymbolLocationB = mcbrxSymbolLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcbrxSymbols");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    SymbolLocationB = dir;
                }
            }

            // Both R lookups take mcrevVersion and revitVersion, so the folders found depend on
            // those startup values.
            if (checkMCREV && mcr)
            {
                string mcrevDBLocation = McRev.FindProductDataBasesPath(mcrevVersion, revitVersion);
                if (mcrevDBLocation != null && !mcrevDBLocation.Equals(String.Empty))
                    DatabaseLocationR = mcrevDBLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcrevDatabases");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    DatabaseLocationR = dir;
                }
                string mcrevSymbolLocation =
                    McRev.Find2DSymbolsPath(mcrevVersion, revitVersion);
                // Read here but applied only after the normal symbol choice, so a non-empty
                // CustomTwoDPath overrides both the product path and the Downloads fallback,
                // although the fallback folder may already have been created by then.
                string mcrevCustomSymbolLocation =
                    (string)Application.Current.Properties["CustomTwoDPath"];
                if (mcrevSymbolLocation != null && !mcrevSymbolLocation.Equals(String.Empty))
                    SymbolLocationR = mcrevSymbolLocation;
                else
                {
                    string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(
                        Environment.SpecialFolder.UserProfile), "Downloads"), "mcrevSymbols");
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    SymbolLocationR = dir;
                }
                if (!String.IsNullOrEmpty(mcrevCustomSymbolLocation))
                    SymbolLocationR = mcrevCustomSymbolLocation;
            }

            // Runs after the per-solution blocks and whatever the Solution value is; installed
            // solutions keep what was chosen above, and each uninstalled one gets the same
            // Downloads folders used as fallbacks above.
            if (admin)
            {
                // If there are no programs to check due to admin install, 
                // they will be checked from default location
                string baseDir = Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.UserProfile), "Downloads");
                // Both the database and the symbol location of an uninstalled solution are set, so
                // the location and display properties hold paths for all three solutions in admin
                // mode.
                if (!mca)
                {
                    string tmpdir = Path.Combine(baseDir, "mcacaDatabases");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    DatabaseLocationA = tmpdir;

                    tmpdir = Path.Combine(baseDir, "mcacaSymbols");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    SymbolLocationA = tmpdir;
                }
                if (!mcx)
                {
                    string tmpdir = Path.Combine(baseDir, "mcbrxDatabases");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    DatabaseLocationB = tmpdir;

                    tmpdir = Path.Combine(baseDir, "mcbrxSymbols");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    SymbolLocationB = tmpdir;
                }
                if (!mcr)
                {
                    string tmpdir = Path.Combine(baseDir, "mcrevDatabases");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    DatabaseLocationR = tmpdir;

                    tmpdir = Path.Combine(baseDir, "mcrevSymbols");
                    if (!Directory.Exists(tmpdir))
                        Directory.CreateDirectory(tmpdir);
                    SymbolLocationR = tmpdir;
                }
            }

            // The progress area starts hidden; LoadingInProgress and LoadingNotInProgress are
            // always set together as an opposite pair in this class.
            LoadingInProgress = Visibility.Hidden;
            LoadingNotInProgress = Visibility.Visible;
        }

        /// <summary>
        /// Assigned once in the constructor; each wraps one private Execute method and ignores its
        /// command parameter.
        /// </summary>
        public CRelayCommand SelectAllDatabasesA { get; set; }
        public CRelayCommand SelectAllDatabasesB { get; set; }
        public CRelayCommand SelectAllDatabasesR { get; set; }
        public CRelayCommand SelectAllSymbolsA { get; set; }
        public CRelayCommand SelectAllSymbolsB { get; set; }
        public CRelayCommand SelectAllSymbolsR { get; set; }
        public CRelayCommand Settings { get; set; }
        public CRelayCommand InstallSelected { get; set; }
        public CRelayCommand ChangeDatabaseLocationA { get; set; }
        public CRelayCommand ChangeSymbolLocationA { get; set; }
        public CRelayCommand ChangeDatabaseLocationB { get; set; }
        public CRelayCommand ChangeSymbolLocationB { get; set; }
        public CRelayCommand ChangeDatabaseLocationR { get; set; }
        public CRelayCommand ChangeSymbolLocationR { get; set; }
        /// <summary>
        /// Key of the solution being shown: "mcaca", "mcbrx", "mcrev", or the selected tab's Name
        /// in the all-solutions view. It is a plain auto-property, so changing it raises no
        /// notification. Most if/else chains here send any value other than mcaca or mcbrx to the R
        /// branch, while LoadPossibleUpdates and InstallSelectedExecute need an exact match.
        /// </summary>
        public string CurrentSolution { get; set; }
        /// <summary>
        /// Holds the per-solution category toggles (ProductDatabases, TwoDDrawingSymbols,
        /// Localizations, BelviLixs, each with A, B and R forms) and the remembered download
        /// folders used by DownloadLocalizationsAndBelviLixs.
        /// </summary>
        public SettingsStorage SettingsStorage { get; set; }
        /// <summary>
        /// Reset to false at the start of each install and then set from the replacement dialog's
        /// checkbox; FileInstaller is constructed with this view model, which exposes the value.
        /// </summary>
        public bool DeleteOldVersions { get; set; }
        /// <summary>
        /// The four update helpers are created once and reused; before each check they get
        /// CurrentSolution through SetProgramAndReadLocations.
        /// </summary>
        public DatabaseUpdates DatabaseUpdates { get; set; }
        public SymbolUpdates SymbolUpdates { get; set; }
        public LocalizationUpdates LocalizationUpdates { get; set; }
        public BelviLixUpdates BelviLixUpdates{ get; set; }

        /// <summary>
        /// Shows or hides the A database list, its select-all row and the separator after it
        /// together; the header row is left to the show steps. The Ch flags are the per-category
        /// display choice and are also consulted by ShowSelectedIssues, HandleSingleIssueUpdate and
        /// InstallSelectedExecute.
        /// </summary>
        public bool DatabaseChA
        {
            get
            {
                return PropertyValue(() => DatabaseChA);
            }
            set
            {
                SetPropertyValue(() => DatabaseChA, value);
                updateItemsWPF.DatabMCACARow.Visible = value;
                updateItemsWPF.DatabSelectAllMCACARow.Visible = value;
                updateItemsWPF.Separator_1_MCACARow.Visible = value;
            }
        }

        /// <summary>
        /// Same pattern for the A symbol list, its select-all row and the second separator.
        /// </summary>
        public bool SymbolChA
        {
            get
            {
                return PropertyValue(() => SymbolChA);
            }
            set
            {
                SetPropertyValue(() => SymbolChA, value);
                updateItemsWPF.SymbolMCACARow.Visible = value;
                updateItemsWPF.SymbolSelectAllMCACARow.Visible = value;
                updateItemsWPF.Separator_2_MCACARow.Visible = value;
            }
        }

        /// <summary>
        /// Localization and BelviLix categories have a single row each, with no select-all row or
        /// separator to toggle.
        /// </summary>
        public bool LocalizationChA
        {
            get
            {
                return PropertyValue(() => LocalizationChA);
            }
            set
            {
                SetPropertyValue(() => LocalizationChA, value);
                updateItemsWPF.LocalMCACARow.Visible = value;
            }
        }

        public bool BelviLixChA
        {
            get
            {
                return PropertyValue(() => BelviLixChA);
            }
            set
            {
                SetPropertyValue(() => BelviLixChA, value);
                updateItemsWPF.BelviLixMCACARow.Visible = value;
            }
        }

        /// <summary>
        /// B counterpart of DatabaseChA; the MCBRX rows it touches are not among those cleared by
        /// HideAllIssues.
        /// </summary>
        public bool DatabaseChB
        {
            get
            {
                return PropertyValue(() => DatabaseChB);
            }
            set
            {
                SetPropertyValue(() => DatabaseChB, value);
                updateItemsWPF.DatabMCBRXRow.Visible = value;
                updateItemsWPF.DatabSelectAllMCBRXRow.Visible = value;
                updateItemsWPF.Separator_1_MCBRXRow.Visible = value;
            }
        }

        /// <summary>
        /// B counterpart of SymbolChA, toggling the MCBRX symbol rows and the second MCBRX
        /// separator.
        /// </summary>
        public bool SymbolChB
        {
            get
            {
                return PropertyValue(() => SymbolChB);
            }
            set
            {
                SetPropertyValue(() => SymbolChB, value);
                updateItemsWPF.SymbolMCBRXRow.Visible = value;
                updateItemsWPF.SymbolSelectAllMCBRXRow.Visible = value;
                updateItemsWPF.Separator_2_MCBRXRow.Visible = value;
            }
        }

        public bool LocalizationChB
        {
            get
            {
                return PropertyValue(() => LocalizationChB);
            }
            set
            {
                SetPropertyValue(() => LocalizationChB, value);
                updateItemsWPF.LocalMCBRXRow.Visible = value;
            }
        }

        public bool BelviLixChB
        {
            get
            {
                return PropertyValue(() => BelviLixChB);
            }
            set
            {
                SetPropertyValue(() => BelviLixChB, value);
                updateItemsWPF.BelviLixMCBRXRow.Visible = value;
            }
        }

        /// <summary>
        /// R counterpart of DatabaseChA, toggling the MCREV database list, select-all row and first
        /// separator.
        /// </summary>
        public bool DatabaseChR
        {
            get
            {
                return PropertyValue(() => DatabaseChR);
            }
            set
            {
                SetPropertyValue(() => DatabaseChR, value);
                updateItemsWPF.DatabMCREVRow.Visible = value;
                updateItemsWPF.DatabSelectAllMCREVRow.Visible = value;
                updateItemsWPF.Separator_1_MCREVRow.Visible = value;
            }
        }

        /// <summary>
        /// R counterpart of SymbolChA, toggling the MCREV symbol list, select-all row and second
        /// separator.
        /// </summary>
        public bool SymbolChR
        {
            get
            {
                return PropertyValue(() => SymbolChR);
            }
            set
            {
                SetPropertyValue(() => SymbolChR, value);
                updateItemsWPF.SymbolMCREVRow.Visible = value;
                updateItemsWPF.SymbolSelectAllMCREVRow.Visible = value;
                updateItemsWPF.Separator_2_MCREVRow.Visible = value;
            }
        }

        public bool LocalizationChR
        {
            get
            {
                return PropertyValue(() => LocalizationChR);
            }
            set
            {
                SetPropertyValue(() => LocalizationChR, value);
                updateItemsWPF.LocalMCREVRow.Visible = value;
            }
        }

        public bool BelviLixChR
        {
            get
            {
                return PropertyValue(() => BelviLixChR);
            }
            set
            {
                SetPropertyValue(() => BelviLixChR, value);
                updateItemsWPF.BelviLixMCREVRow.Visible = value;
            }
        }

        /// <summary>
        /// Set by CheckUpdates after each successful check: true only when the Solution startup
        /// value is all_solutions, false otherwise.
        /// </summary>
        public bool EnableLocationChange
        {
            get
            {
                return PropertyValue(() => EnableLocationChange);
            }
            set
            {
                SetPropertyValue(() => EnableLocationChange, value);
            }
        }

        /// <summary>
        /// The real folder path; every write also refreshes the display copy, and because Replace
        /// is called on the new value it must not be null.
        /// </summary>
        public string DatabaseLocationA
        {
            get
            {
                return PropertyValue(() => DatabaseLocationA);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationA, value);
                // Doubling underscores keeps WPF from reading one as an access-key marker in a
                // label, so the path shows as written. Example: C:\my_db is stored for display as
                // C:\my__db and renders as C:\my_db.
                DatabaseLocationADisplay = value.Replace("_", "__");
            }
        }

        /// <summary>
        /// Display copy only; writing it directly does not change DatabaseLocationA.
        /// </summary>
        public string DatabaseLocationADisplay
        {
            get
            {
                return PropertyValue(() => DatabaseLocationADisplay);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationADisplay, value);
            }
        }

        public string SymbolLocationA
        {
            get
            {
                return PropertyValue(() => SymbolLocationA);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationA, value);
                // Same underscore escaping as DatabaseLocationA, for the A symbol folder.
                SymbolLocationADisplay = value.Replace("_", "__");
            }
        }

        public string SymbolLocationADisplay
        {
            get
            {
                return PropertyValue(() => SymbolLocationADisplay);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationADisplay, value);
            }
        }

        public string DatabaseLocationB
        {
            get
            {
                return PropertyValue(() => DatabaseLocationB);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationB, value);
                // Same underscore escaping as DatabaseLocationA, for the B database folder.
                DatabaseLocationBDisplay = value.Replace("_", "__");
            }
        }

        public string DatabaseLocationBDisplay
        {
            get
            {
                return PropertyValue(() => DatabaseLocationBDisplay);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationBDisplay, value);
            }
        }

        public string SymbolLocationB
        {
            get
            {
                return PropertyValue(() => SymbolLocationB);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationB, value);
                // Same underscore escaping as DatabaseLocationA, for the B symbol folder.
                SymbolLocationBDisplay = value.Replace("_", "__");
            }
        }

        public string SymbolLocationBDisplay
        {
            get
            {
                return PropertyValue(() => SymbolLocationBDisplay);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationBDisplay, value);
            }
        }

        public string DatabaseLocationR
        {
            get
            {
                return PropertyValue(() => DatabaseLocationR);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationR, value);
                // Same underscore escaping as DatabaseLocationA, for the R database folder.
                DatabaseLocationRDisplay = value.Replace("_", "__");
            }
        }

        public string DatabaseLocationRDisplay
        {
            get
            {
                return PropertyValue(() => DatabaseLocationRDisplay);
            }
            set
            {
                SetPropertyValue(() => DatabaseLocationRDisplay, value);
            }
        }

        public string SymbolLocationR
        {
            get
            {
                return PropertyValue(() => SymbolLocationR);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationR, value);
                // Same underscore escaping as DatabaseLocationA, for the R symbol folder.
                SymbolLocationRDisplay = value.Replace("_", "__");
            }
        }

        public string SymbolLocationRDisplay
        {
            get
            {
                return PropertyValue(() => SymbolLocationRDisplay);
            }
            set
            {
                SetPropertyValue(() => SymbolLocationRDisplay, value);
            }
        }

        /// <summary>
        /// Replaced with a new collection on every database check rather than edited in place; the
        /// SelectAllDatabases commands iterate whichever collection is current. It is the only list
        /// typed as ObservableCollection, the others are IList.
        /// </summary>
        public ObservableCollection<DatabSymbolDisplayModel> Databases
        {
            get
            {
                return PropertyValue(() => Databases);
            }
            set
            {
                SetPropertyValue(() => Databases, value);
            }
        }

        /// <summary>
        /// Reset to an empty list by LoadPossibleUpdates and replaced by LoadSymbolUpdates; the
        /// SelectAllSymbols commands set Install on each item in it.
        /// </summary>
        public IList<DatabSymbolDisplayModel> Symbols
        {
            get
            {
                return PropertyValue(() => Symbols);
            }
            set
            {
                SetPropertyValue(() => Symbols, value);
            }
        }

        /// <summary>
        /// Reset to an empty list by LoadPossibleUpdates and replaced by LoadLocalizationUpdates;
        /// its items feed DownloadLocalizationsAndBelviLixs.
        /// </summary>
        public IList<LocalizationDisplayModel> Localizations
        {
            get
            {
                return PropertyValue(() => Localizations);
            }
            set
            {
                SetPropertyValue(() => Localizations, value);
            }
        }

        /// <summary>
        /// Set from BelviLixUpdates.BelviLixAvailableDisplayList after each BelviLix check, and
        /// reset to an empty list by LoadPossibleUpdates.
        /// </summary>
        public IList<LocalizationDisplayModel> BelviLixs
        {
            get
            {
                return PropertyValue(() => BelviLixs);
            }
            set
            {
                SetPropertyValue(() => BelviLixs, value);
            }
        }

        /// <summary>
        /// Lower end of the progress bar range; both download and install set it to 0.
        /// </summary>
        public double LProgressMin
        {
            get
            {
                return PropertyValue(() => LProgressMin);
            }
            set
            {
                SetPropertyValue(() => LProgressMin, value);
            }
        }

        /// <summary>
        /// Upper end of the progress bar range: the pack's FileSize for a download, 1 for an
        /// install.
        /// </summary>
        public double LProgressMax
        {
            get
            {
                return PropertyValue(() => LProgressMax);
            }
            set
            {
                SetPropertyValue(() => LProgressMax, value);
            }
        }

        /// <summary>
        /// Text shown beside the bar during a download; it is set before the download starts and
        /// cleared to empty once the download returns.
        /// </summary>
        public string CurrentlyLoadingLabel
        {
            get
            {
                return PropertyValue(() => CurrentlyLoadingLabel);
            }
            set
            {
                SetPropertyValue(() => CurrentlyLoadingLabel, value);
            }
        }

        public string RSS1
        {
            get
            {
                return PropertyValue(() => RSS1);
            }
            set
            {
                SetPropertyValue(() => RSS1, value);
            }
        }

        public string RSS2
        {
            get
            {
                return PropertyValue(() => RSS2);
            }
            set
            {
                SetPropertyValue(() => RSS2, value);
            }
        }

        public string RSS3
        {
            get
            {
                return PropertyValue(() => RSS3);
            }
            set
            {
                SetPropertyValue(() => RSS3, value);
            }
        }

        public string RSS4
        {
            get
            {
                return PropertyValue(() => RSS4);
            }
            set
            {
                SetPropertyValue(() => RSS4, value);
            }
        }

        public string RSSUri1
        {
            get
            {
                return PropertyValue(() => RSSUri1);
            }
            set
            {
                SetPropertyValue(() => RSSUri1, value);
            }
        }

        public string RSSUri2
        {
            get
            {
                return PropertyValue(() => RSSUri2);
            }
            set
            {
                SetPropertyValue(() => RSSUri2, value);
            }
        }

        public string RSSUri3
        {
            get
            {
                return PropertyValue(() => RSSUri3);
            }
            set
            {
                SetPropertyValue(() => RSSUri3, value);
            }
        }

        public string RSSUri4
        {
            get
            {
                return PropertyValue(() => RSSUri4);
            }
            set
            {
                SetPropertyValue(() => RSSUri4, value);
            }
        }

        public string News
        {
            get
            {
                return PropertyValue(() => News);
            }
            set
            {
                SetPropertyValue(() => News, value);
            }
        }

        public string BelvilixCom
        {
            get
            {
                return PropertyValue(() => BelvilixCom);
            }
            set
            {
                SetPropertyValue(() => BelvilixCom, value);
            }
        }

        /// <summary>
        /// Visible when the last database check found no items and Hidden when it found some; set
        /// only by LoadDatabaseUpdates.
        /// </summary>
        public Visibility DatabasesUpToDate
        {
            get
            {
                return PropertyValue(() => DatabasesUpToDate);
            }
            set
            {
                SetPropertyValue(() => DatabasesUpToDate, value);
            }
        }

        /// <summary>
        /// Up-to-date notice for symbols, set by LoadSymbolUpdates from the item count in the same
        /// way.
        /// </summary>
        public Visibility SymbolsUpToDate
        {
            get
            {
                return PropertyValue(() => SymbolsUpToDate);
            }
            set
            {
                SetPropertyValue(() => SymbolsUpToDate, value);
            }
        }

        /// <summary>
        /// Up-to-date notice for localizations, set by LoadLocalizationUpdates from the item count.
        /// </summary>
        public Visibility LocalizationsUpToDate
        {
            get
            {
                return PropertyValue(() => LocalizationsUpToDate);
            }
            set
            {
                SetPropertyValue(() => LocalizationsUpToDate, value);
            }
        }

        /// <summary>
        /// Up-to-date notice for BelviLix updates, set by SetBelviLixsList from the item count.
        /// </summary>
        public Visibility BelviLixsUpToDate
        {
            get
            {
                return PropertyValue(() => BelviLixsUpToDate);

            }
            set
            {
                SetPropertyValue(() => BelviLixsUpToDate, value);
            }
        }

        /// <summary>
        /// Visible while a download or an install runs; LoadingNotInProgress always holds the
        /// opposite value.
        /// </summary>
        public Visibility LoadingInProgress
        {
            get
            {
                return PropertyValue(() => LoadingInProgress);
            }
            set
            {
                SetPropertyValue(() => LoadingInProgress, value);
            }
        }

        public Visibility LoadingNotInProgress
        {
            get
            {
                return PropertyValue(() => LoadingNotInProgress);
            }
            set
            {
                SetPropertyValue(() => LoadingNotInProgress, value);
            }
        }

        /// <summary>
        /// Select-all toggle states, one per solution and list; plain auto-properties without
        /// change notification. Each flag is independent, so toggling A leaves B and R as they were
        /// even though all three act on the same current list.
        /// </summary>
        public bool IsDatabasesSelectedA { get; set; }
        public bool IsDatabasesSelectedB { get; set; }
        public bool IsDatabasesSelectedR { get; set; }
        public bool IsSymbolsSelectedA { get; set; }
        public bool IsSymbolsSelectedB { get; set; }
        public bool IsSymbolsSelectedR { get; set; }

        public string UsedLanguage { get; set; }

        /// <summary>
        /// Disables the window, picks the solution and categories to load, then enables it again.
        /// Any exception goes to the catch block, which shows an error dialog and shuts the
        /// application down, so EnableButtons(true) is not reached on that path.
        /// </summary>
        public void CheckUpdates()
        {
            try
            {
                EnableButtons(false);
                HideAllIssues();

                string solution = Application.Current.Properties["Solution"] as String;
                string startIssue = Application.Current.Properties["Issue"] as String;

                int solutions = 0;
                // Install state is probed afresh on every call. Example: mcaca and mcrev installed
                // gives solutions = 2 and showTabs = true; only mcbrx installed gives 1 and false.
                if (McAca.IsInstalled()) solutions++;
                if (McBrx.IsInstalled()) solutions++;
                if (McRev.IsInstalled(mcrevVersion, revitVersion)) solutions++;
                
                bool showTabs = false;
                if (solutions >= 2)
                {
                    showTabs = true;
                }

                // A specific Solution value is used as CurrentSolution as it stands, even when
                // that solution is not installed; the Issue value then picks between every enabled
                // category and a single one.
                if (solution != "all_solutions")
                {
                    CurrentSolution = solution;
                    if (startIssue == "all_issues")
                    {
                        HandleSingleSolutionUpdate();
                    }
                    else
                    {
                        HandleSingleIssueUpdate(startIssue);
                    }
                }
                else
                {
                    // With two or more solutions installed, or in admin mode, the selected tab
                    // decides the solution and the Issue value is not consulted.
                    if (showTabs || admin)
                    {
                        HandleAllSolutionsUpdate();
                    }
                    else
                    {
                        // Otherwise the single installed solution is shown alone, tested in the
                        // order mcaca, mcbrx, mcrev. Example: only mcbrx installed gives
                        // CurrentSolution = "mcbrx"; none installed falls to "mcrev".
                        if (McAca.IsInstalled())
                            this.CurrentSolution = "mcaca";
                        else if (McBrx.IsInstalled())
                            this.CurrentSolution = "mcbrx";
                        else this.CurrentSolution = "mcrev";
                        HandleSingleSolutionUpdate();
                    }
                }

                // Folder changes are offered only when every solution was requested at startup.
                this.EnableLocationChange = false;
                if (solution == "all_solutions")
                    this.EnableLocationChange = true;

                EnableButtons(true);
            }
            catch (Exception e)
            {
                // Extra details are only shown when HKCU\Software\Welvidor Oy\CheckForUpdates has
                // Trace set to a string that Boolean.Parse accepts. A missing or malformed value
                // leaves tracing off.
                bool traceEnabled = false;
                RegistryKey BelviLixKey = Registry.CurrentUser.OpenSubKey(
                    @"Software\Welvidor Oy\CheckForUpdates");
                if (BelviLixKey != null)
                {
                    try
                    {
                        // GetValue returns null for a missing value and Boolean.Parse throws on
                        // null, while a value stored as a non-string type fails the cast; both end
                        // up in the empty catch with tracing left off.
                        traceEnabled = Boolean.Parse((string)BelviLixKey.GetValue("Trace"));
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }
                string msg = e.Message;
                string trace = e.StackTrace;
                string source = e.Source;
                // Only the first inner exception's message is shown; deeper inner exceptions are
                // not walked.
                Exception inner = e.InnerException;
                string innerMessage = String.Empty;
                if (inner != null)
                    innerMessage = inner.Message;

                ErrorDialogWPF dialog = new ErrorDialogWPF();
                dialog.Topmost = true;
                dialog.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                if (traceEnabled)
                {
                    // Sections are separated by blank lines, and the inner message part stays
                    // empty when there is no inner exception.
                    dialog.MessagetextBlock.Text = msg + "\r\n\n" + trace + "\r\n\n" + source
                        + "\r\n\n" + innerMessage;
                }
                else
                {
                    dialog.MessagetextBlock.Text = msg;
                }
                dialog.ShowDialog();
                // Any unexpected failure during a check ends the application once the modal error
                // dialog is closed.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Downloads one localization or BelviLix install pack into a user-chosen folder;
        /// belvilixDownload picks which remembered folder, which setting to update and which label
        /// text is used. Cancelling the folder dialog ends the method with nothing downloaded and
        /// the window left enabled.
        /// </summary>
        public void DownloadLocalizationsAndBelviLixs(LocalizationDisplayModel model, bool belvilixDownload)
        {
            var dlg = new FolderBrowserDialog();

            dlg.Description = CheckForUpdatesLib.Properties.Resources.SelectDirectory;
            dlg.ShowNewFolderButton = false;
            // The dialog opens on the folder remembered for the current solution and kind; any
            // CurrentSolution other than mcaca or mcbrx uses the R settings.
            if (CurrentSolution == "mcaca")
            {
                if (belvilixDownload)
                    dlg.SelectedPath = SettingsStorage.BelviLixsDowloadPathA;
                else
                    dlg.SelectedPath = SettingsStorage.LocalizationsDowloadPathA;
            }
            else if (CurrentSolution == "mcbrx")
            {
                if (belvilixDownload)
                    dlg.SelectedPath = SettingsStorage.BelviLixsDowloadPathB;
                else
                    dlg.SelectedPath = SettingsStorage.LocalizationsDowloadPathB;
            }
            else
            {
                if (belvilixDownload)
                    dlg.SelectedPath = SettingsStorage.BelviLixsDowloadPathR;
                else
                    dlg.SelectedPath = SettingsStorage.LocalizationsDowloadPathR;
            }

            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                // selectedPath is kept because the dialog is disposed below; the chosen folder is
                // stored before the download starts, so it is remembered even if the download
                // fails.
                string selectedPath = dlg.SelectedPath;
                // Remember last used save path
                if (CurrentSolution == "mcaca")
                {
                    if (belvilixDownload)
                        SettingsStorage.BelviLixsDowloadPathA = dlg.SelectedPath; 
                    else
                        SettingsStorage.LocalizationsDowloadPathA = dlg.SelectedPath;
                }
                else if (CurrentSolution == "mcbrx")
                {
                    if (belvilixDownload)
                        SettingsStorage.BelviLixsDowloadPathB = dlg.SelectedPath;
                    else
                        SettingsStorage.LocalizationsDowloadPathB = dlg.SelectedPath; 
                }
                else
                {
                    if (belvilixDownload)
                        SettingsStorage.BelviLixsDowloadPathR = dlg.SelectedPath;
                    else
                        SettingsStorage.LocalizationsDowloadPathR = dlg.SelectedPath;
                }
                dlg.Dispose();
                dlg = null;

                // From here the method runs synchronously until the result dialog is closed, with
                // the whole window disabled the entire time.
                EnableButtons(false);
                Downloader fi = new Downloader();
                // Registering this view model as listener lets the downloader report progress
                // through the IDownloadProgressListener members implemented here.
                fi.ProgressListener = this;
                if (belvilixDownload)
                    CurrentlyLoadingLabel = CheckForUpdatesLib.Properties.Resources.DownloadingBelviLixUpdate + model.Name;
                else
                    CurrentlyLoadingLabel = CheckForUpdatesLib.Properties.Resources.DownloadingLocalization + model.Name;
                LProgressMin = 0;
                // The bar runs from 0 to the pack's FileSize; the long is narrowed to int, which
                // in the default unchecked context wraps sizes above 2147483647.
                int size = (int)model.LocalizationInstallPack.FileSize;
                LProgressMax = size;
                // The bar is reset before the progress area is shown, so it does not start at a
                // value left from an earlier run.
                CurrentProgressStatus(0);
                LoadingInProgress = Visibility.Visible;
                LoadingNotInProgress = Visibility.Hidden;
                // A false result means the download failed, and LastError supplies the reason
                // shown in the result dialog.
                bool downloaded = fi.Download(model.LocalizationInstallPack, selectedPath);
                // The progress area is switched back before the result dialog opens, whatever the
                // outcome of the download.
                CurrentlyLoadingLabel = string.Empty;
                LoadingInProgress = Visibility.Hidden;
                LoadingNotInProgress = Visibility.Visible;
                DownloadResultDialogWPF dlg1 = new DownloadResultDialogWPF();
                dlg1.Topmost = true;
                // The result dialog shows the pack's URL as the source and the time the download
                // returned.
                dlg1.FromTextBox.Text = model.LocalizationInstallPack.URL;
                dlg1.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                if (downloaded)
                {
                    dlg1.Title = CheckForUpdatesLib.Properties.Resources.DownloadingComplete;
                    // Success text is the plugin name followed by a resource string; failure text
                    // puts the resource first, then the plugin name, then LastError on a new line.
                    dlg1.MessagetextBlock.Text = model.LocalizationInstallPack.PluginName +
                                                 CheckForUpdatesLib.Properties.Resources.SuccessfulDownloading;
                }
                else
                {
                    dlg1.Title = CheckForUpdatesLib.Properties.Resources.DownloadingCompleteWithErrors;
                    dlg1.MessagetextBlock.Text = CheckForUpdatesLib.Properties.Resources.ErrorsWhenDownloadingFile +
                        model.LocalizationInstallPack.PluginName + "\n" + fi.LastError;
                }
                dlg1.ShowDialog();
                EnableButtons(true);
            }
        }

        /// <summary>
        /// Clears rows and reruns the full check; CheckUpdates starts with HideAllIssues itself, so
        /// the first call only hides the rows a little earlier.
        /// </summary>
        public void ActivateUpdateItems()
        {
            HideAllIssues();
            CheckUpdates();
        }

        /// <summary>
        /// Hides every mcaca and mcrev row, headers included. The mcbrx rows are not touched here;
        /// they are hidden by the mcbrx branches of HandleSingleSolutionUpdate and
        /// HandleSingleIssueUpdate.
        /// </summary>
        public void HideAllIssues()
        {
            updateItemsWPF.DatabaseHeaderMCACARow.Visible = false;
            updateItemsWPF.DatabMCACARow.Visible = false;
            updateItemsWPF.DatabSelectAllMCACARow.Visible = false;
            updateItemsWPF.Separator_1_MCACARow.Visible = false;
            updateItemsWPF.SymbolHeaderMCACARow.Visible = false;
            updateItemsWPF.SymbolMCACARow.Visible = false;
            updateItemsWPF.SymbolSelectAllMCACARow.Visible = false;
            updateItemsWPF.Separator_2_MCACARow.Visible = false;
            updateItemsWPF.LocalHeaderMCACARow.Visible = false;
            updateItemsWPF.LocalMCACARow.Visible = false;
            updateItemsWPF.BelviLixHeaderMCACARow.Visible = false;
            updateItemsWPF.BelviLixMCACARow.Visible = false;

            updateItemsWPF.DatabaseHeaderMCREVRow.Visible = false;
            updateItemsWPF.DatabMCREVRow.Visible = false;
            updateItemsWPF.DatabSelectAllMCREVRow.Visible = false;
            updateItemsWPF.Separator_1_MCREVRow.Visible = false;
            updateItemsWPF.SymbolHeaderMCREVRow.Visible = false;
            updateItemsWPF.SymbolMCREVRow.Visible = false;
            updateItemsWPF.SymbolSelectAllMCREVRow.Visible = false;
            updateItemsWPF.Separator_2_MCREVRow.Visible = false;
            updateItemsWPF.LocalHeaderMCREVRow.Visible = false;
            updateItemsWPF.LocalMCREVRow.Visible = false;
            updateItemsWPF.BelviLixHeaderMCREVRow.Visible = false;
            updateItemsWPF.BelviLixMCREVRow.Visible = false;
        }

        /// <summary>
        /// Sets the bar's Value through the dispatcher at Background priority. When called on the
        /// UI thread during a synchronous download or install, Dispatcher.Invoke at that priority
        /// first processes queued higher-priority work such as rendering, so the bar can repaint
        /// between steps. The long is converted to double because RangeBase.Value is a double.
        /// </summary>
        public void CurrentProgressStatus(long progressBarValue)
        {
            updateItemsWPF.Dispatcher.Invoke(updatePbDelegate, DispatcherPriority.Background,
                new object[] { System.Windows.Controls.Primitives.RangeBase.ValueProperty, (double)progressBarValue });
        }

        /// <summary>
        /// Records the update mode for one file name, recomputes the database comparison info, then
        /// refreshes the A and R database grids so their rows re-read their items.
        /// </summary>
        public void DontAskDBChecking(string fname, string mode)
        {
            DatabaseUpdates.UpdateCompareDatabases.SetUpdateMode(fname, mode);
            DatabaseUpdates.UpdateCompareDatabases.UpdateInfo();
            updateItemsWPF.databDGridA.Items.Refresh();
            updateItemsWPF.databDGridR.Items.Refresh();
        }

        /// <summary>
        /// Like DontAskDBChecking but for symbols; it also recomputes the database comparison info
        /// before refreshing the A and R symbol grids.
        /// </summary>
        public void DontAskSymbolChecking(string fname, string mode)
        {
            SymbolUpdates.UpdateCompareSymbols.SetUpdateMode(fname, mode);
            SymbolUpdates.UpdateCompareSymbols.UpdateInfo();
            DatabaseUpdates.UpdateCompareDatabases.UpdateInfo();
            updateItemsWPF.symbolDGridA.Items.Refresh();
            updateItemsWPF.symbolDGridR.Items.Refresh();
        }

        #region Private methods

        /// <summary>
        /// Opens the settings window modally with this view model; this method itself reloads
        /// nothing after the window closes.
        /// </summary>
        private void SettingsExecute()
        {
            ChangeSettingsWPF setWin = new ChangeSettingsWPF(this);
            setWin.Topmost = true;
            setWin.ShowDialog();
        }

        /// <summary>
        /// Disabling the whole window rather than single buttons blocks all input while long steps
        /// run; callers pair each false with a later true on their normal path.
        /// </summary>
        private void EnableButtons(bool enableValue)
        {
            updateItemsWPF.IsEnabled = enableValue;
        }

        /// <summary>
        /// Asks at most one replacement question, runs FileInstaller synchronously, lists any
        /// errors, then reruns CheckUpdates so the lists reflect what was installed.
        /// </summary>
        private void InstallSelectedExecute()
        {
            this.DeleteOldVersions = false;

            bool dbReplacements = false;
            // The database question is asked only when the current solution's database category is
            // shown and DatabaseUpdates has pending replacements; once it is asked the symbol
            // question is skipped, so a single DeleteOldVersions answer covers both.
            if ((DatabaseChA && CurrentSolution == "mcaca")
                || (DatabaseChB && CurrentSolution == "mcbrx")
                || (DatabaseChR && CurrentSolution == "mcrev"))
            {
                if (this.DatabaseUpdates.ProductFileReplaceDic != null &&
                    this.DatabaseUpdates.ProductFileReplaceDic.Count > 0)
                {
                    var dlg = new AskAtReplacementDialogWPF();
                    dlg.Topmost = true;
                    dlg.ShowDialog();
                    // The replacement dialog's checkbox state becomes the DeleteOldVersions answer
                    // read during the install.
                    this.DeleteOldVersions = dlg.DeleteOldVersionsCheckBox.IsChecked.Value;
                    dbReplacements = true;
                    // close
                    dlg.Close();
                    dlg = null;
                }
            }
            if (!dbReplacements)
            {
                // Same test for symbols, reached only when no database question was asked.
                if ((SymbolChA && CurrentSolution == "mcaca")
                    || (SymbolChB && CurrentSolution == "mcbrx")
                    || (SymbolChR && CurrentSolution == "mcrev"))
                {
                    if (this.SymbolUpdates.SymbolFileReplaceDic != null &&
                        this.SymbolUpdates.SymbolFileReplaceDic.Count > 0)
                    {
                        var win = new AskAtReplacementDialogWPF();
                        win.ShowDialog();
                        this.DeleteOldVersions = win.DeleteOldVersionsCheckBox.IsChecked.Value;
                        win.Close();
                        win = null;
                    }
                }
            }

            EnableButtons(false);

            LProgressMin = 0;
            // With a range of 0 to 1 the bar can only be empty or full, since
            // CurrentProgressStatus takes whole numbers.
            LProgressMax = 1;
            CurrentProgressStatus(0);
            LoadingInProgress = Visibility.Visible;
            LoadingNotInProgress = Visibility.Hidden;

            // FileInstaller is constructed with this view model, which exposes the lists, the
            // locations and DeleteOldVersions; its Errors list is read after InstallSelectedFiles
            // returns.
            FileInstaller fi = new FileInstaller(this);
            fi.InstallSelectedFiles();
            LoadingInProgress = Visibility.Hidden;
            LoadingNotInProgress = Visibility.Visible;
            // Errors are shown in a modal list with a timestamp; when the list is empty no dialog
            // appears.
            if (fi.Errors.Count > 0)
            {
                var win = new ErrorListDialogWPF();
                win.Topmost = true;
                win.TimeLabel.Content = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                win.ErrorListBox.ItemsSource = fi.Errors;
                win.ShowDialog();
                win.Close();
            }
       
            // Reloading after the install refreshes every list; CheckUpdates already ends with
            // EnableButtons(true), so the next line repeats it.
            CheckUpdates();

            EnableButtons(true);
            // The tab control is also enabled explicitly after the install.
            updateItemsWPF.UpdateItemsTab.IsEnabled = true;
        }

        private void DatabaseCheckedExecuteA()
        {
            if (!updateItemsWPF.DatabaseChkA.IsChecked.Value)
            {
                updateItemsWPF.DatabMCACARow.Visible = false;
            }
            else
            {
                updateItemsWPF.DatabMCACARow.Visible = true;
            }
        }

        private void SymbolCheckedExecuteA()
        {
            if (!updateItemsWPF.SymbolChkA.IsChecked.Value)
            {
                updateItemsWPF.SymbolMCACARow.Visible = false;
            }
            else
            {
                updateItemsWPF.SymbolMCACARow.Visible = true;
            }
        }

        /// <summary>
        /// The selected tab's Name becomes CurrentSolution, so the tabs must be named mcaca, mcbrx
        /// and mcrev for the loaders to match; with no tab selected mcaca is used.
        /// </summary>
        private void HandleAllSolutionsUpdate()
        {
            TabItem tab = updateItemsWPF.UpdateItemsTab.SelectedItem as TabItem;
            if (tab == null)
            {
                this.CurrentSolution = "mcaca";
            }
            else
            {
                this.CurrentSolution = tab.Name;
            }

            // Rows are hidden before loading, so only the categories enabled in the settings
            // reappear in ShowSelectedIssues.
            HideAllIssues();
            LoadPossibleUpdates();
            ShowSelectedIssues();
        }

        /// <summary>
        /// Collapses the other two tabs, hides the chosen solution's rows, selects its tab, then
        /// loads and shows the categories enabled in the settings for that solution.
        /// </summary>
        private void HandleSingleSolutionUpdate()
        {
            if (CurrentSolution == "mcaca")
            {
                updateItemsWPF.mcrev.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcbrx.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCACARow.Visible = false;
                updateItemsWPF.DatabMCACARow.Visible = false;
                updateItemsWPF.DatabSelectAllMCACARow.Visible = false;
                updateItemsWPF.Separator_1_MCACARow.Visible = false;
                updateItemsWPF.SymbolHeaderMCACARow.Visible = false;
                updateItemsWPF.SymbolMCACARow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCACARow.Visible = false;
                updateItemsWPF.Separator_2_MCACARow.Visible = false;
                updateItemsWPF.LocalHeaderMCACARow.Visible = false;
                updateItemsWPF.LocalMCACARow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCACARow.Visible = false;
                updateItemsWPF.BelviLixMCACARow.Visible = false;
            }
            else if (CurrentSolution == "mcbrx")
            {
                updateItemsWPF.mcrev.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcaca.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCBRXRow.Visible = false;
                updateItemsWPF.DatabMCBRXRow.Visible = false;
                updateItemsWPF.DatabSelectAllMCBRXRow.Visible = false;
                updateItemsWPF.Separator_1_MCBRXRow.Visible = false;
                updateItemsWPF.SymbolHeaderMCBRXRow.Visible = false;
                updateItemsWPF.SymbolMCBRXRow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCBRXRow.Visible = false;
                updateItemsWPF.Separator_2_MCBRXRow.Visible = false;
                updateItemsWPF.LocalHeaderMCBRXRow.Visible = false;
                updateItemsWPF.LocalMCBRXRow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCBRXRow.Visible = false;
                updateItemsWPF.BelviLixMCBRXRow.Visible = false;
                // Tab index 1 is mcbrx and 2 is mcrev; the mcaca branch leaves the selection as it
                // is.
                updateItemsWPF.UpdateItemsTab.SelectedIndex = 1;
            }
            else
            {
                updateItemsWPF.mcaca.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcbrx.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCREVRow.Visible = false;
                updateItemsWPF.DatabMCREVRow.Visible = false;
                updateItemsWPF.DatabSelectAllMCREVRow.Visible = false;
                updateItemsWPF.Separator_1_MCREVRow.Visible = false;
                updateItemsWPF.SymbolHeaderMCREVRow.Visible = false;
                updateItemsWPF.SymbolMCREVRow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCREVRow.Visible = false;
                updateItemsWPF.Separator_2_MCREVRow.Visible = false;
                updateItemsWPF.LocalHeaderMCREVRow.Visible = false;
                updateItemsWPF.LocalMCREVRow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCREVRow.Visible = false;
                updateItemsWPF.BelviLixMCREVRow.Visible = false;
                updateItemsWPF.UpdateItemsTab.SelectedIndex = 2;
            }
            LoadPossibleUpdates();
            ShowSelectedIssues();
        }

        /// <summary>
        /// Like HandleSingleSolutionUpdate but loads only the one category named by issue and
        /// ignores the settings toggles. issue is matched against productdatabases, 2dsymbols,
        /// localizations and belvilixupdates; any other value loads nothing and leaves every row of
        /// the solution hidden.
        /// </summary>
        private void HandleSingleIssueUpdate(string issue)
        {
            if (CurrentSolution == "mcaca")
            {
                updateItemsWPF.mcrev.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcbrx.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCACARow.Visible = false;
                updateItemsWPF.DatabMCACARow.Visible = false;
                updateItemsWPF.DatabSelectAllMCACARow.Visible = false;
                updateItemsWPF.Separator_1_MCACARow.Visible = false;
                updateItemsWPF.SymbolHeaderMCACARow.Visible = false;
                updateItemsWPF.SymbolMCACARow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCACARow.Visible = false;
                updateItemsWPF.Separator_2_MCACARow.Visible = false;
                updateItemsWPF.LocalHeaderMCACARow.Visible = false;
                updateItemsWPF.LocalMCACARow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCACARow.Visible = false;
                updateItemsWPF.BelviLixMCACARow.Visible = false;

                // The header is shown whenever this category is requested, while the list,
                // select-all row and separator follow DatabaseChA. Example: issue productdatabases
                // with DatabaseChA false shows the header alone.
                if (issue == "productdatabases")
                {
                    LoadDatabaseUpdates();
                    updateItemsWPF.DatabaseHeaderMCACARow.Visible = true;
                    updateItemsWPF.DatabMCACARow.Visible = DatabaseChA;
                    updateItemsWPF.DatabSelectAllMCACARow.Visible = DatabaseChA;
                    updateItemsWPF.Separator_1_MCACARow.Visible = DatabaseChA;
                }
                if (issue == "2dsymbols")
                {
                    LoadSymbolUpdates();
                    updateItemsWPF.SymbolHeaderMCACARow.Visible = true;
                    updateItemsWPF.SymbolMCACARow.Visible = SymbolChA;
                    updateItemsWPF.SymbolSelectAllMCACARow.Visible = SymbolChA;
                    updateItemsWPF.Separator_2_MCACARow.Visible = SymbolChA;
                }
                if (issue == "localizations")
                {
                    LoadLocalizationUpdates();
                    updateItemsWPF.LocalHeaderMCACARow.Visible = true;
                    updateItemsWPF.LocalMCACARow.Visible = LocalizationChA;
                }
                if (issue == "belvilixupdates")
                {
                    LoadBelviLixUpdates();
                    updateItemsWPF.BelviLixHeaderMCACARow.Visible = true;
                    updateItemsWPF.BelviLixMCACARow.Visible = BelviLixChA;
                }
            }
            else if (CurrentSolution == "mcbrx")
            {
                updateItemsWPF.mcrev.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcaca.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCBRXRow.Visible = false;
                updateItemsWPF.DatabMCBRXRow.Visible = false;
                updateItemsWPF.DatabSelectAllMCBRXRow.Visible = false;
                updateItemsWPF.Separator_1_MCBRXRow.Visible = false;
                updateItemsWPF.SymbolHeaderMCBRXRow.Visible = false;
                updateItemsWPF.SymbolMCBRXRow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCBRXRow.Visible = false;
                updateItemsWPF.Separator_2_MCBRXRow.Visible = false;
                updateItemsWPF.LocalHeaderMCBRXRow.Visible = false;
                updateItemsWPF.LocalMCBRXRow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCBRXRow.Visible = false;
                updateItemsWPF.BelviLixMCBRXRow.Visible = false;
                // Selects the mcbrx tab, index 1, as in HandleSingleSolutionUpdate.
                updateItemsWPF.UpdateItemsTab.SelectedIndex = 1;

                if (issue == "productdatabases")
                {
                    LoadDatabaseUpdates();
                    updateItemsWPF.DatabaseHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.DatabMCBRXRow.Visible = DatabaseChB;
                    updateItemsWPF.DatabSelectAllMCBRXRow.Visible = DatabaseChB;
                    updateItemsWPF.Separator_1_MCBRXRow.Visible = DatabaseChB;
                }
                if (issue == "2dsymbols")
                {
                    LoadSymbolUpdates();
                    updateItemsWPF.SymbolHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.SymbolMCBRXRow.Visible = SymbolChB;
                    updateItemsWPF.SymbolSelectAllMCBRXRow.Visible = SymbolChB;
                    updateItemsWPF.Separator_2_MCBRXRow.Visible = SymbolChB;
                }
                if (issue == "localizations")
                {
                    LoadLocalizationUpdates();
                    updateItemsWPF.LocalHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.LocalMCBRXRow.Visible = LocalizationChB;
                }
                if (issue == "belvilixupdates")
                {
                    LoadBelviLixUpdates();
                    updateItemsWPF.BelviLixHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.BelviLixMCBRXRow.Visible = BelviLixChB;
                }
            }
            else
            {
                updateItemsWPF.mcaca.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.mcbrx.Visibility = System.Windows.Visibility.Collapsed;
                updateItemsWPF.DatabaseHeaderMCREVRow.Visible = false;
                updateItemsWPF.DatabMCREVRow.Visible = false;
                updateItemsWPF.DatabSelectAllMCREVRow.Visible = false;
                updateItemsWPF.Separator_1_MCREVRow.Visible = false;
                updateItemsWPF.SymbolHeaderMCREVRow.Visible = false;
                updateItemsWPF.SymbolMCREVRow.Visible = false;
                updateItemsWPF.SymbolSelectAllMCREVRow.Visible = false;
                updateItemsWPF.Separator_2_MCREVRow.Visible = false;
                updateItemsWPF.LocalHeaderMCREVRow.Visible = false;
                updateItemsWPF.LocalMCREVRow.Visible = false;
                updateItemsWPF.BelviLixHeaderMCREVRow.Visible = false;
                updateItemsWPF.BelviLixMCREVRow.Visible = false;
                // Selects the mcrev tab, index 2, as in HandleSingleSolutionUpdate.
                updateItemsWPF.UpdateItemsTab.SelectedIndex = 2;

                if (issue == "productdatabases")
                {
                    LoadDatabaseUpdates();
                    updateItemsWPF.DatabaseHeaderMCREVRow.Visible = true;
                    updateItemsWPF.DatabMCREVRow.Visible = DatabaseChR;
                    updateItemsWPF.DatabSelectAllMCREVRow.Visible = DatabaseChR;
                    updateItemsWPF.Separator_1_MCREVRow.Visible = DatabaseChR;
                }
                if (issue == "2dsymbols")
                {
                    LoadSymbolUpdates();
                    updateItemsWPF.SymbolHeaderMCREVRow.Visible = true;
                    updateItemsWPF.SymbolMCREVRow.Visible = SymbolChR;
                    updateItemsWPF.SymbolSelectAllMCREVRow.Visible = SymbolChR;
                    updateItemsWPF.Separator_2_MCREVRow.Visible = SymbolChR;
                }
                if (issue == "localizations")
                {
                    LoadLocalizationUpdates();
                    updateItemsWPF.LocalHeaderMCREVRow.Visible = true;
                    updateItemsWPF.LocalMCREVRow.Visible = LocalizationChR;
                }
                if (issue == "belvilixupdates")
                {
                    LoadBelviLixUpdates();
                    updateItemsWPF.BelviLixHeaderMCREVRow.Visible = true;
                    updateItemsWPF.BelviLixMCREVRow.Visible = BelviLixChR;
                }
            }

        }

        /// <summary>
        /// For each category whose settings toggle is on for the current solution, shows its header
        /// and shows its list rows according to the matching Ch flag; categories that are turned
        /// off keep whatever visibility the caller left them with.
        /// </summary>
        private void ShowSelectedIssues()
        {
            if (CurrentSolution == "mcaca")
            {
                if (SettingsStorage.ProductDatabasesA)
                {
                    updateItemsWPF.DatabaseHeaderMCACARow.Visible = true;
                    updateItemsWPF.DatabMCACARow.Visible = DatabaseChA;
                    updateItemsWPF.DatabSelectAllMCACARow.Visible = DatabaseChA;
                    updateItemsWPF.Separator_1_MCACARow.Visible = DatabaseChA;
                }
                if (SettingsStorage.TwoDDrawingSymbolsA)
                {
                    updateItemsWPF.SymbolHeaderMCACARow.Visible = true;
                    updateItemsWPF.SymbolMCACARow.Visible = SymbolChA;
                    updateItemsWPF.SymbolSelectAllMCACARow.Visible = SymbolChA;
                    updateItemsWPF.Separator_2_MCACARow.Visible = SymbolChA;
                }
                if (SettingsStorage.LocalizationsA)
                {
                    updateItemsWPF.LocalHeaderMCACARow.Visible = true;
                    updateItemsWPF.LocalMCACARow.Visible = LocalizationChA;
                }
                if (SettingsStorage.BelviLixsA)
                {
                    updateItemsWPF.BelviLixHeaderMCACARow.Visible = true;
                    updateItemsWPF.BelviLixMCACARow.Visible = BelviLixChA;
                }

            }
            else if (CurrentSolution == "mcbrx")
            {
                if (SettingsStorage.ProductDatabasesB)
                {
                    updateItemsWPF.DatabaseHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.DatabMCBRXRow.Visible = DatabaseChB;
                    updateItemsWPF.DatabSelectAllMCBRXRow.Visible = DatabaseChB;
                    updateItemsWPF.Separator_1_MCBRXRow.Visible = DatabaseChB;
                }
                if (SettingsStorage.TwoDDrawingSymbolsB)
                {
                    updateItemsWPF.SymbolHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.SymbolMCBRXRow.Visible = SymbolChB;
                    updateItemsWPF.SymbolSelectAllMCBRXRow.Visible = SymbolChB;
                    updateItemsWPF.Separator_2_MCBRXRow.Visible = SymbolChB;
                }
                if (SettingsStorage.LocalizationsB)
                {
                    updateItemsWPF.LocalHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.LocalMCBRXRow.Visible = LocalizationChB;
                }
                if (SettingsStorage.BelviLixsB)
                {
                    updateItemsWPF.BelviLixHeaderMCBRXRow.Visible = true;
                    updateItemsWPF.BelviLixMCBRXRow.Visible = BelviLixChB;
                }

            }
            else
            {
                if (SettingsStorage.ProductDatabasesR)
                {
                    updateItemsWPF.DatabaseHeaderMCREVRow.Visible = true;
                    updateItemsWPF.DatabMCREVRow.Visible = DatabaseChR;
                    updateItemsWPF.DatabSelectAllMCREVRow.Visible = DatabaseChR;
                    updateItemsWPF.Separator_1_MCREVRow.Visible = DatabaseChR;
                }
                if (SettingsStorage.TwoDDrawingSymbolsR)
                {
                    updateItemsWPF.SymbolHeaderMCREVRow.Visible = true;
                    updateItemsWPF.SymbolMCREVRow.Visible = SymbolChR;
                    updateItemsWPF.SymbolSelectAllMCREVRow.Visible = SymbolChR;
                    updateItemsWPF.Separator_2_MCREVRow.Visible = SymbolChR;
                }
                if (SettingsStorage.LocalizationsR)
                {
                    updateItemsWPF.LocalHeaderMCREVRow.Visible = true;
                    updateItemsWPF.LocalMCREVRow.Visible = LocalizationChR;
                }
                if (SettingsStorage.BelviLixsR)
                {
                    updateItemsWPF.BelviLixHeaderMCREVRow.Visible = true;
                    updateItemsWPF.BelviLixMCREVRow.Visible = BelviLixChR;
                }
                // Only the R branch also makes MCACAMainGridR visible.
                updateItemsWPF.MCACAMainGridR.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts every list empty, so a category turned off in the settings shows no items from an
        /// earlier check, then loads only the categories enabled for CurrentSolution. These tests
        /// need an exact key, so an unmatched CurrentSolution loads nothing and leaves all four
        /// lists empty.
        /// </summary>
        private void LoadPossibleUpdates()
        {
            Databases = new ObservableCollection<DatabSymbolDisplayModel>();
            Symbols = new List<DatabSymbolDisplayModel>();
            Localizations = new List<LocalizationDisplayModel>();
            BelviLixs = new List<LocalizationDisplayModel>();

            if ((SettingsStorage.ProductDatabasesA && CurrentSolution == "mcaca")
                || (SettingsStorage.ProductDatabasesB && CurrentSolution == "mcbrx")
                || (SettingsStorage.ProductDatabasesR && CurrentSolution == "mcrev"))
            {
                LoadDatabaseUpdates();
            }
            if ((SettingsStorage.TwoDDrawingSymbolsA && CurrentSolution == "mcaca")
                || (SettingsStorage.TwoDDrawingSymbolsB && CurrentSolution == "mcbrx")
                || (SettingsStorage.TwoDDrawingSymbolsR && CurrentSolution == "mcrev"))
            {
                LoadSymbolUpdates();
            }
            if ((SettingsStorage.LocalizationsA && CurrentSolution == "mcaca")
                || (SettingsStorage.LocalizationsB && CurrentSolution == "mcbrx")
                || (SettingsStorage.LocalizationsR && CurrentSolution == "mcrev"))
            {
                LoadLocalizationUpdates();
            }
            if ((SettingsStorage.BelviLixsA && CurrentSolution == "mcaca")
                || (SettingsStorage.BelviLixsB && CurrentSolution == "mcbrx")
                || (SettingsStorage.BelviLixsR && CurrentSolution == "mcrev"))
            {
                LoadBelviLixUpdates();
            }
        }

        /// <summary>
        /// Shows the progress window, points DatabaseUpdates at CurrentSolution, replaces Databases
        /// with the result and sets the up-to-date notice. Example: zero items makes
        /// DatabasesUpToDate Visible. If the check throws, HideProgressWindow is skipped and the
        /// exception reaches the caller.
        /// </summary>
        private void LoadDatabaseUpdates()
        {
            ShowProgressWindow(CheckForUpdatesLib.Properties.Resources.CheckingDatabases);
            // Called before every check with CurrentSolution, so rechecking after a tab change
            // targets the new solution.
            this.DatabaseUpdates.SetProgramAndReadLocations(CurrentSolution);
            Databases = DatabaseUpdates.CheckDatabaseUpdates(this);
            if (Databases.Count > 0)
            {
                DatabasesUpToDate = Visibility.Hidden;
            }
            else
            {
                DatabasesUpToDate = Visibility.Visible;
            }
            HideProgressWindow();
        }

        /// <summary>
        /// Same sequence as LoadDatabaseUpdates for symbols, replacing Symbols and setting
        /// SymbolsUpToDate.
        /// </summary>
        private void LoadSymbolUpdates()
        {
            ShowProgressWindow(CheckForUpdatesLib.Properties.Resources.CheckingSymbolData);
            this.SymbolUpdates.SetProgramAndReadLocations(CurrentSolution);
            Symbols = SymbolUpdates.CheckSymbolUpdates(this);
            if (Symbols.Count > 0)
            {
                SymbolsUpToDate = Visibility.Hidden;
            }
            else
            {
                SymbolsUpToDate = Visibility.Visible;
            }
            HideProgressWindow();
        }

        /// <summary>
        /// Same sequence for localizations; unlike the database and symbol checks, this one is not
        /// given the view model.
        /// </summary>
        private void LoadLocalizationUpdates()
        {
            ShowProgressWindow(CheckForUpdatesLib.Properties.Resources.CheckingLocalizations);
            this.LocalizationUpdates.SetProgramAndReadLocations(CurrentSolution);
            Localizations = LocalizationUpdates.CheckLocalizationUpdates();
            if (Localizations.Count > 0)
            {
                LocalizationsUpToDate = Visibility.Hidden;
            }
            else
            {
                LocalizationsUpToDate = Visibility.Visible;
            }
            HideProgressWindow();
        }

        private void LoadBelviLixUpdates()
        {
            ShowProgressWindow(CheckForUpdatesLib.Properties.Resources.CheckingBelviLixUpdates);
            this.BelviLixUpdates.SetProgramAndReadLocations(CurrentSolution);
            // The result is read back from BelviLixAvailableDisplayList instead of being returned.
            BelviLixUpdates.CheckBelviLixUpdates();
            // The progress window is hidden before the list is read, whereas the other loaders set
            // their list first and hide the window last.
            HideProgressWindow();
            SetBelviLixsList();
        }

        /// <summary>
        /// Copies the helper's available list into BelviLixs and shows the up-to-date notice when
        /// it holds no items.
        /// </summary>
        private void SetBelviLixsList()
        {
            BelviLixs = BelviLixUpdates.BelviLixAvailableDisplayList;
            if (BelviLixs.Count > 0)
            {
                BelviLixsUpToDate = Visibility.Hidden;
            }
            else
            {
                BelviLixsUpToDate = Visibility.Visible;
            }
        }

        /// <summary>
        /// Toggle: every item's Install is set to the opposite of the stored flag, then the flag
        /// flips. Example: flag false, the first call marks all items and sets the flag true, the
        /// second call clears them. The flag is not read back from the items, so changes made by
        /// hand do not affect the next toggle.
        /// </summary>
        private void SelectAllDatabasesAExecute()
        {
            foreach (var model in Databases)
                model.Install = !IsDatabasesSelectedA;
            IsDatabasesSelectedA = !IsDatabasesSelectedA;
        }

        /// <summary>
        /// Same toggle with the B flag over the same Databases list, which holds the current
        /// solution's items.
        /// </summary>
        private void SelectAllDatabasesBExecute()
        {
            foreach (var model in Databases)
                model.Install = !IsDatabasesSelectedB;
            IsDatabasesSelectedB = !IsDatabasesSelectedB;
        }

        /// <summary>
        /// Same toggle with the R flag over the same Databases list.
        /// </summary>
        private void SelectAllDatabasesRExecute()
        {
            foreach (var model in Databases)
                model.Install = !IsDatabasesSelectedR;
            IsDatabasesSelectedR = !IsDatabasesSelectedR;
        }

        /// <summary>
        /// Same toggle over Symbols using the A symbol flag.
        /// </summary>
        private void SelectAllSymbolsAExecute()
        {
            foreach (var model in Symbols)
                model.Install = !IsSymbolsSelectedA;
            IsSymbolsSelectedA = !IsSymbolsSelectedA;
        }

        /// <summary>
        /// Same toggle over Symbols using the B symbol flag.
        /// </summary>
        private void SelectAllSymbolsBExecute()
        {
            foreach (var model in Symbols)
                model.Install = !IsSymbolsSelectedB;
            IsSymbolsSelectedB = !IsSymbolsSelectedB;
        }

        /// <summary>
        /// Same toggle over Symbols using the R symbol flag.
        /// </summary>
        private void SelectAllSymbolsRExecute()
        {
            foreach (var model in Symbols)
                model.Install = !IsSymbolsSelectedR;
            IsSymbolsSelectedR = !IsSymbolsSelectedR;
        }

        /// <summary>
        /// An empty string from ShowFolderBrowseDialog means the dialog was cancelled and leaves
        /// the location unchanged; otherwise the new folder is stored and the database list is
        /// reloaded for CurrentSolution.
        /// </summary>
        private void ChangeDatabaseLocationAExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                DatabaseLocationA = newDirectory;
                LoadDatabaseUpdates();
            }
        }

        /// <summary>
        /// B counterpart of ChangeDatabaseLocationAExecute: cancel leaves DatabaseLocationB
        /// unchanged, a chosen folder is stored and databases are reloaded.
        /// </summary>
        private void ChangeDatabaseLocationBExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                DatabaseLocationB = newDirectory;
                LoadDatabaseUpdates();
            }
        }

        /// <summary>
        /// Symbol counterpart of ChangeDatabaseLocationAExecute; a chosen folder replaces
        /// SymbolLocationA and reloads symbols for CurrentSolution.
        /// </summary>
        private void ChangeSymbolLocationAExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                SymbolLocationA = newDirectory;
                LoadSymbolUpdates();
            }
        }

        /// <summary>
        /// B counterpart for symbols: cancel leaves SymbolLocationB unchanged, a chosen folder is
        /// stored and symbols are reloaded.
        /// </summary>
        private void ChangeSymbolLocationBExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                SymbolLocationB = newDirectory;
                LoadSymbolUpdates();
            }
        }

        /// <summary>
        /// Returns the chosen folder on OK and String.Empty for any other result; the dialog offers
        /// no new-folder button.
        /// </summary>
        private string ShowFolderBrowseDialog()
        {
            string retVal = String.Empty;
            var dlg = new FolderBrowserDialog();

            dlg.Description = CheckForUpdatesLib.Properties.Resources.SelectLocationDirectory;
            dlg.ShowNewFolderButton = false;

            var result = dlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                retVal = dlg.SelectedPath;
            }
            return retVal;
        }

        /// <summary>
        /// R counterpart of ChangeDatabaseLocationAExecute, storing a chosen folder in
        /// DatabaseLocationR before reloading databases.
        /// </summary>
        private void ChangeDatabaseLocationRExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                DatabaseLocationR = newDirectory;
                LoadDatabaseUpdates();
            }
        }

        /// <summary>
        /// R counterpart for symbols, storing a chosen folder in SymbolLocationR before reloading
        /// symbols.
        /// </summary>
        private void ChangeSymbolLocationRExecute()
        {
            string newDirectory = this.ShowFolderBrowseDialog();
            if (newDirectory != String.Empty)
            {
                SymbolLocationR = newDirectory;
                LoadSymbolUpdates();
            }
        }

        /// <summary>
        /// Shows the non-modal progress window at screen position 200,200, then sets its label and
        /// its visibility through its dispatcher at Loaded priority. That priority lets queued
        /// render work run first, so the message can appear before the caller's long check starts.
        /// </summary>
        private void ShowProgressWindow(string message)
        {
            updateCheckInProgress.Left = 200;
            updateCheckInProgress.Top = 200;
            updateCheckInProgress.Show();
            updateCheckInProgress.Dispatcher.Invoke(
                updateWinLabelDelegate, DispatcherPriority.Loaded, new object[]
                                                                  {
                                                                      ContentControl.ContentProperty,
                                                                      message
                                                                  });
            updateCheckInProgress.Dispatcher.Invoke(
                updateWinDelegate, DispatcherPriority.Loaded, new object[]
                {
                    UserControl.VisibilityProperty,
                    Visibility.Visible
                });
        }

        /// <summary>
        /// Hides the progress window and restores its label to the default checking text, ready for
        /// the next ShowProgressWindow. It invokes through the main window's dispatcher, whereas
        /// ShowProgressWindow uses the progress window's own.
        /// </summary>
        private void HideProgressWindow()
        {
            updateItemsWPF.Dispatcher.Invoke(
                updateWinDelegate, DispatcherPriority.Loaded, new object[]
                {
                    UserControl.VisibilityProperty,
                    Visibility.Hidden
                });
            updateItemsWPF.Dispatcher.Invoke(
                updateWinLabelDelegate, DispatcherPriority.Loaded, new object[]
                                                                  {
                                                                      ContentControl.ContentProperty,
                                                                      CheckForUpdatesLib.Properties.Resources.CheckingUpdates
                                                                  });
        }

        /// <summary>
        /// The signature matches DependencyObject.SetValue(DependencyProperty, object), which lets
        /// the delegate fields bind to that overload on the progress bar, the progress window and
        /// its label.
        /// </summary>
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);
        /// <summary>
        /// Same signature as the progress bar delegate; a separate type is used for the two
        /// progress window delegates.
        /// </summary>
        private delegate void UpdateWindowDelegate(DependencyProperty dp, object value);
        #endregion
    }

}
