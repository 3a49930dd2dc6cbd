using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The view types in which the command may run.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class ARevValidViewTypeAttribute : Attribute
    {
        public ARevValidViewTypeAttribute(params ViewType[] viewTypes)
        {
            this.viewTypes = viewTypes;
        }

        public ViewType[] viewTypes { get; }
    }
}
