using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls.Ecodial
{
    /// <summary>
    /// Dialog content that CRevUI.SelectDialogContent shows for its view model.
    /// </summary>
    public partial class ProjectPropertiesUC : UserControl
    {
        public ProjectPropertiesUC()
        {
            InitializeComponent();
        }
    }
}
