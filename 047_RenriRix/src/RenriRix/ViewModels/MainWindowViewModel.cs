/*
 * Drives the main MetroWindow's title-bar buttons, info popup and closing behaviour, on top of a
 * navigation base that gets its NavigationService from the view's active-view container. The back,
 * settings and help button visibilities are computed on each read from ActiveViewKey,
 * configuration features and endpoint URLs, and bindings re-read them when OnPropertyChanged(null)
 * is raised. The constructor creates six RelayCommands; after a navigation or a button toggle,
 * CanExecuteChanged is raised for every RelayCommand property found by reflection. Closing goes
 * through a one-shot closing action: callers set it with SetNextClosingAction, and it resets to
 * the default as soon as the Closing handler reads it.
 */
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Factories;
using RenriRix.Handlers;
using RenriRix.Utils;
using RenriRix.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Window = MahApps.Metro.Controls.MetroWindow;

namespace RenriRix.ViewModels
{
    public class MainWindowViewModel : ViewModelWithNavigationBase
    {
        /// <summary>
        /// This is the value nextClosingAction returns to after each read. HIDE cancels the close
        /// and only hides the window.
        /// </summary>
        private static ClosingActionType defaultWindowClosingAction = ClosingActionType.HIDE;


        /// <summary>
        /// This shared starting state seeds WindowButtonsMaximized and
        /// AdditionalButtonsGridVisibility when each instance is constructed.
        /// </summary>
        public static bool WindowButtonsMaximizedInitialValue = true;
        /// <summary>
        /// The tooltip texts are read from Resources on every get, so they follow the current
        /// resource culture.
        /// </summary>
        public static string WindowMaximizeButtonsTooltip => Resources.WindowShowButtons;
        public static string WindowMinimizeButtonsTooltip => Resources.WindowHideButtons;
        public static string WindowSettingsTooltip => Resources.WindowSettings;
        public static string WindowBackTooltip => Resources.WindowBack;
        public static string WindowAboutTooltip => Resources.WindowAbout;
        public static string WindowHelpTooltip => Resources.WindowHelp;

        

        /// <summary>
        /// This auto-property raises no change notification of its own. The button commands call
        /// OnPropertyChanged(null) after setting it so that the dependent visibilities are re-read.
        /// </summary>
        public bool WindowButtonsMaximized { get; set; } = WindowButtonsMaximizedInitialValue;
        
        /// <summary>
        /// This is true once SettingsMenuManager holds an instance.
        /// </summary>
        private bool SettingsInitialzied => SettingsMenuManager.Instance != null;
        private bool SettingsFeatureIsEnabled
        {
            get
            {
                // When the configuration runs on fallback values, the settings feature counts as
                // off and the feature list is not consulted.
                if (ConfigManager.Loader.UseConfigFallbackValues)
                    return false;

                FeatureData settingsFeature = ConfigManager.Feature.GetFeature("DalneNexSettingsBeta");
                // The property pattern gives false when GetFeature returns null or the feature is
                // disabled or hidden.
                return settingsFeature is { IsEnabled: true, IsVisible: true };
            }
        }
        /// <summary>
        /// The settings button needs the feature on and settings initialized. It also hides while
        /// the Settings or MultiInsert view is already active.
        /// </summary>
        private bool ShowSettingsButton => SettingsFeatureIsEnabled
                                           && SettingsInitialzied
                                           && ActiveViewKey != AppView.Settings.ToString()
                                           && ActiveViewKey != AppView.MultiInsert.ToString();

