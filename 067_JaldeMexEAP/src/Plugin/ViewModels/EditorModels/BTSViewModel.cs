/*
 * Presents the BTS component's settings as string properties in a property grid, loading each
 * value and its numeric bounds from the NetComponentConfig passed in, through the helper methods
 * of the base class. Free-text numeric properties are checked in their setters against those
 * bounds, while drop-down properties take their choices from the ItemsBaseSource subclasses at the
 * end of the file, which read the config the base constructor stores on PluginManager.Instance.
 * The hyperlink property works with GetHyperlinkDelegates so that a click in the grid raises a
 * model interaction event. Each bound must be read before its value is assigned, because the
 * setters consult the bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.Plugin.Converter;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the Property group above the Manual group that holds the hyperlink row.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Manual", 1)]
    internal class BTSViewModel : EditorBaseViewModel, IHyperlinkEditor
    {
        #region Constructor
        /// <summary>
        /// The base constructor stores the config, makes it current for the item sources and builds
        /// the decorator that migrates values, and every read below depends on these.
        /// </summary>
        public BTSViewModel(NetComponentConfig config)
            : base(config, typeof(NetBts))
        {
            // Values assigned here go through the same setters the grid uses, so drop-down values
            // are stored as given and numeric ones only if they pass validation.
            SizingCurrentChoice = GetPropertyLocalValue<NetBts>(x => x.SizingCurrentChoice);
            // Bounds come first: if Length were assigned while LengthMax still held its default 0,
            // any stored length above 0 would be refused and Length would stay empty.
            GetMaxMinpropertyvalue<NetBts>(x => x.Length, out LengthMax, out LengthMin);
            Length = GetPropertyLocalValue<NetBts>(x => x.Length);
            ComponentChoice = GetPropertyLocalValue<NetBts>(x => x.ComponentChoice);
            PhaseConductorCore = GetPropertyLocalValue<NetBts>(x => x.PhaseConductorCore);
            RequestedIp = GetPropertyLocalValue<NetBts>(x => x.RequestedIp);
            RequestedIk = GetPropertyLocalValue<NetBts>(x => x.RequestedIk);
            // The out arguments can target readonly fields only because this is the constructor;
            // the "= 0" initializers on the Min fields are replaced by these results.
            GetMaxMinpropertyvalue<NetBts>(x => x.AmbientTemperatureAir, out amptempMax, out amptempMin);
            AmbientTemperatureAir = GetPropertyLocalValue<NetBts>(x => x.AmbientTemperatureAir);
            GetMaxMinpropertyvalue<NetBts>(x => x.Thdi3, out Thdi3Max, out Thdi3Min);
            Thdi3 = GetPropertyLocalValue<NetBts>(x => x.Thdi3);
            GetMaxMinpropertyvalue<NetBts>(x => x.DeltaUMax, out DeltaUMaxMax, out DeltaUMaxMin);
            DeltaUMax = GetPropertyLocalValue<NetBts>(x => x.DeltaUMax);
            CoordinationWithCircuitBreaker = GetPropertyLocalValue<NetBts>(x => x.CoordinationWithCircuitBreaker);
            GetMaxMinpropertyvalue<NetBts>(x => x.KUser, out KUserMax, out KUserMin);
            KUser = GetPropertyLocalValue<NetBts>(x => x.KUser);
            // The ComponentChoice range is read directly here through LocalValueList, separately
            // from BtsTypeItemSource, and copied into _compChoiceValueList.
            var regionalDico = config.GetRangeValues<NetBts>(x => x.ComponentChoice);
            List<string> _collectionBind = new List<string>();
            _collectionBind = regionalDico.LocalValueList.ToList();
            _compChoiceValueList = new ObservableCollection<string>(_collectionBind);      
            // An empty stored type falls back to the second entry (index 1), so the list needs at
            // least two entries or the indexer throws ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(ComponentChoice)) ComponentChoice = _compChoiceValueList[1];
        }
        #endregion

        #region PID

        /// <summary>
        /// Holds the ComponentChoice local values copied in the constructor, where this class reads
        /// them only to pick the default.
        /// </summary>
        protected ObservableCollection<string> _compChoiceValueList { get; set; }
        /// <summary>
        /// Inclusive upper bound for Length, taken from config after decorator migration; LengthMin
        /// is the exclusive lower bound.
        /// </summary>
        private readonly double LengthMax;
        private string _length = string.Empty;
        private readonly double LengthMin = 0;
        private string _componentType = string.Empty;
        /// <summary>
        /// The remaining Max/Min pairs are filled the same way in the constructor and are fixed for
        /// the life of the view model.
        /// </summary>
        private readonly double DeltaUMaxMax;
        private readonly double DeltaUMaxMin = 0;
        private readonly double Thdi3Max;
        private readonly double Thdi3Min = 0;
        private readonly double KUserMax;
        private readonly double KUserMin = 0;
        private readonly double amptempMax;
        private readonly double amptempMin = 0;
        private string _phaseConductorCore = string.Empty;
        private string _requestedIp = string.Empty;
        private string _requestedIk = string.Empty;
        private string _ambientTemperatureair = string.Empty;
        private string _thdi3 = string.Empty;
        private string _deltaUMax = string.Empty;
        private string _coordinationWithCircuitBreaker = string.Empty;
        private string _kUser = string.Empty;
        private string _sizingCurrentChoice = string.Empty;
        protected bool refreshViewmodel = true;     
    
        /// <summary>
        /// Stored without any check; the item source only limits what the grid's drop-down offers.
        /// </summary>
        [Category("Property")]
        [ItemsSource(typeof(BtsSizeWithCurrentTypeItemSource))]
        [PropertyOrder(1)]
        public string SizingCurrentChoice
        {
            get { return _sizingCurrentChoice; }
          
            set
            {
                _sizingCurrentChoice = value;
                OnPropertyChanged("SizingCurrentChoice");
            }

        }       
        /// <summary>
        /// Shown as "Type" in the grid; PropertyOrder values 1 to 12 fix the row order.
        /// </summary>
        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(BtsTypeItemSource))]
        [PropertyOrder(2)]
        public string ComponentChoice
        {
            get { return _componentType; }
            set
            {             
                _componentType = value;
                OnPropertyChanged("ComponentChoice");
            }
        }
        [Category("Property")]
        [DisplayName("BTS length (m)")]
        [PropertyOrder(3)]
        public string Length
        {
            get { return _length; }
            set
            {
                // Text that fails ValidatingDouble is dropped silently, with no field change, no
                // notification and no message.
                if (!ValidatingDouble("Length", value)) 
                { }
                else if ((Convert.ToDouble(value) > LengthMin) && (Convert.ToDouble(value) <= LengthMax))
                {
                    // The range excludes the minimum and includes the maximum: with LengthMin 0
                    // and LengthMax 100, "0" is refused, "100" is kept and "100.5" produces the
                    // message.
                    _length = value;
                    OnPropertyChanged("Length");
                }
                else
                {
                    // Out-of-range input keeps the previous value and reports through
                    // OnValidationMessage, with both bounds formatted into the resource text.
                    string message = String.Format(Resources.CompositeApplicationResource.resLengthmustbegreaterthanLenminorlesserthanLenmax, LengthMin, LengthMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [DisplayName("Conductor metal of phase(s)")]
        [PropertyOrder(4)]
        [ItemsSource(typeof(BtsConductorCoreItemSource))]
        public string PhaseConductorCore
        {
            get { return _phaseConductorCore; }
            set
            {
                // Stored as given, like the other drop-down-backed properties.
                _phaseConductorCore = value;
                OnPropertyChanged("PhaseConductorCore");
            }
        }
        [Category("Property")]
        [PropertyOrder(5)]
        [ItemsSource(typeof(BtsRequestedIpItemSource))]
        public string RequestedIp
        {
            get { return _requestedIp; }
            set
            {               
                _requestedIp = value;
                OnPropertyChanged("RequestedIp");
            }
        }
        [Category("Property")]
        [PropertyOrder(6)]
        [ItemsSource(typeof(BtsRequestedIkItemSource))]        
        public string RequestedIk
        {
            get { return _requestedIk; }
            set
            {
                _requestedIk = value;
                OnPropertyChanged("RequestedIk");
            }
        }
        [Category("Property")]
        [PropertyOrder(7)]
        public string AmbientTemperatureAir
        {
            get { return _ambientTemperatureair; }
            set
            {

                if (!ValidatingDouble("AmbientTemperatureAir", value)) 
                { }
                else if ((Convert.ToDouble(value) >= amptempMin) && (Convert.ToDouble(value) <= amptempMax))
                {
                    // Unlike Length, both ends are inclusive here, so a value equal to amptempMin
                    // is accepted.
                    _ambientTemperatureair = value;
                    OnPropertyChanged("AmbientTemperatureAir");
                }
                else
                {
                    string message = String.Format(Resources.CompositeApplicationResource.resAmbientTemperaturemustBeGreaterThanorLesserThan, amptempMin, amptempMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [PropertyOrder(8)]
        public string Thdi3
        {
            get { return _thdi3; }
            set
            {
                if (!ValidatingDouble("Thdi3", value)) 
                { }
                else if ((Convert.ToDouble(value) >= Thdi3Min) && (Convert.ToDouble(value) <= Thdi3Max))
                {
                    // Both bounds are accepted as well; unlike the others, the message text is a
                    // literal rather than a resource.
                    _thdi3 = value;
                    OnPropertyChanged("Thdi3");
                }
                else
                {
                    string message = String.Format("Thdi3 must be greater than {0} or lesser than {1}", Thdi3Min, Thdi3Max);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [PropertyOrder(9)]
        public string DeltaUMax
        {
            get { return _deltaUMax; }
            set
            {
                if (!ValidatingDouble("DeltaUMax", value)) 
                { }
                else if ((Convert.ToDouble(value) > DeltaUMaxMin) && (Convert.ToDouble(value) <= DeltaUMaxMax))
                {
                    // The minimum is excluded as for Length: a value equal to DeltaUMaxMin is
                    // refused, while one equal to DeltaUMaxMax is kept.
                    _deltaUMax = value;
                    OnPropertyChanged("DeltaUMax");
                }
                else
                {
                    string message = String.Format(Resources.CompositeApplicationResource.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, DeltaUMaxMin, DeltaUMaxMax);
                    OnValidationMessage(message);
                }
            }
        }
        [Category("Property")]
        [PropertyOrder(10)]
        [ItemsSource(typeof(BtsCoordinationItemSource))]   
        public string CoordinationWithCircuitBreaker
        {
            get { return _coordinationWithCircuitBreaker; }
            set
            {               
                _coordinationWithCircuitBreaker = value;
                OnPropertyChanged("CoordinationWithCircuitBreaker");
            }
        }
        [Category("Property")]
        [PropertyOrder(11)]
        public string KUser
        {
            get { return _kUser; }
            set
            {

                if (!ValidatingDouble("KUser",value)) 
                { }
                else if ((Convert.ToDouble(value) > KUserMin) && (Convert.ToDouble(value) <= KUserMax))
                {
                    // The range excludes KUserMin, as for Length and DeltaUMax.
                    _kUser = value;
                    OnPropertyChanged("KUser");

                }
                else
                {
                    string message = String.Format("Correction factor must be greater than {0} or lesser than {1}", KUserMin, KUserMax);
                    OnValidationMessage(message);
                }
            }
        }
        /// <summary>
        /// Read-only link text in the Manual category; HyperlinkEditor renders it, and its click
        /// action is found through GetHyperlinkDelegates.
        /// </summary>
        [Category("Manual")]
        [DisplayName("Product selection")]
        [Editor(typeof(HyperlinkEditor), typeof(HyperlinkEditor))]
        [PropertyOrder(12)]
        public string ProductSelectionHyperlink
        {
            get { return "Select another product"; }
        }

        public Dictionary<string, Action> GetHyperlinkDelegates()
        {
            var retVal = new Dictionary<string, Action>();
            // The key is the property name taken from the lambda, so it stays in step with the
            // property if the property is renamed.
            retVal.Add(GetPropName<BTSViewModel>(x => x.ProductSelectionHyperlink), ExecuteProductSelectionHyperlinkCommand);
            return retVal;
        }

        /// <summary>
        /// Being virtual, it can be overridden; this version asks the model to switch to the BTS
        /// solution view.
        /// </summary>
        protected virtual void ExecuteProductSelectionHyperlinkCommand()
        {
            RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToBtsSolutionView);
        }
        #endregion
    }

    /// <summary>
    /// Each source lists the active local values of one NetBts property from
    /// PluginManager.Instance.CompConfig, which the helper constructor set.
    /// </summary>
    public class BtsSizeWithCurrentTypeItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.SizingCurrentChoice);
        }
    }

    /// <summary>
    /// Feeds the Type drop-down; the constructor reads the same range through LocalValueList
    /// instead.
    /// </summary>
    public class BtsTypeItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.ComponentChoice);
        }
    }

    /// <summary>
    /// Choices for the phase conductor metal.
    /// </summary>
    public class BtsConductorCoreItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.PhaseConductorCore);
        }
    }
    /// <summary>
    /// Choices for RequestedIp.
    /// </summary>
    public class BtsRequestedIpItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.RequestedIp);
        }
    }
    /// <summary>
    /// Choices for RequestedIk.
    /// </summary>
    public class BtsRequestedIkItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.RequestedIk);
        }
    }
    /// <summary>
    /// Choices for CoordinationWithCircuitBreaker.
    /// </summary>
    public class BtsCoordinationItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetBts>(x => x.CoordinationWithCircuitBreaker);
        }
    }
}
