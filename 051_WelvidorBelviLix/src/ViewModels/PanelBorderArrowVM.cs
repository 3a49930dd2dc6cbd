using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The panel border arrow dialog: the primary and secondary panels (name in Text1, element
    /// unique id in Text2) and the preview of the arrow symbol; the symbol can be chosen only for a
    /// new arrow.
    /// </summary>
    public class PanelBorderArrowVM : WindowVM
    {
        public PanelBorderArrowVM(List<SimpleItemVM> panels, bool canSelectSymbol)
        {
            Panels = panels;
            CanSelectSymbol = canSelectSymbol;
            SelectedPrimaryPanel = panels.FirstOrDefault();
            SelectedSecondaryPanel = panels.FirstOrDefault();
        }

        public List<SimpleItemVM> Panels { get; }

        public bool CanSelectSymbol { get; }

        public SimpleItemVM SelectedPrimaryPanel
        {
            get => PropertyValue(() => SelectedPrimaryPanel);
            set => SetPropertyValue(() => SelectedPrimaryPanel, value);
        }

        public SimpleItemVM SelectedSecondaryPanel
        {
            get => PropertyValue(() => SelectedSecondaryPanel);
            set => SetPropertyValue(() => SelectedSecondaryPanel, value);
        }

        public Image PreviewImage
        {
            get => PropertyValue(() => PreviewImage);
            set => SetPropertyValue(() => PreviewImage, value);
        }
    }
}
