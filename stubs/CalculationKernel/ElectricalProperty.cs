// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>One value of a component or a catalogue selection: key, labels, allowed values and the value itself.</summary>
    public abstract class ElectricalProperty
    {
        /// <summary>The short label is the last part of the key (Ks for EC.DC.ATT.Ks).</summary>
        protected ElectricalProperty(string key) { Key = key; ShortLabel = key.Substring(key.LastIndexOf('.') + 1); }
        public string Key { get; set; }
        public string ShortLabel { get; set; }
        public string HelpText { get; set; } = string.Empty;
        public string UnitLabel { get; set; } = string.Empty;
        public MksaUnitEnumeration MksaUnit { get; set; }
        public int Power10Ratio { get; set; }
        /// <summary>No limit by default: the widest bounds whose text reads back as a number (double.MaxValue's does not).</summary>
        public double Minimum { get; set; } = -1e308;
        public double Maximum { get; set; } = 1e308;
        public bool IsLocked { get; set; }
        /// <summary>The allowed values, keyed by stored value, with the text shown for each.</summary>
        protected abstract System.Collections.IDictionary Listed { get; }
        public List<string> AllowedDisplayedValues { get { return Listed.Values.Cast<object>().Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToList(); } }
        public abstract object RawValue { get; }
        public abstract bool TrySet(object value);
        public object ReadValue() { return RawValue; }
        public void WriteValue(object value) { if (TrySet(value)) IsLocked = true; }
        public virtual string DisplayedValue
        {
            get { return Convert.ToString(RawValue, CultureInfo.CurrentCulture) ?? string.Empty; }
            set { TrySet(value); }
        }

        /// <summary>Writes a value coming from outside: refused when it can't be converted or, for a listed property, is not in the list.</summary>
        public bool ChangePropertyDelegateToCall(ElectricalComponent component, ElectricalProperty property, object value)
        {
            return ChangePropertyDelegateToCall(component, property, value, null);
        }

        public bool ChangePropertyDelegateToCall(ElectricalComponent component, ElectricalProperty property, object value, object context)
        {
            var target = property ?? this;
            var listed = target.Listed;
            if (listed.Count > 0 && value is string s && !listed.Keys.Cast<object>().Any(k => Convert.ToString(k, CultureInfo.CurrentCulture) == s)
                && !listed.Values.Cast<object>().Any(v => Convert.ToString(v, CultureInfo.CurrentCulture) == s))
            {
                return false;
            }
            if (!target.TrySet(value)) return false;
            target.IsLocked = true;
            return true;
        }

        /// <summary>Selects the index-th entry of ValueList; an index outside the list selects nothing.</summary>
        public bool SelectInValueList(int index)
        {
            if (index < 0 || index >= Listed.Count) return false;
            return TrySet(Listed.Keys.Cast<object>().ElementAt(index));
        }

        public override string ToString() { return Convert.ToString(RawValue, CultureInfo.CurrentCulture) ?? string.Empty; }
    }
}
