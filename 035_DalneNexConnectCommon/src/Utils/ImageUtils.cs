/*
 * Downloads an image from a URL into a bitmap and rescales bitmaps to fit a target size without
 * distorting them. GetImage fetches the bytes and decodes them, and TryGetImage turns any failure
 * into false. ScaleToFitWidth and ScaleToFitHeight work out the missing side from the aspect ratio
 * and then call ScaleToFit, which draws the image centred on a new canvas of the requested size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;

namespace DalneNex.Connect.Common.Utils;

public static class ImageUtils
{
    /// <summary>
    /// Any exception from the download or the decode gives false with a null image; a null or empty
    /// url gives true with a null image.
    /// </summary>
    public static bool TryGetImage(string url, out Bitmap image)
    {
        try
        {
            image = GetImage(url);
            return true;
        }
        catch (Exception)
        {
            image = null;
            return false;
        }
    }

    public static Bitmap GetImage(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            WebClient client = new WebClient();
            byte[] b = client.DownloadData(url);
            // The stream is not disposed, because a Bitmap built from a stream needs that stream
            // for its whole lifetime.
            MemoryStream ms = new MemoryStream(b);
            Bitmap bitmap = new Bitmap(ms);
            bitmap.Tag = "Online";
            return bitmap;
        }

        return null;
    }
    
    public static Bitmap ScaleToFitWidth(Bitmap image, int width)
    {
        if (image == null)
            throw new ArgumentNullException(nameof (image), "Value cannot be null!");
        if (width <= 0)
            throw new ArgumentException("Value must be greater than zero!", nameof (width));
        
        // The added 1 makes the box one pixel taller than the exact result; for example, a 200x100
        // image at width 50 gives 100*50/200 = 25, then 26.
        int height = (int) ((float) image.Height * (float) width / image.Width) + 1;
        return ScaleToFit(image, width, height);
    }
    
    public static Bitmap ScaleToFitHeight(Bitmap image, int height)
    {
        if (image == null)
            throw new ArgumentNullException(nameof (image), "Value cannot be null!");
        if (height <= 0)
            throw new ArgumentException("Value must be greater than zero!", nameof (height));
        
        int width = (int) ((float) image.Width * (float) height / image.Height) + 1;
        
        return ScaleToFit(image, width, height);
    }

    public static Bitmap ScaleToFit(Bitmap image, int width, int height)
    {
        if (image == null)
            throw new ArgumentNullException(nameof (image), "Value cannot be null!");
        if (width <= 0)
            throw new ArgumentException("Value must be greater than zero!", nameof (width));
        if (height <= 0)
            throw new ArgumentException("Value must be greater than zero!", nameof (height));
        // Taking the smaller ratio makes sure the whole image fits inside the box. For 200x100
        // into 50x26, min(0.25, 0.26) = 0.25, so the image is drawn at 50x25 with a vertical
        // offset of (26-25)/2 = 0.
        float ratio = Math.Min((float) width / image.Width, (float) height / image.Height);
        // When the ratio is exactly 1, the caller gets back the same instance rather than a new
        // bitmap, even if the requested box is larger on the other side.
        if ((double) ratio == 1.0)
            return image;
        Bitmap image2 = new Bitmap(width, height);
        using Graphics graphics = Graphics.FromImage(image2);
        graphics.InterpolationMode = InterpolationMode.High;
        graphics.CompositingQuality = CompositingQuality.HighQuality;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        int w = (int) ((float) image.Width * ratio);
        int h = (int) ((float) image.Height * ratio);
        graphics.DrawImage(image, new Rectangle((width - w) / 2, (height - h) / 2, w, h));
        return image2;
    }
}
