using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Dialog listing items with a check box each; the checked items are the active ones.
    /// </summary>
    public class CRevItemCheckDlgVM : ModalDlgVM
    {
        public CRevItemCheckDlgVM(List<SimpleItemVM> items)
        {
            Items = items;
        }

        public List<SimpleItemVM> Items { get; private set; }
    }
}
