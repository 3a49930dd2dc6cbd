/*
 * Declares computing a signature string from a secret and a value.
 */
namespace DalneNex.Authentication.Interfaces
{
    internal interface ISignatureCalculator
    {
        string Calculate(string secret, string value);
    }
}
