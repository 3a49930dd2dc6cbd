using System;

namespace BrabeRex
{

    /// <summary>
    /// Exception thrown when some error happened when accessing file.
    /// </summary>
    [Serializable]
    public class SHAccessFileException : SHPluginException
    {
        /// <summary>
        /// Pass the original file or I/O exception as inner, so the cause stays available to
        /// handlers.
        /// </summary>
        public SHAccessFileException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHAccessFileException(string message)
            : base(message)
        { }

        public SHAccessFileException()
            : base()
        { }

    }

}
