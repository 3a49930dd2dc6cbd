using System;
using System.Runtime.Serialization;

namespace MaintenanceCheck.Utils
{
    
    /// <summary>
    /// Exception in return date
    /// </summary>
    public class ReturnDateException: Exception
    {
        public ReturnDateException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnDateException" /> class.
        /// </summary>
        /// <param name="message"></param>
        public ReturnDateException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnDateException" /> class.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public ReturnDateException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Calls the base default constructor, so the message and other serialized data are not
        /// restored when deserializing.
        /// </summary>
        protected ReturnDateException(SerializationInfo info, StreamingContext context)
        {
        }

    }
}
