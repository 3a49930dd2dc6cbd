/*
 * Resizes a modeless window around an expander that shows a warning description list, so the
 * window grows when the list opens and shrinks back when it closes. SetExpanded(false) runs once
 * in the constructor, and then the expanded and collapsed handlers call SetExpanded. While the
 * expander is open, every LayoutUpdated pass calls UpdateExpanderHeight to make the expander and
 * list box match their grid row. The collapse branch records the list height, the window height
 * and the data grid height, and the expand branch compares against them to decide whether the
 * stored height can be reused.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// ManageErrorsAndWarningsWindow.xaml
    /// </summary>
    public partial class ManageErrorsAndWarningsWindow : ModelessWindowBase, IRevWindowReady
    {
        /// <summary>
        /// Starts false and becomes true on the first ContentRendered, after which it is never
        /// reset.
        /// </summary>
        public bool IsReady
        {
            get;
            set;
        }

        /// <summary>
        /// Applied as MinHeight: 600 while collapsed and 700 while expanded.
        /// </summary>
        private static readonly double WindowMinHeightCollapsed = 600;
        private static readonly double WindowMinHeightExpanded = 700;

        /// <summary>
        /// Height of the list content alone; the expander adds the 30-unit header on top, giving a
        /// minimum of 130 when open.
        /// </summary>
        private static readonly double DefaultAndMinExpandingHeight = 100;
        private static readonly double ExpanderHeaderHeight = 30;
        private static readonly double GridSplitterHeight = 8; 

        // Magical variables to make re-sizing system work like a charm 
        private double previousExpandingHeigh;
        private double previousWindowActualHeigh;
        private double previousElemListHeigh;
        /// <summary>
        /// Cached total of the fixed rows; see UpdateExpanderHeight for when it is computed.
        /// </summary>
        private double staticPartsHeight;
        /// <summary>
        /// Set by a window resize while collapsed; the next expand then ignores the row's current
        /// height.
        /// </summary>
        private bool sizeChanged;

        public ManageErrorsAndWarningsWindow() : base()
        {
            IsReady = false;
            sizeChanged = false;
            staticPartsHeight = 0;
            previousExpandingHeigh = 0;
            previousWindowActualHeigh = -1;

            InitializeComponent();

            // Starts collapsed, so the header-only heights and the 600 minimum are in place before
            // first display.
            SetExpanded(false);

            LayoutUpdated += OnLayoutChanged;
            ContentRendered += OnContentReady;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Stops the expanded-state resizing once the window starts closing.
            LayoutUpdated -= OnLayoutChanged;
            base.OnClosing(e);
        }

        private void OnWarnDescrExpanded(object sender, RoutedEventArgs e)
        {
            SetExpanded(true);
        }

        private void OnWarnDescrCollapsed(object sender, RoutedEventArgs e)
        {
            SetExpanded(false);
        }

        private void OnWindowSizeChanged(object sender, EventArgs e)
        {
            if (!expander.IsExpanded)
            {
                sizeChanged = true;
            }
        }

        private void OnContentReady(object sender, EventArgs e)
        {
            IsReady = true;
            // One-shot: IsReady is set on the first render only.
            ContentRendered -= OnContentReady;
        }

        private void OnLayoutChanged(object sender, EventArgs e)
        {
            if (expander?.IsExpanded == true)
            {
                UpdateExpanderHeight();
            }
        }

        // Update expander height when window height changes
        private void UpdateExpanderHeight()
        {
            // The constants alone add up to 8 + 6 + 150 = 164, which is over 160, so this sum is
            // taken on the first call only, even if the rows still measure 0.
            if (staticPartsHeight < 160)
            {
                staticPartsHeight = MainGridRow_Level.ActualHeight +
                                    MainGridRow_PcClass.ActualHeight +
                                    MainGridRow_SystemType.ActualHeight +
                                    MainGridRow_WarningFilter.ActualHeight +
                                    MainGridRow_ElemCount.ActualHeight +
                                    GridSplitterHeight +
                                    MainGridRow_Ok.ActualHeight + 6 + 150;
            }
            if (expander.IsExpanded)
            {
                // The row gets whatever space the fixed parts leave, e.g. grid 700 (under its
                // MaxHeight) minus static 400 gives a row cap of 300; it is only written when it
                // differs, so repeated layout passes don't keep rewriting it.
                double Desiredheight = Math.Min(MainGrid.ActualHeight, MainGrid.MaxHeight) - staticPartsHeight;
                if (Math.Abs(Desiredheight - MainGridRow_WarningDescr.MaxHeight) > 0.001)
                {
                    MainGridRow_WarningDescr.MaxHeight = Desiredheight;
                }

                // The expander follows the row only once the row is at least 130, and the list box
                // gets that height less the 30-unit header.
                if (MainGridRow_WarningDescr.ActualHeight >= (DefaultAndMinExpandingHeight + ExpanderHeaderHeight) &&
                    Math.Abs(expander.Height - MainGridRow_WarningDescr.ActualHeight) > 0.001)
                {
                    expander.Height = MainGridRow_WarningDescr.ActualHeight;
                    WarningDescrListBox.Height = expander.Height - ExpanderHeaderHeight;
                }
            }
        }

        private void SetExpanded(bool expanded)
        {
            if (expanded)
            {
                // Falls back to the default 100 when nothing usable was stored, or when the window
                // height moved by more than 1 or the data grid by more than 10 since collapsing,
                // e.g. a user resize.
                if (double.IsNaN(previousExpandingHeigh) ||
                    previousExpandingHeigh < 1 ||
                    Math.Abs(ActualHeight - previousWindowActualHeigh) > 1 ||
                    Math.Abs(ElemsDatagrid.ActualHeight - previousElemListHeigh) > 10)
                {
                    previousExpandingHeigh = DefaultAndMinExpandingHeight;
                }

                // A maximized window keeps its size; otherwise it grows by the list height, e.g.
                // 600 + 100 = 700, never below 700.
                if (WindowState != WindowState.Maximized)
                {
                    double newHeight = Height + previousExpandingHeigh;
                    MinHeight = WindowMinHeightExpanded;
                    Height = (newHeight > WindowMinHeightExpanded) ? newHeight : WindowMinHeightExpanded;
                }

                expander.MinHeight = DefaultAndMinExpandingHeight + ExpanderHeaderHeight;
                // If there was no resize while collapsed and the row already has room for at least
                // 130, adopt the row height; otherwise reset the row to Auto and size from the
                // stored height.
                if (!sizeChanged && MainGridRow_WarningDescr.ActualHeight >= expander.MinHeight)
                {
                    expander.Height = MainGridRow_WarningDescr.ActualHeight;
                    WarningDescrListBox.Height = expander.Height - ExpanderHeaderHeight;
                }
                else
                {
                    MainGridRow_WarningDescr.Height = GridLength.Auto;
                    expander.Height = previousExpandingHeigh + ExpanderHeaderHeight;
                    WarningDescrListBox.Height = previousExpandingHeigh;
                }
                sizeChanged = false;
            }
            else
            {
                // Store the list height only if the expander was open beyond its header.
                if (expander.ActualHeight > ExpanderHeaderHeight)
                {
                    previousExpandingHeigh = expander.ActualHeight - ExpanderHeaderHeight;
                }
                previousElemListHeigh = ElemsDatagrid.ActualHeight;
                if (WindowState != WindowState.Maximized)
                {
                    double newHeight = Height - previousExpandingHeigh;
                    MinHeight = WindowMinHeightCollapsed;
                    // Shrinks by the stored list height, clamped to the 600 minimum.
                    Height = (newHeight > MinHeight) ? newHeight : MinHeight;
                }
                expander.MinHeight = ExpanderHeaderHeight;
                expander.Height = ExpanderHeaderHeight;
                // Capping the row at header height makes the grid row shrink along with the
                // expander.
                MainGridRow_WarningDescr.MaxHeight = ExpanderHeaderHeight;
                previousWindowActualHeigh = ActualHeight;
            }
        }
    }
}
