/*
 * Code-behind for a window built on CRevFilterableWindow whose constructor only loads the XAML
 * markup, so all behaviour comes from the markup and the base class.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.Views.UserControls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for DescriptionManageWindow.xaml
    /// </summary>
    public partial class DescriptionManageWindow : CRevFilterableWindow
    {
        public DescriptionManageWindow()
        {
            InitializeComponent();
        }
    }
}
