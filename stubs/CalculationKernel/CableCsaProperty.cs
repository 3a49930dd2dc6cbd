// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    public class CableCsaProperty : DoubleElectricalProperty
    {
        public CableCsaProperty(string key, double value = 0) : base(key, value) { UnitLabel = "mm²"; MksaUnit = MksaUnitEnumeration.SquareMillimeter; }
    }
}
