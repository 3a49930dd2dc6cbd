/*
 * Builds a window derived from ModelessWindowBase that requires an IEnterLeaveHandler, exposes it
 * through a privately set property, then loads its XAML content.
 */
namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Interaction logic for BranchToolsWarningTipsWindow.xaml
    /// </summary>
    public partial class BranchToolsWarningTipsWindow : Welvidor.WPFAPI.Views.Utils.ModelessWindowBase
    {
        public BranchToolsWarningTipsWindow(Welvidor.WPFAPI.Views.Interfaces.IEnterLeaveHandler elh)
        {
            // A null handler throws before the property is assigned or any XAML content loads.
            if (elh == null)
            {
                throw new System.ArgumentNullException("elh");
            }

            // The handler is assigned before InitializeComponent, so it is already set while the
            // content loads.
            EnterLeaveHandler = elh;

            InitializeComponent();
        }

        public Welvidor.WPFAPI.Views.Interfaces.IEnterLeaveHandler EnterLeaveHandler { get; private set; }
    }
}
