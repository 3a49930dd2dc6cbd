using System.Configuration;

namespace JaldeMex.SRP.Integration
{
    /// <summary>
    /// Address of the cloud project service per deployment environment, and how often an
    /// expired token is refreshed before a call gives up. The addresses point at this machine
    /// (the local stand-in of stubs/CloudServices) until the user's configuration says otherwise.
    /// </summary>
    public sealed class BLMSetting : ApplicationSettingsBase
    {
        private static readonly BLMSetting defaultInstance = (BLMSetting)Synchronized(new BLMSetting());

        public static BLMSetting Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8770")]
        public string SPIMServiceUrl_PPR
        {
            get { return (string)this["SPIMServiceUrl_PPR"]; }
            set { this["SPIMServiceUrl_PPR"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8770")]
        public string SPIMServiceUrl_PROD
        {
            get { return (string)this["SPIMServiceUrl_PROD"]; }
            set { this["SPIMServiceUrl_PROD"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int TokenRefreshRetryCount
        {
            get { return (int)this["TokenRefreshRetryCount"]; }
            set { this["TokenRefreshRetryCount"] = value; }
        }
    }
}
