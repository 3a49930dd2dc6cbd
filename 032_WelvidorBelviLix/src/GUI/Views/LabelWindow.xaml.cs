/*
 * Code-behind for a WindowBase window whose constructor only builds its XAML content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class LabelWindow : WindowBase
    {
        public LabelWindow() : base()
        {
            InitializeComponent();
        }
    }
}
