using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The dataset property arrays that the command reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevPropertyArrayAttribute : Attribute
    {
        public ARevPropertyArrayAttribute(params PropertyArrayId[] arrays)
        {
            this.arrays = arrays;
        }

        public PropertyArrayId[] arrays { get; }
    }
}
