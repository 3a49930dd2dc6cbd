/*
 * An exception type with no members of its own beyond constructors that hand message and inner
 * exception to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace LicenseManagementUtility.Utils
{
    public class ReturnDateException : System.Exception
    {
        public ReturnDateException() { }
        public ReturnDateException(string message) : base(message) { }
        public ReturnDateException(string message, System.Exception inner) : base(message, inner) { }
        protected ReturnDateException(
          SerializationInfo info,
          StreamingContext context) { }
    }
}
