using System;

namespace JaldeMex.SRP.Integration.Core.Exceptions
{
    /// <summary>
    /// Exception to capture the error if secure storage not found
    /// </summary>
    [Serializable]
    public class StorageNotAvailableException : Exception
    {
        /// <summary>
        /// Default constructor with message input
        /// </summary>
        /// <param name="message">Message for the exception</param>
        public StorageNotAvailableException(string message) : base(message)
        {
            
        }
    }
}
