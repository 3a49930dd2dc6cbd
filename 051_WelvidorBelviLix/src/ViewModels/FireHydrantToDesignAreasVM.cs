using System.Collections.ObjectModel;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The design areas of a sprinkler system (name in Text1, level in Text2); the selected ones
    /// are linked to the fire hydrants.
    /// </summary>
    public class FireHydrantToDesignAreasVM : WindowVM
    {
        public ObservableCollection<SimpleItemVM> ItemList { get; } = new ObservableCollection<SimpleItemVM>();
    }
}
