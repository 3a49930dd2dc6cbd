/*
 * Extends the circuit-breaker solution editor with two grid properties, system earthing type and
 * overload-protection wish, each loaded from the component config in the constructor and offered
 * as a drop-down by its item source. Setters only store the value and raise change notification.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SEACircuitBreakerSolutionViewModel : CircuitBreakerSolutionViewModel
    {
        private string _sea = string.Empty;
        private string _overLoadProtection = string.Empty;

        public SEACircuitBreakerSolutionViewModel(NetComponentConfig config) : base(config)
        {
            Sea = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Sea);
            GlobalWantOverloadProtection = GetPropertyLocalValue<NetCircuitBreaker>(x => x.GlobalWantOverloadProtection);            
        }

        /// <summary>
        /// Choices come from CbSystemEarthingItemSource below; the display name replaces Sea in the
        /// grid.
        /// </summary>
        [Category("Property")]
        [DisplayName("Type of system earthing")]
        [ItemsSource(typeof(CbSystemEarthingItemSource))]
        public string Sea
        {
            get
            {
                return _sea;
            }

            set
            {
                _sea = value;
                OnPropertyChanged(nameof(Sea));
            }
        }

        /// <summary>
        /// Shown under its own property name, since no DisplayName is set.
        /// </summary>
        [Category("Property")]
        [ItemsSource(typeof(CbOverLoadProtectionItemSource))]
        public string GlobalWantOverloadProtection
        {
            get
            {
                return _overLoadProtection;
            }

            set
            {
                _overLoadProtection = value;
                OnPropertyChanged(nameof(GlobalWantOverloadProtection));
            }
        }
    }

    public class CbSystemEarthingItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Builds the choices from the range values configured for NetCircuitBreaker.Sea.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetCircuitBreaker>(x => x.Sea);
        }
    }
}
