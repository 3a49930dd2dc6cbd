/*
 * Declares the Guid of the API version an implementer requires; every version's IApiAccessServer
 * callback interface inherits this.
 */
using System;

namespace Welvidor.BelviLix.API
{
    public interface IApiVersionDependent
    {
        Guid ApiVersionRequired { get; }
    }
}
