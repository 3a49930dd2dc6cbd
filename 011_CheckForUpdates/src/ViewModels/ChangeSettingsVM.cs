/*
 * Backs the settings view: each bool property reads and writes one or more flags on a
 * SettingsStorage instance created in the constructor, then raises a change notification under its
 * own name, so the bound controls and the storage stay in step. The constructor also loads the
 * source-server list for the current solution of the given UpdateItemsVM and picks either the
 * stored server or the first listed one. Read-only properties turn the "Solution" and "Issue"
 * application properties into flags, visibility names and column spans for the view. Any exception
 * in the constructor shows an error dialog and shuts the application down. The ResetDontAsks
 * command resets update modes on the compare objects held by the same UpdateItemsVM.
 */
using CheckForUpdates.Models;
using CheckForUpdates.Utils;
using CheckForUpdates.Views;
using CheckForUpdatesLib;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Forms = System.Windows.Forms;
using WPF = System.Windows;

namespace CheckForUpdates.ViewModels
{
    public class ChangeSettingsVM : VMBase
    {
        /// <summary>
        /// Created in the constructor before SelectedSourceServer is first assigned, because that
        /// setter writes through to it; every flag property also dereferences it.
        /// </summary>
        private SettingsStorage settingsStorage;
        /// <summary>
        /// Shared with the main window; its CurrentSolution selects which locations are read, and
        /// its DatabaseUpdates and SymbolUpdates are used by ResetDontAsksExecute.
        /// </summary>
        private UpdateItemsVM updateItemsVM;
        private string solution;
        private string issue;

        public ChangeSettingsVM(UpdateItemsVM updateItemsVM)
        {
            try
            {
                this.updateItemsVM = updateItemsVM;

                ResetDontAsks = new CRelayCommand(o => ResetDontAsksExecute());

                settingsStorage = new SettingsStorage();

                // Both values come from Application.Properties, and "as String" yields null when a
                // key is absent or is not a string. With null, every IsBelviLixFor property is
                // false, IssueVisibility is "Collapsed" and DiciplineColumnSpan is "2".
                solution = System.Windows.Application.Current.Properties["Solution"] as String;
                issue = System.Windows.Application.Current.Properties["Issue"] as String;

                // Source-palvelimen valikon tiedot
                LocationReader locationReader = new LocationReader();
                // The reader is given the current solution of the shared view model before
                // ReadLocations runs, and the list is taken only after reading.
                locationReader.Program = this.updateItemsVM.CurrentSolution;
                locationReader.ReadLocations();
                Locations = locationReader.GetLocations();
                string tempServer = settingsStorage.SourceServer;
                // Null means no server was stored, so the first location is chosen, and because
                // the setter writes through, that choice is also stored. An empty list makes
                // ElementAt(0) throw, which lands in the catch block below and ends the
                // application.
                if (tempServer == null)
                {
                    SelectedSourceServer = Locations.ElementAt(0);
                }
                else
                {
                    SelectedSourceServer = tempServer;
                }
            }
            catch (Exception e)
            {
                // Trace stays false unless the per-user registry value parses as a Boolean such as
                // "True" or "false"; a missing key, a missing value, a non-string value or
                // unparsable text is swallowed and leaves only the short message.
                bool trace = false;
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Welvidor Oy\CheckForUpdates");
                if (registryKey != null)
                {
                    try
                    {
                        String traceString = (String)registryKey.GetValue("Trace");
                        trace = Boolean.Parse(traceString);
                    }
                    catch (Exception)
                    {
                    }
                }

                String message = e.Message;
                String stackTrace = e.StackTrace;
                String source = e.Source;
                Exception innerException = e.InnerException;
                // Empty rather than null when there is no inner exception, so the trace text below
                // can still be joined.
                String innerMessageString = String.Empty;
                if (innerException != null)
                {
                    innerMessageString = innerException.Message;
                }

                // Top-most so the dialog is not hidden behind other windows; the local time of the
                // failure is written day first, with two spaces before the time.
                ErrorDialogWPF w = new ErrorDialogWPF();
                w.Topmost = true;
                w.AtTextBox.Text = DateTime.Now.ToString("dd.MM.yyyy  HH:mm:ss");
                if (trace)
                {
                    // With trace on, the message, stack trace, source and inner message are joined
                    // with blank-line separators.
                    w.MessagetextBlock.Text = message + "\r\n\n" + stackTrace + "\r\n\n" + source + "\r\n\n" + innerMessageString;
                }
                else
                {
                    w.MessagetextBlock.Text = message;
                }
                // ShowDialog blocks until the user closes the dialog, and only then is the
                // application shut down, leaving this view model partly built.
                w.ShowDialog();
                System.Windows.Application.Current.Shutdown();
            }
        }

