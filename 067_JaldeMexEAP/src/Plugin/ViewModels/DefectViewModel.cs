using System.Collections.ObjectModel;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// The network defects shown in the defects palette.
    /// </summary>
    public class DefectViewModel : BaseViewModel
    {
        public DefectViewModel()
        {
            Defects = new ObservableCollection<Defect>();
        }

        public ObservableCollection<Defect> Defects { get; private set; }
    }
}
