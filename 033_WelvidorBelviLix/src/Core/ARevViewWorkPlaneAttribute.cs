using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// When true, the command needs a work plane in the active view. CExtBaseCommand reads it before the command runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevViewWorkPlaneAttribute : Attribute
    {
        public ARevViewWorkPlaneAttribute(bool needed)
        {
            this.needed = needed;
        }

        public bool needed { get; }
    }
}
