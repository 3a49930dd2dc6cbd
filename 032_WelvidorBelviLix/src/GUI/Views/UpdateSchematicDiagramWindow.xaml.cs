/*
 * Turns a left double-click on an item in either list of a modeless window into a zoom request on
 * the DataContext. The changed-elements list calls ZoomToChangedElement, and the errors list calls
 * ZoomToErrorElement, passing the clicked source's Content. Because the calls go through dynamic,
 * the method names are bound at runtime, and a DataContext without them throws when a user
 * double-clicks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for UpdateSchematicDiagramWindow.xaml
    /// </summary>
    public partial class UpdateSchematicDiagramWindow : ModelessWindowBase
    {
        public UpdateSchematicDiagramWindow() : base()
        {
            InitializeComponent();
        }

        private void ChangedItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the handler's sender is a ListViewItem and the left button was used;
            // other clicks do nothing.
            if (sender is ListViewItem)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    ((dynamic)DataContext).ZoomToChangedElement(((dynamic)e.Source).Content);
                }
            }
        }

        private void ErrorItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListViewItem)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    ((dynamic)DataContext).ZoomToErrorElement(((dynamic)e.Source).Content);
                }
            }
        }
    }
}
