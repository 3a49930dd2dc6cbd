using System;

namespace BrabeRex
{
    /// <summary>
    /// Exception of group plugin.
    /// </summary>
    [Serializable]
    public class SHLicenseException : SHPluginException
    {
        /// <summary>
        /// A catch for SHLicenseException also takes SHNoGenericLicenseException, so that subtype's
        /// catch must come first.
        /// </summary>
        public SHLicenseException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHLicenseException(string message)
            : base(message)
        { }

        public SHLicenseException()
            : base()
        { }

    }

    /// <summary>
    /// If there is not the required generic license, this exception shold be thrown.
    /// </summary>
    [Serializable]
    public class SHNoGenericLicenseException : SHLicenseException
    {
        /// <summary>
        /// Because this derives from SHLicenseException, handlers for licence errors in general
        /// also catch it.
        /// </summary>
        public SHNoGenericLicenseException(string message, Exception inner)
            : base(message, inner)
        { }

        public SHNoGenericLicenseException(string message)
            : base(message)
        { }

        public SHNoGenericLicenseException()
            : base()
        { }

    }

}
