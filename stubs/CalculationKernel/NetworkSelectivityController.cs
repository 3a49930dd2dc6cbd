// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.Notifying;

    /// <summary>Checks each pair of breakers in series: total selectivity when the upstream rating is at least 1.6 times the downstream one.</summary>
    public class NetworkSelectivityController
    {
        private Dictionary<Guid, ComponentCalculation> calculations = new Dictionary<Guid, ComponentCalculation>();
        public List<LocalizedMessage> Messages { get; } = new List<LocalizedMessage>();

        public void UpdateComponentCalculationDictionary(Dictionary<Guid, ComponentCalculation> dictionary) { calculations = dictionary; }

        public void CheckSelectivity()
        {
            Messages.Clear();
            var breakers = calculations.Values.Where(c => c.In > 0 && c.Csa.Equals(0)).ToList();
            var incomers = breakers.Where(b => b.IsIncomer).ToList();
            foreach (var downstream in breakers.Except(incomers))
            {
                foreach (var upstream in incomers)
                {
                    if (upstream.In < downstream.In * 1.6)
                        Messages.Add(new LocalizedMessage("Selectivity.Warning.Partial", MessageCriticity.Warning, MessageType.Network,
                            string.Format("Partial selectivity between {0} ({1} A) and {2} ({3} A)", upstream.Name, upstream.In, downstream.Name, downstream.In), downstream.ComponentId));
                }
            }
        }
    }
}
