/*
 * Code-behind for a WindowBase window whose constructor only loads its XAML markup.
 */
using System.Windows;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    public partial class SheetSetManager : WindowBase
    {
        public SheetSetManager()
        {
            InitializeComponent();
        }
    }
}
