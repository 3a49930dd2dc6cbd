using System.Drawing;

namespace QProductBrowse.Properties
{
    /// <summary>
    /// The pictures of the product browser, drawn at first use.
    /// </summary>
    public static class Images
    {
        private static Bitmap noPreview;

        /// <summary>A light grey picture crossed out, shown for products without a picture.</summary>
        public static Bitmap no_preview_available
        {
            get
            {
                if (noPreview != null) return noPreview;
                var bitmap = new Bitmap(64, 64);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.WhiteSmoke);
                    g.DrawRectangle(Pens.LightGray, 0, 0, 63, 63);
                    g.DrawLine(Pens.LightGray, 0, 0, 63, 63);
                    g.DrawLine(Pens.LightGray, 63, 0, 0, 63);
                }
                return noPreview = bitmap;
            }
        }
    }
}
