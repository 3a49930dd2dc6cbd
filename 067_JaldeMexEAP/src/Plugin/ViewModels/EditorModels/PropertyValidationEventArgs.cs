using System;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// A property's new value, with its previous value and its allowed range, to be checked by the drawing.
    /// </summary>
    public class PropertyValidationEventArgs : EventArgs
    {
        public PropertyValidationEventArgs(string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            PropertyName = propertyName;
            NewValue = newValue;
            OldValue = oldValue;
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public string PropertyName { get; private set; }

        public string NewValue { get; private set; }

        public string OldValue { get; private set; }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }
    }
}