        #region Command
        /// <summary>
        /// Bound to the reset control; the lambda ignores its parameter and calls
        /// ResetDontAsksExecute.
        /// </summary>
        public CRelayCommand ResetDontAsks { get; set; }
        #endregion

        /// <summary>
        /// Filled once in the constructor; the value lives in VMBase's expression-keyed store,
        /// which also raises the change notification.
        /// </summary>
        public IList<string> Locations
        {
            get { return PropertyValue(() => Locations); }
            set { SetPropertyValue(() => Locations, value); }
        }

        /// <summary>
        /// Besides the notified value kept in VMBase, every assignment is copied to
        /// settingsStorage.SourceServer, so the storage always holds the last selection, including
        /// the default picked in the constructor.
        /// </summary>
        public string SelectedSourceServer
        {
            get
            {
                return PropertyValue(() => SelectedSourceServer);
            }
            set
            {
                SetPropertyValue(() => SelectedSourceServer, value);
                settingsStorage.SourceServer = value;
            }
        }

        /// <summary>
        /// The flag properties keep no state of their own: each getter reads settingsStorage
        /// directly, and each setter writes first and then notifies under the property name.
        /// </summary>
        public bool Ventilation
        {
            get { return settingsStorage.Ventilation; }
            set
            {
                settingsStorage.Ventilation = value;
                NotifyPropertyChanged("Ventilation");
            }
        }

        public bool HeatingAndPiping
        {
            get { return settingsStorage.HeatingAndPiping; }
            // One check box drives two stored flags, with Sewerage following HeatingAndPiping:
            // true sets both and false clears both. The getter reads only HeatingAndPiping.
            set
            {
                settingsStorage.HeatingAndPiping = value;
                settingsStorage.Sewerage = value;

                NotifyPropertyChanged("HeatingAndPiping");
            }
        }

        public bool Sprinklers
        {
            get { return settingsStorage.Sprinklers; }
            set
            {
                settingsStorage.Sprinklers = value;
                NotifyPropertyChanged("Sprinklers");
            }
        }

        public bool Electrical
        {
            get { return settingsStorage.Electrical; }
            set
            {
                // TeleData and BuildingAutomation get the same value as Electrical; only
                // Electrical is read back, so those two cannot differ from it through this view
                // model.
                settingsStorage.Electrical = value;
                settingsStorage.TeleData = value;
                settingsStorage.BuildingAutomation = value;
                NotifyPropertyChanged("Electrical");
            }
        }

        public bool Room
        {
            get { return settingsStorage.Room; }
            set
            {
                settingsStorage.Room = value;
                NotifyPropertyChanged("Room");
            }
        }

        public bool SystemDesigner
        {
            get { return settingsStorage.SystemDesigner; }
            set
            {
                settingsStorage.SystemDesigner = value;
                NotifyPropertyChanged("SystemDesigner");
            }
        }

        public bool CircuitDesigner
        {
            get { return settingsStorage.CircuitDesigner; }
            set
            {
                settingsStorage.CircuitDesigner = value;
                NotifyPropertyChanged("CircuitDesigner");
            }
        }
        /// <summary>
        /// The A, B and R groups each carry the same four kinds of flag, stored separately for each
        /// suffix.
        /// </summary>
        public bool ProductDatabasesA
        {
            get {
                return settingsStorage.ProductDatabasesA;
            }
            set {
                settingsStorage.ProductDatabasesA = value;
                NotifyPropertyChanged("ProductDatabasesA");
            }
        }

        public bool TwoDDrawingSymbolsA
        {
            get {
                return settingsStorage.TwoDDrawingSymbolsA;
            }
            set {
                settingsStorage.TwoDDrawingSymbolsA = value;
                NotifyPropertyChanged("TwoDDrawingSymbolsA");
            }
        }

        public bool LocalizationsA
        {
            get {
                return settingsStorage.LocalizationsA;
            }
            set {
                settingsStorage.LocalizationsA = value;
                NotifyPropertyChanged("LocalizationsA");
            }
        }

        public bool BelviLixsA
        {
            get {
                return settingsStorage.BelviLixsA;
            }
            set {
                settingsStorage.BelviLixsA = value;
                NotifyPropertyChanged("BelviLixsA");
            }
        }

