/*
 * Selects which settings sub-page is shown: general or proxy.
 */
namespace RenriRix.Enums
{
    public enum SettingsSubView
    {
        Unknown = 0,
        General = 1,
        Proxy = 2
    }
}
