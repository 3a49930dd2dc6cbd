/*
 * Declares a serializable distribution component whose only member returns the fixed code "WC",
 * shared with NetBtsDistribution.
 */
using System;
using System.Xml.Serialization;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetBtsLighting : DistributionComponent
    {
        public override string Code
        {
            get { return "WC"; }
        }
    }
}