        /// <summary>
        /// This starts consistent with WindowButtonsMaximized. Afterwards the two are kept in step
        /// only by the maximize and minimize commands.
        /// </summary>
        public Visibility AdditionalButtonsGridVisibility { get; set; } = WindowButtonsMaximizedInitialValue ? Visibility.Visible : Visibility.Collapsed;
        public Visibility WindowAboutButtonVisibility => Visibility.Visible;
        public Visibility WindowHelpButtonVisibility
        {
            get
            {
                try
                {
                    // The help URL key depends on the active view. WebBrowser keeps the general
                    // help key, three other views map to their own keys, and any other view
                    // collapses the button at once.
                    DalneNexUrl var = DalneNexUrl.DalneNexHelp;
                    if (ActiveViewKey == AppView.WebBrowser.ToString()) {}
                    else if (ActiveViewKey == AppView.Settings.ToString())
                        var = DalneNexUrl.DalneNexSettingsHelp;
                    else if (ActiveViewKey == AppView.MultiInsert.ToString())
                        var = DalneNexUrl.DalneNexMultiInsertHelp;
                    else if (ActiveViewKey == AppView.TalleLorHelp.ToString())
                        var = DalneNexUrl.TalleLorHelp;
                    else
                        return Visibility.Collapsed;

                    Uri uri;
                    string url = ConfigManager.Endpoint.GetUrl(var);
                    // The button shows only when the configured URL parses as a relative or
                    // absolute Uri. A null URL makes TryCreate return false and falls through to
                    // Collapsed.
                    if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
                        return Visibility.Visible;
                }
                catch (Exception ex)
                {
                    // Configuration errors are logged and the button collapses, so the binding
                    // still gets a value.
                    ErrorHandler.LogError(ex);
                }
                return Visibility.Collapsed;
            }
        }
        public Visibility WindowSettingsButtonVisibility => ShowSettingsButton ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// CanGoBack comes from the navigation base, so the button appears as soon as the journal
        /// has a previous entry.
        /// </summary>
        public Visibility WindowBackButtonVisibility => CanGoBack ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// The expand and collapse toggles are opposites, so exactly one of them shows at a time.
        /// </summary>
        public Visibility MaximizeWindowButtonsVisibility => WindowButtonsMaximized ? Visibility.Collapsed : Visibility.Visible;
        public Visibility MinimizeWindowButtonsVisibility => WindowButtonsMaximized ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// This is a one-shot read: it returns the pending action and resets it to the default. A
        /// value set by SetNextClosingAction therefore applies to one close only. Before any set or
        /// clear, the field holds the enum's zero value.
        /// </summary>
        private ClosingActionType WindowClosingAction
        {
            get
            {
                ClosingActionType toReturn = nextClosingAction;
                ClearNextClosingAction();
                return toReturn;
            }
        }

        /// <summary>
        /// Call this before closing the window to choose how the next Closing event is handled.
        /// </summary>
        internal void SetNextClosingAction(ClosingActionType action)
        {
            nextClosingAction = action;
        }
        internal void ClearNextClosingAction()
        {
            nextClosingAction = defaultWindowClosingAction;
        }

        private MainWindowView View { get; set; }
        private SettingsView SettingsView { get; set; }
        /// <summary>
        /// This stays null until a Settings page is registered through SetOrAddView.
        /// </summary>
        private SettingsViewModel SettingsViewModel => this.SettingsView?.ViewModel;
        private WebBrowserView BrowserView { get; set; }
        private ClosingActionType nextClosingAction;
        
        /// <summary>
        /// A null view or container gives the base a null NavigationService, which the Navigator
        /// check tolerates. However, view itself must not be null, because Closing is subscribed on
        /// it at the end.
        /// </summary>
        public MainWindowViewModel(Dispatcher dispatcher, MainWindowView view) : base(dispatcher, view?.ActiveViewContrainer?.NavigationService)
        {
            View = view;
            if (Navigator != null)
            {
                Navigator.Navigated += NavigatorOnNavigated;
            }

            MaximizeButtonsCommand = new RelayCommand(MaximizeButtonsCanExecute, MaximizeButtonsExecute);
            MinimizeButtonsCommand = new RelayCommand(MinimizeButtonsCanExecute, MinimizeButtonsExecute);
            BackCommand = new RelayCommand(BackCanExecute, BackExecute);
            SettingsCommand = new RelayCommand(SettingsCanExecute, SettingsExecute);
            AboutCommand = new RelayCommand(AboutCanExecute, AboutExecute);
            HelpCommand = new RelayCommand(HelpCanExecute, HelpExecute);

            // The exit hook goes to the WPF Application when one exists, and otherwise to process
            // exit of the current AppDomain.
            if (System.Windows.Application.Current != null)
                System.Windows.Application.Current.Exit += OnExit;
            else
                System.AppDomain.CurrentDomain.ProcessExit += CurrentDomainOnProcessExit;

            View.Closing += WindowOnClosing;
        }

