using JaldeMex.EAP.FunctionalBlockBuilder;
using System;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Base of the component editors' view models: tells the editor (CompEdit) of a rejected value and of a
    /// value that the drawing must check against its limits.
    /// </summary>
    internal class CustomDisplayProperty : EditorBaseViewModelHelper
    {
        public CustomDisplayProperty(NetComponentConfig config, Type compType) : base(config, compType)
        {
        }

        public event EventHandler<ValidationEventArgs> ValidationMsg;

        public event EventHandler<PropertyValidationEventArgs> PropertyValidation;

        protected void OnValidationMessage(string message)
        {
            ValidationMsg?.Invoke(this, new ValidationEventArgs(message));
        }

        protected void OnPropertyValidation(string propertyName, string newValue, string oldValue, string minValue, string maxValue)
        {
            PropertyValidation?.Invoke(this, new PropertyValidationEventArgs(propertyName, newValue, oldValue, minValue, maxValue));
        }
    }
}
