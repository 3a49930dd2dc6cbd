using System;
using Welvidor.BelviLix.API.V1;

namespace Welvidor.BelviLix.API.V3
{
    /// <summary>
    /// The Api Accessor interface, references to the different API interfaces.
    /// </summary>
    public interface IApiAccess
    {
        /// <summary>
        /// Version information of the BelviLix version and user interface language.
        /// </summary>
        IMcInfo Info { get; }

        /// <summary>
        /// Api accessor. Get interface for product and project management.
        /// </summary>
        IApi Api { get; }
    }
}
