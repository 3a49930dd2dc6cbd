/*
 * Abstract base for load nodes. Subclasses must provide a connector, a load value and a power
 * factor. The KnownType hook lets serialized graphs hold any subclass defined in this assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    [KnownType("DerivedTypes")]
    public abstract class LoadBunch : FunctionalBunch, IConnectorConnectable
    {
        public abstract ConnectorComponent Connector { get; }
        protected LoadBunch()
        {
            

        }

        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(LoadBunch), Assembly.GetExecutingAssembly()).ToArray();
        }

        public abstract double GetLoad();
        public abstract double GetPowerFactor();



    }
}
