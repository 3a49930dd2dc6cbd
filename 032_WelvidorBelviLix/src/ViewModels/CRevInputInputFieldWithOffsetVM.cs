using System;
using System.Globalization;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Input field whose value is shown shifted by an offset, e.g. an elevation: the value relative
    /// to the offset is the value less the offset.
    /// </summary>
    public class CRevInputInputFieldWithOffsetVM<T> : InputFieldVM<T>
    {
        public CRevInputInputFieldWithOffsetVM(string formatError, T value = default(T)) : base(formatError, null, value)
        {
        }

        public T Offset
        {
            get { return PropertyValue(() => Offset); }
            set { SetPropertyValue(() => Offset, value); }
        }

        public T ValueRelativeToOffset
        {
            get { return FromDouble(ToDouble(Value) - ToDouble(Offset)); }
            set { Value = FromDouble(ToDouble(value) + ToDouble(Offset)); }
        }

        private static double ToDouble(T value) => Convert.ToDouble(value, CultureInfo.InvariantCulture);

        private static T FromDouble(double value) => (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
