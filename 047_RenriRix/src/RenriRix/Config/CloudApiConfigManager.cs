/*
 * Supplies the application ID and key for cloud calls and chooses which application ID a download
 * request carries. AppId and ApiKey pass stored Base64 strings through Transform, which reverses a
 * per-character shift keyed by the digits of pi. With encrypt set, the same method produces such a
 * string. GetApplicationIdForDownload combines the connection's application with ForceTokenUse,
 * which reads the feature configured for the connection's landing page.
 */
using RenriRix.Data;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace RenriRix.Config
{
    public class CloudApiConfigManager
    {
        #region appid & appkey default values
        /// <summary>
        /// The BelviLix ID maps to a separate partner API ID when downloading.
        /// </summary>
        internal const string BelviLixApplicationID = "belvilix";
        internal const string BelviLixApplicationIDPartnerAPI = "belvilix19";

        internal const string DalneNexApplicationID = "dalnenex";

        #endregion appid & appkey default values

        internal CloudApiConfigManager()
        {

        }

        internal string AppId => Transform("QVBQX0lEX1BMQUNFSE9MREVS");
        internal string ApiKey => Transform("QVAFC0UWQ7HYIOHQXX5QPGXX");

        /// <summary>
        /// Shifts each character by one digit of pi, and the sign alternates by position. When
        /// decoding, index 0 gains 1, index 1 loses 4, index 2 gains 1 and index 3 loses 5, and the
        /// digits repeat after ten characters. Encoding applies the opposite shifts and then wraps
        /// the UTF-8 bytes in Base64.
        /// </summary>
        public static string Transform(string str, bool encrypt = false)
        {
            // Only the decode path starts from Base64; encoding takes the plain text as given.
            if (!encrypt)
                str = Encoding.UTF8.GetString(Convert.FromBase64String(str));

            // Drops the leading "3" and its separator and keeps ten digits: 1,4,1,5,9,2,6,5,3,5.
            int[] pi = ((Math.PI).ToString().Substring(2, 10).ToCharArray()).ToList().ConvertAll(c => int.Parse(c.ToString())).ToArray();

            char[] chars = str.ToCharArray();

            for (int i = 0, j = 0;
                 i < str.Length;
                 i++)
            {
                // Wraps the digit index, so the eleventh character uses the first digit again.
                if (j >= pi.Length) j = 0;
                // Math.Pow(-1, i) gives +1 at even positions and -1 at odd ones. For example, when
                // decoding, index 1 uses digit 4 and turns 'e' (101) into 'a' (97).
                chars[i] = (char)((int)(chars[i]) + (encrypt ? -1 : 1) * (int)Math.Pow(-1, i) * pi[j++]);
            }

            // Only the encoded result is wrapped in Base64, which is the form the decode path
            // unwraps at the top.
            if (encrypt)
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(new string(chars)));
            else
                return new string(chars);
        }

        public string GetApplicationIdForDownload(DalneNexConnectionInfo info)
        {

            // A landing-page feature with UseToken set forces the BelviLix path whatever the
            // connection's application is.
            var currentApp = ForceTokenUse(info) ? BelviLixApplicationID : info.Application;

            // Any application other than BelviLix gets the DalneNex ID.
            if (currentApp == BelviLixApplicationID)
                return BelviLixApplicationIDPartnerAPI;
            else
                return DalneNexApplicationID;
        }

        /// <summary>
        /// A missing feature, or one with UseToken false, leaves the connection's own application
        /// in effect.
        /// </summary>
        private static bool ForceTokenUse(DalneNexConnectionInfo info)
        {
            var feature = ConfigManager.Feature.GetFeature<FeatureData>(info.LandingPageKey);
            return feature != null && feature.UseToken;
        }

        [Obsolete("Use matching feature.UseToken value instead!")]
        private static bool IsDalneNexSelectionToolInfo(DalneNexConnectionInfo info)
        {
            return (!string.IsNullOrEmpty(info.FeatureKey) && info.FeatureKey.Contains("MCST")) ||
                   (!string.IsNullOrEmpty(info.LandingPageKey) && info.LandingPageKey.Contains("MCST"));
        }
    }
}
