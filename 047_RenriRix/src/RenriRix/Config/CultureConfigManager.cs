using System;
using System.Globalization;
using System.Threading;

namespace RenriRix.Config
{
    /// <summary>
    /// The UI language of the controller and the market area that goes with it.
    /// </summary>
    public class CultureConfigManager
    {
        internal CultureConfigManager() { }

        public string DefaultLanguage => "en-US";

        public string CurrentLanguage => CultureInfo.CurrentUICulture.Name;

        /// <summary>The region part of the current language ("FI" of "fi-FI"), else empty.</summary>
        public string CurrentAreaCode
        {
            get
            {
                var parts = CurrentLanguage.Split('-');
                return parts.Length > 1 ? parts[parts.Length - 1] : string.Empty;
            }
        }

        public bool TrySetLanguage(string culture)
        {
            try
            {
                var info = CultureInfo.GetCultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = info;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
