using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Generic parameter to include within a FunctionalBunchGroup properties grid
    /// </summary>
    [Serializable]
    public abstract class FunctionalBunchParameter
    {

    }
}
