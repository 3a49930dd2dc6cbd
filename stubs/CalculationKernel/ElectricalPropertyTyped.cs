// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class ElectricalPropertyTyped<T> : ElectricalProperty
    {
        public ElectricalPropertyTyped(string key) : base(key) { }
        public ElectricalPropertyTyped(string key, T value) : base(key) { Value = value; }
        public T Value { get; set; }
        public T DefaultValue { get; set; }
        /// <summary>Allowed values by stored value (the text is what is shown).</summary>
        public virtual Dictionary<T, string> ValueList { get; set; } = new Dictionary<T, string>();
        protected override System.Collections.IDictionary Listed { get { return ValueList; } }
        public override object RawValue { get { return Value; } }
        public void WriteValue(T value) { Value = value; IsLocked = true; }
        public override bool TrySet(object value)
        {
            try
            {
                if (value is T t) { Value = t; return true; }
                if (value == null) return false;
                Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
                return true;
            }
            catch (FormatException) { return false; }
            catch (InvalidCastException) { return false; }
            catch (OverflowException) { return false; }
        }
    }
}
