/*
 * Shows product attachment items of any IItemVM type in a data grid through a multi-selection
 * collection view. Each selection change in the view is sent through Messenger.Default as a
 * SelectionChanged content message. The overrides report the selected and active items and which
 * attachment commands may run.
 */
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevProductAttachmentsDataGridVm<T> : CRevProductAttachmentsContentVM<T> where T : IItemVM
    {
        public CRevProductAttachmentsDataGridVm(List<T> items) : base(ProductAttachmentContentType.DataGrid)
        {
            DeviceListView = new CRevMultiSelListCollectionView<T>(items);
            DeviceListView.SelectionChanged += (sender, args) =>
            {
                Messenger.Default.Send(new GenericMessage<ContentChangeType>(this, ContentChangeType.SelectionChanged));
            };
        }

        public CRevMultiSelListCollectionView<T> DeviceListView
        {
            get { return PropertyValue(() => DeviceListView); }
            private set { SetPropertyValue(() => DeviceListView, value); }
        }

        /// <summary>
        /// Builds a new list on every read; ActiveItems below also builds a new list, holding the
        /// items of the view whose IsActive is true.
        /// </summary>
        public override List<T> SelectedItems => DeviceListView.SelectedItems.ToList();
        public override List<T> ActiveItems => DeviceListView.Cast<T>().Where(item => item.IsActive).ToList();

        public override bool IsCommandAllowed(ProductAttachmentCommands pacid)
        {
            switch (pacid)
            {
                case ProductAttachmentCommands.Abort:
                case ProductAttachmentCommands.Close:
                    return true;

                case ProductAttachmentCommands.Ok:
                    // Ok needs a current item in the grid.
                    return DeviceListView.CurrentItem != null;

                case ProductAttachmentCommands.CreateMarkers:
                case ProductAttachmentCommands.UpdateMarkers:
                    return false;

                default:
                    // Any command value without a case here throws, so a new
                    // ProductAttachmentCommands member needs its own case.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