        /// <summary>
        /// This makes the process's main window the parent of this window through WindowUtil.
        /// Failures are logged as warnings and swallowed, so callers continue without an owner.
        /// </summary>
        internal void TryInitOwner()
        {
            try
            {
                ErrorHandler.LogError("Attempting to set parent for Connect's main window.", ErrorLevel.INFO);
                WindowUtil.SetParentWindowHandle(View, WindowUtil.GetProcessMainWindow());
                ErrorHandler.LogError("Main window parent set successful.", ErrorLevel.INFO);
            }
            catch (Exception e)
            {
                ErrorHandler.LogError("Failed to initialize the owner of the window. " + e.ToString(), ErrorLevel.WARNING);
            }
        }
        /// <summary>
        /// This undoes TryInitOwner's parent link with the same log-and-swallow handling.
        /// </summary>
        internal void TryClearOwner()
        {
            try
            {
                ErrorHandler.LogError("Attempting to clear parent for Connect's main window.", ErrorLevel.INFO);
                WindowUtil.ClearParentWindowHandle(View);
                ErrorHandler.LogError("Main window parent cleared successfully.", ErrorLevel.INFO);
            }
            catch (Exception e)
            {
                ErrorHandler.LogError("Failed to clear the owner of the window. " + e.ToString(), ErrorLevel.WARNING);
            }
        }


        public void SetOrAddView(AppView key, Page view)
        {
            SetOrAddView(key.ToString(), view);
        }
        /// <summary>
        /// Besides registering the page in the base, this keeps typed references to the browser and
        /// settings pages. The `as` cast leaves the field null if the page has a different type.
        /// </summary>
        public override void SetOrAddView(string key, Page view)
        {
            base.SetOrAddView(key, view);
            if (key == AppView.WebBrowser.ToString())
                BrowserView = view as WebBrowserView;
            else if (key == AppView.Settings.ToString())
                SettingsView = view as SettingsView;
        }



        /// <summary>
        /// This lock serializes updates to the shared info label and popup.
        /// </summary>
        private readonly object lockShowMessage = new object();
        public void ShowMessage(string msg, ErrorLevel lvl = ErrorLevel.INFO)
        {
            // Dispatcher.Invoke runs synchronously on the UI thread, so a background caller blocks
            // until the popup has been updated.
            Dispatcher.Invoke(delegate
            {
                lock (lockShowMessage)
                {
                    // Each level maps to a background brush. An undefined enum value throws
                    // ArgumentOutOfRangeException inside the Invoke, which reaches the caller.
                    switch (lvl)
                    {
                        case ErrorLevel.FATAL:
                            View.InfoLabel.Background = Brushes.Red;
                            break;
                        case ErrorLevel.ERROR:
                            View.InfoLabel.Background = Brushes.LightCoral;
                            break;
                        case ErrorLevel.WARNING:
                            View.InfoLabel.Background = Brushes.Orange;
                            break;
                        case ErrorLevel.INFO:
                            View.InfoLabel.Background = Brushes.LightBlue;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(lvl), lvl, null);
                    }

                    View.InfoLabel.Content = msg;
                    View.InfoLabel.Width = View.Window.ActualWidth;

                    // The popup strip spans the window width and sits 30 px plus the label height
                    // above the bottom. For example, a window 600 high with a label 40 high puts
                    // the top at 600 - 30 - 40 = 530.
                    View.InfoPopup.PlacementRectangle = new Rect(new Point(0, View.Window.ActualHeight - 30 - View.InfoLabel.Height), new Size(View.Window.ActualWidth, View.InfoLabel.Height));

                    // The popup opens only while the window is visible. Otherwise any open popup
                    // is closed.
                    if (View.IsVisible) View.InfoPopup.IsOpen = true;
                    else View.InfoPopup.IsOpen = false;
                }
            });
        }

