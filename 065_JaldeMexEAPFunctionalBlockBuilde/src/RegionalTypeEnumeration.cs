using System;

namespace JaldeMex.EAP.FunctionalBlockBuilder
{
    /// <summary>
    /// Serializable, so the numbers are part of any persisted data.
    /// </summary>
    [Serializable]
    public enum RegionalTypeEnumeration
    {
        Local=0,
        Engine = 1
    }
}
