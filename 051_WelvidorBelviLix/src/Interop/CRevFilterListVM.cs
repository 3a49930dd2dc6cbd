// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>An ordered list of options that can be checked and moved.</summary>
    public class CRevFilterListVM : VMBase
    {
        public List<SimpleItemVM> Items
        {
            get { return PropertyValue(() => Items); }
            set { SetPropertyValue(() => Items, value); }
        }

        /// <summary>One unchecked option for each text, in the texts' order.</summary>
        public static CRevFilterListVM genericFilterList(List<string> texts)
            => new CRevFilterListVM { Items = texts.Select(text => new SimpleItemVM(text)).ToList() };

        /// <summary>Tells the view that the items (their order) changed.</summary>
        public void refresh() => NotifyPropertyChanged(() => Items);
    }
}
