// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class DoubleElectricalProperty : ElectricalPropertyTyped<double>
    {
        public DoubleElectricalProperty(string key, double value = 0) : base(key, value) { }
        public override bool TrySet(object value)
        {
            var old = Value;
            if (!base.TrySet(value)) return false;
            if (Value < Minimum || Value > Maximum) { Value = old; return false; }
            return true;
        }
    }
}
