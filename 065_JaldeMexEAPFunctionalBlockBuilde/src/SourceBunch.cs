/*
 * Abstract base for source functional bunches. Each source bunch exposes a connector, and
 * KnownType lists every subclass in this assembly for data-contract serialization.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization; 

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    
    [DataContract]
    [KnownType("DerivedTypes")]
    public abstract class SourceBunch : FunctionalBunch, IFeederBunchIndicator,IConnectorConnectable
    {
         
        /// <summary>
        /// Each concrete source bunch supplies the connector that links it to the rest of the
        /// network.
        /// </summary>
        public abstract ConnectorComponent Connector { get; }

        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(SourceBunch), Assembly.GetExecutingAssembly()).ToArray();
        }
    }
}
