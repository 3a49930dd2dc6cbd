/*
 * Backs a property-grid editor for a capacitor component. The constructor reads the stored values
 * of a NetCapacitor configuration and the bounds for three of them, then exposes five string
 * properties that the grid shows in a fixed order. The setters for the power factor target and for
 * network pollution parse the text as a double and accept it only inside the stored bounds.
 * Otherwise they report a formatted message through OnValidationMessage and keep the old value.
 * The installation type is picked from a list built by the nested item source.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.ComponentModel;
using System;
using JaldeMex.EAP.Plugin.Resources;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class CapacitorViewModel : EditorBaseViewModel
    {
        private readonly double targetCosPhiMax;
        private readonly double targetCosPhiMin = 0;

        private readonly double qUpStreamMax;
        private readonly double qUpStreamMin = 0;

        private readonly double networkPollutionMax = 0;
        private readonly double networkPollutionMin;
        
        private string _targetCosPhi = string.Empty;
        private string _installationType = string.Empty;
        private string _qUpStream = string.Empty;
        private string _qDownStream = string.Empty;
        private string _networkPollution = string.Empty;
      

        public CapacitorViewModel(NetComponentConfig config) : base(config, typeof(NetCapacitor))
        {
            // Bounds are fetched before the matching property is assigned, because the
            // TargetCosPhi and NetworkPollution setters test against them; assigning first would
            // compare against the initial zero values, so a target cos phi would always be
            // rejected.
            GetMaxMinpropertyvalue<NetCapacitor>(x => x.TargetCosPhi, out targetCosPhiMax, out targetCosPhiMin);
            TargetCosPhi = GetPropertyLocalValue<NetCapacitor>(x => x.TargetCosPhi);
            InstallationType = GetPropertyLocalValue<NetCapacitor>(x => x.InstallationType);
            GetMaxMinpropertyvalue<NetCapacitor>(x => x.UpstreamReactivePowerToCompensate, out qUpStreamMax, out qUpStreamMin);
            UpstreamReactivePowerToCompensate = GetPropertyLocalValue<NetCapacitor>(x => x.UpstreamReactivePowerToCompensate);
            DownstreamReactivePowerToCompensate = GetPropertyLocalValue<NetCapacitor>(x => x.DownstreamReactivePowerToCompensate);
            GetMaxMinpropertyvalue<NetCapacitor>(x => x.NetworkPollution, out networkPollutionMax, out networkPollutionMin);
            NetworkPollution = GetPropertyLocalValue<NetCapacitor>(x => x.NetworkPollution);
        }

        [Category("Property")]
        [PropertyOrder(1)]
        public string TargetCosPhi
        {
            get { return _targetCosPhi; }
            set
            {
                // When ValidatingDouble fails, the setter returns with no change, no notification
                // and no message of its own.
                if (!ValidatingDouble("TargetCosPhi", value))
                    return;
                else if (Convert.ToDouble(value) > targetCosPhiMin && Convert.ToDouble(value) <= targetCosPhiMax)
                {
                    // Reached only when min < value <= max, so the lower bound is excluded; with
                    // bounds 0 and 1, "0" goes to the message branch while "0.95" and "1" are
                    // stored.
                    _targetCosPhi = value;
                    OnPropertyChanged("TargetCosPhi");
                }
                else
                {
                    // Both bounds are formatted into the resource text and raised as a validation
                    // message; the backing field keeps its previous value and no change is
                    // announced.
                    var messge = string.Format(CompositeApplicationResource.resCosPhiratedmustbegreaterthanorlesserthan, targetCosPhiMin, targetCosPhiMax);
                    OnValidationMessage(messge);
                }


            }
        }


        /// <summary>
        /// The setter stores any value; the grid restricts choices to those listed by
        /// InstallationTypeItemSource.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(2)]
        [ItemsSource(typeof(InstallationTypeItemSource))]
        public string InstallationType
        {
            get
            {
                return _installationType;
            }
            set
            {
                _installationType = value;
                OnPropertyChanged("InstallationType");
            }
        }



        [Category("Property")]
        [PropertyOrder(3)]
        public string UpstreamReactivePowerToCompensate
        {
            get
            {
                return _qUpStream;
            }
            set
            {
               
                // Stored as given, with no parsing or range test.
                _qUpStream = value;
                OnPropertyChanged("UpstreamReactivePowerToCompensate");

            }
        }


        /// <summary>
        /// ReadOnly blocks editing in the property grid, but the public setter still lets code such
        /// as the constructor assign it.
        /// </summary>
        [Category("Property")]
        [PropertyOrder(4)]
        [ReadOnly(true)]
        public string DownstreamReactivePowerToCompensate
        {
            get
            {
                return _qDownStream;
            }
            set
            {
                _qDownStream = value;
                OnPropertyChanged("DownstreamReactivePowerToCompensate");
            }
        }


        [Category("Property")]
        [PropertyOrder(5)]
        public string NetworkPollution
        {
            get { return _networkPollution; }
            set
            {
                // Unlike TargetCosPhi, both ends are inclusive here, so a value equal to
                // networkPollutionMin is accepted; the rejection message formats only the maximum.
                if (!ValidatingDouble("QUpSteam", value))
                    return;

                else if (Convert.ToDouble(value) >= networkPollutionMin && Convert.ToDouble(value) <= networkPollutionMax)
                {
                    _networkPollution = value;
                    OnPropertyChanged("NetworkPollution");
                }
                else
                {
                    var messge = string.Format(CompositeApplicationResource.resNetworkPollutionmustbeEqualorlesserthan, networkPollutionMax);
                    OnValidationMessage(messge);
                }

            }
        }

        /// <summary>
        /// Builds the grid's choices for InstallationType from the NetCapacitor InstallationType
        /// property through GetItemCollection.
        /// </summary>
        public class InstallationTypeItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetCapacitor>(x => x.InstallationType);
            }
        }

    }
}
