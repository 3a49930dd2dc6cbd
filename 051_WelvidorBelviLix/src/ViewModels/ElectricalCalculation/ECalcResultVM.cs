using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    /// <summary>
    /// The messages of one validation, calculation or update of the electrical network.
    /// </summary>
    internal class ECalcResultVM : VMBase
    {
        public ECalcResultVM(List<ECalcResultItemVM> results)
        {
            Items = results;
            ItemsView = new ListCollectionView(results);
        }

        public List<ECalcResultItemVM> Items { get; }

        public ListCollectionView ItemsView { get; }
    }
}
