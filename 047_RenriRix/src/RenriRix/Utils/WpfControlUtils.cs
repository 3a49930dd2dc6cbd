/*
 * Accepts newStrValue when it parses as an int, otherwise falls back to origStrValue, and returns
 * false only when both fail.
 */
namespace RenriRix.Utils
{
    public static class WpfControlUtils
    {
        public static bool IsValidInteger(string origStrValue, string newStrValue, out int intValue)
        {
            return int.TryParse(newStrValue, out intValue) || int.TryParse(origStrValue, out intValue);
        }
    }
}
