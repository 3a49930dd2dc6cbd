// BelviLix element and calculation layer (Welvidor.BelviLix): a list row of a product family, with its preview and 2D symbol images.
using System.Windows.Media;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix
{
    public class CRevProductItemVM : SimpleItemVM<CRevProductFamily>
    {
        protected CRevProductItemVM(string text, CRevProductFamily attachment) : base(text, attachment)
        {
        }

        /// <summary>A row named by the product family, showing the attachment's product.</summary>
        public static CRevProductItemVM create(IRevProductFamily family, CRevProductFamily attachment) => new CRevProductItemVM((family as CRevProductFamily)?.name, attachment);

        public ImageSource Image { get; set; }

        public ImageSource symbolImage { get; set; }

        public ImageSource additionalSymbolImage { get; set; }
    }
}
