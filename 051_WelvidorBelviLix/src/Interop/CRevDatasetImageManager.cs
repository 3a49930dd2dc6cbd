// BelviLix element and calculation layer (Welvidor.BelviLix): the product images of a document (previews and 2D symbols),
// made once and kept until the dataset changes.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Welvidor.BelviLix
{
    public class CRevDatasetImageManager
    {
        private readonly Dictionary<string, ImageSource> m_images = new Dictionary<string, ImageSource>();

        /// <summary>The image of the key, made by the loader on first use (a null image is kept too).</summary>
        public ImageSource image(string key, Func<ImageSource> load)
        {
            if (key == null)
                return null;
            if (!m_images.TryGetValue(key, out var image))
                m_images[key] = image = load();
            return image;
        }

        /// <summary>Drops all images, e.g. after the dataset has changed.</summary>
        public void reset() => m_images.Clear();
    }
}
