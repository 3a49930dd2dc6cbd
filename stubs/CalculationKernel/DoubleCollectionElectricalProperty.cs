// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class DoubleCollectionElectricalProperty : ElectricalPropertyTyped<List<double>>
    {
        public DoubleCollectionElectricalProperty(string key) : base(key, new List<double>()) { }
        public override bool TrySet(object value)
        {
            if (value is double d) { Value.Add(d); return true; }
            return base.TrySet(value);
        }
    }
}
