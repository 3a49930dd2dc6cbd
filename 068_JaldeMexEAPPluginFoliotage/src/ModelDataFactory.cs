/*
 * Creates the model data adapter for a requested type, and the only type supported is the neutral
 * file one.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    public class ModelDataFactory
    {
        public IModelDataAdapter Create(ModelDataAdapterEnumeration adapterType)
        {
            if(adapterType == ModelDataAdapterEnumeration.NeutralFile)
            {
                IModelDataAdapter adapter = new NeutralFileAdapter();
                return adapter;
            }
            else
            {
                // Any other enumeration value throws a plain Exception instead of returning null.
                throw new Exception("Unsupported ModelData Adaptor");
            }
            
        }
    }
}
