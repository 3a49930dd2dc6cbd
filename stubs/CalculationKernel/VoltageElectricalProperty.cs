// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class VoltageElectricalProperty : DoubleElectricalProperty
    {
        public VoltageElectricalProperty(string key, double value = 400) : base(key, value) { UnitLabel = "V"; MksaUnit = MksaUnitEnumeration.Volt; }
    }
}
