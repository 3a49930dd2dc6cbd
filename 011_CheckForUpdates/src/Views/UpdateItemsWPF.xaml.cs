/*
 * Code-behind of the main update window: it creates the UpdateItemsVM, passing itself, sets it as
 * DataContext and forwards user events to it. Two flags order the update checks, so the first
 * check runs once after the content is first rendered and later tab switches run it again. Closing
 * the window or pressing Close shuts the whole application down. The two download buttons share
 * one view-model method, told apart by a Boolean.
 */
using CheckForUpdates.Models;
using CheckForUpdates.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Forms = System.Windows.Forms;

namespace CheckForUpdates.Views
{
    /// <summary>
    /// Interaction logic for UpdateItemsWPF.xaml
    /// </summary>
    public partial class UpdateItemsWPF : Window
    {
        private UpdateItemsVM updateItemsVM;
        /// <summary>
        /// Set by the first SelectionChanged from the TabControl; that first event only sets the
        /// flag and never starts a check.
        /// </summary>
        private bool tabEventFired;
        /// <summary>
        /// Set by ContentRendered after its single check, so tab switches cannot start a check
        /// before the window has shown its content.
        /// </summary>
        private bool updatesCheckedAfterContentRendered;

        public UpdateItemsWPF()
        {   
            this.InitializeComponent();

            updateItemsVM = new UpdateItemsVM(this);
            this.DataContext = updateItemsVM;

            tabEventFired = false;
            updatesCheckedAfterContentRendered = false;

            var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
        
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the Hyperlink's own navigation once the URI has been
            // handed to Process.Start.
            e.Handled = true;
        }

        /// <summary>
        /// SelectionChanged bubbles up from nested selectors such as lists and combo boxes, so
        /// checking e.Source limits the handler to the tab control itself. The first such event
        /// only sets tabEventFired, and each later one after rendering calls CheckUpdates.
        /// </summary>
        private void UpdateItemsTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Vaihetaan vain tabien välillä
            if (e.Source is TabControl)
            {
                // ContentRendered-tapahtuman jälkeen laitetaaan haku käyntiin
                if (tabEventFired && updatesCheckedAfterContentRendered)
                {
                    updateItemsVM.CheckUpdates();
                }
                tabEventFired = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Tarkistetaan onko ContentRendered jo suoritettu
            if (!updatesCheckedAfterContentRendered)
            {
                updateItemsVM.CheckUpdates();
                updatesCheckedAfterContentRendered = true;
            }
        }

        private void BelviLixDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            Button belviLixButton = (sender as Button);
            LocalizationDisplayModel localizationDisplayModel = belviLixButton.DataContext as LocalizationDisplayModel;
            // Both download buttons share one view-model method, and this flag chooses between
            // BelviLix and localization. The row's DataContext is read as a
            // LocalizationDisplayModel in both grids.
            bool downloadBelviLixs = true;
            updateItemsVM.DownloadLocalizationsAndBelviLixs(localizationDisplayModel, downloadBelviLixs);
        }

        private void LocalizationDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            Button localizationButton = (sender as Button);
            LocalizationDisplayModel localizationDisplayModel = localizationButton.DataContext as LocalizationDisplayModel;
            bool downloadBelviLixs = false;
            updateItemsVM.DownloadLocalizationsAndBelviLixs(localizationDisplayModel, downloadBelviLixs);
        }
    }
}
