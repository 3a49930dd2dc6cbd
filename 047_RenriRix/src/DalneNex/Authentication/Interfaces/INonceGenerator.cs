/*
 * Declares a source of nonce strings, one per CreateNew call.
 */
namespace DalneNex.Authentication.Interfaces
{
    internal interface INonceGenerator
    {
        string CreateNew();
    }
}
