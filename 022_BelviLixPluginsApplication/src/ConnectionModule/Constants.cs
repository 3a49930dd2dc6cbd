/*
 * Shared constants: the form-urlencoded content type, UTF-8 charset and encoding strings, and two
 * integer web-application selectors.
 */
namespace BelviLix.Plugins.Application.ConnectionModule
{
    public class Constants
    {
        public const string ContentTypeAppFormUrlEncoded = "application/x-www-form-urlencoded";
        public const string ContentTypeCharsetUtf8 = "charset=utf-8";
        public const string ContentEncodingUtf8 = "UTF-8";

        public const int WebAppPrimary = 1;
        public const int WebAppSecondary = 2;
    }
}
