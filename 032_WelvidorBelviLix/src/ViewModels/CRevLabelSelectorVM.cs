/*
 * A view model for a label filter that wraps a list of labels in a collection view, picks a
 * selected label, and shows the filter only when there is more than one label to choose from.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
	public class CRevLabelSelectorVM: VMBase
	{
		public CRevLabelSelectorVM(IList list)
		{
			// No label is selected with this constructor, even when the list has items.
			this.FilterLabels = new ListCollectionView(list);
			this.SelectedFilterLabel = null;
			// The filter is shown only for two or more labels; with one label or none there is
			// nothing to choose between.
			this.FilterVisibility = (list != null) && (list.Count > 1);
		}

		public CRevLabelSelectorVM(IList list, string selectedLabel)
		{
			this.FilterLabels = new ListCollectionView(list);
			if (FilterLabels.Count > 0)
			{
                // Select the specified label
				this.SelectedFilterLabel = FilterLabels.SourceCollection.Cast<SimpleItemVM>().FirstOrDefault(label =>
                {
					// The match is exact and case-sensitive, so "Main" does not select "main".
					return label.Text1.Equals(selectedLabel);
				});
                if (SelectedFilterLabel == null)
                {
                    // Otherwise select the first one in the list
                    SelectedFilterLabel = FilterLabels.GetItemAt(0) as SimpleItemVM;
                }
				// Moving the view's current item keeps its selection in step with
				// SelectedFilterLabel.
				FilterLabels.MoveCurrentTo(SelectedFilterLabel);
            }
			this.FilterVisibility = (list != null) && (list.Count > 1);
		}

		public bool FilterVisibility { get => PropertyValue(() => FilterVisibility); set => SetPropertyValue(() => FilterVisibility, value); }
		public ListCollectionView FilterLabels { get => PropertyValue(() => FilterLabels); set => SetPropertyValue(() => FilterLabels, value); }
		public SimpleItemVM SelectedFilterLabel { get => PropertyValue(() => SelectedFilterLabel); set => SetPropertyValue(() => SelectedFilterLabel, value); }
	}
}
