/*
 * Contract returning string-keyed default parameters computed from a PropertyContainer.
 */
using System.Collections.Generic;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    public interface IDependencyPropertyConfigurable
    {
        Dictionary<string, string> GetDependentDefaultParams(PropertyContainer props);
    }
}
