using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A row of the element group list: name (Text1), device count (Text2), part class (Text3),
    /// the group's id and the group itself; flags tell whether its devices are linked or some are
    /// missing from the model.
    /// </summary>
    public class ElementGroupVM<T> : SimpleItemVM<T>
    {
        public ElementGroupVM(string name, string count, string partClass, long id, T group)
            : base(name, count, id, group)
        {
            Text3 = partClass;
        }

        public bool IsLinked
        {
            get => PropertyValue(() => IsLinked);
            set => SetPropertyValue(() => IsLinked, value);
        }

        public bool IsMissingElement
        {
            get => PropertyValue(() => IsMissingElement);
            set => SetPropertyValue(() => IsMissingElement, value);
        }
    }
}
