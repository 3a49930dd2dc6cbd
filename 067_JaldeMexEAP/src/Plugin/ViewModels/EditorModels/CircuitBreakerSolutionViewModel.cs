/*
 * Backs a property-grid editor for a circuit breaker's solution. In it, Type, Range,
 * BreakerDesignation, Rating, Pole, Curve and TripUnitRating are chained combo boxes whose option
 * lists come from the calculation service. The constructor loads stored values from the component
 * config, and InitializeAfterConstructor then runs GetEntireCatalouge, which starts the
 * Update*List chain at the range level. On the first fill each Update method builds its collection
 * and calls the next level directly; afterwards lists are refilled in place and each level's
 * property setter triggers the next Update call. The shared flags _isCalculationDone and
 * _isValueChanged decide whether defaults are picked, whether a setter cascades and whether
 * Capacity is overwritten, and GetValueListDelegates hands the lists to the dependable combo
 * editor by property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Orders the property grid groups; all the properties shown below sit in the Solution group,
    /// ordered among themselves by their PropertyOrder values.
    /// </summary>
    [CategoryOrder("Property", 1)]
    [CategoryOrder("Solution", 2)]
    [CategoryOrder("Manual", 3)]
    class CircuitBreakerSolutionViewModel : CircuitBreakerViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Option lists for the combo editors, exposed through GetValueListDelegates. Except for
        /// the type list, each stays null until its Update*List method first builds it, and later
        /// calls refill that same instance in place.
        /// </summary>
        private ObservableCollection<string> _standardTypeValueList { get; set; }
        private ObservableCollection<string> _rangeValueList { get; set; }
        private ObservableCollection<string> _breakingDesignationValueList { get; set; }
        private ObservableCollection<string> _ratingValueList { get; set; }
        private ObservableCollection<string> _polesValueList { get; set; }
        private ObservableCollection<string> _tripUnitCurveValueList { get; set; }
        private ObservableCollection<string> _tripUnitRatingValueList { get; set; }
        private ObservableCollection<string> _breakingCapacityValueList { get; set; }

        /// <summary>
        /// Backing values kept as text, as loaded from the component config or returned by the
        /// calculation service; Rating, Pole and TripUnitRating are parsed into numbers only when a
        /// service request needs them.
        /// </summary>
        private string _type = string.Empty;
        private string _range = string.Empty;
        private string _li = string.Empty;
        private string _ti = string.Empty;
        private string _pole = string.Empty;
        private string _curve = string.Empty;
        private string _breakerDesignation = string.Empty;
        private string _rating = string.Empty;
        private string _capacity = string.Empty;
        private string _longTime = string.Empty;
        private string _longTimeDelay = string.Empty;
        private string _shortTime = string.Empty;
        private string _shortTimeDelay = string.Empty;
        private string _tripUnitRating = string.Empty;
        private readonly string _motorMechanism = string.Empty;
        private readonly string _withdrawableVersion = string.Empty;
        private bool _isSolutionLocked = false;
        /// <summary>
        /// True except while GetEntireCatalouge fills the lists for a breaker with no Curve; while
        /// false, each first fill selects a default list item and the trip unit step writes
        /// Capacity.
        /// </summary>
        private bool _isCalculationDone = true;
        /// <summary>
        /// Set by the first cascading edit and not reset anywhere in this class; once true, every
        /// later Range, BreakerDesignation, Rating, Pole or Curve assignment cascades, and Capacity
        /// is always written from the service result.
        /// </summary>
        private bool _isValueChanged = false;
        /// <summary>
        /// Cached lazily by the property setters; the public request methods fetch their own local
        /// instance instead of using this one.
        /// </summary>
        private ICalculationService calcService = null;

        /// <summary>
        /// Loads each stored value through its setter; because every backing field starts empty and
        /// _isValueChanged is false, none of these assignments cascades to the calculation service.
        /// </summary>
        public CircuitBreakerSolutionViewModel(NetComponentConfig config) : base(config)
        {
            // Assigned first: on this first assignment the Type setter may replace the stored type
            // with the one matching StandardTypeOf.
            Type = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Type);
            Range = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Range);
            BreakerDesignation = GetPropertyLocalValue<NetCircuitBreaker>(x => x.BreakerDesignation);
            Rating = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Rating);
            Pole = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Pole);
            Curve = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Curve);
            Li = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Li);
            Ti = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Ti);
            // Capacity is set before IsSolutionLocked because the lock setter reads it: unlocking
            // with a stored Capacity of "0" clears the solution values and switches to the data
            // view.
            Capacity = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Capacity);
            LongTime = GetPropertyLocalValue<NetCircuitBreaker>(x => x.LongTime);
            LongTimeDelay = GetPropertyLocalValue<NetCircuitBreaker>(x => x.LongTimeDelay);
            ShortTime = GetPropertyLocalValue<NetCircuitBreaker>(x => x.ShortTime);
            ShortTimeDelay = GetPropertyLocalValue<NetCircuitBreaker>(x => x.ShortTimeDelay);
            TripUnitRating = GetPropertyLocalValue<NetCircuitBreaker>(x => x.TripUnitRating);
            // bool.Parse accepts only True or False in any letter case; other stored text throws
            // FormatException and null throws ArgumentNullException.
            IsSolutionLocked = bool.Parse(GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsSolutionLocked));

            // The type list is the only one filled from the config rather than from the
            // calculation service, so it exists before InitializeAfterConstructor runs.
            var regionalDictionary = config.GetRangeValues<NetCircuitBreaker>(x => x.Type);
            var list = regionalDictionary.LocalValueList.ToList();
            _standardTypeValueList = new ObservableCollection<string>(list);
        }

        /// <summary>
        /// Runs the catalogue fill after base initialization; the fill reads Curve, Range and the
        /// other values the constructor loaded.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalouge();
        }


        [Category("Solution")]
        [DisplayName("Lock the Solution?")]
        [PropertyOrder(3)]
        public bool IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set
            {
                _isSolutionLocked = value;
                OnPropertyChanged("IsSolutionLocked");
                // Only a change to unlocked while Capacity is exactly "0" blanks
                // BreakerDesignation and Curve, resets the time values and asks the host to switch
                // to the data view; the setters in this class only ever assign true.
                if (!_isSolutionLocked && Capacity == "0")
                {
                    ClearSolutionValues();
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBDataView);
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(4)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                // Reconciles the chosen type with StandardTypeOf before storing it; then, for a
                // real change after loading, it locks the solution and refreshes the range list,
                // and through it the lower levels.
                var triggerUpdateList = false;

                // culDisplayableValue is the regional form of the new type, xValue the regional
                // form of the current StandardTypeOf, and xCulValue the local StandardTypeOf that
                // matches the new type.
                var culDisplayableValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Type, value, RegionalTypeEnumeration.Regional);
                var xValue = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
                var xCulValue = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, culDisplayableValue, RegionalTypeEnumeration.Local);

                if (StandardTypeOf != xCulValue)
                {
                    // On the first assignment (loading), a mismatch is resolved in favour of
                    // StandardTypeOf by replacing the incoming value; on later assignments
                    // StandardTypeOf follows the new type instead.
                    if (string.IsNullOrEmpty(_type))
                    {
                        value = Decorator.Migrate<NetCircuitBreaker>(x => x.Type, xValue, RegionalTypeEnumeration.Local);
                    }
                    else
                    {
                        StandardTypeOf = xCulValue;
                    }
                }

                // Unlike the lower levels, this test has no _isValueChanged term, so Type cascades
                // only when an existing, different type is replaced while the calculation is
                // marked done.
                if(_type != value && !string.IsNullOrEmpty(_type) && _isCalculationDone)
                {
                    triggerUpdateList = true;
                }

                _type = value;
                OnPropertyChanged("Type");
                if(triggerUpdateList)
                {
                    // Locking first makes UpdateRangeList take the standard from Type rather than
                    // from StandardTypeOf.
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if(calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if(calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        UpdateRangeList(param, calcService);
                    }
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(5)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Range
        {
            get
            {
                return _range;
            }
            set
            {
                var triggerUpdateList = false;

                // C# binds && tighter than ||, so this reads (changed, previously set and
                // calculation done) or _isValueChanged; once _isValueChanged is set, even
                // reassigning the same value cascades, which UpdateRangeList uses to push a
                // refresh down.
                if(_range != value && !string.IsNullOrEmpty(_range) && _isCalculationDone || _isValueChanged)
                {
                    triggerUpdateList = true;
                }

                _range = value;
                OnPropertyChanged("Range");
                if (triggerUpdateList)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        // A fresh param carries no Standard, so UpdateDesignationList fills it in
                        // from StandardTypeOf.
                        UpdateDesignationList(param, calcService);
                    }
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(6)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string BreakerDesignation
        {
            get
            {
                return _breakerDesignation;
            }
            set
            {
                var triggerUpdateList = false;
                // Same trigger rule as Range; a cascade refreshes the rating list.
                if (_breakerDesignation != value && !string.IsNullOrEmpty(_breakerDesignation) && _isCalculationDone || _isValueChanged)
                {
                    triggerUpdateList = true;
                }

                _breakerDesignation = value;
                OnPropertyChanged("BreakerDesignation");
                // An empty designation, as set by ClearSolutionValues, is stored without locking
                // the solution or querying the service.
                if (triggerUpdateList && !string.IsNullOrEmpty(_breakerDesignation))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        UpdateRatingList(param, calcService);
                    }
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(7)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                var triggerUpdateList = false;
                // Same trigger rule as Range; a cascade refreshes the pole list.
                if (_rating != value && !string.IsNullOrEmpty(_rating) && _isCalculationDone || _isValueChanged)
                {
                    triggerUpdateList = true;
                }

                _rating = value;
                OnPropertyChanged("Rating");
                if (triggerUpdateList)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        UpdatePolesList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only in the grid; written by the constructor and by UpdateTripUnitList from the
        /// service's caption result.
        /// </summary>
        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(8)]
        public string Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                _capacity = value;
                OnPropertyChanged("Capacity");
            }
        }

        [Category("Solution")]
        [PropertyOrder(9)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Pole
        {
            get
            {
                return _pole;
            }
            set
            {
                var triggerUpdateList = false;
                // Same trigger rule as Range; a cascade refreshes the curve list, which parses
                // this Pole text.
                if (_pole != value && !string.IsNullOrEmpty(_pole) && _isCalculationDone || _isValueChanged)
                {
                    triggerUpdateList = true;
                }

                _pole = value;
                OnPropertyChanged("Pole");
                if (triggerUpdateList)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        UpdateCurveList(param, calcService);
                    }
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(10)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Curve
        {
            get
            {
                return _curve;
            }
            set
            {
                var triggerUpdateList = false;

                // Same trigger rule as Range; a cascade refreshes the trip unit ratings and
                // Capacity.
                if (_curve != value && !string.IsNullOrEmpty(_curve) && _isCalculationDone || _isValueChanged)
                {
                    triggerUpdateList = true;
                }

                _curve = value;
                OnPropertyChanged("Curve");
                // An empty Curve, as set by ClearSolutionValues, is stored without locking the
                // solution or querying the service.
                if (triggerUpdateList && !string.IsNullOrEmpty(_curve))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        var param = new CircuitBreakerSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                        UpdateTripUnitList(param, calcService);
                    }
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(11)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string TripUnitRating
        {
            get
            {
                return _tripUnitRating;
            }
            set
            {
                // As the last level, a change here does not query the service. Replacing a set,
                // non-"0" rating locks the solution and resets the six time values to "0". The
                // test uses the old value, so the first assignment from the config never clears
                // anything.
                if (_tripUnitRating != value && !string.IsNullOrEmpty(_tripUnitRating) && _tripUnitRating != "0" && _isCalculationDone)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    ClearSolutionTimeValues();
                }

                _tripUnitRating = value;
                OnPropertyChanged("TripUnitRating");
            }
        }

        /// <summary>
        /// LongTime through Ti are read-only in the grid; this class loads them in the constructor
        /// or resets them to "0" in ClearSolutionTimeValues.
        /// </summary>
        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(12)]
        public string LongTime
        {
            get
            {
                return _longTime;
            }
            set
            {
                _longTime = value;
                OnPropertyChanged("LongTime");
            }
        }

        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(13)]
        public string LongTimeDelay
        {
            get
            {
                return _longTimeDelay;
            }
            set
            {
                _longTimeDelay = value;
                OnPropertyChanged("LongTimeDelay");
            }
        }

        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(14)]
        public string ShortTime
        {
            get
            {
                return _shortTime;
            }
            set
            {
                _shortTime = value;
                OnPropertyChanged("ShortTime");
            }
        }

        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(15)]
        public string ShortTimeDelay
        {
            get
            {
                return _shortTimeDelay;
            }
            set
            {
                _shortTimeDelay = value;
                OnPropertyChanged("ShortTimeDelay");
            }
        }

        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(16)]
        public string Li
        {
            get
            {
                return _li;
            }
            set
            {
                _li = value;
                OnPropertyChanged("Li");
            }
        }

        [Category("Solution")]
        [ReadOnly(true)]
        [PropertyOrder(17)]
        public string Ti
        {
            get
            {
                return _ti;
            }
            set
            {
                _ti = value;
                OnPropertyChanged("Ti");
            }
        }

        /// <summary>
        /// Sends a request carrying only regulation area and language and discards the returned
        /// values; no property or list is changed.
        /// </summary>
        public void GetCircuitBreakerSolutionValues()
        {
            var param = new CircuitBreakerSolutionConfig();
            param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
            param.Language = PluginManager.Instance.GetApplicationCulture().Name;
            var calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                calcService.GetCircuitBreakerSolutionValues(param);
            }
        }

        /// <summary>
        /// Fills the whole cascade for the current breaker; with refreshValues it first resets Type
        /// to the type that matches StandardTypeOf.
        /// </summary>
        public override void GetEntireCatalouge(bool refreshValues = false)
        {
            var calcService = PluginManager.Instance.GetCalculationService();
           
            if (calcService != null)
            {
                var param = new CircuitBreakerSolutionConfig();
                param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                // The Standard set here is overwritten by UpdateRangeList, which chooses Type or
                // StandardTypeOf according to the lock state.
                var xStandard = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
                param.Standard = xStandard;

                var culValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Type, xStandard, RegionalTypeEnumeration.Local);

                // Assigning Type here can itself cascade through UpdateRangeList when it changes a
                // non-empty type, before the explicit call below runs.
                if (refreshValues)
                {
                    Type = culValue;
                }
                // A breaker with no Curve counts as not yet calculated. The first fill then picks
                // the first item of each list and the last trip unit rating, and it writes
                // Capacity.
                if(string.IsNullOrEmpty(Curve))
                {
                    _isCalculationDone = false;
                }

                // first call and fill others into respected lists
                UpdateRangeList(param, calcService);
                // Restored after the chain so that later user edits are judged with the
                // calculation marked done.
                _isCalculationDone = true;
            }
        }

        /// <summary>
        /// Requests ranges for the current standard. On its first call it builds the list and
        /// continues the chain directly; later calls refill the list and reassign Range so the
        /// setter can continue it.
        /// </summary>
        internal void UpdateRangeList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            // Locked solutions take the standard from the chosen Type and unlocked ones from
            // StandardTypeOf, both converted to the regional form.
            if(_isSolutionLocked)
            {
                var standardType = Decorator.Migrate<NetCircuitBreaker>(x => x.Type, Type, RegionalTypeEnumeration.Regional);
                param.Standard = standardType;
            }
            else
            {
                var standardType = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
                param.Standard = standardType;
            }
            
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.RangesList.ToString();
            var rangeArray = calcService.GetCircuitBreakerSolutionValues(param);
            // A null service result makes the List constructor throw ArgumentNullException, and an
            // empty one makes rangeList[0] throw ArgumentOutOfRangeException.
            List<string> rangeList = new List<string>(rangeArray);
            if (_rangeValueList == null)
            {
                _rangeValueList = new ObservableCollection<string>(rangeList);
                // While the calculation is marked done, the stored Range is kept even if the
                // service does not offer it.
                if(!_isCalculationDone) Range = rangeList[0];
                // No cascading setter ran on this path, so the next level is called directly with
                // the same param.
                UpdateDesignationList(param, calcService);
            }
            else
            {
                // Refilling the existing instance keeps the collection returned by
                // GetRangeValueList current for anyone already holding it.
                _rangeValueList.Clear();
                foreach (var item in rangeList)
                {
                    _rangeValueList.Add(item);
                }
                // An offered Range is reassigned unchanged (FindIndex yields the same text) so the
                // setter runs again; otherwise the first offered range replaces it, e.g. a stored
                // "X" with ranges ["A","B"] becomes "A".
                if (!string.IsNullOrEmpty(Range) && rangeList.Contains(Range))
                {
                    var rangeIndex = rangeList.FindIndex(x => x == Range);
                    Range = rangeList[rangeIndex];
                }
                else
                {
                    Range = rangeList[0];
                }
            }
        }

        internal void UpdateDesignationList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            // Direct calls from the Range setter pass a param without Standard, so it is derived
            // here; calls down the chain keep the standard already chosen.
            if(string.IsNullOrEmpty(param.Standard)) param.Standard =  Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
            param.Range = Range;
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.BreakingDesignationList.ToString();
            var responseArray = calcService.GetCircuitBreakerSolutionValues(param);
            List<string> responseList = new List<string>(responseArray);
            // Same first-fill and refill rules as UpdateRangeList, applied to BreakerDesignation.
            if (_breakingDesignationValueList == null)
            {
                _breakingDesignationValueList = new ObservableCollection<string>(responseList);
                if (!_isCalculationDone) BreakerDesignation = responseList[0];
                UpdateRatingList(param, calcService);
            }
            else
            {
                _breakingDesignationValueList.Clear();
                foreach (var item in responseList)
                {
                    _breakingDesignationValueList.Add(item);
                }
                if(!string.IsNullOrEmpty(BreakerDesignation) && responseList.Contains(BreakerDesignation))
                {
                    var rangeIndex = responseList.FindIndex(x => x == BreakerDesignation);
                    BreakerDesignation = responseList[rangeIndex];
                }
                else
                {
                    BreakerDesignation = responseList[0];
                }
            }
        }

        internal void UpdateRatingList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.Standard)) param.Standard = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
            param.Range = Range;
            // Each level adds the selections above it to the same param, so the service filters by
            // every earlier choice.
            param.BreakingDesignation = BreakerDesignation;
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.RatingsList.ToString();
            var responseArray = calcService.GetCircuitBreakerSolutionValues(param);
            List<string> responseList = new List<string>(responseArray);
            // Same first-fill and refill rules as UpdateRangeList, applied to Rating, which the
            // lower levels parse as a number.
            if (_ratingValueList == null)
            {
                _ratingValueList = new ObservableCollection<string>(responseList);
                if(!_isCalculationDone) Rating = responseList[0];
                UpdatePolesList(param, calcService);
            }
            else
            {
                _ratingValueList.Clear();
                foreach (var item in responseList)
                {
                    _ratingValueList.Add(item);
                }
                if (!string.IsNullOrEmpty(Rating) && responseList.Contains(Rating))
                {
                    var rangeIndex = responseList.FindIndex(x => x == Rating);
                    Rating = responseList[rangeIndex];
                }
                else
                {
                    Rating = responseList[0];
                }
            }
        }

        internal void UpdatePolesList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.Standard)) param.Standard = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
            param.Range = Range;
            param.BreakingDesignation = BreakerDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.PolesCountList.ToString();
            var responseArray = calcService.GetCircuitBreakerSolutionValues(param);
            List<string> responseList = new List<string>(responseArray);
            // Same first-fill and refill rules as UpdateRangeList, applied to Pole.
            if (_polesValueList == null)
            {
                _polesValueList = new ObservableCollection<string>(responseList);
                if (!_isCalculationDone) Pole = responseList[0];
                UpdateCurveList(param, calcService);
            }
            else
            {
                _polesValueList.Clear();
                foreach (var item in responseList)
                {
                    _polesValueList.Add(item);
                }
                if (!string.IsNullOrEmpty(Pole) && responseList.Contains(Pole))
                {
                    var rangeIndex = responseList.FindIndex(x => x == Pole);
                    Pole = responseList[rangeIndex];
                }
                else
                {
                    Pole = responseList[0];
                }
            }
        }

        internal void UpdateCurveList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.Standard)) param.Standard = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
            param.Range = Range;
            param.BreakingDesignation = BreakerDesignation;
            param.Rating = Convert.ToDouble(Rating);
            // Pole is read by position: the first character is the interrupted poles count and the
            // third the detected poles count, so "4-3" gives 4 and 3. A Pole shorter than three
            // characters makes Substring throw, and a non-digit makes Convert.ToInt16 throw.
            param.interruptedPolesCount = Convert.ToInt16(Pole.Substring(0, 1));
            param.detectedPolesCount = Convert.ToInt16(Pole.Substring(2, 1));

            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.ProtectionDeviceDesignationList.ToString();
            // Case-insensitive search: "NR" gives 2, otherwise "NS" gives 4, otherwise 1; text
            // containing both gets 2 because NR is tested first.
            if (Pole.ToUpper().Contains("NR"))
            {
                param.neutralPhaseRatioEnum = 2;
            }
            else if (Pole.ToUpper().Contains("NS"))
            {
                param.neutralPhaseRatioEnum = 4;
            }
            else
            {
                param.neutralPhaseRatioEnum = 1;
            }
            var responseArray = calcService.GetCircuitBreakerSolutionValues(param);
            List<string> responseList = new List<string>(responseArray);
            // Same first-fill and refill rules as UpdateRangeList, applied to Curve.
            if (_tripUnitCurveValueList == null)
            {
                _tripUnitCurveValueList = new ObservableCollection<string>(responseList);
                if (!_isCalculationDone) Curve = responseList[0];
                UpdateTripUnitList(param, calcService);
            }
            else
            {
                _tripUnitCurveValueList.Clear();
                foreach (var item in responseList)
                {
                    _tripUnitCurveValueList.Add(item);
                }
                if (!string.IsNullOrEmpty(Curve) && responseList.Contains(Curve))
                {
                    var rangeIndex = responseList.FindIndex(x => x == Curve);
                    Curve = responseList[rangeIndex];
                }
                else
                {
                    Curve = responseList[0];
                }
            }
        }

        /// <summary>
        /// Last list level: it requests trip unit ratings for the chosen curve, then a caption
        /// request with the chosen rating and source voltage that sets Capacity.
        /// </summary>
        internal void UpdateTripUnitList(CircuitBreakerSolutionConfig param, ICalculationService calcService)
        {
            if (string.IsNullOrEmpty(param.Standard)) param.Standard = Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.Regional);
            param.Range = Range;
            param.BreakingDesignation = BreakerDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.interruptedPolesCount = Convert.ToInt16(Pole.Substring(0, 1));
            param.detectedPolesCount = Convert.ToInt16(Pole.Substring(2, 1));

            if (Pole.ToUpper().Contains("NR"))
            {
                param.neutralPhaseRatioEnum = 2;
            }
            else if (Pole.ToUpper().Contains("NS"))
            {
                param.neutralPhaseRatioEnum = 4;
            }
            else
            {
                param.neutralPhaseRatioEnum = 1;
            }
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.ProtectionDeviceRatingList.ToString();
            param.protectDesignation = Curve;
            var responseArray = calcService.GetCircuitBreakerSolutionValues(param);
            List<string> responseList = new List<string>(responseArray);
            if (_tripUnitRatingValueList == null)
            {
                _tripUnitRatingValueList = new ObservableCollection<string>(responseList);
                // Unlike the other lists, the default trip unit rating is the last item. On the first
                // fill it is chosen for an uncalculated breaker, or when the stored rating is not offered.
                if (!_isCalculationDone || !responseList.Contains(TripUnitRating)) TripUnitRating = responseList[_tripUnitRatingValueList.Count - 1];
            }
            else
            {
                _tripUnitRatingValueList.Clear();
                foreach (var item in responseList)
                {
                    _tripUnitRatingValueList.Add(item);
                }
                if (!string.IsNullOrEmpty(TripUnitRating) && responseList.Contains(TripUnitRating))
                {
                    var rangeIndex = responseList.FindIndex(x => x == TripUnitRating);
                    TripUnitRating = responseList[rangeIndex];
                }
                else
                {
                    // An offered rating is kept; otherwise the last offered rating is chosen, e.g.
                    // a stored "40" with ["16","25","32"] becomes "32".
                    TripUnitRating = responseList[_tripUnitRatingValueList.Count - 1];
                }
                // On every refill, the time values are reset to "0" whether or not the rating
                // changed.
                ClearSolutionTimeValues();
            }
            // The same param, now carrying every selection, is reused for the capacity request.
            param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.CaptionList.ToString();
            param.protectRating = Convert.ToDouble(TripUnitRating);
            // The voltage is asked of the host through a model event. An empty answer falls back
            // to 400; any other answer must parse as a 16-bit integer or Convert.ToInt16 throws.
            var responseObj = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
            if(string.IsNullOrEmpty(responseObj))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(responseObj);
            }
            var capacityArray = calcService.GetCircuitBreakerSolutionValues(param);
            // Only the first element is read: an empty or "NaN" (any case) result becomes "N/A",
            // anything else is converted to its local form. Capacity is written only for an
            // uncalculated breaker or after an edit, so loading a calculated breaker keeps its
            // stored capacity.
            if (capacityArray != null)
            {
                if (string.IsNullOrEmpty(capacityArray[0]) || capacityArray[0].ToUpper() == "NAN")
                {
                    if(!_isCalculationDone || _isValueChanged) Capacity = "N/A";
                }
                else
                {
                    if (!_isCalculationDone || _isValueChanged) Capacity = Decorator.Migrate<NetCircuitBreaker>(x => x.Capacity, capacityArray[0], RegionalTypeEnumeration.Local);
                }
            }
        }

        /// <summary>
        /// Blanks designation and curve without cascading, because both setters skip empty values,
        /// then resets the time values; Range, Rating, Pole and TripUnitRating keep their values.
        /// </summary>
        internal void ClearSolutionValues()
        {
            BreakerDesignation = string.Empty;
            Curve = string.Empty;
            ClearSolutionTimeValues();
        }

        internal void ClearSolutionTimeValues()
        {
            // Resets to the text "0" rather than to empty.
            LongTime = "0";
            LongTimeDelay = "0";
            ShortTime = "0";
            ShortTimeDelay = "0";
            Li = "0";
            Ti = "0";
        }

        /// <summary>
        /// Sends a DefaultMethod request followed by an entire-catalogue request, both carrying
        /// only area and language; neither result is read here.
        /// </summary>
        public void UpdateCircuitBreakerSolutionValues()
        {
            var calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                var param = new CircuitBreakerSolutionConfig();
                param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                param.Language = PluginManager.Instance.GetApplicationCulture().Name;

                param.GetCircuitBreakerValuesEnum = GetCircuitBreakerValuesEnumType.DefaultMethod.ToString();
                calcService.GetCircuitBreakerSolutionValues(param);
                calcService.GetCircuitBreakerEntireCatalogue(param);
            }
        }

        /// <summary>
        /// Method to get the dictionary of all ValueList Delegates
        /// Key: Name of the Property
        /// Value: Delegate of the ValueList
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            // Maps each NetCircuitBreaker property name to the getter of its list. The getters
            // read the field at call time, so a list not yet built comes back null; Capacity and
            // the time values have no entry.
            Dictionary<string, Func<ObservableCollection<string>>> valueListDelegatesCollection = new Dictionary<string, Func<ObservableCollection<string>>>();
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.Type), GetStandardTypeValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.Range), GetRangeValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.BreakerDesignation), GetBreakerDesignationValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.Rating), GetRatingValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.Pole), GetPolesValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.Curve), GetTripUnitCurveValueList);
            valueListDelegatesCollection.Add(GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), GetTripUnitCurveRatingValueList);
            return valueListDelegatesCollection;
        }

        /// <summary>
        /// Returns the live collection rather than a copy, so refills by the Update methods show
        /// through to the editor.
        /// </summary>
        public ObservableCollection<string> GetStandardTypeValueList()
        {
            return _standardTypeValueList;
        }

        public ObservableCollection<string> GetRangeValueList()
        {
            return _rangeValueList;
        }

        public ObservableCollection<string> GetBreakerDesignationValueList()
        {
            return _breakingDesignationValueList;
        }

        public ObservableCollection<string> GetRatingValueList()
        {
            return _ratingValueList;
        }

        public ObservableCollection<string> GetPolesValueList()
        {
            return _polesValueList;
        }

        public ObservableCollection<string> GetTripUnitCurveValueList()
        {
            return _tripUnitCurveValueList;
        }

        public ObservableCollection<string> GetTripUnitCurveRatingValueList()
        {
            return _tripUnitRatingValueList;
        }
    }
}
