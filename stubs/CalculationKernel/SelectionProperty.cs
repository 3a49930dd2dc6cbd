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

    /// <summary>A selection property whose list is worked out from the selections made before it.</summary>
    public class SelectionProperty : StringElectricalProperty
    {
        private readonly Func<IEnumerable<string>> list;
        public SelectionProperty(string key, Func<IEnumerable<string>> list) : base(key) { this.list = list; }
        public SelectionProperty(string key, params string[] values) : this(key, () => values) { }
        public override Dictionary<string, string> ValueList
        {
            get { return list().Distinct().ToDictionary(v => v, v => v); }
            set { }
        }
    }
}
