// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// No fitting (transition, elbow, tee) of the curve type's routing preferences fits; the
    /// message tells which and for which type.
    /// </summary>
    public class ERevFittingNotAvailableException : Exception
    {
        public ERevFittingNotAvailableException(string message) : base(message)
        {
        }
    }
}
