/*
 * Lets a double-click on a list row confirm the dialog the control sits in, by accepting the
 * owning window's result, running the OK button's command and closing the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.GUI.UserControls
{
  public partial class ItemSelectionUC : UserControl
  {
    public ItemSelectionUC()
    {
      InitializeComponent();
    }

    private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Does nothing if the control is not inside a Window.
      Window selectedWindow = this.FindVisualParent<Window>();
      if (selectedWindow != null)
      {
        selectedWindow.DialogResult = true;
        ButtonOK.Command.Execute(null);
        selectedWindow.Close();
      }
    }
  }
}
