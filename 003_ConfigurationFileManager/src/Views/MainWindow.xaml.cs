/*
 * Connects the main window to its view models by watching their property changes. When a view
 * model raises a request flag, the window shows the matching file dialog, message box or edit
 * window and writes the answer back to it. On every data context change, subscriptions move from
 * the old context to the new one. These cover the main view model, its tree and the tree's edit
 * dialog, as they exist at that moment.
 */
using System.ComponentModel;
using System.Windows;
using Microsoft.Win32;

using ConfigurationFileManager.Utils;
using ConfigurationFileManager.ViewModels;
using ConfigurationFileManager.ViewModels.Solar;
using ConfigurationFileManager.Views.Solar;

namespace ConfigurationFileManager.Views
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml. It holds the view of the current mode in
  /// ContentHolder and answers the view model's requests for file dialogs and message boxes.
  /// </summary>
  public partial class MainWindow : Window
  {
    private const string FileFilter = "Description files (*.mcd)|*.mcd|Solar code files (*.mrs)|*.mrs";

    public MainWindow()
    {
      InitializeComponent();
    }

    public CMainVM ViewModel
    {
      get { return this.DataContext as CMainVM; }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // The generic mode is set before any start-up path is handed to the view model.
      App.CurrentApp.SwitchToMode(ApplicationMode.Generic);
      // The file from the command line or the registry opens in the mode its extension needs.
      if (!string.IsNullOrEmpty(App.StartUpDbPath))
      {
        this.ViewModel.DataBasePath = App.StartUpDbPath;
      }
    }

    private void OnClosing(object sender, CancelEventArgs e)
    {
      IConfirmOnExit vm = this.DataContext as IConfirmOnExit;
      // Closing is cancelled only when the data context confirms on exit and ConfirmOnCancel
      // returns false; other view models let the window close at once.
      e.Cancel = vm != null && !vm.ConfirmOnCancel();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      CMainVM old = e.OldValue as CMainVM;
      if (old != null)
      {
        // Handlers are taken off the old context first, so a replaced view model no longer opens
        // dialogs on this window.
        old.PropertyChanged -= this.OnViewModelPropertyChanged;
        if (old.TreeVM != null) old.TreeVM.PropertyChanged -= this.OnTreePropertyChanged;
        if (old.TreeVM != null && old.TreeVM.EditVM != null) old.TreeVM.EditVM.PropertyChanged -= this.OnDialogPropertyChanged;
      }

      if (this.ViewModel != null)
      {
        this.ViewModel.PropertyChanged += this.OnViewModelPropertyChanged;
        if (this.ViewModel.TreeVM != null) this.ViewModel.TreeVM.PropertyChanged += this.OnTreePropertyChanged;
        if (this.ViewModel.TreeVM != null && this.ViewModel.TreeVM.EditVM != null) this.ViewModel.TreeVM.EditVM.PropertyChanged += this.OnDialogPropertyChanged;
      }
    }

    private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      CMainVM vm = (CMainVM)sender;
      // A request is acted on only when its flag turns true, so a reset to false opens nothing.
      if (e.PropertyName == "ShowBrowse" && vm.ShowBrowse)
      {
        // FilterIndex is 1-based, so 3 selects the appended entry that lists both extensions.
        OpenFileDialog dlg = new OpenFileDialog { Filter = FileFilter + "|All (*.mcd;*.mrs)|*.mcd;*.mrs", FilterIndex = 3 };
        if (dlg.ShowDialog(this) == true)
        {
          vm.DataBasePath = dlg.FileName;
        }
      }
      else if (e.PropertyName == "ShowSaveAs" && vm.ShowSaveAs)
      {
        // The dialog starts on the solar type for a solar view model and on description files
        // otherwise.
        SaveFileDialog dlg = new SaveFileDialog { Filter = FileFilter, FilterIndex = vm is CSolarMainVM ? 2 : 1 };
        bool ok = dlg.ShowDialog(this) == true;
        // The file name is written even on cancel; DlgCancelled tells the view model whether to
        // use it.
        vm.SaveAsFileName = dlg.FileName;
        vm.DlgCancelled = !ok;
      }
      else if (e.PropertyName == "ShowReadError" && vm.ShowReadError)
      {
        MessageBox.Show(this, App.LocalStr("Message_DbOpenFail"), App.Name, MessageBoxButton.OK, MessageBoxImage.Error);
        // The flag is reset after the message, so a later read error can raise it again.
        vm.ShowReadError = false;
      }
    }

    private void OnTreePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      CContentTreeVM tree = (CContentTreeVM)sender;
      if (e.PropertyName == "ShowRemoveConfirm" && tree.ShowRemoveConfirm)
      {
        // MessageBox.Show blocks, so the answer is on the tree view model by the time its property
        // change returns.
        tree.MsgBoxResult = MessageBox.Show(this, App.LocalStr("Message_RemoveWithChildren"), App.Name,
                                            MessageBoxButton.YesNo, MessageBoxImage.Question);
      }
    }

    /// <summary>
    /// The solar tree opens its edit dialog by setting IsOpen and reads the result right after,
    /// so the dialog is shown modally here; OK and Cancel close it through the view model.
    /// </summary>
    private void OnDialogPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      CModalDlgVM dlg = sender as CModalDlgVM;
      if (dlg == null || e.PropertyName != "IsOpen")
      {
        return;
      }

      if (dlg.IsOpen)
      {
        dlg.HostWindow = new Window { Title = dlg.Tittle, Content = new SolarEdit(), DataContext = dlg, Owner = this,
                                      SizeToContent = SizeToContent.WidthAndHeight };
        // When the user closes the window while IsOpen is still true, HostWindow is cleared before
        // CloseCommand runs. The IsOpen change that follows then finds no host to close a second
        // time.
        dlg.HostWindow.Closed += (s, a) => { if (dlg.IsOpen) { dlg.HostWindow = null; dlg.CloseCommand.Execute(null); } };
        // ShowDialog blocks until the window closes, so the change that opened it returns only
        // after the dialog is done.
        dlg.HostWindow.ShowDialog();
      }
      else if (dlg.HostWindow != null)
      {
        Window host = dlg.HostWindow;
        // HostWindow is cleared before Close, and IsOpen is already false, so the Closed handler
        // does nothing more.
        dlg.HostWindow = null;
        host.Close();
      }
    }
  }
}
