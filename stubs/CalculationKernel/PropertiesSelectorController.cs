// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalResources;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Solutions.Neutral;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalSolution.Wishes;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>Helpers of the selection lists.</summary>
    public static class PropertiesSelectorController
    {
        public static List<string> ConvertIEnumerableToStringList<T>(IEnumerable<T> values)
        {
            return values.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToList();
        }

        /// <summary>"Yes" and "True" (any case) are true; anything else is false.</summary>
        public static bool ConvertManualStringValueToBoolean(string value)
        {
            return string.Equals(value, "Yes", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "True", StringComparison.OrdinalIgnoreCase);
        }
    }
}
