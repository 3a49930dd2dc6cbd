/*
 * Wraps an IGlobalBatchItem as a list entry whose role depends on the constructor used. The
 * options-info constructor makes a ProcessItem whose options switch and text come from
 * BatchOptionsInfo. The three-argument constructor makes a CategoryItem without options, and the
 * private one an EmptyItem.
 */
namespace Welvidor.BelviLix.ViewModels
{
    using System;
    using WPFAPI.ViewModels.Generic;
    using BelviLix.Command.Batch;

    public class BatchableItemVM : SimpleItemVM<IGlobalBatchItem>
    {
        public BatchableItemVM(string title, string comments, BatchOptionsInfo oi, IGlobalBatchItem attachment)
            : base(title, comments, attachment)
        {
            EnableOptions = oi.IsRequired;
            OptionsText = oi.Description;
            Role = (int)BatchItemRole.ProcessItem;
        }

        public BatchableItemVM(string title, string comments, IGlobalBatchItem attachment)
            : base(title, comments, attachment)
        {
            EnableOptions = false;
            OptionsText = string.Empty;
            Role = (int)BatchItemRole.CategoryItem;
        }

        private BatchableItemVM() : base()
        {
            Role = (int)BatchItemRole.EmptyItem;
            EnableOptions = false;
            OptionsText = string.Empty;
        }

        /// <summary>
        /// Unlike BatchItemVM.Empty, each call gets a new random UniqueId, so two empty entries
        /// never share an id.
        /// </summary>
        public static BatchableItemVM Empty
        {
            get { var ret = new BatchableItemVM();
                  ret.UniqueId = Guid.NewGuid();
                  return ret; }
        }

        public bool EnableOptions { get; private set; }
        public string OptionsText { get; private set; }

        /// <summary>
        /// Typed view of the integer Role kept by the base class; the cast works both ways.
        /// </summary>
        public BatchItemRole ItemRole
        {
            get { return (BatchItemRole)this.Role; }
            private set { this.Role = (int)value; }
        }

        /// <summary>
        /// Null texts become empty strings before they are passed to the constructor. The object
        /// initializer copies the options values because the three-argument constructor clears
        /// them.
        /// </summary>
        public override object Clone()
        {
            var ret = new BatchableItemVM(Text1?.Clone()?.ToString() ?? string.Empty, Text2?.Clone()?.ToString() ?? string.Empty, Attachment)
                                          { EnableOptions = EnableOptions , OptionsText = OptionsText };
            base.CloneTo(ret);
            return ret;
        }
    }
}
