/*
 * Loads a PNG or similar image embedded as a manifest resource under the assembly's top-level
 * namespace plus ".Resources.", fully decoded and frozen.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class EmbeddedImage
  {
    public static BitmapImage GetImageFromResource(string image)
    {
      try
      {
        BitmapImage res = new BitmapImage();

        Assembly assembly = Assembly.GetExecutingAssembly();
        Type t = typeof(EmbeddedImage);

        // The name is built as "<namespace without last segment>.Resources.<image>". An unknown
        // name gives a null stream, and the failure surfaces from EndInit.
        using (Stream stream = assembly.GetManifestResourceStream(GetTopLevelNamespace(t) + ".Resources." + image))
        {
          res.BeginInit();
          res.StreamSource = stream;
          // OnLoad decodes everything during EndInit, so the stream can be disposed when the using
          // block ends.
          res.CacheOption = BitmapCacheOption.OnLoad;
          res.EndInit();
          // Freezing makes the bitmap read-only and usable from threads other than the one that
          // created it.
          res.Freeze();
        }

        return res;
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Drops the last namespace segment: "A.B.Utils" becomes "A.B". A namespace with no dot is
    /// returned unchanged.
    /// </summary>
    private static string GetTopLevelNamespace(Type t)
    {
      string fullNamespace = t.Namespace ?? string.Empty;
      int i = fullNamespace.LastIndexOf('.');
      return i == -1 ? fullNamespace : fullNamespace.Substring(0, i);
    }
  }
}
