/*
 * Main window that lists plugins and their updates through an UpdateItemsVM. The view model is
 * created with this window and an optional PluginLoader, and it serves as the DataContext. The
 * first ContentRendered event starts the update check once, and a negative result closes the
 * window. Column sorting is replaced by a PackageSorter on the plugin collection view. Hyperlink
 * handlers open guides, release notes and other links externally. Download buttons pass their
 * row's model to the view model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Navigation;
using CheckForUpdatesLib;
using System.Security.Policy;
using static BelviLix.PluginManager.PluginManagerWPF.Models.SettingsStorage;
using BelviLix.PluginManager.PluginManagerWPF.Utils;
using BelviLix.PluginManager.PluginManagerWPF.ViewModels;
using BelviLix.PluginManager.PluginManagerWPF.Models;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for UpdateItemsWPF.xaml
    /// </summary>
    public partial class UpdateItemsWPF : System.Windows.Window
    {
        public UpdateItemsWPF() : this(null)
        {

        }
        public UpdateItemsWPF(PluginLoader pluginLoader)
        {
            InitializeComponent();

            updateItemsVM = new UpdateItemsVM(this, pluginLoader);
            // SettingsStorage is assigned before SetUrisForNews runs and before the view model
            // becomes the DataContext.
            updateItemsVM.SettingsStorage = new SettingsStorage();
            updateItemsVM.SetUrisForNews();
            this.DataContext = updateItemsVM;

            updatesCheckedAfterContentRendered = false;

            Assembly executingAssemblyCurrent = System.Reflection.Assembly.GetExecutingAssembly();
            FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(executingAssemblyCurrent.Location);
            // Custom sorting for the plugin grid columns.
            pluginGrid.Sorting += (sender, e) =>
            {
                // Columns with an empty SortMemberPath fall through to the grid's default sorting.
                if (e.Column.SortMemberPath != "")
                {
                    var lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(updateItemsVM.Plugins);

                    // The second argument is true unless the column currently shows Ascending, so
                    // the first click on an unsorted column passes true, and the next click passes
                    // false.
                    lcv.CustomSort = new PackageSorter(e.Column.SortMemberPath, !(e.Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending));

                    // Flips the header arrow by hand: Ascending becomes Descending, and null or
                    // Descending becomes Ascending. e.Handled then stops the grid from applying
                    // its own sort.
                    e.Column.SortDirection = (e.Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending);
                    e.Handled = true;
                }
            };
        }

        private void HyperlinkHelp_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                if (e.Uri == null || !(e.Uri.AbsoluteUri.Length > 0)) return;
                // Links containing ".ashx?" go to a newly created WebBrowser control instead of
                // the external process.
                if (e.Uri.AbsoluteUri.Contains(".ashx?"))
                {
                    var webBrowser = new WebBrowser();
                    webBrowser.Navigate(e.Uri.AbsoluteUri);
                    e.Handled = true;
                }
                else
                {
                    System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
                // Any failure while opening the link shows the localized GuideNotAvailable text.
                MessageBox.Show(LocalString.Get("GuideNotAvailable"));
            }
        }
        private void HyperlinkHelp_RequestNavigate_ReleaseNotes(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                if (e.Uri == null || !(e.Uri.AbsoluteUri.Length > 0)) return;

                // Passes the URI, quoted, to explorer.exe, so it opens with the system's default
                // handler.
                System.Diagnostics.Process.Start("explorer.exe", "\"" + e.Uri.AbsoluteUri + "\"");
                e.Handled = true;
            }
            catch (Exception)
            {
                MessageBox.Show("Release notes not available for selected plugin.", "Release Notes", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Failures are swallowed silently, and the event is marked handled either way.
                System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            }
            catch (Exception)
            {
            }
            e.Handled = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered can fire more than once, and the flag keeps the update check to the
            // first render.
            if (!updatesCheckedAfterContentRendered)
            {
                if (updateItemsVM.CheckUpdates() < 0)
                {
                    // A negative result from CheckUpdates closes the window, but the flag and
                    // selection lines below still run.
                    Close();
                }
                updatesCheckedAfterContentRendered = true;
                // An index of -1 clears any row the grid selected automatically after loading.
                pluginGrid.SelectedIndex = -1;
            }
        }

        private void PluginDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // Each button's DataContext is its grid row's item, so this picks out the plugin for
            // the clicked row.
            PluginLocalizDisplayModel pluginLocalizDisplay = (sender as Button).DataContext as PluginLocalizDisplayModel;

            updateItemsVM.DownloadPlugin(pluginLocalizDisplay);
        }

        private UpdateItemsVM updateItemsVM;
        /// <summary>
        /// Stays false until the first ContentRendered handler has run CheckUpdates.
        /// </summary>
        private bool updatesCheckedAfterContentRendered;
    }
}
