using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// When true, the command may select the content folder. CExtBaseCommand reads it before the command runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevContentFolderSelectionAttribute : Attribute
    {
        public ARevContentFolderSelectionAttribute(bool allowed)
        {
            this.allowed = allowed;
        }

        public bool allowed { get; }
    }
}
