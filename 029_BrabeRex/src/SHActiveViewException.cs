/*
 * Declares a serializable exception type under SHPluginException, so a handler that catches
 * SHPluginException or Exception also catches this one.
 */
using System;

namespace BrabeRex
{

    /// <summary>
    /// Exception of general plugin.
    /// </summary>
    [Serializable]
    public class SHActiveViewException : SHPluginException
    {
        /// <summary>
        /// Passes both arguments unchanged to the base, which keeps the cause as InnerException.
        /// </summary>
        public SHActiveViewException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHActiveViewException(string message)
            : base(message)
        { }

        public SHActiveViewException()
            : base()
        { }

    }

}
