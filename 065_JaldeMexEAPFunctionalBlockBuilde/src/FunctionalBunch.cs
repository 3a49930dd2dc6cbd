/*
 * Base type for the nodes of the bunch graph. It gives each node a Guid identity, a polarity
 * string and lists of upstream and downstream neighbours. Subclasses must expose their components
 * and a block type, and must implement Transpose. Data contract serialization carries the
 * identifier, the polarity and both neighbour lists, and the KnownType hook lets those lists hold
 * any subclass in this assembly. Print walks outward from a node and writes component properties
 * to the debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using JaldeMex.EAP.Common;



namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    [KnownType("DerivedTypes")]
    public abstract class FunctionalBunch
    {
        #region Members

        private List<FunctionalBunch> _upstream = new List<FunctionalBunch>();
        private List<FunctionalBunch> _downstream = new List<FunctionalBunch>();
        private string _polarity;
        /// <summary>
        /// The constructor sets this once for each new instance. Data contract deserialization
        /// skips the constructor, so the stored value is restored through the DataMember property
        /// instead.
        /// </summary>
        private Guid _functionBunchIdentifier;

        #endregion

        #region Properties

        [DataMember]
        public Guid FunctionBunchIdentifier
        {
            get { return _functionBunchIdentifier; }
            set { _functionBunchIdentifier = value; }
        }

        [DataMember]
        public string Polarity
        {
            get { return _polarity; }
            set { _polarity = value; }
        }

        /// <summary>
        /// The KnownType attribute refers to this method by name. The serializer calls it to learn
        /// which subclasses from this assembly it may meet in the Upstream and Downstream lists.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            return ReflectionUtility.GetDerivedTypes(typeof(FunctionalBunch), Assembly.GetExecutingAssembly()).ToArray();
        }

        /// <summary>
        /// Gets the type of the block.
        /// </summary>
        /// <value>
        /// The type of the block.
        /// </value>
        public abstract FunctionalBunchTypeEnumeration BlockType { get; }

        /// <summary>
        /// Gets the upstream.
        /// </summary>
        /// <value>
        /// The upstream.
        /// </value>
        [DataMember]
        public List<FunctionalBunch> Upstream
        {
            get { return _upstream; }
            set { _upstream = value; }
        }

        /// <summary>
        /// Gets the downstream.
        /// </summary>
        /// <value>
        /// The downstream.
        /// </value>
        [DataMember]
        public List<FunctionalBunch> Downstream
        {
            get { return _downstream; }
            set { _downstream = value; }
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <value>
        /// The components.
        /// </value>
        public abstract IEnumerable<NetComponent> Components { get; }
        #endregion

        #region Constructor

        public FunctionalBunch()
        {
            _functionBunchIdentifier = Guid.NewGuid();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Transposes the specified component.
        /// </summary>
        /// <param name="comp">The component.</param>
        public abstract void Transpose(NetComponent comp);

        /// <summary>
        /// Transposes the specified components.
        /// </summary>
        /// <param name="comps">The components.</param>
        public abstract void Transpose(List<NetComponent> comps);

        /// <summary>
        /// Writes the block type first. It then writes one comma-separated line for each component
        /// property selected by the Data and Engine flags together, in the form block type,
        /// component type name, property key, value, formatted with the current culture. After that
        /// it recurses into each upstream neighbour and then each downstream neighbour, writing a
        /// label line before each one.
        /// </summary>
        public void Print()
        {
            Debug.WriteLine(this.BlockType.ToString());

            foreach (NetComponent component in this.Components)
            {
                foreach (var prop in component.GetProperties(ColumnDisplayFlag.Data | ColumnDisplayFlag.Engine))
                {
                    string prints = string.Format(CultureInfo.CurrentCulture, "{0},{1},{2},{3}", this.BlockType, component.GetType().ToString(), prop.Key, prop.Value);
                    Debug.WriteLine(prints);
                }

            }

            foreach (FunctionalBunch b in Upstream)
            {
                Debug.WriteLine("Uptream");
                b.Print();
            }

            foreach (FunctionalBunch b in Downstream)
            {
                Debug.WriteLine("Downstream");
                b.Print();
            }

        }
        #endregion
    }
}
