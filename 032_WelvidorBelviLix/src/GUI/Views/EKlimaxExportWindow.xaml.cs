/*
 * Code-behind for a WindowBase dialog whose constructor only loads its XAML markup, leaving
 * behaviour to the markup and the base class.
 */
using System.Windows;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;


namespace Welvidor.BelviLix.GUI.Views
{
    public partial class EKlimaxExportWindow : WindowBase
    {
        public EKlimaxExportWindow()
        {
            InitializeComponent();
        }
    }
}
