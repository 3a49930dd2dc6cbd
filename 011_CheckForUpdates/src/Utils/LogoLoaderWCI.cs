/*
 * Turns a logo URL into a WPF BitmapImage and caches each successful download in a static
 * dictionary keyed by URL for the life of the process. A null URL or a failed download yields the
 * built-in belvilix image from resources instead. That fallback is not cached, so a failing URL is
 * fetched again on every call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Media.Imaging;
using System.Drawing;
using CheckForUpdates.Properties;
using System.IO;
using System.Drawing.Imaging;


namespace CheckForUpdates.Utils
{
    public class LogoLoaderWCI
    {
        private static Dictionary<string, BitmapImage> logos = new Dictionary<string, BitmapImage>();

        /// <summary>
        /// Use this to get the Logo by URL
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static BitmapImage GetLogo(string url)
        {
            BitmapImage image2 = null;
            if (url != null)
            {
                if (logos.ContainsKey(url))
                {
                    return logos[url];
                }
                else
                {
                    Image img = null;
                    using (WebClient wc = new WebClient())
                    {
                        wc.Headers.Add("User-Agent", "McCheckForUpdates/2023_UR1");
                        Stream tempSourceImageStream = null;
                        try
                        {
                            // The image is decoded with System.Drawing and re-encoded as PNG in
                            // memory, so any format that decoder accepts reaches WPF as PNG bytes.
                            tempSourceImageStream = wc.OpenRead(url);
                            img = Image.FromStream(tempSourceImageStream);
                            tempSourceImageStream.Close();
                            var ms = new MemoryStream();
                            img.Save(ms, ImageFormat.Png);
                            image2 = new BitmapImage();
                            image2.BeginInit();
                            // ToArray copies the encoded bytes into a new stream positioned at
                            // zero, since Save leaves ms positioned at its end.
                            image2.StreamSource = new MemoryStream(ms.ToArray());
                            image2.EndInit();
                            logos.Add(url, image2);
                        }
                        catch (Exception)
                        {
                            // Every exception is swallowed here. img stays null when the read or
                            // decode failed, which selects the fallback below.
                            if (tempSourceImageStream != null)
                            {
                                tempSourceImageStream.Close();
                            }
                        }
                        if (img == null)
                        {
                            // The resource bitmap goes through the same PNG-to-BitmapImage
                            // conversion but is not added to the cache.
                            Bitmap bitmap = Images.belvilix;
                            var ms = new MemoryStream();
                            bitmap.Save(ms, ImageFormat.Png);
                            image2 = new BitmapImage();
                            image2.BeginInit();
                            image2.StreamSource = new MemoryStream(ms.ToArray());
                            image2.EndInit();
                        }
                    }
                    return image2;
                }
            }
            else
            {
                Bitmap bitmap = Images.belvilix;
                var ms = new MemoryStream();
                bitmap.Save(ms, ImageFormat.Png);
                image2 = new BitmapImage();
                image2.BeginInit();
                image2.StreamSource = new MemoryStream(ms.ToArray());
                image2.EndInit();
                return image2;
            }
        }
    }
}
