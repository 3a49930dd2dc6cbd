// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>A key=value text table, written as "key=value" entries.</summary>
    public class StringHashtableElectricalProperty : ElectricalPropertyTyped<Dictionary<string, string>>
    {
        public StringHashtableElectricalProperty(string key) : base(key, new Dictionary<string, string>()) { }
        public override bool TrySet(object value)
        {
            var s = value as string;
            if (s == null) return base.TrySet(value);
            var i = s.IndexOf('=');
            if (i < 0) Value[s] = s; else Value[s.Substring(0, i)] = s.Substring(i + 1);
            return true;
        }
    }
}
