/*
 * Holds the editable settings of a busbar riser as strings and exposes them to an Xceed WPF
 * property grid, where attributes decide category, read-only state, editor and drop-down source.
 * The constructor loads each value from the NetBtsRiser configuration through
 * GetPropertyLocalValue and reads min/max bounds through GetMaxMinpropertyvalue before assigning
 * the properties those bounds check. Setters for Length, AmbientTemperatureAir and DeltaUMax keep
 * the old value and raise a validation message when input fails. Length and the product-selection
 * hyperlink also reach back to the drawing through RaiseModelInteractionEvent.
 */
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Mvvm;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the "Property" category first in the grid; the hyperlink property sits in its own
    /// "Manual" category.
    /// </summary>
    [CategoryOrder("Property", 0)]
    class BtsRiserViewModel : EditorBaseViewModel, IHyperlinkEditor
    {
        #region Binding properties

        /// <summary>
        /// Read-only in the grid, and its setter raises no change notification, so the value shown
        /// is the one loaded by the constructor.
        /// </summary>
        [Category("Property")]
        [ReadOnly(true)]
        public string ApplicationTypeOf
        {
            get
            {
                return _applicationTypeOf;
            }
            set
            {
                _applicationTypeOf = value;
            }
        }

        [Category("Property")]
        public string Length
        {
            get
            {
                return _length;
            }
            set
            {
                if(!ValidatingDouble(MethodBase.GetCurrentMethod().Name,value))
                    return;
        
               // Asks the model for the distance from the origin; an empty or null reply means no
               // lower limit, so any numeric value is accepted.
               string genericSelectedValue = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistanceFromOrigin);
                if (string.IsNullOrEmpty(genericSelectedValue))
                {
                    _length = value;
                    // GetCurrentMethod inside a setter returns the accessor's name, here
                    // "set_Length", and that is the name passed on to OnPropertyChanged.
                    OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    // The length may not be shorter than the reported distance: with a distance of
                    // "12.5", "10" raises the validation message and keeps the old length, while
                    // "12.5" or "20" is stored.
                    if (Convert.ToDouble(value) < Convert.ToDouble(genericSelectedValue))
                    {
                        string str = string.Format(CompositeApplicationResource.resBtsLengthValidation);
                        OnValidationMessage(str);
                    }
                    else
                    {
                        _length = value;
                        OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                    }
                }

            }
        }

        /// <summary>
        /// Ks is read-only in the grid and its setter stores the value without notification.
        /// </summary>
        [Category("Property")]
        [ReadOnly(true)]
        public string Ks
        {
            get
            {
                return _ks;
            }
            set
            {
                _ks = value;
            }
        }

        /// <summary>
        /// No check is made here; the grid offers only the values that PolarityItemSource returns.
        /// </summary>
        [Category("Property")]
        [ItemsSourceAttribute(typeof(PolarityItemSource))]
        public string Polarity
        {
            get
            {
                return _polarity;
            }
            set
            {
                _polarity = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [ItemsSourceAttribute(typeof(PowerSupplyLocationItemSource))]
        public string PowerSupplyLocation
        {
            get
            {
                return _powerSupplyLocation;
            }
            set
            {
                _powerSupplyLocation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [ItemsSourceAttribute(typeof(PhaseConductorCoreItemSource))]
        public string PhaseConductorCore
        {
            get
            {
                return _phaseConductorCore;
            }
            set
            {
                _phaseConductorCore = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        public string AmbientTemperatureAir
        {
            get
            {
                return _ambientTemperatureAir;
            }
            set
            {
                if(!ValidatingDouble(MethodBase.GetCurrentMethod().Name, value))
                    return;

                // Both bounds are inclusive: with a range of 0 to 50, "0" and "50" are stored, and
                // "-1" or "51" shows the message built from amptempMin and amptempMax.
                if ((Convert.ToDouble(value) >= amptempMin) && (Convert.ToDouble(value) <= amptempMax))
                {
                _ambientTemperatureAir = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    string str = string.Format(CompositeApplicationResource.resAmbientTemperaturemustBeGreaterThanorLesserThan, amptempMin,amptempMax);
                    OnValidationMessage(str);

                }

            }
        }

        [Category("Property")]
        [ItemsSourceAttribute(typeof(RequiredIPItemSource))]
        public string RequestedIP
        {
            get
            {
                return _requestedIP;
            }
            set
            {
                _requestedIP = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        [Category("Property")]
        [ItemsSourceAttribute(typeof(RequiredIKItemSource))]
        public string RequestedIk
        {
            get
            {
                return _requestedIk;
            }
            set
            {
                _requestedIk = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Read-only like Ks; it is filled once from the configuration.
        /// </summary>
        [Category("Property")]
        [ReadOnly(true)]
        public string THDi3
        {
            get
            {
                return _THDi3;
            }
            set
            {
                _THDi3 = value;
            }
        }

        [Category("Property")]
        public string DeltaUMax
        {
            get
            {
                return _deltaUMax;
            }
            set
            {
                if (!ValidatingDouble(MethodBase.GetCurrentMethod().Name, value))                
                    return;
              
                // The lower bound is exclusive and the upper one inclusive: with bounds 0 and 5,
                // "0" is rejected, while "0.1" and "5" are stored.
                if((Convert.ToDouble(value)> DeltaUMaxMin) && (Convert.ToDouble(value) <= DeltaUMaxMax))
                    {
                        _deltaUMax = value;
                        OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                    }
                else
                    {
                        string str = string.Format(CompositeApplicationResource.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, DeltaUMaxMin, DeltaUMaxMax);
                        OnValidationMessage(str);

                    }
                
               

            }
        }

        /// <summary>
        /// The class name COordinationWithCBItemSource is the one the ItemsSource attribute refers
        /// to.
        /// </summary>
        [Category("Property")]
        [ItemsSourceAttribute(typeof(COordinationWithCBItemSource))]
        public string CoordinationWithCircuitBreaker
        {
            get
            {
                return _coordinationWithCircuitBreaker;
            }
            set
            {
                _coordinationWithCircuitBreaker = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Read-only; loaded from the configuration's Sea property.
        /// </summary>
        [Category("Property")]
        [ReadOnly(true)]
        public string SEA
        {
            get
            {
                return _sea;
            }
            set
            {
                _sea = value;
            }
        }

        [Category("Property")]
        [ItemsSourceAttribute(typeof(FeedersDistributionItemSource))]
        public string FeedersDistribution
        {
            get
            {
                return _feedersDistribution;
            }
            set
            {
                // The information message appears only when an earlier non-empty value is replaced
                // by a different one that matches the non-uniform resource text.
                bool showFeederMsg = false;
                // The field starts empty, so the first assignment from the constructor never shows
                // the message.
                if (!string.IsNullOrEmpty(_feedersDistribution))
                {
                    if (value != _feedersDistribution)
                        showFeederMsg = true;
                }
                _feedersDistribution = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (showFeederMsg)
                {
                    // Compared with InvariantCultureIgnoreCase, so a differently cased value still
                    // matches the resource text.
                    if (string.Equals(_feedersDistribution, CompositeApplicationResource.resNonUniform, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string str = string.Format(CompositeApplicationResource.resFeederDistributionValidationMessage);
                        // The new value has already been stored and announced; the message only
                        // informs and does not reject it.
                        ShowInformationMessage(str, MsgType.Information);
                    }
                }

            }
        }

        [Category("Manual")]
        [DisplayName("Product selection")]
        [Editor(typeof(HyperlinkEditor), typeof(HyperlinkEditor))]
        [PropertyOrder(12)]
        public string ProductSelectionHyperlink
        {
            // There is no setter; the getter returns resource text that serves as the link label
            // drawn by HyperlinkEditor.
            get
            {
                return CompositeApplicationResource.resSelectAnotherProduct;
            }
        }  

        /// <summary>
        /// Returns a fresh dictionary on each call, keyed by property name, so the hyperlink editor
        /// can look up the action to run when a link is clicked.
        /// </summary>
        public Dictionary<string, Action> GetHyperlinkDelegates()
        {
            Dictionary<string, Action> dictEditorDelegates = new Dictionary<string, Action>();
            // The key comes from an expression and not a literal, so renaming
            // ProductSelectionHyperlink keeps the key in step.
            dictEditorDelegates.Add(GetPropName<BtsRiserViewModel>(x => x.ProductSelectionHyperlink), ExecuteProductSelectionHyperlinkCommand);
            return dictEditorDelegates;
        }

        /// <summary>
        /// Virtual so that derived view models can replace the action; here it asks the model to
        /// switch to the riser solution view.
        /// </summary>
        protected virtual void ExecuteProductSelectionHyperlinkCommand()
        {
            RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToBtsRiserSolutionView);
        }
        #endregion

        #region Full property member variables

        /// <summary>
        /// Every backing field starts as an empty string, which the FeedersDistribution setter
        /// reads as "nothing loaded yet".
        /// </summary>
        private string _applicationTypeOf = string.Empty;
        private string _length = string.Empty;
        private string _ks = string.Empty;

        private string _polarity = string.Empty;

        private string _powerSupplyLocation = string.Empty;
       
        private string _phaseConductorCore = string.Empty;
       
        private string _ambientTemperatureAir = string.Empty;
       
        private string _requestedIP = string.Empty;
       
        private string _requestedIk = string.Empty;

        private string _THDi3 = string.Empty;

        private string _deltaUMax = string.Empty;

        private string _coordinationWithCircuitBreaker = string.Empty;

        private string _sea = string.Empty;

        private string _feedersDistribution = string.Empty;

        protected bool refreshViewmodel = true;
        #endregion

        #region Interface region 
        /// <summary>
        /// Readonly bounds can be set only in the constructor, and there they are filled through
        /// out arguments of GetMaxMinpropertyvalue.
        /// </summary>
        private readonly double ksMax;
        /// <summary>
        /// Any initializer on these min fields is overwritten when the constructor passes the field
        /// as an out argument.
        /// </summary>
        private readonly double ksMin = 0;

        private readonly double DeltaUMaxMax;
        private readonly double DeltaUMaxMin = 0;

        private readonly double amptempMax;
        private readonly double amptempMin = 0;

        private ObservableCollection<string> _ipValueList { get; set; } 
        #endregion
        #region Constructor & Destructor
        /// <summary>
        /// The base constructor receives the NetBtsRiser type, and the calls below depend on their
        /// order, because validating setters read bounds that must already be filled.
        /// </summary>
        public BtsRiserViewModel(NetComponentConfig config)
            : base(config, typeof(NetBtsRiser))
        {
            // For each bound pair the first out argument receives the maximum and the second the
            // minimum.
            GetMaxMinpropertyvalue<NetBtsRiser>(x => x.Ks, out ksMax, out ksMin);
            Ks = GetPropertyLocalValue<NetBtsRiser>(x => x.Ks);
            ApplicationTypeOf = GetPropertyLocalValue<NetBtsRiser>(x => x.ApplicationTypeOf);
            // Length goes through its validating setter, so loading it already queries the model
            // for the distance from the origin.
            Length = GetPropertyLocalValue<NetBtsRiser>(x => x.Length);
            
            Polarity = GetPropertyLocalValue<NetBtsRiser>(x => x.Polarity);
            PowerSupplyLocation = GetPropertyLocalValue<NetBtsRiser>(x => x.PowerSupplyLocation);
            PhaseConductorCore = GetPropertyLocalValue<NetBtsRiser>(x => x.PhaseConductorCore);

            // These temperature bounds are read from the NetBts type, unlike the other bounds.
            // They must be fetched before the next line, or amptempMax would still be 0 and only
            // "0" would pass.
            GetMaxMinpropertyvalue<NetBts>(x=> x.AmbientTemperatureAir, out amptempMax, out amptempMin);
            AmbientTemperatureAir = GetPropertyLocalValue<NetBtsRiser>(x => x.AmbientTemperatureAir);
            RequestedIP = GetPropertyLocalValue<NetBtsRiser>(x => x.RequestedIP);
            RequestedIk = GetPropertyLocalValue<NetBtsRiser>(x => x.RequestedIk);
            
            THDi3 = GetPropertyLocalValue<NetBtsRiser>(x => x.THDi3);
            // Fetched just before DeltaUMax is assigned so that its setter checks against the
            // loaded range.
            GetMaxMinpropertyvalue<NetBtsRiser>(x => x.DeltaUMax, out DeltaUMaxMax, out DeltaUMaxMin);
            DeltaUMax = GetPropertyLocalValue<NetBtsRiser>(x => x.DeltaUMax);
            CoordinationWithCircuitBreaker = GetPropertyLocalValue<NetBtsRiser>(x => x.CoordinationWithCircuitBreaker);
            SEA = GetPropertyLocalValue<NetBtsRiser>(x => x.Sea);
            // Assigned last while its backing field is still empty, so no feeder message appears
            // when the editor opens.
            FeedersDistribution = GetPropertyLocalValue<NetBtsRiser>(x => x.FeedersDistribution);
        }
        #endregion

        #region Property Source

        /// <summary>
        /// Each nested source supplies the drop-down values for one property by passing the
        /// matching NetBtsRiser member to GetItemCollection.
        /// </summary>
        public class PolarityItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.Polarity);
            }
        }

        public class PowerSupplyLocationItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.PowerSupplyLocation);
            }
        }

        public class PhaseConductorCoreItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.PhaseConductorCore);
            }
        }

        public class RequiredIPItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.RequestedIP);
            }
        }

        public class RequiredIKItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.RequestedIk);
            }
        }

        public class COordinationWithCBItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.CoordinationWithCircuitBreaker);
            }
        }

        /// <summary>
        /// Feeds the FeedersDistribution drop-down, whose non-uniform entry triggers the
        /// information message in that property's setter.
        /// </summary>
        public class FeedersDistributionItemSource : ItemsBaseSource
        {
            public override ItemCollection GetValues()
            {
                return GetItemCollection<NetBtsRiser>(x => x.FeedersDistribution);
            }
        }
        #endregion
    }
}
