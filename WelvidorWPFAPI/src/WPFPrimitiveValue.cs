namespace Welvidor.WPFAPI
{
    /// <summary>
    /// A single value a view binds to and is told about when it changes.
    /// </summary>
    public class WPFPrimitiveValue<T> : ViewModels.VMBase
    {
        private T value;

        public T Value
        {
            get => value;
            set { this.value = value; OnPropertyChanged(); }
        }
    }
}