        /// <summary>
        /// A navigation can change CanGoBack and ActiveViewKey, so the CanExecute state of every
        /// command is re-queried.
        /// </summary>
        private void NavigatorOnNavigated(object sender, NavigationEventArgs navigationEventArgs)
        {
            RaiseCanExecuteChangedForAllCommands();
        }

        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
            }
        }

        /// <summary>
        /// The window closes only on an unhandled Escape while it is visible, active, and its close
        /// button is both enabled and shown. Close still passes through WindowOnClosing, so the
        /// pending closing action decides the outcome.
        /// </summary>
        private void OnEscDownHandler(object sender, KeyEventArgs e)
        {
            if (!e.Handled && e.Key == Key.Escape && View.IsVisible && View.IsActive && View.IsCloseButtonEnabled && View.ShowCloseButton)
            {
                View.Close();
            }
        }

        private void WindowOnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            // Reading this property consumes the pending action and resets it to the default.
            ClosingActionType closingAction = this.WindowClosingAction;
            ErrorHandler.LogError(string.Format("Connect main window is closing (closing action type = {0}).", closingAction), ErrorLevel.INFO);

            switch (closingAction)
            {
                // KEEPOPEN cancels the close and hides and then shows the window again.
                case ClosingActionType.KEEPOPEN:
                    ErrorHandler.LogError("Keeping main window open.", ErrorLevel.INFO);
                    cancelEventArgs.Cancel = true;

                    View.Window.Hide();
                    View.Window.Show();
                    break;

                // HIDE cancels the close and leaves the window hidden, so this instance and its
                // view keep their state for a later Show.
                case ClosingActionType.HIDE:
                    ErrorHandler.LogError("Hiding main window.", ErrorLevel.INFO);
                    cancelEventArgs.Cancel = true;
                    View.Window.Hide();
                    break;

                // CLOSE leaves Cancel false, so the close proceeds.
                case ClosingActionType.CLOSE:
                    ErrorHandler.LogError("Closing main window.", ErrorLevel.INFO);
                    break;

                default:
                    // Any other enum value throws out of the Closing handler.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void CurrentDomainOnProcessExit(Object sender, EventArgs eventArgs)
        {
            
        }

        private static void OnExit(object sender, ExitEventArgs exitEventArgs)
        {
            
        }

        private List<RelayCommand> relayCommands;
        /// <summary>
        /// This reflects over the public properties of the runtime type whose declared type is
        /// exactly RelayCommand, reads each value from this instance and drops nulls.
        /// </summary>
        private List<RelayCommand> GetRelayCommands()
        {
            return
                GetType()
                    .GetProperties()
                    .Where(p => p.PropertyType == typeof(RelayCommand))
                    .ToList()
                    .ConvertAll(p => p.GetValue(this) as RelayCommand)
                    .Where(p => p != null)
                    .ToList();
        }
        private void RaiseCanExecuteChangedForAllCommands()
        {
            // The list is built on first use and cached. The command properties are get-only and
            // assigned in the constructor, so the cached list matches them.
            if (this.relayCommands == null)
                relayCommands = GetRelayCommands();

            foreach (RelayCommand var in relayCommands)
            {
                //Get RelayCommands properties and raise CanExectuteChanged for them.
                var.RaiseCanExecuteChanged();
            }
        }

        //Main window command: maximize window buttons
        private void MaximizeButtonsExecute(object parameter)
        {
            // Neither property notifies on its own, hence the OnPropertyChanged(null) below.
            this.AdditionalButtonsGridVisibility = Visibility.Visible;
            this.WindowButtonsMaximized = true;

            //Propertychangedevent(null) is important for WindowBackButton visibility since it won't be able to detect this.WindowButtonsMaximized has changed.
            OnPropertyChanged(null);

            // The CanExecute of maximize and minimize depends on WindowButtonsMaximized, which
            // just flipped.
            this.RaiseCanExecuteChangedForAllCommands();
        }
        private bool MaximizeButtonsCanExecute(object parameter) => !WindowButtonsMaximized;
        public RelayCommand MaximizeButtonsCommand { get; }



        //Main window command: hide window buttons
        private void MinimizeButtonsExecute(object parameter)
        {
            this.AdditionalButtonsGridVisibility = Visibility.Collapsed;
            this.WindowButtonsMaximized = false;

            //Propertychangedevent(null) is important for WindowBackButton visibility since it won't be able to detect this.WindowButtonsMaximized has changed.
            OnPropertyChanged(null);

            this.RaiseCanExecuteChangedForAllCommands();
        }
        private bool MinimizeButtonsCanExecute(object parameter) => this.WindowButtonsMaximized;
        public RelayCommand MinimizeButtonsCommand { get; }


        private void BackExecute(object parameter)
        {
            // Back, settings, about and help do nothing while the buttons are collapsed, even when
            // invoked.
            if (!WindowButtonsMaximized)
                return;

            NavigateBackward();
            RaiseCanExecuteChangedForAllCommands();
        }
        private bool BackCanExecute(object parameter) => CanGoBack;
        public RelayCommand BackCommand { get; }

        private void SettingsExecute(object parameter)
        {
            if (!WindowButtonsMaximized)
                return;

            // The settings page is first switched to its Proxy subview, then the main frame
            // navigates to Settings. The null-conditional skips the subview step until a settings
            // page is registered.
            this.SettingsViewModel?.Navigate(SettingsSubView.Proxy);
            this.TryNavigate(AppView.Settings);
        }
        /// <summary>
        /// This is always executable; WindowSettingsButtonVisibility alone controls whether the
        /// button can be reached.
        /// </summary>
        private bool SettingsCanExecute(object parameter) => true;
        public RelayCommand SettingsCommand { get; }

        private void AboutExecute(object parameter)
        {
            if (!WindowButtonsMaximized)
                return;

            try
            {
                AboutBoxManager.ShowAboutDialogFromFrame();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(e);
            }
        }
        private bool AboutCanExecute(object parameter) => true;
        public RelayCommand AboutCommand { get; }

        private void HelpExecute(object parameter)
        {
            if (!WindowButtonsMaximized)
                return;

            try
            {
                // With no network connection, a warning exception is thrown and handled by
                // ErrorHandler in the catch below.
                if (!InternetUtils.HasNetworkConnection())
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.WarningNoInternet);



                string url;
                // Settings and MultiInsert have fixed help keys. Every other view uses the help
                // URL of the browser's current feature key, or none when that key is empty.
                if (ActiveViewKey == AppView.Settings.ToString())
                    url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexSettingsHelp.ToString());
                else if (ActiveViewKey == AppView.MultiInsert.ToString())
                    url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexMultiInsertHelp.ToString());
                else
                {
                    string featureKey = BrowserManager.Instance.CurrentFeatureKey;
                    if (!string.IsNullOrEmpty(featureKey))
                        url = ConfigManager.Endpoint.GetFeatureHelpUrl(featureKey);
                    else
                        url = null;
                }

                // A null or empty URL from any branch falls back to the default help URL.
                url = string.IsNullOrEmpty(url) ? ConfigManager.Endpoint.GetDefaultHelpUrl() : url;
                WebBrowserUtils.TryLaunchInDefaultBrowser(url, ControllerFeatureHandler.ControllerHelpFeature);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(e);
            }
        }
        private bool HelpCanExecute(object parameter) => true;
        public RelayCommand HelpCommand { get; }
    }
}
