// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class StringElectricalProperty : ElectricalPropertyTyped<string>
    {
        public StringElectricalProperty(string key, string value = "") : base(key, value) { }
        public StringElectricalProperty(string key, string value, params string[] list) : base(key, value)
        {
            foreach (var v in list) ValueList[v] = v;
        }
    }
}
