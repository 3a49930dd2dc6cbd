namespace DalneNex.Connect.Revit.Welvidor.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DalneNex.Connect.Revit.Welvidor.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap About_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("About_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap BelviLix_Cloud {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("BelviLix_Cloud", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Contact_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Contact_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap OnlineHelp_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("OnlineHelp_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Properties_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Properties_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Properties_32x32 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Properties_32x32", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Reload_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Reload_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Reload_32x32 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Reload_32x32", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Search_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Search_16x16", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Search_32x32 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Search_32x32", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Settings_16x16 {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Settings_16x16", resourceCulture); }
        }

        internal static string AboutApp {
            get { return ResourceManager.GetString("AboutApp", resourceCulture); }
        }

        internal static string AboutAppTooltip {
            get { return ResourceManager.GetString("AboutAppTooltip", resourceCulture); }
        }

        internal static string Contact {
            get { return ResourceManager.GetString("Contact", resourceCulture); }
        }

        internal static string ContactTooltip {
            get { return ResourceManager.GetString("ContactTooltip", resourceCulture); }
        }

        internal static string GenericSearch {
            get { return ResourceManager.GetString("GenericSearch", resourceCulture); }
        }

        internal static string GenericSearchLongDescription {
            get { return ResourceManager.GetString("GenericSearchLongDescription", resourceCulture); }
        }

        internal static string GenericSearchToolTip {
            get { return ResourceManager.GetString("GenericSearchToolTip", resourceCulture); }
        }

        internal static string OnlineHelp {
            get { return ResourceManager.GetString("OnlineHelp", resourceCulture); }
        }

        internal static string OnlineHelpTooltip {
            get { return ResourceManager.GetString("OnlineHelpTooltip", resourceCulture); }
        }

        internal static string PermalinkIsMissing {
            get { return ResourceManager.GetString("PermalinkIsMissing", resourceCulture); }
        }

        internal static string Reload {
            get { return ResourceManager.GetString("Reload", resourceCulture); }
        }

        internal static string ReloadTooltip {
            get { return ResourceManager.GetString("ReloadTooltip", resourceCulture); }
        }

        internal static string Settings {
            get { return ResourceManager.GetString("Settings", resourceCulture); }
        }

        internal static string SettingsTooltip {
            get { return ResourceManager.GetString("SettingsTooltip", resourceCulture); }
        }

        internal static string ShowProductProperties {
            get { return ResourceManager.GetString("ShowProductProperties", resourceCulture); }
        }

        internal static string ShowProductPropertiesTooltip {
            get { return ResourceManager.GetString("ShowProductPropertiesTooltip", resourceCulture); }
        }
    }
}
