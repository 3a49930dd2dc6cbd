/*
 * Holds one push button's ribbon data and icons and passes everything to the shared item base; the
 * four-image constructors take separate dark and light images, while the others use the same 16-
 * and 32-pixel image for both themes.
 */
using System.Drawing;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A push button of a ribbon panel template, bound to its command class by the button data.
    /// </summary>
    public class CRevRibbonButtonModel : CRevRibbonItemModel
    {
        public CRevRibbonButtonModel(int id, ButtonData data, Image image16, Image image32)
            : base(id, data, image16, image16, image32, image32)
        {
        }

        public CRevRibbonButtonModel(int id, ButtonData data, Image image16Dark, Image image16Light, Image image32Dark, Image image32Light)
            : base(id, data, image16Dark, image16Light, image32Dark, image32Light)
        {
        }

        public CRevRibbonButtonModel(CommandId id, ButtonData data, Image image16, Image image32)
            : this((int)id, data, image16, image32)
        {
        }

        public CRevRibbonButtonModel(CommandId id, ButtonData data, Image image16Dark, Image image16Light, Image image32Dark, Image image32Light)
            : this((int)id, data, image16Dark, image16Light, image32Dark, image32Light)
        {
        }

        /// <summary>
        /// The cast throws an InvalidCastException when the model was built from a ButtonData that
        /// isn't a PushButtonData.
        /// </summary>
        public PushButtonData pushButtonData => (PushButtonData)data;
    }
}
