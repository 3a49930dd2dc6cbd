/*
 * Base editor view model that reads electrical attribute defaults from a component config and
 * exposes a validated Name for a property grid. The constructor seeds Name through
 * GetPropertyValue, which throws if the name attribute is absent. Callers use
 * RaiseModelInteractionEvent to pass commands to subscribers and get back a string reply.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class EditorBaseViewModel : CustomDisplayProperty
    {
        public delegate string ModelInteractionEventDelegate (ModelInteractionCommand command, params string[] args);

        public event ModelInteractionEventDelegate ModelInteractionEvent;
        private readonly ICommand _applyCommand;

        private string _name = string.Empty;

        public EditorBaseViewModel(NetComponentConfig config, Type compType) :
          base(config, compType)
        {
            _applyCommand = new DelegateCommand<BaseView>(ExecuteCalculateCommand);
            // If the configured default is blank, the setter rejects it, so Name stays
            // string.Empty and a validation message is raised.
            Name = GetPropertyValue(CompositeApplicationResource.resName);
        }

        internal string RaiseModelInteractionEvent(ModelInteractionCommand command, params string[] args)
        {
            string result = null;
            // Returns null when nobody is subscribed; with several handlers, the last handler's
            // return value wins.
            if (ModelInteractionEvent != null)
                result = ModelInteractionEvent(command, args);

            return result;
        }

        #region Properties


        [Category("Property")]
        [PropertyOrder(0)]
        public string Name
        {
            get { return _name; }
            set
            {
                // Invalid input keeps the previous name and raises no PropertyChanged.
                if (String.IsNullOrEmpty(value) || String.IsNullOrWhiteSpace(value))
                {
                    string message = string.Format(CompositeApplicationResource.resNameCannotBeNullOrEmpty);
                    OnValidationMessage(message);
                    return;
                }
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion

        #region Command methods

        private void ExecuteCalculateCommand(BaseView obj)
        {
        }

        #endregion

        internal string GetPropertyValue(string field, bool bNumericField = false)
        {
            // A missing config or attribute list yields an empty string, whereas a missing
            // attribute throws below.
            if (_config == null || _config.ElectricalPropertyAttributeList == null)
                return string.Empty;

            // Matching is by suffix, so field "Rating" matches Id "Motor.Rating" but not
            // "MotorRating"; the first match in list order is used.
            ElectricalPropertyAttribute property = _config.ElectricalPropertyAttributeList.Find(x => x.Id.EndsWith("." + field));

            if (property == null)
            {
                var message = string.Format(CompositeApplicationResource.resAttributeIdNotDefinedInTheXmlConfig, field);
                throw new GenericException(message);
            }

            // The "0" is written into the config's attribute itself, so later reads also return
            // it.
            if (bNumericField && string.IsNullOrEmpty(property.Value.DefaultValue))
            {
                property.Value.DefaultValue = "0";
            }

            return property.Value.DefaultValue;
        }


        public virtual void InitializeAfterConstructor()
        { }

    }
}
