/*
 * Declares a serializable exception type derived from SHPluginException, separate from the
 * framework's ArgumentOutOfRangeException, so a catch of one does not catch the other.
 */
using System;

namespace BrabeRex
{

    /// <summary>
    /// Exception of general plugin.
    /// </summary>
    [Serializable]
    public class SHOutOfRangeException : SHPluginException
    {
        public SHOutOfRangeException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHOutOfRangeException(string message)
            : base(message)
        { }

        public SHOutOfRangeException()
            : base()
        { }

    }

}
