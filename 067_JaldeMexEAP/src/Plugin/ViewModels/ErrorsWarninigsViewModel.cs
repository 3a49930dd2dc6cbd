using System.Collections.Generic;
using System.Collections.ObjectModel;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// The calculation's errors and warnings, one row each in the alarms palette's grid (which binds
    /// to the view model itself).
    /// </summary>
    public class ErrorsWarninigsViewModel : ObservableCollection<NetworkDefect>
    {
        public ErrorsWarninigsViewModel(List<NetworkDefect> networkDefects)
            : base(networkDefects)
        {
        }
    }
}
