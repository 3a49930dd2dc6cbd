/*
 * A bindable item that carries a named double value with a unit string, identified by a Guid
 * stored in the base UniqueId.
 */
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevToolBarPropertyDoubleVM : SimpleItemVM
    {
        public CRevToolBarPropertyDoubleVM() {}

        /// <summary>
        /// Only the name and id are set here; Value and Unit are left for the caller to assign.
        /// </summary>
        public CRevToolBarPropertyDoubleVM(string name, Guid uniqueId)
        {
            Name = name;
            UniqueId = uniqueId;
        }

        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value);}
        }

        public double Value
        {
            get { return PropertyValue(() => Value); }
            set { SetPropertyValue(() => Value, value); }
        }

        public string Unit
        {
            get { return PropertyValue(() => Unit); }
            set { SetPropertyValue(() => Unit, value); }
        }
    }
}
