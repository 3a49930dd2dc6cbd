/*
 * Abstract base for interconnection bunches. It adds to FunctionalBunch only a KnownType hook for
 * its own subclasses and a read-only Connector, which each subclass supplies from its own field.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    [KnownType("DerivedTypes")]
    public abstract class InterConnectionBunch : FunctionalBunch, IFeederBunchIndicator, IConnectorConnectable
    {
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(InterConnectionBunch), Assembly.GetExecutingAssembly()).ToArray();
        }

        public InterConnectionBunch()
        {
        }

        public abstract ConnectorComponent Connector
        {
            get;
        }
    }
}
