// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>A list of strings written one entry at a time.</summary>
    public class StringCollectionElectricalProperty : ElectricalPropertyTyped<List<string>>
    {
        public StringCollectionElectricalProperty(string key) : base(key, new List<string>()) { }
        public override bool TrySet(object value)
        {
            if (value is string s) { Value.Add(s); return true; }
            return base.TrySet(value);
        }
    }
}