        public bool ProductDatabasesB
        {
            get {
                return settingsStorage.ProductDatabasesB;
            }
            set {
                settingsStorage.ProductDatabasesB = value;
                NotifyPropertyChanged("ProductDatabasesB");
            }
        }

        public bool TwoDDrawingSymbolsB
        {
            get {
                return settingsStorage.TwoDDrawingSymbolsB;
            }
            set {
                settingsStorage.TwoDDrawingSymbolsB = value;
                NotifyPropertyChanged("TwoDDrawingSymbolsB");
            }
        }

        public bool LocalizationsB
        {
            get {
                return settingsStorage.LocalizationsB;
            }
            set {
                settingsStorage.LocalizationsB = value;
                NotifyPropertyChanged("LocalizationsB");
            }
        }

        public bool BelviLixsB
        {
            get {
                return settingsStorage.BelviLixsB;
            }
            set {
                settingsStorage.BelviLixsB = value;
                NotifyPropertyChanged("BelviLixsB");
            }
        }

        public bool ProductDatabasesR
        {
            get {
                return settingsStorage.ProductDatabasesR;
            }
            set {
                settingsStorage.ProductDatabasesR = value;
                NotifyPropertyChanged("ProductDatabasesR");
            }
        }

        public bool TwoDDrawingSymbolsR
        {
            get {
                return settingsStorage.TwoDDrawingSymbolsR;
            }
            set {
                settingsStorage.TwoDDrawingSymbolsR = value;
                NotifyPropertyChanged("TwoDDrawingSymbolsR");
            }
        }

        public bool LocalizationsR
        {
            get {
                return settingsStorage.LocalizationsR;
            }
            set {
                settingsStorage.LocalizationsR = value;
                NotifyPropertyChanged("LocalizationsR");
            }
        }

        /// <summary>
        /// The binding name is BelviLixUpdatesR, but it stores BelviLixsR. The notified name must
        /// match the property name, not the storage name.
        /// </summary>
        public bool BelviLixUpdatesR
        {
            get {
                return settingsStorage.BelviLixsR;
            }
            set {
                settingsStorage.BelviLixsR = value;
                NotifyPropertyChanged("BelviLixUpdatesR");
            }
        }

        public bool IsBelviLixForAutoCAD
        {
            get
            {
                // Read-only and computed from the solution string read in the constructor, with no
                // change notification. "all_solutions" makes all three of these flags true, one
                // specific code makes exactly one true, and any other value or null makes all
                // three false.
                if (solution == "all_solutions" || solution == "mcaca")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsBelviLixForRevit
        {
            get
            {
                if (solution == "all_solutions" || solution == "mcrev")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsBelviLixForBricsCAD
        {
            get
            {
                if (solution == "all_solutions" || solution == "mcbrx")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        // Diciplines can be changed only when all issues are used
        public String IssueVisibility
        {
            get
            {
                // Returns the name of a Visibility value as a string, which WPF binding converts;
                // only "all_issues" makes the element visible.
                if (issue == "all_issues")
                {
                    return "Visible";
                }
                else
                {
                    return "Collapsed";
                }
            }
        }

        // Diciplines are covered by different amount of columns
        public String DiciplineColumnSpan
        {
            get
            {
                // Paired with IssueVisibility: with "all_issues" the issue element is shown and
                // the disciplines take one column; otherwise the element is collapsed and the
                // disciplines span two.
                if (issue == "all_issues")
                {
                    return "1";
                }
                else
                {
                    return "2";
                }
            }
        }

        private void ResetDontAsksExecute()
        {
            // Each compare object is checked for null on its own, so either one can be reset
            // without the other. UpdateInfo follows ResetUpdateModes so that the shown information
            // is refreshed after the reset.
            if (updateItemsVM.DatabaseUpdates.UpdateCompareDatabases != null)
            {
                updateItemsVM.DatabaseUpdates.UpdateCompareDatabases.ResetUpdateModes();
                updateItemsVM.DatabaseUpdates.UpdateCompareDatabases.UpdateInfo();
            }
            if (updateItemsVM.SymbolUpdates.UpdateCompareSymbols != null)
            {
                updateItemsVM.SymbolUpdates.UpdateCompareSymbols.ResetUpdateModes();
                updateItemsVM.SymbolUpdates.UpdateCompareSymbols.UpdateInfo();
            }
        }
    }
}
