/*
 * Adds a system earthing type choice to the fuse combination unit solution editor, loaded in the
 * constructor from the config's local value of NetFuseCombinationUnit.Sea and listed by
 * FuseSystemEarthingItemSource.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SEAFuseCombinationUnitSolutionViewModel : FuseCombinationUnitSolutionViewModel
    {
        private string _sea = string.Empty;

        public SEAFuseCombinationUnitSolutionViewModel(NetComponentConfig config) : base(config)
        {
            Sea = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Sea);
        }

        [Category("Property")]
        [DisplayName("Type of system earthing")]
        [ItemsSource(typeof(FuseSystemEarthingItemSource))]
        public string Sea
        {
            get
            {
                return _sea;
            }

            // Stores the value and notifies the grid, with no check against the item source.
            set
            {
                _sea = value;
                OnPropertyChanged(nameof(Sea));
            }
        }
    }
}
