/*
 * Adds a typed Attachment to the list item; each constructor passes its texts and id to the base
 * constructor of the same shape and then stores the attachment.
 */
namespace Welvidor.WPFAPI.ViewModels.Generic
{
    /// <summary>
    /// A list item that carries the object it shows.
    /// </summary>
    public partial class SimpleItemVM<T> : SimpleItemVM
    {
        public SimpleItemVM()
        {
        }

        public SimpleItemVM(T attachment)
        {
            Attachment = attachment;
        }

        public SimpleItemVM(string text1, T attachment) : base(text1)
        {
            Attachment = attachment;
        }

        public SimpleItemVM(string text1, long id, T attachment) : base(text1, id)
        {
            Attachment = attachment;
        }

        public SimpleItemVM(string text1, string text2, T attachment) : base(text1, text2)
        {
            Attachment = attachment;
        }

        /// <summary>
        /// Id is set here after the two-text base constructor, which leaves the base Data null.
        /// </summary>
        public SimpleItemVM(string text1, string text2, long id, T attachment) : base(text1, text2)
        {
            Id = id;
            Attachment = attachment;
        }

        /// <summary>
        /// Kept apart from the base Data; the base Clone builds a plain SimpleItemVM, so a clone
        /// carries no Attachment.
        /// </summary>
        public T Attachment { get; set; }
    }
}
