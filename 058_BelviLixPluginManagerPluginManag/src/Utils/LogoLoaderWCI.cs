/*
 * Downloads a plugin logo from a URL and converts it into a WPF BitmapImage. Successful results
 * are cached per URL for the whole process. On a null URL or any download or decode failure, the
 * embedded Images.belvilix bitmap is returned instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Windows.Media.Imaging;
using CheckForUpdatesLib;
using BelviLix.PluginManager.PluginManagerWPF.Properties;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class LogoLoaderWCI
  {
    /// <summary>
    /// Static and keyed by the exact URL string, so it is shared by every caller. Only successful
    /// downloads are added.
    /// </summary>
    private static Dictionary<string, BitmapImage> logos = new Dictionary<string, BitmapImage>();

    public static BitmapImage GetLogo(string url)
    {
      BitmapImage res = null;

      if (url != null)
      {
        if (logos.ContainsKey(url))
        {
          return logos[url];
        }

        System.Drawing.Image image = null;
        using (WebClient wc = new WebClient())
        {
          // The server receives the shared user-agent value from Commons with every logo request.
          wc.Headers.Add("User-Agent", Commons.UserAgentValue);
          Stream stream = null;

          try
          {
            stream = wc.OpenRead(url); //Get stream from logo URL
            // System.Drawing decodes whatever format the server sends. It is re-encoded as PNG
            // below so WPF gets a known format.
            image = System.Drawing.Image.FromStream(stream); //Create image from the stream
            stream.Close();

            MemoryStream memstream = new MemoryStream();
            image.Save(memstream, ImageFormat.Png); //Save image to memorystream
            res = new BitmapImage();
            res.BeginInit();
            // The bytes are copied into a fresh MemoryStream before the BitmapImage reads them.
            res.StreamSource = new MemoryStream(memstream.ToArray());
            res.EndInit();

            // A URL added by another call after the ContainsKey check above would make Add throw,
            // and the catch would then discard this image.
            logos.Add(url, res);
          }
          catch (Exception)
          {
            if (stream != null)
            {
              stream.Close();
            }
          }

          // The fallback is not cached, so a failing URL is tried again on every call.
          if (image == null)
          {
            System.Drawing.Bitmap belviLix = Images.belvilix;
            MemoryStream memstream = new MemoryStream();
            belviLix.Save(memstream, ImageFormat.Png); //Save BelviLix image to memorystream
            res = new BitmapImage();
            res.BeginInit();
            res.StreamSource = new MemoryStream(memstream.ToArray());
            res.EndInit();
          }
        }

        return res;
      }
      else
      {
        // A null URL skips the cache and the download and always builds a fresh fallback image.
        System.Drawing.Bitmap belviLix = Images.belvilix;
        MemoryStream memstream = new MemoryStream();
        belviLix.Save(memstream, ImageFormat.Png); //Save BelviLix image to memorystream
        res = new BitmapImage();
        res.BeginInit();
        res.StreamSource = new MemoryStream(memstream.ToArray());
        res.EndInit();
        return res;
      }
    }
  }
}
