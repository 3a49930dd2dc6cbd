using System;
using System.Runtime.Serialization;

namespace c
{
    /// <summary>
    /// Raised when the C++/CLI module fails to load; the message names the start-up stage that failed.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}
