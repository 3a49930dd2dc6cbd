using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// When true, the command runs in any active view, not only in the valid view types. CExtBaseCommand reads it before the command runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevIgnoreViewCheckingAttribute : Attribute
    {
        public ARevIgnoreViewCheckingAttribute(bool ignore)
        {
            this.ignore = ignore;
        }

        public bool ignore { get; }
    }
}
