using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Information panel of the classification and description windows: details and a second,
    /// hidden details pane.
    /// </summary>
    public partial class InformationPanelUC : UserControl
    {
        public InformationPanelUC()
        {
            InitializeComponent();
        }
    }
}
