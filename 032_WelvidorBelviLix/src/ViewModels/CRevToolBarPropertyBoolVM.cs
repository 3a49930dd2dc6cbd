/*
 * A bindable item that carries a named boolean value and a string id, identified by a Guid stored
 * in the base UniqueId.
 */
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevToolBarPropertyBoolVM : SimpleItemVM
    {
        public CRevToolBarPropertyBoolVM() {}

        /// <summary>
        /// Only the name and id are set here; Value and StringId are left for the caller to assign.
        /// </summary>
        public CRevToolBarPropertyBoolVM(string name, Guid uniqueId)
        {
            Name = name;
            UniqueId = uniqueId;
        }

        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value);}
        }

        public bool Value
        {
            get { return PropertyValue(() => Value); }
            set { SetPropertyValue(() => Value, value); }
        }

        public string StringId
        {
            get { return PropertyValue(() => StringId); }
            set { SetPropertyValue(() => StringId, value); }
        }
    }
}
