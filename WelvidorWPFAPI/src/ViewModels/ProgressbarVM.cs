/*
 * View model for a progress bar whose minimum, maximum and value are held through VMBase's
 * PropertyValue and SetPropertyValue.
 */
namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// A progress bar: its range and how far it has come.
    /// </summary>
    public class ProgressbarVM : VMBase
    {
        public ProgressbarVM(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
            // Value starts at the minimum; nothing here keeps Value within the range or Minimum
            // below Maximum.
            Value = minimum;
        }

        public double Minimum
        {
            get => PropertyValue(() => Minimum);
            set => SetPropertyValue(() => Minimum, value);
        }

        public double Maximum
        {
            get => PropertyValue(() => Maximum);
            set => SetPropertyValue(() => Maximum, value);
        }

        public double Value
        {
            get => PropertyValue(() => Value);
            set => SetPropertyValue(() => Value, value);
        }
    }
}
