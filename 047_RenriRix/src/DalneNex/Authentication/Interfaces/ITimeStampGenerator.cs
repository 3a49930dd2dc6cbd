/*
 * Declares a provider of timestamps as unsigned 64-bit integers.
 */
namespace DalneNex.Authentication.Interfaces
{
    internal interface ITimeStampGenerator
    {
        ulong GetTimeStamp();
    }
}
