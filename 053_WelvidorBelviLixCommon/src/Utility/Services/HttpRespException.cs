/*
 * Exception that carries an HTTP status code and response body text as settable properties.
 */
using System;

namespace Welvidor.BelviLix.Common.Utility.Services
{
    public class HttpRespException : Exception
    {
        public int StatusCode { get; set; }

        public string Content { get; set; }
    }

}
