using System;

namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// The error the electrical model and the plug-in raise with a message for the user.
    /// </summary>
    [Serializable]
    public class GenericException : Exception
    {
        public GenericException(string message) : base(message)
        {
        }
    }
}
