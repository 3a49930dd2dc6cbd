/*
 * Serializable transformer component whose only member returns the fixed code "TA".
 */
using System;
using JaldeMex.EAP.Common;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [Serializable]
    public class NetLVPowerTransformer : TransformerComponent
    {
        public override string Code
        {
            get { return "TA"; }
        }
    }
}
