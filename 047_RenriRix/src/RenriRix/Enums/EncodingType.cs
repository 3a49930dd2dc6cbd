/*
 * Selects a text encoding, with ASCII as the zero default.
 */
namespace RenriRix.Enums
{
    public enum EncodingType
    {
        ASCII = 0,
        UTF8 = 1,
        Unicode = 2
    }
}
