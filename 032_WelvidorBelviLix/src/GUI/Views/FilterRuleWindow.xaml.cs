/*
 * Code-behind for a window built on WindowBase; the constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for FilterRuleWindow.xaml
    /// </summary>
    public partial class FilterRuleWindow : WindowBase
    {
        public FilterRuleWindow() : base()
        {
            InitializeComponent();
        }
    }
}
