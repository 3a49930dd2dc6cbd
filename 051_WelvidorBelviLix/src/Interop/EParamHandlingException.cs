// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The add-in's own parameters of an element or document could not be read or written.
    /// </summary>
    public class EParamHandlingException : Exception
    {
        public EParamHandlingException(string message) : base(message)
        {
        }
    }
}
