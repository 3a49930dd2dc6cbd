/*
 * Code-behind for a window derived from WindowBase that adds no behaviour of its own: the
 * constructor only calls InitializeComponent to build the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.UserControls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for GenericSelectionFilterWindow.xaml
    /// </summary>
    public partial class GenericSelectionFilterWindow : WindowBase
    {
        public GenericSelectionFilterWindow() : base()
        {
            InitializeComponent();
        }
    }
}
