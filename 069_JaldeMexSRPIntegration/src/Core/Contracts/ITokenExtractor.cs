/*
 * Declares an internal contract that pulls a token string out of a URI.
 */
using System;
namespace JaldeMex.SRP.Integration.Core.Contracts
{
    internal interface ITokenExtractor
    {
        string ExtractToken(Uri uri);
    }
}
