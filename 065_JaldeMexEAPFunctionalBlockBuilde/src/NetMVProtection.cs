/*
 * Subclass of MVProtectionComponent that only overrides Code to return "MVQA".
 */
using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable()]
    public class NetMVProtection : MVProtectionComponent
    {
        public override string Code
        {
            get { return "MVQA"; }
        }
    }
}
