/*
 * Maps a deployment environment to a base URL read from application settings, with one mapping for
 * the OAuth endpoint and one for the SPIM service.
 */
namespace JaldeMex.SRP.Integration.Core
{
    class AppHelpers
    {
        public static string GetOAuthBaseUrl(DeploymentEnvironment oAuthEnvironment)
        {
            switch (oAuthEnvironment)
            {
                case DeploymentEnvironment.PPR:
                    return AuthenticationSetting.Default.OAuthUrl_PPR;
                case DeploymentEnvironment.PROD:
                    return AuthenticationSetting.Default.OAuthUrl_PROD;
                case DeploymentEnvironment.SQE:
                    return AuthenticationSetting.Default.OAuthUrl_SQE;
                // Any environment value not listed above falls back to the PPR OAuth URL.
                default:
                    return AuthenticationSetting.Default.OAuthUrl_PPR;
            }

        }

        public static string GetSPIMBaseUrl(DeploymentEnvironment oAuthEnvironment)
        {
            switch (oAuthEnvironment)
            {
                case DeploymentEnvironment.PPR:
                    return BLMSetting.Default.SPIMServiceUrl_PPR;
                case DeploymentEnvironment.PROD:
                    return BLMSetting.Default.SPIMServiceUrl_PROD;
                // SQE and any other unlisted value get the PPR SPIM URL, whereas the OAuth mapping
                // has its own SQE entry.
                default:
                    return BLMSetting.Default.SPIMServiceUrl_PPR;
            }

        }

    }
}
