using JaldeMex.EAP.Plugin.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using JaldeMex.EAP.Common;
using Xceed.Wpf.Toolkit.PropertyGrid;
using JaldeMex.EAP.Plugin;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using System.Windows.Controls.Primitives;

namespace JaldeMex.EAP.Plugin.Views
{
    /// <summary>
    /// Interaction logic for ErrorsWarninigsView.xaml
    /// </summary>
    public partial class ErrorsWarninigs : UserControl
    {
        public ErrorsWarninigs()
        {
            InitializeComponent();

            this.errorWarningGrid.AutoGeneratingColumn += ErrorWarningGrid_AutoGeneratingColumn;
        }

        private void ErrorWarningGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // A collapsed column takes no space, so a property exposed with an empty header never
            // shows; the header is converted to text with ToString before the check.
            if (String.IsNullOrEmpty(e.Column.Header.ToString()))
            {
                e.Column.Visibility = Visibility.Collapsed;
            }
        }       
    }
}
