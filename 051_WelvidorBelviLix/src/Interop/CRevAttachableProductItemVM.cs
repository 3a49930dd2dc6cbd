// BelviLix element and calculation layer (Welvidor.BelviLix): a list row of a host product, with the rows of the products attached to it.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public class CRevAttachableProductItemVM : CRevProductItemVM
    {
        protected CRevAttachableProductItemVM(string text, CRevProductFamily attachment) : base(text, attachment)
        {
        }

        public static new CRevAttachableProductItemVM create(IRevProductFamily family, CRevProductFamily attachment) => new CRevAttachableProductItemVM((family as CRevProductFamily)?.name, attachment);

        public List<CRevProductItemVM> attachedProductItems { get; } = new List<CRevProductItemVM>();

        /// <summary>The attached products' names as the row's third text; the view hears of the change.</summary>
        public void refreshAttachments()
        {
            Text3 = string.Join(", ", attachedProductItems.ConvertAll(i => i.Text1));
            OnPropertyChanged(nameof(attachedProductItems));
        }
    }
}
