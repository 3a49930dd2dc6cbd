/*
 * Marks an unauthorized SPIM response, which triggers a token refresh and retry.
 */
using System;

namespace JaldeMex.SRP.Integration.SPIM.Contracts
{
    class InvalidTokenException : Exception
    {
    }
}
