/*
 * Empty base class from which the neutral file adapter derives.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.Foliotage
{
    class ModelDataAdapter
    {
    }
}
