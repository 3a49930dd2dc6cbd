// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;

    /// <summary>Unit of a property in the MKSA system.</summary>
    public enum MksaUnitEnumeration { None, Ampere, Volt, Watt, VoltAmpere, Meter, SquareMillimeter, Ohm, Percent, Hertz, Celsius, Second }
}
