/*
 * Wraps a ProductAttachmentToolGroup given at construction and maps it to one of two option
 * template names. HostManage and Apply each have their own template.
 */
using System;

namespace Welvidor.BelviLix.ViewModels
{
    public class CRevProductAttachmentsPanelVM : CRevToolbarPanelVM
    {
        public CRevProductAttachmentsPanelVM(ProductAttachmentToolGroup grp)
        {
            ToolGroup = grp;
        }

        #region Public Properties

        /// <summary>
        /// Only the constructor sets this, so the template name is fixed for the life of the
        /// instance.
        /// </summary>
        public ProductAttachmentToolGroup ToolGroup { get; private set; }

        #endregion

        #region Public Methods

        public override string OptionTemplateName()
        {
            switch (ToolGroup)
            {
                case ProductAttachmentToolGroup.HostManage:
                    return "ProductAttachmentsHostsPanel";
                case ProductAttachmentToolGroup.Apply:
                    return "ProductAttachmentsApplyPanel";

                default:
                    // Any group value other than the two handled ones fails here whenever the
                    // template name is requested.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
