/*
 * Backs a property grid for a bts distribution component. The constructor reads each value from
 * the base class's local values for NetBtsDistribution and records min/max limits, then assigns
 * them through the property setters, so those setters' checks also run during construction.
 * Numeric setters call ValidatingDouble, then a range or distance check; on failure they report
 * through OnValidationMessage and keep the old value, otherwise they store the value and raise
 * OnPropertyChanged. Drop-down choices come from the nested ItemsBaseSource subclasses, and the
 * "Manual" hyperlink reaches its handler through GetHyperlinkDelegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The category orders put the "Property" group before the "Manual" group in the grid.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Manual", 1)]
    internal class BtsDistributionViewModel : EditorBaseViewModel, Views.IHyperlinkEditor
    {
        /// <summary>
        /// Limits are fetched before the matching property is assigned, because setters such as
        /// AmbientTemperatureAir and DeltaUMax compare against them.
        /// </summary>
        public BtsDistributionViewModel(NetComponentConfig config)
            : base(config, typeof(NetBtsDistribution))
        {
            // Readonly fields may be passed as out arguments only inside a constructor; this
            // overwrites the 0.00 from the field initializer, which runs earlier.
            GetMaxMinpropertyvalue<NetBtsDistribution>(x => x.Ks, out ksMax, out ksMin);
            Ks = GetPropertyLocalValue<NetBtsDistribution>(x => x.Ks);
            ApplicationTypeOf = GetPropertyLocalValue<NetBtsDistribution>(x => x.ApplicationTypeOf);
            Length = GetPropertyLocalValue<NetBtsDistribution>(x => x.Length);
            Polarity = GetPropertyLocalValue<NetBtsDistribution>(x => x.Polarity);
            PowerSupplyLocation = GetPropertyLocalValue<NetBtsDistribution>(x => x.PowerSupplyLocation);
            PhaseConductorCore = GetPropertyLocalValue<NetBtsDistribution>(x => x.PhaseConductorCore);
            // The ambient temperature limits are read from NetBts, while the value itself comes
            // from NetBtsDistribution.
            GetMaxMinpropertyvalue<NetBts>(x => x.AmbientTemperatureAir, out amptempMax, out amptempMin);
            AmbientTemperatureAir = GetPropertyLocalValue<NetBtsDistribution>(x => x.AmbientTemperatureAir);
            RequestedIP = GetPropertyLocalValue<NetBtsDistribution>(x => x.RequestedIP);
            RequestedIk = GetPropertyLocalValue<NetBtsDistribution>(x => x.RequestedIk);
            THDi3 = GetPropertyLocalValue<NetBtsDistribution>(x => x.THDi3);
            GetMaxMinpropertyvalue<NetBtsDistribution>(x => x.DeltaUMax, out DeltaUMaxMax, out DeltaUMaxMin);
            DeltaUMax = GetPropertyLocalValue<NetBtsDistribution>(x => x.DeltaUMax);
            CoordinationWithCircuitBreaker = GetPropertyLocalValue<NetBtsDistribution>(x => x.CoordinationWithCircuitBreaker);
            SEA = GetPropertyLocalValue<NetBtsDistribution>(x => x.Sea);
            // FeedersDistribution is still empty here, so this first assignment never triggers the
            // non-uniform information message.
            FeedersDistribution = GetPropertyLocalValue<NetBtsDistribution>(x => x.FeedersDistribution);
        }

        #region Property

        [Category("Property")]
        [ReadOnly(true)]
        public string ApplicationTypeOf
        {
            get { return _applicationTypeOf; }
            // Read-only in the grid and raises no change notification, so code that sets it
            // directly must refresh the view itself.
            set { _applicationTypeOf = value; }
        }

        [Category("Property")]
        public string Length
        {
            get { return _length; }
            set
            {
                if (!ValidatingDouble(System.Reflection.MethodBase.GetCurrentMethod().Name, value )) return;
                // Each accepted numeric entry asks the model for the distance from the origin,
                // returned as a string; this also happens when the constructor sets Length.
                var lengthFromOrigin = RaiseModelInteractionEvent(Ribbon.Edit.ModelInteractionCommand.GetDistanceFromOrigin);

                //If bts distribution is not selected as alone component then LengthFromOrigin will be fetched thru the parent .
                if (string.IsNullOrEmpty(lengthFromOrigin))
                {
                    _length = value;
                    OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return;
                }
                
                // The new length may not be shorter than the distance from the origin; e.g.
                // distance "12" and value "10" is rejected, while "12" or "15" is stored.
                if (Convert.ToDouble(value) < Convert.ToDouble(lengthFromOrigin))
                {
                    // string.Format with only a format string returns the resource text as is.
                    string probMsg = string.Format(Resources.CompositeApplicationResource.resBtsLengthValidation);
                    OnValidationMessage(probMsg);
                }
                else
                {
                    _length = value;
                    OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        [Category("Property")]
        [ReadOnly(true)]
        public string Ks { get { return _ks; } set { _ks = value; } }

        [Category("Property")]
        [ItemsSource(typeof(PolarityItemSource))]
        public string Polarity
        {
            get { return _polarity; }
            // These drop-down setters do no validation and notify even when the value is
            // unchanged; valid choices are limited only by the items source.
            set { _polarity = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        [ItemsSource(typeof(PowerSupplyLocationItemSource))]
        public string PowerSupplyLocation
        {
            get { return _powerSupplyLocation; }
            set { _powerSupplyLocation = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        [ItemsSource(typeof(PhaseConductorCoreItemSource))]
        public string PhaseConductorCore
        {
            get { return _phaseConductorCore; }
            set { _phaseConductorCore = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        public string AmbientTemperatureAir
        {
            get { return _ambientTemperatureAir; }
            set
            {
                if (!ValidatingDouble(System.Reflection.MethodBase.GetCurrentMethod().Name, value)) return;
                // Both limits are inclusive: with min 0 and max 40, both "0" and "40" are accepted
                // and "41" is rejected.
                if (!(Convert.ToDouble(value) >= amptempMin && Convert.ToDouble(value) <= amptempMax))
                {
                    // The message is filled with the current min and max so the user sees the
                    // allowed range.
                    string probMsg = string.Format(Resources.CompositeApplicationResource.resAmbientTemperaturemustBeGreaterThanorLesserThan, amptempMin, amptempMax);
                    OnValidationMessage(probMsg);
                    return;
                }
                // Reached only after both checks passed; a failed value leaves
                // _ambientTemperatureAir unchanged and raises no change event.
                _ambientTemperatureAir = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [ItemsSource(typeof(RequiredIPItemSource))]
        public string RequestedIP
        {
            get { return _requestedIP; }
            set { _requestedIP = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        [ItemsSource(typeof(RequiredIKItemSource))]
        public string RequestedIk
        {
            get { return _requestedIk; }
            set { _requestedIk = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        [ReadOnly(true)]
        public string THDi3 { get { return _THDi3; } set { _THDi3 = value; } }

        [Category("Property")]
        public string DeltaUMax
        {
            get
            {
                return _deltaUMax;
            }

            set
            {
                if (!ValidatingDouble(System.Reflection.MethodBase.GetCurrentMethod().Name, value)) return;
                // Unlike AmbientTemperatureAir, the lower limit is exclusive: with min 0 and max
                // 5, "0" is rejected, "0.1" and "5" are accepted.
                if (!(Convert.ToDouble(value) > DeltaUMaxMin && Convert.ToDouble(value) <= DeltaUMaxMax))
                {
                    string probMsg = string.Format(Resources.CompositeApplicationResource.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, DeltaUMaxMin, DeltaUMaxMax);
                    OnValidationMessage(probMsg);
                    return;
                }
                _deltaUMax = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [ItemsSource(typeof(COordinationWithCBItemSource))]
        public string CoordinationWithCircuitBreaker
        {
            get { return _coordinationWithCircuitBreaker; }
            set { _coordinationWithCircuitBreaker = value; OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name); }
        }

        [Category("Property")]
        [ReadOnly(true)]
        public string SEA { get { return _sea; } set { _sea = value; } }

        [Category("Property")]
        [ItemsSource(typeof(FeedersDistributionItemSource))]
        public string FeedersDistribution
        {
            get { return _feedersDistribution; }
            set
            {
                var showWarning = false;
                // A warning is only armed when a previous non-empty value is being replaced by a
                // different one, so the initial load from the constructor stays silent.
                if (!string.IsNullOrEmpty(_feedersDistribution) && value != _feedersDistribution)
                {
                    showWarning = true;
                }
                // The new value is stored and announced before the message is shown, so the
                // message never blocks or undoes the change.
                _feedersDistribution = value;
                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                if (showWarning)
                {
                    // The message appears only when the new value matches the non-uniform resource
                    // text, ignoring case; switching back to any other value shows nothing.
                    if (string.Equals(_feedersDistribution, Resources.CompositeApplicationResource.resNonUniform,StringComparison.InvariantCultureIgnoreCase))
                    {
                        var feedersDistributionTextMessage = string.Format(Resources.CompositeApplicationResource.resFeederDistributionValidationMessage);
                        ShowInformationMessage(feedersDistributionTextMessage, Views.MsgType.Information);
                    }
                }
            }
        }
        #endregion

        #region Manual
        /// <summary>
        /// This property will show the hyperlink in the PropertyGrid.
        /// </summary>
        [Category("Manual")]
        [DisplayName("Product selection")]
        [Editor(typeof(Views.HyperlinkEditor), typeof(Views.HyperlinkEditor))]
        [PropertyOrder(order: 12)]
        public string ProductSelectionHyperlink
        {
            // Getter only; the text is what the hyperlink shows, and clicks are routed through
            // GetHyperlinkDelegates instead of a setter.
            get { return Resources.CompositeApplicationResource.resSelectAnotherProduct; }
        }

        /// <summary>
        /// This method will return the dictionary of Hyperlink Property and its method definition.
        /// Property grid will invoke the corresponding method when hyperlink is clicked.
        /// </summary>
        public Dictionary<string, Action> GetHyperlinkDelegates()
        {
            // A new dictionary is built on each call, holding one entry keyed by the hyperlink
            // property's name.
            var ret = new Dictionary<string, Action>();
            // GetPropName derives the key from the property expression, so renaming
            // ProductSelectionHyperlink keeps the key and the property in step.
            ret.Add(GetPropName<BtsDistributionViewModel>(x => x.ProductSelectionHyperlink), ExecuteProductSelectionHyperlinkCommand);
            return ret;
        }

        /// <summary>
        /// Method definition for ProductselectionHyperlink.
        /// </summary>
        virtual protected void ExecuteProductSelectionHyperlinkCommand()
        {
            // Sends a request to switch to the bts distribution solution view; the return value of
            // the event is not used here.
            RaiseModelInteractionEvent(Ribbon.Edit.ModelInteractionCommand.SwitchToBtsDistributionSolutionView);
        }
        #endregion

        #region ItemsSource
        /// <summary>
        /// This class retrieves ItemSource for Polarity
        /// </summary>
        public class PolarityItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                // Each items source class reads the allowed values for one NetBtsDistribution
                // property from the base helper; the grid uses them as the drop-down list.
                return base.GetItemCollection<NetBtsDistribution>(x => x.Polarity);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for Power Supply Location
        /// </summary>
        public class PowerSupplyLocationItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return base.GetItemCollection<NetBtsDistribution>(x => x.PowerSupplyLocation);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for Core composition of phases and neutral
        /// </summary>
        public class PhaseConductorCoreItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return base.GetItemCollection<NetBtsDistribution>(x => x.PhaseConductorCore);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for required IP
        /// </summary>
        public class RequiredIPItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return base.GetItemCollection<NetBtsDistribution>(x => x.RequestedIP);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for required IK
        /// </summary>
        public class RequiredIKItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return base.GetItemCollection<NetBtsDistribution>(x => x.RequestedIk);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for COordination with Circuit Breaker
        /// </summary>
        public class COordinationWithCBItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                // Supplies the choices for CoordinationWithCircuitBreaker in the same way as the
                // other items sources.
                return base.GetItemCollection<NetBtsDistribution>(x => x.CoordinationWithCircuitBreaker);
            }
        }

        /// <summary>
        /// This class retrieves ItemSource for Feeders Distribution.
        /// </summary>
        public class FeedersDistributionItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                // The list offered here should contain the value that FeedersDistribution compares
                // with resNonUniform, since that match triggers its information message.
                return base.GetItemCollection<NetBtsDistribution>(x => x.FeedersDistribution);
            }
        }
        #endregion

        /// <summary>
        /// The limits are set once in the constructor and then read by the setters; the 0.00
        /// initializers hold only until the out assignments replace them.
        /// </summary>
        readonly double ksMax;readonly double ksMin = 0.00;
        /// <summary>
        /// Upper limit for DeltaUMax; a value equal to it is accepted.
        /// </summary>
        readonly double DeltaUMaxMax; 
        readonly double DeltaUMaxMin = 0.0;
        /// <summary>
        /// Inclusive bounds used by AmbientTemperatureAir, taken from the NetBts model.
        /// </summary>
        readonly double amptempMax; readonly double amptempMin = 0.00;

        private ObservableCollection<string> _ipValueList{get; set;}

        /// <summary>
        /// Backing fields start as empty strings and are then replaced by the values read in the
        /// constructor.
        /// </summary>
        private string _ks = string.Empty;
        private string _powerSupplyLocation = string.Empty;
        private string _requestedIP = string.Empty;
        private string _requestedIk = string.Empty;
        /// <summary>
        /// Its value before a change decides whether FeedersDistribution shows its information
        /// message, so it must stay empty until the first real value is assigned.
        /// </summary>
        private string _feedersDistribution = string.Empty;
        private string _ambientTemperatureAir = string.Empty;
        private string _applicationTypeOf = string.Empty;
        private string _coordinationWithCircuitBreaker = string.Empty;
        /// <summary>
        /// Changed only by the Length setter after the distance check passes, or directly when the
        /// model returns no distance.
        /// </summary>
        private string _length = string.Empty;
        private string _phaseConductorCore = string.Empty;
        /// <summary>
        /// Keeps its last valid value when a new entry fails the range check.
        /// </summary>
        private string _deltaUMax = string.Empty;
        private string _polarity = string.Empty;
        private string _THDi3 = string.Empty;
        private string _sea = string.Empty;
        protected bool refreshViewmodel = true;
    }
}
