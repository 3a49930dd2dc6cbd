/*
 * Keeps the sign-in settings as user-scoped application settings: one sign-in address for each of
 * SQE, PPR and PROD, a version string and a login page name. All code reaches them through the
 * single Default instance, and each property reads or writes the settings store under its own
 * name.
 */
using System.Configuration;

namespace JaldeMex.SRP.Integration
{
    /// <summary>
    /// Addresses of the sign-in service per deployment environment. They point at this machine
    /// (the local stand-in of stubs/CloudServices) until the user's configuration says otherwise.
    /// </summary>
    public sealed class AuthenticationSetting : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized locks property access on this instance, so the one Default object can be
        /// shared across threads; changes reach the user's configuration only when Save is called
        /// on it.
        /// </summary>
        private static readonly AuthenticationSetting defaultInstance =
            (AuthenticationSetting)Synchronized(new AuthenticationSetting());

        public static AuthenticationSetting Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8770/oauth")]
        public string OAuthUrl_SQE
        {
            // The indexer key must match the property name exactly, because an unknown name throws
            // SettingsPropertyNotFoundException; renaming a property means renaming its key too.
            get { return (string)this["OAuthUrl_SQE"]; }
            set { this["OAuthUrl_SQE"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8770/oauth")]
        public string OAuthUrl_PPR
        {
            get { return (string)this["OAuthUrl_PPR"]; }
            set { this["OAuthUrl_PPR"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8770/oauth")]
        public string OAuthUrl_PROD
        {
            get { return (string)this["OAuthUrl_PROD"]; }
            set { this["OAuthUrl_PROD"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("v1")]
        public string CurrentVersion
        {
            get { return (string)this["CurrentVersion"]; }
            set { this["CurrentVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("login")]
        public string LoginPage
        {
            get { return (string)this["LoginPage"]; }
            set { this["LoginPage"] = value; }
        }
    }
}
