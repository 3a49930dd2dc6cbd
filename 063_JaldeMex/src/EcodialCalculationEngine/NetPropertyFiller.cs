/*
 * Fill returns a new, empty DistributionBunch list on every call and does not read the controller
 * passed in.
 */
using System.Collections.Generic;
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace EcodialCalculationEngine
{
    public class NetPropertyFiller
    {
        public List<DistributionBunch> Fill(KernelController kc)
        {
            var res = new List<DistributionBunch>();

            return res;
        }
    }
}
