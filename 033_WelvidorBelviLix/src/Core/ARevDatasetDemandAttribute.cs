using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Whether the command needs the project to be connected to a dataset. CExtBaseCommand
    /// refuses the command when it is demanded and the model has none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevDatasetDemandAttribute : Attribute
    {
        public ARevDatasetDemandAttribute(bool demanded)
            : this(demanded, false)
        {
        }

        public ARevDatasetDemandAttribute(bool demanded, bool silent)
        {
            this.demanded = demanded;
            this.silent = silent;
        }

        public bool demanded { get; }

        /// <summary>When true, a missing dataset is not reported in a dialog.</summary>
        public bool silent { get; }
    }
}
