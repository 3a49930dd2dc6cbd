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

    /// <summary>Lets a user pick a component's solution field by field.</summary>
    public abstract class ManualChoiceController
    {
        protected ManualChoiceController(ElectricalNetworkComponent owner) { Owner = owner; }
        public ElectricalNetworkComponent Owner { get; }
        /// <summary>The solution the selections describe, or null when they describe none.</summary>
        public abstract Solution BuildSolution();
        protected static string Text(double d) { return d.ToString(CultureInfo.InvariantCulture); }
    }
}
