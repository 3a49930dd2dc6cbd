/*
 * Declares the serializable base of the other plugin exception types, taken directly from
 * System.Exception.
 */
using System;

namespace BrabeRex
{

    /// <summary>
    /// Exception of general plugin.
    /// </summary>
    [Serializable]
    public class SHPluginException : Exception
    {
        /// <summary>
        /// Each subclass repeats [Serializable] itself because that attribute is not inherited.
        /// </summary>
        public SHPluginException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHPluginException(string message)
            : base(message)
        { }

        public SHPluginException()
            : base()
        { }

    }

}
