using System.Collections.Generic;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The system types of one discipline in the system type manager.
    /// </summary>
    public class SystemTypeListVM : VMBase
    {
        public SystemTypeListVM(List<SystemTypeItemVM> systemTypes)
        {
            SystemTypes = systemTypes;
            SystemTypesLcv = new ListCollectionView(systemTypes);
        }

        public List<SystemTypeItemVM> SystemTypes { get; }

        public ListCollectionView SystemTypesLcv { get; }
    }
}
