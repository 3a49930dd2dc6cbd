/*
 * Gives the plug-in read-only access to its application-scoped settings through one shared,
 * synchronized instance; each property reads its value by key from the ApplicationSettingsBase
 * store, which supplies the declared default when the configuration file sets none.
 */
using System.Configuration;

namespace JaldeMex.EAP.Plugin.Properties
{
    /// <summary>
    /// The plug-in's application settings: the registration file's name, the sign-in client, and the support and
    /// survey pages (pointed at this machine until set).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads from several threads are serialized, and
        /// Default hands this one object to every caller.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("PRMRegistration.xml")]
        public string RegistrationFileName
        {
            // The indexer key must match the property name exactly, because the base class looks
            // the setting up by that name and throws when none exists.
            get { return (string)this["RegistrationFileName"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string GMRCode
        {
            get { return (string)this["GMRCode"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string ClientId
        {
            get { return (string)this["ClientId"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/support")]
        public string CustomerSupportUrl
        {
            get { return (string)this["CustomerSupportUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/survey")]
        public string TakeSurveryUrl
        {
            get { return (string)this["TakeSurveryUrl"]; }
        }
    }
}
