using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// A label in the label manager: whether it was made in this session and the status it came
    /// with.
    /// </summary>
    public class CRevLabelSimpleItemVM : SimpleItemVM
    {
        public CRevLabelSimpleItemVM(string text1) : this(text1, false)
        {
        }

        public CRevLabelSimpleItemVM(string text1, bool isNew) : base(text1)
        {
            IsNew = isNew;
        }

        public bool IsNew { get; set; }

        public LabelStatus OriginalStatus { get; set; }

        public override object Clone()
        {
            var copy = new CRevLabelSimpleItemVM(Text1, IsNew) { OriginalStatus = OriginalStatus };
            CloneTo(copy);
            return copy;
        }
    }
}
