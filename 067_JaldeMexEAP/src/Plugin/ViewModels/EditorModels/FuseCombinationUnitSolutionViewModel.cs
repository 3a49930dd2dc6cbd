/*
 * Backs a property-grid editor for choosing a fuse combination unit solution, where each combo's
 * choices come from the calculation service and depend on the choices above it. The constructor
 * loads the stored values from the base view model. InitializeAfterConstructor then calls
 * GetEntireCatalouge, which starts a chain of Update*List methods: technology, type, size, phase
 * rating, then neutral rating and the three carrier lists when the matching flag contains "True".
 * Each method fills its list and picks a value. Later edits run through the property setters,
 * which lock the solution and resume the chain from the next list down, passing one
 * FuseCombinationUnitSolutionConfig along that gathers the selections. The flags
 * _isCalculationDone and _isValueChanged decide whether a refill picks defaults, rewrites Capacity
 * and keeps cascading.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Ranks the three grid categories used below so Solution shows first, then Neutral Solution,
    /// then Carrier Solution. Stored values and IsFuseSizedAlone come from
    /// FuseCombinationUnitViewModel, and the lists behind the combo editors are handed out by
    /// GetValueListDelegates.
    /// </summary>
    [CategoryOrder("Solution", 1)]
    [CategoryOrder("Neutral Solution", 2)]
    [CategoryOrder("Carrier Solution", 3)]
    class FuseCombinationUnitSolutionViewModel : FuseCombinationUnitViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Backing values as shown in the grid. Each starts empty, and most setters treat an empty
        /// old value as not yet loaded, so a first assignment starts a service request only when
        /// _isValueChanged is already set.
        /// </summary>
        private string _hasFuseCarrier = String.Empty;
        private string _hasNeutralFuse = String.Empty;
        private string _technology = String.Empty;
        private string _fuseTypeOf = String.Empty;
        private string _fuseSize = String.Empty;
        private string _phaseRating = String.Empty;
        private string _neutralRating = String.Empty;
        private string _fuseCarrierRange = String.Empty;
        private string _fuseCarrierDesignation = String.Empty;
        private string _fuseCarrierPolarity = String.Empty;
        /// <summary>
        /// Filled by UpdateRatingList from the service's answer, or "N/A" when that answer is empty
        /// or NaN. A value of "0" together with unlocking the solution makes IsSolutionLocked clear
        /// the solution.
        /// </summary>
        private string _capacity = String.Empty;
        /// <summary>
        /// True once any cascading setter has run. While true, UpdateTechnologyList sends this
        /// view's HasFuseCarrier to the service instead of the value derived from the inherited
        /// IsFuseSizedAlone.
        /// </summary>
        private bool _isSolutionLocked = false;
        /// <summary>
        /// Starts true and is false only inside GetEntireCatalouge when PhaseRating was empty (a
        /// fresh load). While false, each list's first fill selects its first entry and
        /// UpdateRatingList writes Capacity. While true, a setter cascades on its own only for a
        /// real change of a non-empty value.
        /// </summary>
        private bool _isCalculationDone = true;
        /// <summary>
        /// Set by every setter that locks the solution; nothing in this class sets it back to
        /// false. Once true, each cascading setter runs its downstream update even when given the
        /// same value again, so refreshing one list refreshes every list below it, and Capacity is
        /// rewritten.
        /// </summary>
        private bool _isValueChanged = false;
        /// <summary>
        /// Source voltage text obtained from the model at construction. Every service request sends
        /// 400 when it is empty; otherwise Convert.ToInt16 parses it, which throws for non-numeric
        /// text or values outside -32768 to 32767.
        /// </summary>
        private string vrValue = string.Empty;
        /// <summary>
        /// Cached lazily by the setters. While PluginManager has no service to give, it stays null
        /// and the setter stores its value without refreshing any list. GetEntireCatalouge and
        /// GetFuseCombinationUnitSolutionValues look up their own instead.
        /// </summary>
        private ICalculationService calcService = null;

        private ObservableCollection<string> _fuseCarrierValueList { get; set; }
        private ObservableCollection<string> _fuseNeutralValueList { get; set; }
        /// <summary>
        /// Choice lists for the eight dependent properties. Each is null until its Update*List
        /// method runs for the first time, and that first run is also what continues the chain
        /// explicitly. After that the same instance is cleared and refilled, so whatever holds it
        /// sees the new entries through the collection's change notifications.
        /// </summary>
        private ObservableCollection<string> _technologyValueList { get; set; }
        private ObservableCollection<string> _typeValueList { get; set; }
        private ObservableCollection<string> _fuseSizeValueList { get; set; }
        private ObservableCollection<string> _phaseRatingValueList { get; set; }
        private ObservableCollection<string> _neutralRatingValueList { get; set; }
        private ObservableCollection<string> _fuseCarrierRangeValueList { get; set; }
        private ObservableCollection<string> _fuseCarrierDesignationValueList { get; set; }
        private ObservableCollection<string> _fuseCarrierPolesValueList { get; set; }

        /// <summary>
        /// The config given to the constructor, kept here as well as being passed to the base
        /// constructor.
        /// </summary>
        private NetComponentConfig netfuseconfig;

        /// <summary>
        /// Feeds each stored value through its setter. Capacity is set before IsSolutionLocked, so
        /// an unlocked solution whose capacity is "0" is cleared here and the model is told to
        /// switch to the fuse data view. No setter asks the service for anything during
        /// construction: every old value is still empty and _isValueChanged is false.
        /// </summary>
        public FuseCombinationUnitSolutionViewModel(NetComponentConfig config) : base(config)
        {
            this.netfuseconfig = config;
            // Runs while _hasFuseCarrier is still empty, so if the stored value disagrees with the
            // inherited IsFuseSizedAlone, the setter replaces it with the value derived from
            // IsFuseSizedAlone.
            HasFuseCarrier = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasFuseCarrier);
            HasNeutralFuse = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasNeutralFuse);
            Technology = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Technology);
            FuseTypeOf = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseTypeOf);
            FuseSize = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseSize);
            PhaseRating = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.PhaseRating);
            NeutralRating = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.NeutralRating);
            FuseCarrierRange = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseCarrierRange);
            FuseCarrierDesignation = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseCarrierDesignation);
            FuseCarrierPolarity = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseCarrierPolarity);
            Capacity = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Capacity);
            // Boolean.Parse accepts only "True" or "False" (any case, surrounding whitespace
            // allowed) and throws on anything else, including null, so the stored lock flag must
            // hold one of these.
            IsSolutionLocked = Boolean.Parse(GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.IsSolutionLocked));
            // Read after the values above; no request during construction needs it, and the first
            // one that reads it is made by GetEntireCatalouge.
            vrValue = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
        }

        /// <summary>
        /// Runs the base initialisation first, then loads every choice list with refreshValues
        /// false, so the stored HasFuseCarrier is not overwritten from IsFuseSizedAlone.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalouge();
        }
		
        /// <summary>
        /// Setting it true only records the flag and notifies. Setting it false while Capacity is
        /// "0" empties Technology and PhaseRating and raises SwitchToFuseDataView. The empty
        /// PhaseRating then makes the next GetEntireCatalouge a fresh load that picks default
        /// entries.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Lock the Solution?")]
        [PropertyOrder(3)]
        public bool IsSolutionLocked
        {
            set
            {
                _isSolutionLocked = value;
                OnPropertyChanged("IsSolutionLocked");
                if (!_isSolutionLocked && Capacity == "0")
                {
                    ClearSolutionValues();
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToFuseDataView);
                }
            }
            get
            {
                return _isSolutionLocked;
            }
        }

        /// <summary>
        /// Kept in step with the inherited IsFuseSizedAlone, which holds the same choice in its own
        /// form. A real change of an already loaded value locks the solution and reruns the whole
        /// chain from the technology list.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(4)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string HasFuseCarrier
        {
            set
            {
                bool _updateFuseSizedAlone = false;
                // The same choice in three forms: the incoming value as IEC, the inherited
                // IsFuseSizedAlone as IEC, and the incoming value turned into IsFuseSizedAlone's
                // ANSI form so the two can be compared.
                var hasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, value, RegionalTypeEnumeration.IEC);
                var isFuseSizedAlone = Decorator.Migrate<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone, IsFuseSizedAlone, RegionalTypeEnumeration.IEC);

                var _localValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone, hasFuseCarrier, RegionalTypeEnumeration.ANSI);
                // When the two disagree and nothing is loaded yet, the inherited flag wins and
                // replaces the incoming value. When a value is already loaded, the incoming value
                // wins and is pushed to IsFuseSizedAlone.
                if (IsFuseSizedAlone != _localValue)
                {
                    if (String.IsNullOrEmpty(_hasFuseCarrier))  // from atex or duct or wp
                    {
                        var _valueIEC = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, isFuseSizedAlone, RegionalTypeEnumeration.ANSI);
                        value = _valueIEC;
                    }
                    else
                    {
                        IsFuseSizedAlone = _localValue;  // from solution
                    }
                }

                // Unlike the other cascading setters, this test ignores _isValueChanged. The chain
                // reruns only when a loaded value really changes and no fresh load is under way.
                if (_hasFuseCarrier != value && !String.IsNullOrEmpty(_hasFuseCarrier) && _isCalculationDone)
                {
                    _updateFuseSizedAlone = true;
                }
                // UpdateTechnologyList reads HasFuseCarrier once the solution is locked, and the
                // block below locks it, so the new value has to be stored first.
                _hasFuseCarrier = value;  // always put before calling after calculation
                OnPropertyChanged("HasFuseCarrier");

                if (_updateFuseSizedAlone)
                {
                    // Locking first makes UpdateTechnologyList build its request from this view's
                    // HasFuseCarrier rather than from IsFuseSizedAlone.
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        // A fresh request starts each chain and is handed down through every
                        // Update*List call, collecting the selections as it goes.
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateTechnologyList(param, calcService);
                    }
                }
            }
            get
            {
                return _hasFuseCarrier;
            }
        }

        /// <summary>
        /// Drives the neutral rating list. In GetEntireCatalouge it also decides, through
        /// MakeDisable, whether NeutralRating can be edited.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(5)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string HasNeutralFuse
        {
            set
            {
                bool _updateSolution = false;
                // Since && binds tighter than ||, this reads (old value non-empty and different
                // and no fresh load) or _isValueChanged. For example, "A" to "B" after loading
                // cascades, while "A" to "A" cascades only once _isValueChanged is set.
                if (!String.IsNullOrEmpty(_hasNeutralFuse) && _hasNeutralFuse != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _hasNeutralFuse = value;
                OnPropertyChanged("HasNeutralFuse");
                if (_updateSolution)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateNeutralRatingList(param, calcService);
                    }
                }
            }
            get
            {
                return _hasNeutralFuse;
            }
        }

        /// <summary>
        /// Top of the dependent lists. The extra non-empty test on the new value lets
        /// ClearSolutionValues empty it without asking the service for a type list.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(6)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Technology
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_technology) && _technology != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _technology = value;
                OnPropertyChanged("Technology");
                // An empty Technology is stored and notified but never locks the solution or
                // refreshes anything, even when _isValueChanged is set.
                if (_updateSolution && !String.IsNullOrEmpty(_technology))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateTypeList(param, calcService);
                    }
                }
            }
            get
            {
                return _technology;
            }
        }
		
        /// <summary>
        /// Changing it refreshes the size list. That refill reselects FuseSize, which may continue
        /// down to the rating and carrier lists.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(7)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string FuseTypeOf
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_fuseTypeOf) && _fuseTypeOf != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _fuseTypeOf = value;
                OnPropertyChanged("FuseTypeOf");
                if (_updateSolution)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateSizeList(param, calcService);
                    }
                }
            }
            get
            {
                return _fuseTypeOf;
            }
        }
		
        /// <summary>
        /// Changing it refreshes the phase rating list, and through UpdateRatingList it also
        /// recomputes Capacity.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(8)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string FuseSize
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_fuseSize) && _fuseSize != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _fuseSize = value;
                OnPropertyChanged("FuseSize");
                if (_updateSolution)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateRatingList(param, calcService);
                    }
                }
            }
            get
            {
                return _fuseSize;
            }
        }
		
        /// <summary>
        /// Changing it goes straight to the carrier range list. The neutral rating list is reached
        /// only from HasNeutralFuse or from the first fill in UpdateRatingList. An empty value
        /// never cascades, which ClearSolutionValues depends on, and GetEntireCatalouge treats an
        /// empty PhaseRating as a fresh load.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(9)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string PhaseRating
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_phaseRating) && _phaseRating != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _phaseRating = value;
                OnPropertyChanged("PhaseRating");
                if (_updateSolution && !String.IsNullOrEmpty(_phaseRating))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateRangeList(param, calcService);
                    }
                }
            }
            get
            {
                return _phaseRating;
            }
        }

        /// <summary>
        /// Read-only in the grid; written only by the constructor and by UpdateRatingList.
        /// </summary>
        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(10)]
        public string Capacity
        {
            set
            {
                _capacity = value;
                OnPropertyChanged("Capacity");
            }
            get
            {
                return _capacity;
            }
        }
		
        /// <summary>
        /// Changing a loaded value other than "0" locks the solution and marks it changed, but asks
        /// the service for nothing. The lists below it are refreshed only by other setters or
        /// chains.
        /// </summary>
        [Category("Neutral Solution")]
        [PropertyOrder(11)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string NeutralRating
        {
            set
            {
                if (!String.IsNullOrEmpty(_neutralRating) && _neutralRating != value && _neutralRating != "0" && _isCalculationDone)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                }
                _neutralRating = value;
                OnPropertyChanged("NeutralRating");
            }
            get
            {
                return _neutralRating;
            }
        }

        /// <summary>
        /// Changing it refreshes the designation list. That refill reselects FuseCarrierDesignation
        /// and may go on to the poles list.
        /// </summary>
        [Category("Carrier Solution")]
        [PropertyOrder(12)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string FuseCarrierRange
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_fuseCarrierRange) && _fuseCarrierRange != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _fuseCarrierRange = value;
                OnPropertyChanged("FuseCarrierRange");
                if (_updateSolution && !String.IsNullOrEmpty(_fuseCarrierRange))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateDesignationList(param, calcService);
                    }
                }
            }
            get
            {
                return _fuseCarrierRange;
            }
        }
		
        /// <summary>
        /// Changing it refreshes the poles list, the last list in the chain.
        /// </summary>
        [Category("Carrier Solution")]
        [PropertyOrder(13)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string FuseCarrierDesignation
        {
            set
            {
                bool _updateSolution = false;
                if (!String.IsNullOrEmpty(_fuseCarrierDesignation) && _fuseCarrierDesignation != value && _isCalculationDone || _isValueChanged) _updateSolution = true;
                _fuseCarrierDesignation = value;
                OnPropertyChanged("FuseCarrierDesignation");
                if (_updateSolution && !String.IsNullOrEmpty(_fuseCarrierDesignation))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdatePolesList(param, calcService);
                    }
                }
            }
            get
            {
                return _fuseCarrierDesignation;
            }
        }
		
        /// <summary>
        /// End of the chain: storing a polarity locks nothing and triggers no further request.
        /// </summary>
        [Category("Carrier Solution")]
        [PropertyOrder(14)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string FuseCarrierPolarity
        {
            set
            {
                _fuseCarrierPolarity = value;
                OnPropertyChanged("FuseCarrierPolarity");
            }
            get
            {
                return _fuseCarrierPolarity;
            }
        }

        /// <summary>
        /// Sends a request holding only regulation area and language, using its own service lookup
        /// rather than the cached field. The returned array is not kept, and nothing happens when
        /// no service is available.
        /// </summary>
        public void GetFuseCombinationUnitSolutionValues()
        {
            FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
            param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
            param.Language = PluginManager.Instance.GetApplicationCulture().Name;
            ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            }
        }

        /// <summary>
        /// Starts a full load of every list. With refreshValues true it first overwrites
        /// HasFuseCarrier with the value derived from IsFuseSizedAlone. An empty PhaseRating marks
        /// a fresh load so each first fill picks its first entry. The method then pushes the
        /// current values to the component config, sets which fields are disabled, and runs the
        /// chain.
        /// </summary>
        public override void GetEntireCatalouge(bool refreshValues = false)
        {
            ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                FuseCombinationUnitSolutionConfig param = new FuseCombinationUnitSolutionConfig();
                param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // Same voltage rule as every request: 400 when no source voltage was obtained,
                // otherwise the parsed value.
                if (string.IsNullOrEmpty(vrValue))
                {
                    param.InputVoltage = 400;
                }
                else
                {
                    param.InputVoltage = Convert.ToInt16(vrValue);
                }

                // Keys match ignoring case. Each of the six names below is added once, and
                // Dictionary.Add would throw if two of them resolved to the same key.
                Dictionary<string, string> _localPropertyBagUpdated = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                // The carrier flag first placed in the request comes from IsFuseSizedAlone;
                // UpdateTechnologyList sets it again from the lock state before the first service
                // call.
                var _hasFuseCarrier_Value = Decorator.Migrate<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone, IsFuseSizedAlone, RegionalTypeEnumeration.IEC);
                param.HasFuseCarrier = _hasFuseCarrier_Value;

                var _hasFuseCarrier_ValueUI = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, _hasFuseCarrier_Value, RegionalTypeEnumeration.ANSI);

                // The setter runs here with the derived value. If that differs from a loaded
                // value, the setter locks the solution and runs a chain of its own before the
                // fresh-load test below.
                if (refreshValues)
                {
                    HasFuseCarrier = _hasFuseCarrier_ValueUI;
                }

                // An empty PhaseRating, as left by ClearSolutionValues or a unit with no solution
                // yet, means nothing has been computed. The flag stays false until the chain below
                // returns.
                if (String.IsNullOrEmpty(PhaseRating))
                {
                    _isCalculationDone = false;
                }

                // Only these six values are sent, each in its IEC form; the neutral rating and the
                // carrier fields are left out of the update.
                string _subPropName1 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.HasFuseCarrier);
                _localPropertyBagUpdated.Add(_subPropName1, Decorator.Migrate(_subPropName1, HasFuseCarrier, RegionalTypeEnumeration.IEC));

                string _subPropName2 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.HasNeutralFuse);
                _localPropertyBagUpdated.Add(_subPropName2, Decorator.Migrate(_subPropName2, HasNeutralFuse, RegionalTypeEnumeration.IEC));

                string _subPropName3 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Technology);
                _localPropertyBagUpdated.Add(_subPropName3, Decorator.Migrate(_subPropName3, Technology, RegionalTypeEnumeration.IEC));

                string _subPropName6 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.FuseTypeOf);
                _localPropertyBagUpdated.Add(_subPropName6, Decorator.Migrate(_subPropName6, FuseTypeOf, RegionalTypeEnumeration.IEC));

                string _subPropName7 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.FuseSize);
                _localPropertyBagUpdated.Add(_subPropName7, Decorator.Migrate(_subPropName7, FuseSize, RegionalTypeEnumeration.IEC));

                string _subPropName8 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.PhaseRating);
                _localPropertyBagUpdated.Add(_subPropName8, Decorator.Migrate(_subPropName8, PhaseRating, RegionalTypeEnumeration.IEC));

                // The returned container holds per-property attributes, which MakeDisable switches
                // on or off from the current flags.
                PropertyContainer _pc = Helpers.ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetFuseCombinationUnit), _localPropertyBagUpdated);
                MakeDisable(_pc);

                // Runs the whole chain first; only then is the load marked done, so every first
                // fill in it still sees the fresh-load state.
                UpdateTechnologyList(param, calcService);
                _isCalculationDone = true;
            }
        }

        /// <summary>
        /// Disables FuseCarrierRange, FuseCarrierDesignation and FuseCarrierPolarity unless the IEC
        /// form of HasFuseCarrier contains "True". NeutralRating is disabled unless the IEC form of
        /// HasNeutralFuse contains "True". The test is a substring match, so any form containing
        /// "True" enables the fields.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            string _hasFuseCarrierEnum = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC); // in PropertyBag the value is IEC beacuase process from XML
            bool Flag = true;
            if (_hasFuseCarrierEnum.Contains("True")) Flag = false;

            // The local names here do not match the properties they fetch: this one holds
            // FuseCarrierRange's attribute and the next holds FuseCarrierDesignation's.
            var fuseCarrierDesignationAttribute = pc.GetProperty<NetFuseCombinationUnit>(x => x.FuseCarrierRange);
            fuseCarrierDesignationAttribute.IsDisabled = Flag;

            var fuseCarrierSeriesAttribute = pc.GetProperty<NetFuseCombinationUnit>(x => x.FuseCarrierDesignation);
            fuseCarrierSeriesAttribute.IsDisabled = Flag;

            var fuseCarrierPolarityAttribute = pc.GetProperty<NetFuseCombinationUnit>(x => x.FuseCarrierPolarity);
            fuseCarrierPolarityAttribute.IsDisabled = Flag;

            string _hasNeutralFuseEnum = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasNeutralFuse, HasNeutralFuse, RegionalTypeEnumeration.IEC); // in PropertyBag the value is IEC beacuase process from XML
            bool Flag2 = true;
            if (_hasNeutralFuseEnum.Contains("True")) Flag2 = false;

            var neutralRatingAttribute = pc.GetProperty<NetFuseCombinationUnit>(x => x.NeutralRating);
            neutralRatingAttribute.IsDisabled = Flag2;
        }

        /// <summary>
        /// First link of the chain. A locked solution sends HasFuseCarrier as the carrier flag; an
        /// unlocked one sends the value derived from IsFuseSizedAlone. On the first fill the chain
        /// goes on to UpdateTypeList explicitly. Later refills go on only through the Technology
        /// setter.
        /// </summary>
        internal void UpdateTechnologyList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (_isSolutionLocked)
            {
                var hasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
                param.HasFuseCarrier = hasFuseCarrier;
            }
            else
            {
                var _idEC = Decorator.Migrate<NetFuseCombinationUnit>(x => x.IsFuseSizedAlone, IsFuseSizedAlone, RegionalTypeEnumeration.IEC);
                param.HasFuseCarrier = _idEC;
            }

            // The request kind is GetFuseTypeList, and its answer fills the technology list.
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetFuseTypeList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            // new List<string> throws if the service returns null, and list[0] below throws if it
            // returns an empty array.
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_technologyValueList == null)
            {
                _technologyValueList = new ObservableCollection<string>(list);
                // A stored Technology is kept unless this is a fresh load. Because a fresh load
                // has _isCalculationDone false, the setter cascades here only if _isValueChanged
                // is set; the explicit call below carries the chain on instead.
                if (!_isCalculationDone) Technology = list[0];
                UpdateTypeList(param, calcService);  // the second update
            }
            else
            {
                _technologyValueList.Clear();
                foreach (string s in list)
                {
                    _technologyValueList.Add(s);
                }
                // Reassigning the matching entry leaves the value unchanged but still runs the
                // setter, which goes on only when _isValueChanged is set. A value missing from the
                // new list falls back to the first entry. For example, list ["A","B"] with
                // Technology "C" gives "A", which cascades if the old value was loaded and no
                // fresh load is under way.
                if (!String.IsNullOrEmpty(Technology) && list.Contains(Technology))
                {
                    int txtIndex = list.FindIndex(x => x == Technology);
                    Technology = list[txtIndex];
                }
                else
                {
                    Technology = list[0];
                }
            }
        }

        /// <summary>
        /// Adds the current Technology, asks for GetOfferRangeList and fills the type list.
        /// HasFuseCarrier is filled only when the shared request has none, so a flag chosen earlier
        /// in the chain is kept. The first fill goes on to UpdateSizeList; later refills go on
        /// through the FuseTypeOf setter.
        /// </summary>
        internal void UpdateTypeList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetOfferRangeList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_typeValueList == null)
            {
                _typeValueList = new ObservableCollection<string>(list);
                // Same rule as the technology list: a stored FuseTypeOf survives unless this is a
                // fresh load.
                if (!_isCalculationDone) FuseTypeOf = list[0];
                UpdateSizeList(param, calcService);
            }
            else
            {
                _typeValueList.Clear(); 
                foreach (string s in list)
                {
                    _typeValueList.Add(s);
                }
                // Reselects the current type if the new list still offers it, otherwise the first
                // entry; either way the FuseTypeOf setter decides whether to continue.
                if (!String.IsNullOrEmpty(FuseTypeOf) && list.Contains(FuseTypeOf))
                {
                    int txtIndex = list.FindIndex(x => x == FuseTypeOf);
                    FuseTypeOf = list[txtIndex];
                }
                else
                {
                    FuseTypeOf = list[0];
                }
            }
        }

        /// <summary>
        /// Adds FuseTypeOf to the request, asks for GetFuseSizeList and fills the size list. The
        /// first fill goes on to UpdateRatingList; later refills go on through the FuseSize setter.
        /// </summary>
        internal void UpdateSizeList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetFuseSizeList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_fuseSizeValueList == null)
            {
                _fuseSizeValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) FuseSize = list[0];
                UpdateRatingList(param, calcService);
            }
            else
            {
                _fuseSizeValueList.Clear();
                foreach (string s in list)
                {
                    _fuseSizeValueList.Add(s);
                }
                // Reselects the current size if still offered, otherwise the first entry, with the
                // FuseSize setter deciding whether the rating list is refreshed.
                if (!String.IsNullOrEmpty(FuseSize) && list.Contains(FuseSize))
                {
                    int txtIndex = list.FindIndex(x => x == FuseSize);
                    FuseSize = list[txtIndex];
                }
                else
                {
                    FuseSize = list[0];
                }
            }
        }

        /// <summary>
        /// Fills the phase rating list, then makes a second request of the same kind with
        /// PhaseRating set and takes the first element of that answer as Capacity. On the first
        /// fill the chain branches: to the neutral list when HasNeutralFuse contains "True",
        /// otherwise to the carrier range list when HasFuseCarrier does, otherwise it stops.
        /// </summary>
        internal void UpdateRatingList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetPhaseRatingList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_phaseRatingValueList == null)
            {
                _phaseRatingValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) PhaseRating = list[0];
                // These tests look at the properties' current values, not at the IEC forms
                // MakeDisable uses.
                if (HasNeutralFuse.Contains("True"))
                {
                    UpdateNeutralRatingList(param, calcService);
                }
                else if(HasFuseCarrier.Contains("True"))
                {
                    UpdateRangeList(param, calcService);
                }
            }
            else
            {
                _phaseRatingValueList.Clear();
                foreach (string s in list)
                {
                    _phaseRatingValueList.Add(s);
                }
                // Reselects the current rating if still offered, otherwise the first entry; a
                // non-empty result lets the PhaseRating setter go on to the range list.
                if (!String.IsNullOrEmpty(PhaseRating) && list.Contains(PhaseRating))
                {
                    int txtIndex = list.FindIndex(x => x == PhaseRating);
                    PhaseRating = list[txtIndex];
                }
                else
                {
                    PhaseRating = list[0];
                }
            }
            // The reselection above may have run further setters and chains, so the request is
            // refilled from the current values before the capacity request.
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetPhaseRatingList.ToString();
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.PhaseRating = Convert.ToDouble(PhaseRating);
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] tempbuss = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            if (tempbuss != null)
            {
                // An empty or "NaN" first element (compared after ToUpper) shows as "N/A".
                // Capacity is written only on a fresh load or after a user change, so a stored
                // capacity survives an ordinary reload.
                if (String.IsNullOrEmpty(tempbuss[0]) || tempbuss[0].ToUpper() == "NAN")
                {
                    if (!_isCalculationDone || _isValueChanged) Capacity = "N/A";
                }
                else
                {
                    if (!_isCalculationDone || _isValueChanged) Capacity = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Capacity, tempbuss[0], RegionalTypeEnumeration.ANSI);
                }
            }
        }

        /// <summary>
        /// Sends HasNeutralFuse as it stands, not converted, together with technology, type and
        /// size, and fills the neutral rating list. Only the first fill continues, to
        /// UpdateRangeList when HasFuseCarrier contains "True". Later refills reselect
        /// NeutralRating, whose setter starts no further request.
        /// </summary>
        internal void UpdateNeutralRatingList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            param.HasNeutralFuse = HasNeutralFuse;
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetNeutralRatingList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_neutralRatingValueList == null)
            {
                _neutralRatingValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) NeutralRating = list[0];
                if (HasFuseCarrier.Contains("True"))
                {
                    UpdateRangeList(param, calcService);
                }
            }
            else
            {
                _neutralRatingValueList.Clear();
                foreach (string s in list)
                {
                    _neutralRatingValueList.Add(s);
                }
                // Reselects the current neutral rating if still offered, otherwise the first
                // entry; this may lock the solution through the NeutralRating setter but refreshes
                // nothing below.
                if (!String.IsNullOrEmpty(NeutralRating) && list.Contains(NeutralRating))
                {
                    int txtIndex = list.FindIndex(x => x == NeutralRating);
                    NeutralRating = list[txtIndex];
                }
                else
                {
                    NeutralRating = list[0];
                }
            }
        }

        /// <summary>
        /// Adds PhaseRating as a number and asks for the carrier range list. The first fill goes on
        /// to UpdateDesignationList. Later refills go on through the FuseCarrierRange setter, which
        /// skips empty values.
        /// </summary>
        internal void UpdateRangeList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.PhaseRating = Convert.ToDouble(PhaseRating);
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetFuseCarrierRangeList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_fuseCarrierRangeValueList == null)
            {
                _fuseCarrierRangeValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) FuseCarrierRange = list[0];
                UpdateDesignationList(param, calcService);
            }
            else
            {
                _fuseCarrierRangeValueList.Clear();
                foreach (string s in list)
                {
                    _fuseCarrierRangeValueList.Add(s);
                }
                // Reselects the current range if still offered, otherwise the first entry, leaving
                // the setter to decide whether the designation list is refreshed.
                if (!String.IsNullOrEmpty(FuseCarrierRange) && list.Contains(FuseCarrierRange))
                {
                    int txtIndex = list.FindIndex(x => x == FuseCarrierRange);
                    FuseCarrierRange = list[txtIndex];
                }
                else
                {
                    FuseCarrierRange = list[0];
                }
            }
        }

        /// <summary>
        /// Adds FuseCarrierRange and asks for the designation list. The first fill goes on to
        /// UpdatePolesList; later refills go on through the FuseCarrierDesignation setter.
        /// </summary>
        internal void UpdateDesignationList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.PhaseRating = Convert.ToDouble(PhaseRating);
            param.FuseCarrierRange = FuseCarrierRange;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetFuseCarrierDesignationList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_fuseCarrierDesignationValueList == null)
            {
                _fuseCarrierDesignationValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) FuseCarrierDesignation = list[0];
                UpdatePolesList(param, calcService);
            }
            else
            {
                _fuseCarrierDesignationValueList.Clear();
                foreach (string s in list)
                {
                    _fuseCarrierDesignationValueList.Add(s);
                }
                // Reselects the current designation if still offered, otherwise the first entry; a
                // non-empty result lets the setter refresh the poles list.
                if (!String.IsNullOrEmpty(FuseCarrierDesignation) && list.Contains(FuseCarrierDesignation))
                {
                    int txtIndex = list.FindIndex(x => x == FuseCarrierDesignation);
                    FuseCarrierDesignation = list[txtIndex];
                }
                else
                {
                    FuseCarrierDesignation = list[0];
                }
            }
        }

        /// <summary>
        /// Last link: adds FuseCarrierDesignation, asks for GetPolesMountingList and fills the list
        /// behind FuseCarrierPolarity. Nothing follows, on the first fill or on a refill.
        /// </summary>
        internal void UpdatePolesList(FuseCombinationUnitSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.HasFuseCarrier)) param.HasFuseCarrier = Decorator.Migrate<NetFuseCombinationUnit>(x => x.HasFuseCarrier, HasFuseCarrier, RegionalTypeEnumeration.IEC);
            param.Technology = Technology;
            param.FuseTypeOf = FuseTypeOf;
            param.FuseSize = FuseSize;
            param.PhaseRating = Convert.ToDouble(PhaseRating);
            param.FuseCarrierRange = FuseCarrierRange;
            param.FuseCarrierDesignation = FuseCarrierDesignation;
            param.GetFuseCombinationUnitValuesEnum = GetFuseCombinationUnitValuesEnumType.GetPolesMountingList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            string[] ret = calcService.GetFuseCombinationUnitSolutionValues(param);  // with this call values are updated now.
            List<string> list = new List<string>(ret);
            if (_fuseCarrierPolesValueList == null)
            {
                _fuseCarrierPolesValueList = new ObservableCollection<string>(list);
                if (!_isCalculationDone) FuseCarrierPolarity = list[0];
            }
            else
            {
                _fuseCarrierPolesValueList.Clear();
                foreach (string s in list)
                {
                    _fuseCarrierPolesValueList.Add(s);
                }
                // Reselects the current polarity if still offered, otherwise the first entry; the
                // plain setter only stores and notifies.
                if (!String.IsNullOrEmpty(FuseCarrierPolarity) && list.Contains(FuseCarrierPolarity))
                {
                    int txtIndex = list.FindIndex(x => x == FuseCarrierPolarity);
                    FuseCarrierPolarity = list[txtIndex];
                }
                else
                {
                    FuseCarrierPolarity = list[0];
                }
            }
        }

        /// <summary>
        /// Empties only the two values whose emptiness matters. The Technology and PhaseRating
        /// setters skip their cascade on empty input, and an empty PhaseRating makes the next
        /// GetEntireCatalouge a fresh load that picks default entries.
        /// </summary>
        internal void ClearSolutionValues()
        {
            Technology = string.Empty;
            PhaseRating = string.Empty;
        }

        /// <summary>
        /// Maps each dependent property's name to a getter for its list. The caller gets getters
        /// rather than lists, so it reads each list when it calls the getter, and a getter returns
        /// null until that list's first fill.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> dic = new Dictionary<string, Func<ObservableCollection<string>>>();
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Technology), GetTechnologyValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseTypeOf), GetTypeValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseSize), GetFuseSizeValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.PhaseRating), GetPhaseRatingValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.NeutralRating), GetNeutralRatingValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierRange), GetFuseRangeValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierDesignation), GetFuseDesignationValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierPolarity), GetFusePolarityValueList);
            return dic;
        }

        /// <summary>
        /// Returns the collection UpdateTechnologyList creates and refills, or null before the
        /// first catalogue load.
        /// </summary>
        public ObservableCollection<string> GetTechnologyValueList()
        {
            return _technologyValueList;
        }

        public ObservableCollection<string> GetTypeValueList()
        {
            return _typeValueList;
        }

        public ObservableCollection<string> GetFuseSizeValueList()
        {
            return _fuseSizeValueList;
        }

        /// <summary>
        /// Returns the phase rating collection, created on UpdateRatingList's first run.
        /// </summary>
        public ObservableCollection<string> GetPhaseRatingValueList()
        {
            return _phaseRatingValueList;
        }

        /// <summary>
        /// Returns the neutral rating collection. It stays null until a chain reaches
        /// UpdateNeutralRatingList, which happens only when HasNeutralFuse contains "True" or that
        /// setter cascades.
        /// </summary>
        public ObservableCollection<string> GetNeutralRatingValueList()
        {
            return _neutralRatingValueList;
        }

        /// <summary>
        /// Returns the carrier range collection, null until a chain reaches UpdateRangeList.
        /// </summary>
        public ObservableCollection<string> GetFuseRangeValueList()
        {
            return _fuseCarrierRangeValueList;
        }

        public ObservableCollection<string> GetFuseDesignationValueList()
        {
            return _fuseCarrierDesignationValueList;
        }

        /// <summary>
        /// Returns the poles collection that backs FuseCarrierPolarity, null until UpdatePolesList
        /// first runs.
        /// </summary>
        public ObservableCollection<string> GetFusePolarityValueList()
        {
            return _fuseCarrierPolesValueList;
        }
    }
}
