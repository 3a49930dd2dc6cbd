using System;

namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// The error raised when the electrical network cannot be built or calculated.
    /// </summary>
    [Serializable]
    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message)
        {
        }
    }
}
