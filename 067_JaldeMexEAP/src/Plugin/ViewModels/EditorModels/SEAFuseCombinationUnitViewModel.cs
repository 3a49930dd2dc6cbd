/*
 * Extends the fuse combination unit editor with a system-earthing drop-down in the Property
 * category. The Sea value is read from the config after the base constructor has filled every
 * inherited property. EditorViewModelFactory builds this variant when Sea is non-empty, Name lacks
 * "bis", and neither a solution view nor an RCD view applies.
 */
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    internal class SEAFuseCombinationUnitViewModel : FuseCombinationUnitViewModel
    {
        #region fields
        private string _sea = string.Empty;
        #endregion

        #region constructors
        public SEAFuseCombinationUnitViewModel(NetComponentConfig config) : base(config)
        {
            Sea = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Sea);
        }
        #endregion



        #region properties
        [Category("Property")]
        [DisplayName("Type of system earthing")]
        [ItemsSource(typeof(FuseSystemEarthingItemSource))]
        public string Sea
        {
            get { return _sea; }
            set
            {
                _sea = value;
                // Notifies with the literal name "Sea", unlike the reflected names used by the
                // base class setters.
                this.OnPropertyChanged("Sea");
            }
        }
        #endregion
    }

    public class FuseSystemEarthingItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetFuseCombinationUnit>(x => x.Sea);
        }

    }
}
