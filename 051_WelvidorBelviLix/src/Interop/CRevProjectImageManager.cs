// BelviLix element and calculation layer (Welvidor.BelviLix): the preview pictures of a document's products, made once for each product and type.
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevProjectImageManager
    {
        private static readonly Size PreviewSize = new Size(256, 256);

        private readonly Dictionary<string, Image> m_images = new Dictionary<string, Image>();

        /// <summary>
        /// The preview of the product (by part type and product id) of the type: the type's own
        /// preview, kept for the next time it is asked for. Null without a type.
        /// </summary>
        public Image loadPreviewImage(int partType, string productId, string variant, bool isBelvilixProduct, FamilySymbol symbol)
        {
            if (symbol == null)
                return null;
            string key = partType + "|" + productId + "|" + variant + "|" + symbol.UniqueId;
            if (!m_images.TryGetValue(key, out Image image))
                m_images[key] = image = symbol.GetPreviewImage(PreviewSize);
            return image;
        }
    }
}
