/*
 * Code-behind for a tabbed dialog that, once loaded, lays out the electrical tab and then
 * reselects the tab that was open when OK was last clicked. The first time any instance lays out,
 * it centres itself on the work area. Two static fields keep this state for the whole process:
 * OkClicked writes selectedIndex, the next Loaded reads it, and initPosition allows centring only
 * once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.GUI.Views
{
    public partial class UpdateParametersWindow : WindowBase
    {
        /// <summary>
        /// Stays 0 until OK is clicked; closing any other way leaves the last saved index.
        /// </summary>
        private static int selectedIndex = 0;
        private static bool initPosition = true;

        public UpdateParametersWindow()
        {
            InitializeComponent();

            Loaded += (a, b) =>
            {
                // needs delegate for high speed computer
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadTabLayout(tabElectrical);
                }));

                // Both calls are queued at the same priority, so they run in order and the saved
                // tab ends up selected; the second is skipped when that tab is the electrical one.
                if ((tabControlSettings.Items.GetItemAt(selectedIndex) is TabItem selectedItem) &&
                    !selectedItem.Name.Equals(tabElectrical.Name))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadTabLayout(selectedItem);
                    }));
                }
            };
        }

        protected override void OkClicked()
        {
            selectedIndex = tabControlSettings.SelectedIndex;
            base.OkClicked();
        }

        /// <summary>
        /// Select the layout and invoke the
        /// initial loadings so the grids and other components
        /// are reserved the right amount of space for the widths
        /// and heights
        /// </summary>
        private void LoadTabLayout(TabItem item)
        {
            if (item != null)
            {
                // Selecting the tab and calling UpdateLayout measures its content now, so
                // ActualWidth and ActualHeight reflect it.
                item.IsSelected = true;
                item.UpdateLayout();

                if (initPosition)
                {
                    // Example: a work area 1920 wide starting at 0 and a window 800 wide give Left
                    // = (1920 - 800) / 2 + 0 = 560.
                    Left = (SystemParameters.WorkArea.Width - ActualWidth) / 2 + SystemParameters.WorkArea.Left;
                    Top = (SystemParameters.WorkArea.Height - ActualHeight) / 2 + SystemParameters.WorkArea.Top;
                    initPosition = false;
                }
            }
        }        
    }
}
