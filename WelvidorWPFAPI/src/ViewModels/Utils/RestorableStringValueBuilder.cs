/*
 * Turns values into invariant-culture strings and back through the TypeDescriptor converter of the
 * given type; null values and non-string stored values give null.
 */
using System;
using System.ComponentModel;
using Welvidor.WPFAPI.Utils.Interfaces;

namespace Welvidor.WPFAPI.ViewModels.Utils
{
    /// <summary>
    /// Stores property values as invariant-culture text.
    /// </summary>
    public class RestorableStringValueBuilder : IRestorableValueBuilder
    {
        public object ToStored(object value, Type type)
        {
            return value == null ? null : TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
        }

        public object FromStored(object stored, Type type)
        {
            return stored is string text ? TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text) : null;
        }
    }
}
