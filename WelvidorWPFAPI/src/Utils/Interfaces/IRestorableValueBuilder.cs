using System;

namespace Welvidor.WPFAPI.Utils.Interfaces
{
    /// <summary>
    /// Turns property values into stored values and back.
    /// </summary>
    public interface IRestorableValueBuilder
    {
        object ToStored(object value, Type type);
        object FromStored(object stored, Type type);
    }
}
