using System.Linq;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The label manager's list of available labels.
    /// </summary>
    public class CRevLabelQuickSelectionListVM : CRevQuickSelectionListVM
    {
        public CRevLabelQuickSelectionListVM(string header1) : base(header1)
        {
        }

        /// <summary>
        /// Copies the labels that the selection already carries, on all elements (Role 100) or on
        /// some (Role 102), into the target list.
        /// </summary>
        public void InitializeTargetList()
        {
            foreach (SimpleItemVM item in Items.SourceCollection.Cast<SimpleItemVM>().ToList())
            {
                if (item.Role == (int)LabelStatus.All || item.Role == (int)LabelStatus.Varies)
                    AddToTargetList(CopyFunc?.Invoke(item) ?? (SimpleItemVM)item.Clone());
            }
        }
    }
}
