using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Dialogs;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// A tab of results in the electrical calculation window (its header in Text1). Closing it
    /// tells the window with a GenericMessage of CloseMode; Delete drops the tab itself.
    /// </summary>
    internal class EcalcResultsTabVM : SimpleItemVM
    {
        public EcalcResultsTabVM(string header) : base(header)
        {
            IsActive = true;
            CloseCommand = new RelayCommand(param =>
            {
                IsActive = false;
                Messenger.Default.Send(new GenericMessage<CloseMode>(this, CloseMode.Delete));
            });
        }

        public ECalcResultVM Result { get; set; }

        public RelayCommand CloseCommand { get; }
    }
}
