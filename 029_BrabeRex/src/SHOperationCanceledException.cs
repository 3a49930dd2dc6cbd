/*
 * Declares a serializable exception type derived from SHPluginException; its three constructors
 * only forward their arguments to the matching base constructors.
 */
using System;

namespace BrabeRex
{

    /// <summary>
    /// Exception of general plugin.
    /// </summary>
    [Serializable]
    public class SHOperationCanceledException : SHPluginException
    {
        public SHOperationCanceledException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHOperationCanceledException(string message)
            : base(message)
        { }

        /// <summary>
        /// With no arguments, the message falls back to the default text from System.Exception.
        /// </summary>
        public SHOperationCanceledException()
            : base()
        { }

    }

}
