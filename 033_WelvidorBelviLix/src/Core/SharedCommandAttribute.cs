using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Marks a command that other add-ins may run, under the given id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class SharedCommandAttribute : Attribute
    {
        public SharedCommandAttribute(string id)
        {
            this.id = new Guid(id);
        }

        public Guid id { get; }
    }
}
