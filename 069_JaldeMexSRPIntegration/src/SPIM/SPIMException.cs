using System;
using System.Net;

namespace JaldeMex.SRP.Integration.SPIM
{
    /// <summary>
    /// SPIMException.
    /// </summary>
    /// <seealso cref="System.Exception" />
    [Serializable]
    public class SPIMException : Exception
    {
        /// <summary>
        /// Gets or sets the invalid http status code.
        /// </summary>
        /// <value>
        /// The invalid http status code.
        /// </value>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the status description.
        /// </summary>
        /// <value>
        /// The status description.
        /// </value>
        public string StatusDescription { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SPIMException"/> class.
        /// </summary>
        public SPIMException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SPIMException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SPIMException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
