// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class FlagsEnumElectricalProperty : StringElectricalProperty
    {
        public FlagsEnumElectricalProperty(string key, string value = "") : base(key, value) { }
    }
}
