/*
 * Abstract bases for product attachment content panes. The non-generic base fixes the content type
 * at construction and derives TemplateName from the enum member's name with the "G" format, so a
 * member Foo gives "Foo". Subclasses decide which commands are allowed. The generic layer adds
 * typed selected and active item lists constrained to item view models.
 */
using System;
using System.Linq.Expressions;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.ViewModels
{
    public abstract class CRevProductAttachmentsContentBaseVM : VMBase
    {
        public abstract bool IsCommandAllowed(ProductAttachmentCommands pacid);
        public ProductAttachmentContentType Type { get; private set; }

        public string TemplateName
        {
            get { return PropertyValue(() => TemplateName); }
            private set { SetPropertyValue(() => TemplateName, value); }
        }

        protected CRevProductAttachmentsContentBaseVM( ProductAttachmentContentType content )
        {
            Type = content;
            TemplateName = content.ToString("G");
        }
    }

    public abstract class CRevProductAttachmentsContentVM<T> : CRevProductAttachmentsContentBaseVM
    where T : IItemVM
    {
        public abstract System.Collections.Generic.List<T> SelectedItems { get; }
        public abstract System.Collections.Generic.List<T> ActiveItems { get; }

        protected CRevProductAttachmentsContentVM( ProductAttachmentContentType content ) 
        : base(content)
        { }
    }
}
