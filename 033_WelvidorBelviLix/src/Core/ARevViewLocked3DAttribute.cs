using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// When true, the command needs the active view to be a 3D view. CExtBaseCommand reads it before the command runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevViewLocked3DAttribute : Attribute
    {
        public ARevViewLocked3DAttribute(bool needed)
        {
            this.needed = needed;
        }

        public bool needed { get; }
    }
}
