namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// A row of a property grid: a named value shown as text and edited with the editor that fits
    /// its type.
    /// </summary>
    public class DataGridPropertyItemVM : SimpleItemVM
    {
        public DataGridPropertyItemVM(string name) : base(name)
        {
        }

        public virtual string Value
        {
            get => PropertyValue(() => Value);
            set => SetPropertyValue(() => Value, value);
        }
    }
}
