/*
 * Wraps one BatchItem as a list item, taking its name, its command's comments, its global id and
 * its sort priority. SetRole then picks the display role from the item's state. Empty and Clone
 * give blank and copied instances.
 */
namespace Welvidor.BelviLix.ViewModels
{
    using System;
    using WPFAPI.ViewModels.Generic;
    using WPFAPI.ViewModels;
    using BelviLix.GUI.Utility;
    using BelviLix.Command.Batch;

    public class BatchItemVM : SimpleItemVM<BatchItem>
    {
        public BatchItemVM(BatchItem bi) 
            : base(bi.Name, bi.Command?.Comments ?? string.Empty, bi)
        {
            this.UniqueId = bi.GlobalId;
            this.Priority = bi.SortPriority;
            SetRole();
        }

        private BatchItemVM() : base()
        {
            this.UniqueId = Guid.Empty;
        }

        public static BatchItemVM Empty
        {
            get { return new BatchItemVM(); }
        }

        public override object Clone()
        {
            var ret = new BatchItemVM(Attachment);
            base.CloneTo(ret);
            return ret;
        }

        /// <summary>
        /// Checks run in order: an invalid item is EmptyItem even if it has a process reference; a
        /// valid item with a non-empty ProcessRef is ProcessRefItem; any other valid item is
        /// ProcessItem.
        /// </summary>
        public void SetRole()
        {
            if (!Attachment.IsValid())
            {
                Role = (int)BatchItemRole.EmptyItem;
                return;
            }

            if (Attachment.ProcessRef != Guid.Empty)
            {
                Role = (int)BatchItemRole.ProcessRefItem;
                return;
            }

            Role = (int)BatchItemRole.ProcessItem;
        }
    }
}
