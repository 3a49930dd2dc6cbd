/*
 * Code-behind for a window derived from WindowBase that adds no behaviour of its own: the
 * constructor only calls InitializeComponent to build the XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for GenericDrainageManholeWindow.xaml
    /// </summary>
    public partial class GenericDrainageManholeWindow : WindowBase
    {
        public GenericDrainageManholeWindow() : base()
        {
            InitializeComponent();
        }
    }
}
