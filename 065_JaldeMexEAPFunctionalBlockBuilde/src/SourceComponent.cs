using JaldeMex.EAP.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Source components. Hierarchically below FunctionalBlock.
    /// </summary>
    [Serializable]
    [KnownType("DerivedTypes")]
    public abstract class SourceComponent : NetComponent, IFunctionalBunchIndicator
    {
        // ===========================================================================================================
        #region PUBLIC

        #endregion

        // ===========================================================================================================
        #region PRIVATE

        /// <summary>
        /// Required by WCF : "All NetComponent types that are utilized by consumers of the service must be 
        /// identified to WCF using the System.Runtime.Serialization.KnownTypeAttribute attribute". Should override 
        /// this method in every derived class from this one just in case...
        /// </summary>
        /// <returns>A list of type SourceComponent.</returns>
        private static Type[] DerivedTypes()
        {
            // Returns every type in this assembly derived from SourceComponent, so new source
            // kinds become known types for WCF without being listed by hand; a derived type in
            // another assembly is not picked up.
            return ReflectionUtility.GetDerivedTypes(typeof(SourceComponent), Assembly.GetExecutingAssembly()).ToArray();
        }
        #endregion
    }
}
