using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The product attachments dialog: the grid of host products, and the commands that it sends
    /// to the attachment feature with the products they apply to (a GenericMessage of the command
    /// and the items).
    /// </summary>
    public class ManageProductAttachmentsVM : WindowVM
    {
        public ManageProductAttachmentsVM(List<CRevAttachableProductItemVM> productItems)
        {
            HostPanel = new CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup.HostManage);
            ApplyPanel = new CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup.Apply);
            AttachmentCommand = new RelayCommand(param => SendCommand((ProductAttachmentCommands)Convert.ToInt32(param)));
            SetProducts(productItems);
        }

        public CRevProductAttachmentsPanelVM HostPanel { get; }

        public CRevProductAttachmentsPanelVM ApplyPanel { get; }

        public CRevProductAttachmentsDataGridVm<CRevAttachableProductItemVM> Content
        {
            get => PropertyValue(() => Content);
            private set => SetPropertyValue(() => Content, value);
        }

        public RelayCommand AttachmentCommand { get; }

        public string GenericMessage
        {
            get => PropertyValue(() => GenericMessage);
            set => SetPropertyValue(() => GenericMessage, value);
        }

        /// <summary>
        /// Set true to show GenericMessage, then false again.
        /// </summary>
        public bool ShowGenericMessage
        {
            get => PropertyValue(() => ShowGenericMessage);
            set => SetPropertyValue(() => ShowGenericMessage, value);
        }

        /// <summary>
        /// Shows these products in the grid, in place of the earlier ones.
        /// </summary>
        public void SetProducts(List<CRevAttachableProductItemVM> productItems)
        {
            Content = new CRevProductAttachmentsDataGridVm<CRevAttachableProductItemVM>(productItems);
        }

        /// <summary>
        /// Attach and detach act on the selected products; apply and cancel on all of them.
        /// </summary>
        private void SendCommand(ProductAttachmentCommands command)
        {
            List<CRevAttachableProductItemVM> items;
            switch (command)
            {
                case ProductAttachmentCommands.Attach:
                case ProductAttachmentCommands.AttachDefault:
                case ProductAttachmentCommands.Detach:
                    items = Content.SelectedItems;
                    break;
                default:
                    items = Content.DeviceListView.Cast<CRevAttachableProductItemVM>().ToList();
                    break;
            }
            Messenger.Default.Send(new GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>(this, Tuple.Create(command, items)));
        }
    }
}
