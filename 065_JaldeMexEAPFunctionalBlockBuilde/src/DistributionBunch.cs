/*
 * Models a distribution node in the bunch graph. Its Add overloads link sources above it and
 * further distribution levels or loads below it, and each overload writes both ends of the link.
 * It also holds two maps from a source bunch to a list of source bunches: one keyed by the source
 * bunch object and one keyed by Guid. Only the Guid-keyed map is a data contract member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    [DataContractAttribute]
    [KnownType("DerivedTypes")]
    public abstract class DistributionBunch : FunctionalBunch
    {
        #region Members 

        /// <summary>
        /// This map is not a data member, and its property carries ScriptIgnore, so neither the
        /// data contract serializer nor JavaScriptSerializer writes it out.
        /// </summary>
        private Dictionary<SourceBunch, List<SourceBunch>> _parallelSourceBunchMapping = new Dictionary<SourceBunch, List<SourceBunch>>();
        private Dictionary<Guid, List<SourceBunch>> _parallelSourceBunchMappingEngine = new Dictionary<Guid, List<SourceBunch>>();

        #endregion

        #region Properties

        [ScriptIgnore()]
        public Dictionary<SourceBunch, List<SourceBunch>> ParallelSourceBunchMapping
        {
            get { return _parallelSourceBunchMapping; }
            set { _parallelSourceBunchMapping = value; }
        }

        [DataMember]
        public Dictionary<Guid, List<SourceBunch>> ParallelSourceBunchMappingEngine
        {
            get { return _parallelSourceBunchMappingEngine; }
            set { _parallelSourceBunchMappingEngine = value; }
        }

        /// <summary>
        /// The KnownType attribute refers to this method by name, so the data contract serializer
        /// accepts the DistributionBunch subclasses found in this assembly.
        /// </summary>
        private static Type[] DerivedTypes()
        {
            Type[] d = ReflectionUtility.GetDerivedTypes(typeof(DistributionBunch), Assembly.GetExecutingAssembly()).ToArray();
            return d;
        }


        #endregion

        public DistributionBunch()
        {
            
        }

        #region Methods

        /// <summary>
        /// Each overload writes both directions, so Upstream and Downstream stay mirror images.
        /// List.Add does not check for duplicates, so linking the same pair twice records the link
        /// twice. A null argument is added to this bunch's list first, and only then throws
        /// NullReferenceException when its own list is reached.
        /// </summary>
        public void Add(SourceBunch source)
        {
            this.Upstream.Add(source);
            source.Downstream.Add(this);
        }

        public void Add(DistributionBunch level)
        {
            this.Downstream.Add(level);
            level.Upstream.Add(this);
        }

        public void Add(LoadBunch load)
        {
            this.Downstream.Add(load);
            load.Upstream.Add(this);
        }
        #endregion



    }
}
