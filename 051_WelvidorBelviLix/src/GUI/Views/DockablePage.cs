using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The page shown in the add-in's dockable pane; its content is the active view of the pane's
    /// view model.
    /// </summary>
    public class DockablePage : Page
    {
    }
}
