// BelviLix element and calculation layer (Welvidor.BelviLix): the find and replace dialog's view model: the dataset's product tree, the project products chosen as targets, and the project tree items that changed.
using System;
using System.Collections.Generic;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    public class CRevFindAndReplaceVM : WindowVM
    {
        /// <summary>The products of the dataset that can replace the targets.</summary>
        public List<CRevProjectItem> datasetTree { get; private set; } = new List<CRevProjectItem>();

        public void createDatasetTree(List<CRevProjectItem> products)
        {
            datasetTree = products;
            OnPropertyChanged(nameof(datasetTree));
        }

        /// <summary>The project products to be replaced (those of the selected elements).</summary>
        public List<CRevProjectProductItem> targetProductSelection
        {
            get => PropertyValue(() => targetProductSelection);
            set => SetPropertyValue(() => targetProductSelection, value);
        }

        /// <summary>Raised with the project tree item whose children changed, so that the view shows them again.</summary>
        public event EventHandler<CRevProjectItem> projectTreeItemUpdated;

        public void updateProjectTreeItem(CRevProjectItem item)
        {
            projectTreeItemUpdated?.Invoke(this, item);
        }
    }
}
