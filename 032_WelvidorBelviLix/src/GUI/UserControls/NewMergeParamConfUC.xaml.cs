using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Dialog content that CRevUI.SelectDialogContent shows for its view model.
    /// </summary>
    public partial class NewMergeParamConfUC : UserControl
    {
        public NewMergeParamConfUC()
        {
            InitializeComponent();
        }
    }
}
