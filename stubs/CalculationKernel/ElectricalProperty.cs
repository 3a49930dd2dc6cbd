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
        protected ElectricalProperty(string key) { Key = key; ShortLabel = key; }
        public string Key { get; set; }
        public string ShortLabel { get; set; }
        public string HelpText { get; set; } = string.Empty;
        public string UnitLabel { get; set; } = string.Empty;
        public MksaUnitEnumeration MksaUnit { get; set; }
        public int Power10Ratio { get; set; }
        public double Minimum { get; set; } = double.MinValue;
        public double Maximum { get; set; } = double.MaxValue;
        public bool IsLocked { get; set; }
        /// <summary>Allowed values by key (the key is what is stored, the value what is shown).</summary>
        public virtual Dictionary<string, string> ValueList { get; set; } = new Dictionary<string, string>();
        public List<string> AllowedDisplayedValues { get { return ValueList.Values.ToList(); } }
        public abstract object RawValue { get; }
        public abstract bool TrySet(object value);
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
            if (target.ValueList.Count > 0 && value is string s && !target.ValueList.ContainsKey(s) && !target.ValueList.ContainsValue(s))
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
            if (index < 0 || index >= ValueList.Count) return false;
            return TrySet(ValueList.Keys.ElementAt(index));
        }

        public override string ToString() { return Convert.ToString(RawValue, CultureInfo.CurrentCulture) ?? string.Empty; }
    }
}
