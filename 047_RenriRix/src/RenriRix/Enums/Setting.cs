/*
 * Identifies individual settings, mostly proxy fields plus a branded search setting, with explicit
 * values starting from Unknown at zero.
 */
namespace RenriRix.Enums
{
    public enum Setting
    {
        Unknown = 0,
        ProxySource = 1,
        ProxyType = 2,
        ProxyHost = 3,
        ProxyPort = 4,
        ProxyUseCrendentials = 5,
        ProxyUsername = 6,
        ProxyPassword = 7,
        ProxyDomain = 8,
        BrandedSearchSetting = 9
    }
}
