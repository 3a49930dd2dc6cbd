/*
 * Value converter that picks a width for a ListView's content. It passes the bound width through
 * unless the attached ListView has a scroll viewer whose vertical bar is not hidden; in that case
 * it returns the viewport width. It derives from FrameworkElement only so ListViewObject can be a
 * dependency property set or bound in XAML. Every pass-through path unboxes the input, so the
 * bound value must be a double.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.GUI.Conversion
{
    internal class CRevListViewActualWidthConverter : FrameworkElement, IValueConverter
    {
        #region Private

        public CRevListViewActualWidthConverter() { }

        #endregion

        #region Public

        #region Dependency Properties
        //*****************************************
        //                                        *
        //        Dependency Properties           *
        //                                        *
        //*****************************************

        public static readonly DependencyProperty ListViewObjectProperty =
                DependencyProperty.Register("ListViewObject", typeof(ListView), typeof(CRevListViewActualWidthConverter),
                new UIPropertyMetadata(null));

        public ListView ListViewObject
        {
            get { return (ListView)GetValue(ListViewObjectProperty); }
            set { SetValue(ListViewObjectProperty, value); }
        }
        //******************************************
        //                                         *
        //        END of Dependency Properties     *
        //                                         *
        //******************************************
        #endregion

        public object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            // Without a ListView there is nothing to measure, so the input width is returned
            // unchanged.
            if (ListViewObject == null)
            {
                return (double)o;
            }

            GridView gridView = ListViewObject.View as GridView;
            ScrollViewer scrollViewer = StaticDialogUtils.FindVisualChild<ScrollViewer>(ListViewObject) as ScrollViewer;

            if (scrollViewer == null)
            {
                return (double)o;
            }
            // Only Hidden short-circuits here; Visible and Collapsed both go on to the viewport
            // width.
            if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Hidden)
            {
                return (double)o;
            }
            double width = scrollViewer.ViewportWidth;
            // Viewport width is 0 before the scroll viewer's layout pass, so the items presenter's
            // ActualWidth stands in: a viewport of 0 with a presenter of 380 gives 380.
            if(width == 0.0)
            {
                ItemsPresenter presenter = scrollViewer.Content as ItemsPresenter;
                width = presenter.ActualWidth;
            }
            return width;
        }

        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
