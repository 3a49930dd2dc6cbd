using System.Drawing;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// One item of a ribbon panel template: its id, its Revit button data and its images (small
    /// and large, each for the dark and the light theme).
    /// </summary>
    public abstract class CRevRibbonItemModel
    {
        protected CRevRibbonItemModel(int id, ButtonData data, Image image16Dark, Image image16Light, Image image32Dark, Image image32Light)
        {
            this.id = id;
            this.data = data;
            this.image16Dark = image16Dark;
            this.image16Light = image16Light;
            this.image32Dark = image32Dark;
            this.image32Light = image32Light;
        }

        public int id { get; }

        public ButtonData data { get; }

        public Image image16Dark { get; }

        public Image image16Light { get; }

        public Image image32Dark { get; }

        public Image image32Light { get; }

        /// <summary>When the item shows on a contextual tab: the selection conditions it needs.</summary>
        public CRevSelectionConditions visibilityConditions { get; } = new CRevSelectionConditions();

        /// <summary>Fills the Revit item made from data (sub-items of a pulldown).</summary>
        internal virtual void fill(RibbonItem item)
        {
        }
    }
}
