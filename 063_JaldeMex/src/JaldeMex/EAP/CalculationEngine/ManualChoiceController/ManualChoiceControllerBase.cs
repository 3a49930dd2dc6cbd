/*
 * Base for per-component-type controllers that restore locked manual choices, with helpers that
 * turn a stored string into a position in a selection list. Subclasses supply Key and Execute and
 * use these helpers before selecting by index.
 */
using JaldeMex.CustomerSoftware.Kernel.Controller;
using JaldeMex.CustomerSoftware.Kernel.ElectricalManualChoiceController;
using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Collections.Generic;

namespace JaldeMex.EAP.CalculationEngine.ManualChoiceController
{
    abstract internal class ManualChoiceControllerBase : IGfKeyProvider<ElectricalNetworkComponentTypeEnumeration>,
    IGenericFactoryProvider<ElectricalNetworkComponentTypeEnumeration, ManualChoiceControllerBase>
    {
        public abstract ElectricalNetworkComponentTypeEnumeration Key { get; }
        abstract internal void Execute(KernelController kc, NetComponent bunchComp, ElectricalNetworkComponent enc);
        public IGenericFactory<ElectricalNetworkComponentTypeEnumeration, ManualChoiceControllerBase> Enclosure { get; set; }
         
        /// <summary>
        /// Culture-invariant, case-insensitive search: for "Yes","No" and value "no" it returns 1,
        /// and a missing value throws GenericException naming the concrete controller type.
        /// </summary>
        protected int GetValueIndex(List<string> valueList, string value)
        {
            int res = valueList.FindIndex(x => x.Equals(value, System.StringComparison.InvariantCultureIgnoreCase));
            if (res < 0)
            {
                string message = string.Format(
                    "{0} does not contain the value {1}", GetType().Name, value);
                throw new GenericException(message);
            }
            return res;
        }

        /// <summary>
        /// Compares value with each key in enumeration order using ordinal equality; if none
        /// matches, the result equals the key count, for example 3 for three keys.
        /// </summary>
        protected int GetValueIndex(Dictionary<string, string> keyvalueList, string value)
        {
            int res = 0;
            foreach (var keyValue in keyvalueList.Keys)
            {
                if (value == keyValue)
                {
                    return res;
                }
                res++;
            }
            return res;
        }

        /// <summary>
        /// Works like the key overload but walks Values, so with duplicate values the first match
        /// wins; a miss returns the entry count.
        /// </summary>
        protected int GetValueIndexFromValue(Dictionary<string, string> valueList, string value)
        {
            int res = 0;
            foreach (var keyValue in valueList.Values)
            {
                if (value == keyValue)
                {
                    return res;
                }
                res++;
            }
            return res;
        }
    }  
}
