/*
 * Changes the thread's culture for the duration of a using block and puts the saved culture and UI
 * culture back on Dispose. With a null or blank culture nothing is saved and Dispose does nothing.
 * The saved values are restored even when TrySetLanguage failed and LocalizationFailed is true.
 */
using System;
using System.Globalization;
using System.Threading;

namespace RenriRix.Utils
{
    public class CultureSettings : IDisposable
    {
        private CultureInfo prevCulture;
        private CultureInfo prevUICulture;

        public CultureSettings(string culture)
        {
            if (!string.IsNullOrWhiteSpace(culture))
            {
                prevCulture = Thread.CurrentThread.CurrentCulture;
                prevUICulture = Thread.CurrentThread.CurrentUICulture;
                LocalizationFailed = !ConfigManager.Culture.TrySetLanguage(culture);
            }
        }

        public bool LocalizationFailed { get; set; }

        public void Dispose()
        {
            if (prevCulture != null && prevUICulture != null)
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
                Thread.CurrentThread.CurrentUICulture = prevUICulture;
            }
        }
    }
}
