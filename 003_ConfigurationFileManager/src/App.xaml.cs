namespace ConfigurationFileManager
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using ConfigurationFileManager.Utils;
    using ConfigurationFileManager.ViewModels;
    using ConfigurationFileManager.ViewModels.Description;
    using ConfigurationFileManager.ViewModels.Solar;
    using ConfigurationFileManager.Views;
    using ConfigurationFileManager.Views.Description;
    using ConfigurationFileManager.Views.Solar;
    using System.Windows.Controls;

    /// <summary>
    /// The Configuration application class
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Current mode of Configuration File Manager
        /// </summary>
        private ApplicationMode mode;

        /// <summary>
        /// Initializes a new instance of the <see cref="App" /> class.
        /// </summary>
        public App()
        {
            this.mode = ApplicationMode.Undefined;
            // The mode starts as Undefined so the first SwitchMode or SwitchToMode call always
            // builds a view, whichever mode it asks for.
            this.ReadRegistrySettings();
            // Runs after the registry read so that a .mcd path given on the command line replaces
            // the remembered one in StartUpDbPath.
            this.HandleCliArguments();
            // The UI culture from the command line is set on this thread before the XAML resources
            // are loaded.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets a current application instance
        /// </summary>
        /// <value>A current application instance</value>
        public static App CurrentApp
        {
            get
            {
                return Application.Current as App;
            }
        }

        /// <summary>
        /// Gets and sets the current startup DB path in registry
        /// </summary>
        /// <value>The db path in registry</value>
        public static string CurrentDbPathInRegistry
        {
            get
            {
                string retValue = string.Empty;
                CRegistry.ReadStringFromRegistry("HKEY_CURRENT_USER\\Software\\Northwind Tools\\ConfigurationFileManager", "configurationFileName", ref retValue);
                return retValue;
            }

            set
            {
                CRegistry.WriteStringToRegistry("HKEY_CURRENT_USER\\Software\\Northwind Tools\\ConfigurationFileManager", "configurationFileName", value);
            }
        }

        /// <summary>
        /// Gets or sets the start up DB path
        /// as a CLI argument
        /// </summary>
        /// <value>The start up DB path</value>
        public static string StartUpDbPath { get; set; }

        /// <summary>
        /// Gets the database tool version 4 digits.
        /// First two digits stand for the version of the program, e.g. 13 = 2013
        /// Second two digits stand for the build revision of this, e.g. 01 = first release
        /// </summary>
        /// <value>The version in 4 digits</value>
        public static string ToolVersion
        {
            get
            {
                return "1301";
            }
        }

        /// <summary>
        /// Gets the name of the application
        /// </summary>
        /// <value>The name of the application</value>
        public static string Name
        {
            get
            {
                return "Configuration File Manager";
            }
        }

        /// <summary>
        /// Locale string method
        /// </summary>
        /// <param name="resourceKey">resource code to search for from localization tables</param>
        /// <returns>Translated string</returns>
        public static string LocalStr(string resourceKey)
        {
            try
            {
                return (string)Application.Current.FindResource(resourceKey);
            }
            catch (System.Windows.ResourceReferenceKeyNotFoundException)
            {
                // A missing key returns "* key *" instead of throwing, so untranslated text shows
                // up in the UI. A resource that is present but is not a string still fails the
                // cast.
                return "* " + resourceKey + " *";
            }
        }
        
        /// <summary>
        /// Switches the application to specific mode (when needed)
        /// </summary>
        /// <param name="fileName">The file to be loaded into this mode</param>
        /// <returns>True if mode was changed</returns>
        public bool SwitchMode(string fileName)
        {
            ApplicationMode targetMode = ApplicationMode.Generic;

            // The extension check is case-sensitive, so ".MCD" opens in Generic mode.
            if (System.IO.Path.GetExtension(fileName) == ".mcd")
            {
                targetMode = ApplicationMode.DescriptionMana;
            }
            else if (System.IO.Path.GetExtension(fileName) == ".mrs")
            {
                targetMode = ApplicationMode.SolarMana;
            }

            // DataBasePath is set only when the mode actually changed. When the file's mode is
            // already active, this returns false and leaves the path to the caller.
            if (this.SwitchToMode(targetMode))
            {
                MainWindow win = Application.Current.MainWindow as MainWindow;
                win.ViewModel.DataBasePath = fileName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switches the UI and viewmodel to another mode
        /// </summary>
        /// <param name="mode">Mode to switch to</param>
        /// <returns>True if switch was made, false if we are already in the required mode</returns>
        public bool SwitchToMode(ApplicationMode mode)
        {
            if (this.mode == mode)
            {
                return false;
            }

            MainWindow win = Application.Current.MainWindow as MainWindow;

            switch (mode)
            {
                case ApplicationMode.Generic:
                    win.ContentHolder.Content = new EmptyWndContainer();
                    // Generic mode gets a new view model on every switch, while Description mode
                    // reuses the shared instance, so its state survives switching away and back.
                    win.DataContext = new CMainVM();
                    break;
                case ApplicationMode.DescriptionMana:
                    win.ContentHolder.Content = new DescriptionWndContainer();
                    win.DataContext = CDescriptionMainVM.Instance;
                    break;
                case ApplicationMode.SolarMana:
                    win.ContentHolder.Content = new SolarWndContainer();
                    win.DataContext = CSolarMainVM.Instance;
                    break;
                default:
                    // The mode field is updated only after a valid switch, so an invalid mode
                    // leaves both the window and the field unchanged.
                    throw new ArgumentException("Invalid mode", "mode");
            }

            this.mode = mode;
            return true;
        }

        /// <summary>
        /// Calls the Run method of the base class, a WPF application. Just adds logging of unhandled exceptions.
        /// </summary>
        /// <returns>Returns the value that is returned by the Run method of the base class.</returns>
        public new int Run()
        {
            try
            {
                return base.Run();
            }
            catch (Exception ex)
            {
                StreamWriter log;
                string logloc;
                logloc = Path.GetTempPath();
                // There is one log file per day in the temp folder, and entries from the same day
                // are appended to it.
                logloc += DateTime.Now.ToString("yyyy-MM-dd") + "_configuration_Manager_err.log";
                //// Create new log file if it not already exist
                log = File.AppendText(logloc);

                log.Write("\r\nLog Entry : ");
                log.WriteLine("{0} / {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                log.WriteLine("  :");
                log.WriteLine("  :{0}", ex.GetType().Namespace + "." + ex.GetType().Name);
                log.WriteLine("  :{0}", ex.Message);
                log.WriteLine(":{0}", ex.StackTrace);
                log.WriteLine("------------------------------------------------------------------------------------");
                log.Close();

                MessageBox.Show("Configuration File Manager must be closed due to unexpected error.", Name, MessageBoxButton.OK, MessageBoxImage.Hand);
                // Rethrows with the original stack trace once the log has been written and the
                // user has been told.
                throw;
            }
        }

        /// <summary>
        /// Check the parent for T type of element
        /// </summary>
        /// <typeparam name="T">Any WPF visual element</typeparam>
        /// <param name="source">Visual element</param>
        /// <returns>T type of element</returns>
        protected static T VisualUpwardSearch<T>(DependencyObject source) where T : DependencyObject
        {
            DependencyObject returnVal = source;

            while (returnVal != null && !(returnVal is T))
            {
                DependencyObject tempReturnVal = null;
                if (returnVal is Visual || returnVal is System.Windows.Media.Media3D.Visual3D)
                {
                    tempReturnVal = VisualTreeHelper.GetParent(returnVal);
                }

                if (tempReturnVal == null)
                {
                    // Content elements such as text runs are not Visuals and have no visual
                    // parent, so the search falls back to the logical tree. The result is null
                    // when no ancestor of type T exists.
                    returnVal = LogicalTreeHelper.GetParent(returnVal);
                }
                else
                {
                    returnVal = tempReturnVal;
                }
            }

            return returnVal as T;
        }

        /// <summary>
        /// Event handler for right clicking on treeview item
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        protected void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                // Right-clicking selects the item under the cursor, so selection-based commands
                // act on the item that was clicked.
                item.IsSelected = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler for double clicking on treeview item
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event arguments</param>
        protected void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.Source is TreeViewItem)
            {
                TreeViewItem tvi = e.Source as TreeViewItem;
                // MouseDoubleClick bubbles through every nested TreeViewItem. Only the selected
                // one acts, and its ancestors see themselves as unselected and return.
                if (tvi == null || !tvi.IsSelected)
                {
                    return;
                }

                if (tvi.DataContext is ITreeItemVM)
                {
                    if ((tvi.DataContext as ITreeItemVM).OnDoubleClick())
                    {
                        // The event is marked handled only when the view model reports that it
                        // consumed the double click.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the localization according to culture info code
        /// </summary>
        /// <param name="cultureInfo">culture info code string</param>
        private void ApplyLocalization(string cultureInfo)
        {
            if (string.IsNullOrEmpty(cultureInfo))
            {
                return;
            }

            // An unknown culture name throws an ArgumentException, which is ignored so the current
            // UI culture stays in place.
            try
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureInfo);
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Reads the command line arguments and parses these for program
        /// </summary>
        private void HandleCliArguments()
        {
            string cultureCode = string.Empty;
            string[] cliArgs = Environment.GetCommandLineArgs();

            foreach (string a in cliArgs)
            {
                // This matches "CI:" anywhere in the argument and then skips four characters, so a
                // prefixed form such as "/CI:de-DE" gives "de-DE".
                if (a.Contains("CI:"))
                {
                    cultureCode = a.Substring(4);
                    this.ApplyLocalization(cultureCode);
                }
                else if (a.Contains(".mcd") && File.Exists(a))
                {
                    StartUpDbPath = a;
                }
            }
        }

        /// <summary>
        /// Reads the registry settings for editor
        /// </summary>
        private void ReadRegistrySettings()
        {
            // Read the start up database path
            string db = CurrentDbPathInRegistry;
            if (!string.IsNullOrEmpty(db))
            {
                StartUpDbPath = db;
            }
        }
    }
}
