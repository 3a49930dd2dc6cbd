/*
 * Shows a circuit breaker's earthing type in the property grid under Property. It starts from the
 * value the component holds when the view opens.
 */
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Circuit-breaker data view with the type of system earthing, as SEAFuseCombinationUnitViewModel is for the fuse.
    /// </summary>
    internal class SEACircuitBreakerViewModel : CircuitBreakerViewModel
    {
        private string _sea = string.Empty;

        public SEACircuitBreakerViewModel(NetComponentConfig config) : base(config)
        {
            // The value is read only once, here. Later edits change _sea and raise
            // PropertyChanged, and nothing in this class writes them back to the component.
            Sea = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Sea);
        }

        [Category("Property")]
        [DisplayName("Type of system earthing")]
        [ItemsSource(typeof(CbSystemEarthingItemSource))]
        public string Sea
        {
            get { return _sea; }
            set
            {
                _sea = value;
                OnPropertyChanged(nameof(Sea));
            }
        }
    }
}
