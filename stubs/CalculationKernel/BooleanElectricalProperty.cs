// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class BooleanElectricalProperty : ElectricalPropertyTyped<bool>
    {
        public BooleanElectricalProperty(string key, bool value = false) : base(key, value)
        {
            ValueList[true] = "Yes";
            ValueList[false] = "No";
        }
        public override bool TrySet(object value)
        {
            if (value is string s)
            {
                if (s == "Yes") s = "True";
                if (s == "No") s = "False";
                bool b;
                if (!bool.TryParse(s, out b)) return false;
                Value = b;
                return true;
            }
            return base.TrySet(value);
        }
    }
}
