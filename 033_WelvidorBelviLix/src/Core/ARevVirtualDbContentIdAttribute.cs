using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The dataset content that the command's virtual database must hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class ARevVirtualDbContentIdAttribute : Attribute
    {
        public ARevVirtualDbContentIdAttribute(params VirtualDataContentId[] contentIds)
        {
            this.contentIds = contentIds;
        }

        public VirtualDataContentId[] contentIds { get; }
    }
}
