/*
 * Backs a property-grid editor for the residual-current protection part of a circuit breaker: it
 * holds nine string selections, each paired with an observable list of allowed values that combo
 * editors reach through GetValueListDelegates. The constructor seeds the selections from stored
 * local values, then from configuration range lists and displayed defaults, without calling the
 * calculation service. InitializeAfterConstructor then runs GetEntireCatalogue, which sends the
 * current selections as a filter, receives an updated property container, refills every list in
 * place and pulls each selection back into range. Once that first pass has set _calculationDone,
 * changing a selection through its setter reruns the query and updates IsRcdSolutionLocked, so
 * setters, fill methods and the query can call one another.
 */
namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    using JaldeMex.EAP.Plugin.Ribbon.Edit;
    using JaldeMex.EAP.Plugin.Views;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using JaldeMex.EAP.FunctionalBlockBuilder.ProtectionBreaker;
    using System.Linq.Expressions;
    using JaldeMex.EAP.FunctionalBlockBuilder;
    using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
    using CalculationServiceReference;
    using System.Configuration;
    using System.Linq;
    using System;
    using JaldeMex.EAP.Plugin.Helpers;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using System.Reflection;
    using System.ComponentModel;
    
    /// <summary>
    /// Rcd breaker editor view model
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    [CategoryOrder("Residual-current protection solution", 2)]
    [CategoryOrder("Solution", 3)]
    [CategoryOrder("Manual", 4)]
    class RcdCircuitBreakerSolutionViewModel : CircuitBreakerSolutionViewModel, IDependableComboEditor
    {
        #region Private fields
        /// <summary>
        /// Backing stores for the nine selections. Each is assigned only inside its property
        /// setter, so change detection, notification and any requery always run. MakeDisable reads
        /// the implementation store directly.
        /// </summary>
        private string _rcdImplementation;
        private string _rcdClass;
        private string _rcdDesignation;
        private string _rcdRating;
        private string _rcdPoles;
        private string _rcdTypeOfSensitivity;
        private string _rcdSensitivity;
        private string _rcdTypeOfTimedelay;
        private string _rcdTimedelay;
        #endregion

        #region Private lists
        /// <summary>
        /// Allowed values for each combo, one list per selection. After the first assignment the
        /// fill methods clear and refill the same instance instead of replacing it, so an editor
        /// holding a collection keeps seeing current entries.
        /// </summary>
        private ObservableCollection<String> _implemValueList { get; set; }
        private ObservableCollection<String> _classValueList { get; set; }
        private ObservableCollection<String> _designValueList { get; set; }
        private ObservableCollection<String> _rcdRatingValueList { get; set; }
        private ObservableCollection<String> _rcdPolesValueList { get; set; }
        private ObservableCollection<String> _sensmodeValueList { get; set; }
        private ObservableCollection<String> _sensValueList { get; set; }
        private ObservableCollection<String> _tempomodeValueList { get; set; }
        private ObservableCollection<String> _tempoValueList { get; set; }
        #endregion

        #region Private flags
        /// <summary>
        /// Copied from the lockSolFromInput argument on every catalogue query that has an
        /// Implementation. Setters always pass true and InitializeAfterConstructor passes the
        /// default false, so after a setter-driven requery a solution setter relocks the RCD
        /// solution.
        /// </summary>
        private bool lockSol = false;
        /// <summary>
        /// Backing store for IsRcdSolutionLocked.
        /// </summary>
        private bool _isRcdSolutionLocked = false;
        /// <summary>
        /// Stays false through the constructor and the first catalogue pass. Until it is true, no
        /// setter reruns the catalogue, so construction and the initial correction of values never
        /// cascade into further queries.
        /// </summary>
        private bool _calculationDone = false;
        /// <summary>
        /// Set by the Implementation setter on a real change after initialization. The next
        /// GetEntireCatalogue that reaches its end raises SwitchToCBRcdSolutionView once and clears
        /// it.
        /// </summary>
        private bool refreshViewModel = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of the view model of the RCD breaker editor
        /// </summary>
        /// <param name="config">Configuration of PropertyContainer containing all the editor data</param>
        public RcdCircuitBreakerSolutionViewModel(NetComponentConfig config) : base(config)
        {
            // The stored lock flag arrives as text, and a missing or empty value counts as
            // unlocked. bool.Parse accepts only true or false, in any case and with surrounding
            // whitespace; any other stored text throws here.
            string isRcdSolutionLocked = GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsRcdSolutionLocked);

            if (string.IsNullOrEmpty(isRcdSolutionLocked))
            {
                isRcdSolutionLocked = "false";
            }

            // Set before Implementation is loaded. When the flag is false, the setter therefore
            // sees an empty Implementation and raises SwitchToCBRcdSolutionView during
            // construction.
            this.IsRcdSolutionLocked = bool.Parse(isRcdSolutionLocked);

            // Loads the stored selections. _calculationDone is still false, so none of these
            // setters queries the catalogue. Because their backing field is still empty, the
            // Implementation and Class setters may swap an incoming value for the matching
            // earth-leakage value.
            this.Implementation = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Implementation);
            this.Class = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Class);
            this.RcdDesignation = GetPropertyLocalValue<NetCircuitBreaker>(x => x.RcdDesignation);
            this.RcdRating = GetPropertyLocalValue<NetCircuitBreaker>(x => x.RcdRating);
            this.PolesCount = GetPropertyLocalValue<NetCircuitBreaker>(x => x.PolesCount);
            this.SensivityMode = GetPropertyLocalValue<NetCircuitBreaker>(x => x.SensivityMode);
            this.Sensivities = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Sensivities);
            this.TempoMode = GetPropertyLocalValue<NetCircuitBreaker>(x => x.TempoMode);
            this.Tempos = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Tempos);

            // Builds the first allowed implementation list from the configuration range values. An
            // empty Implementation falls back to the first entry, which needs at least one range
            // value; an empty list makes the index throw.
            var implemList = config.GetRangeValues<NetCircuitBreaker>(x => x.Implementation);
            List<string> implemDE = new List<string>();

            foreach (string str in implemList.LocalValueList)
            {
                implemDE.Add(str);
            }

            this._implemValueList = new ObservableCollection<string>(implemDE);

            if (string.IsNullOrEmpty(this.Implementation))
                this.Implementation = _implemValueList[0];

            // The class list is built the same way. An empty Class also takes the first entry
            // directly, without trying a displayed default.
            var classList = config.GetRangeValues<NetCircuitBreaker>(x => x.Class);
            List<string> classDE = new List<string>();

            foreach (string cls in classList.LocalValueList)
            {
                classDE.Add(cls);
            }

            this._classValueList = new ObservableCollection<string>(classDE);

            if (string.IsNullOrEmpty(this.Class))
                this.Class = _classValueList[0];

            // From the designation onward, an empty selection tries the property's displayed
            // default first and only then the first range value. For example, with no stored
            // designation and an empty default, the first listed designation is chosen.
            ElectricalPropertyAttribute epDesig = config.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);
            var designList = config.GetRangeValues<NetCircuitBreaker>(x => x.RcdDesignation);
            List<string> breakerDesignationDE = new List<string>();

            foreach (string desig in designList.LocalValueList)
            {
                breakerDesignationDE.Add(desig);
            }

            _designValueList = new ObservableCollection<string>(breakerDesignationDE);

            if (string.IsNullOrEmpty(this.RcdDesignation))
            {
                if (string.IsNullOrEmpty(epDesig.DisplayedDefaultValue))
                {
                    this.RcdDesignation = _designValueList[0];
                }
                else
                {
                    this.RcdDesignation = epDesig.DisplayedDefaultValue;
                }
            }

            // Rating follows the designation pattern: stored value, else displayed default, else
            // first range value.
            ElectricalPropertyAttribute epRating = config.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
            var ratingList = config.GetRangeValues<NetCircuitBreaker>(x => x.RcdRating);
            List<string> ratingDE = new List<string>();

            foreach (string ratg in ratingList.LocalValueList)
            {
                ratingDE.Add(ratg);
            }

            _rcdRatingValueList = new ObservableCollection<string>(ratingDE);

            if (string.IsNullOrEmpty(this.RcdRating))
            {
                if (string.IsNullOrEmpty(epRating.DisplayedDefaultValue))
                {
                    this.RcdRating = _rcdRatingValueList[0];
                }
                else
                {
                    this.RcdRating = epRating.DisplayedDefaultValue;
                }
            }

            // Poles count follows the same three-step fallback.
            ElectricalPropertyAttribute epPoles = config.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
            var polesList = config.GetRangeValues<NetCircuitBreaker>(x => x.PolesCount);
            List<string> polesDE = new List<string>();

            foreach (string poles in polesList.LocalValueList)
            {
                polesDE.Add(poles);
            }

            this._rcdPolesValueList = new ObservableCollection<string>(polesDE);

            if (string.IsNullOrEmpty(this.PolesCount))
            {
                if (string.IsNullOrEmpty(epPoles.DisplayedDefaultValue))
                {
                    this.PolesCount = _rcdPolesValueList[0];
                }
                else
                {
                    this.PolesCount = epPoles.DisplayedDefaultValue;
                }
            }

            // Sensitivity mode follows the same three-step fallback.
            ElectricalPropertyAttribute epSensValue = config.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);
            var sensmodeList = config.GetRangeValues<NetCircuitBreaker>(x => x.SensivityMode);
            List<string> SensmodeDE = new List<string>();

            foreach (string sensm in sensmodeList.LocalValueList)
            {
                SensmodeDE.Add(sensm);
            }

            this._sensmodeValueList = new ObservableCollection<string>(SensmodeDE);

            if (string.IsNullOrEmpty(this.SensivityMode))
            {
                if (string.IsNullOrEmpty(epSensValue.DisplayedDefaultValue))
                {
                    this.SensivityMode = _sensmodeValueList[0];
                }
                else
                {
                    this.SensivityMode = epSensValue.DisplayedDefaultValue;
                }
            }

            // Sensitivity values follow the same three-step fallback.
            ElectricalPropertyAttribute epSens = config.GetProperty<NetCircuitBreaker>(x => x.Sensivities);
            var sensList = config.GetRangeValues<NetCircuitBreaker>(x => x.Sensivities);
            List<string> SensDE = new List<string>();

            foreach (string sens in sensList.LocalValueList)
            {
                SensDE.Add(sens);
            }

            this._sensValueList = new ObservableCollection<string>(SensDE);

            if (string.IsNullOrEmpty(this.Sensivities))
            {
                if (string.IsNullOrEmpty(epSens.DisplayedDefaultValue))
                {
                    this.Sensivities = _sensValueList[0];
                }
                else
                {
                    this.Sensivities = epSens.DisplayedDefaultValue;
                }
            }

            // Time-delay mode follows the same three-step fallback.
            ElectricalPropertyAttribute epTempoValue = config.GetProperty<NetCircuitBreaker>(x => x.TempoMode);
            var tempomodeList = config.GetRangeValues<NetCircuitBreaker>(x => x.TempoMode);
            List<string> TempomodeDE = new List<string>();

            foreach (string tempom in tempomodeList.LocalValueList)
            {
                TempomodeDE.Add(tempom);
            }

            this._tempomodeValueList = new ObservableCollection<string>(TempomodeDE);

            if (string.IsNullOrEmpty(this.TempoMode))
            {
                if (string.IsNullOrEmpty(epTempoValue.DisplayedDefaultValue))
                {
                    this.TempoMode = _tempomodeValueList[0];
                }
                else
                {
                    this.TempoMode = epTempoValue.DisplayedDefaultValue;
                }
            }

            // Time-delay values follow the same three-step fallback. An empty range list with no
            // default would throw at the first-entry index.
            ElectricalPropertyAttribute epTempo = config.GetProperty<NetCircuitBreaker>(x => x.Tempos);
            var tempoList = config.GetRangeValues<NetCircuitBreaker>(x => x.Tempos);
            List<string> TempoDE = new List<string>();

            foreach (string tempo in tempoList.LocalValueList)
            {
                TempoDE.Add(tempo);
            }

            this._tempoValueList = new ObservableCollection<string>(TempoDE);

            if (string.IsNullOrEmpty(this.Tempos))
            {
                if (string.IsNullOrEmpty(epTempo.DisplayedDefaultValue))
                {
                    this.Tempos = _tempoValueList[0];
                }
                else
                {
                    this.Tempos = epTempo.DisplayedDefaultValue;
                }
            }
        }
        #endregion
        
        #region Public properties
        /// <summary>
        /// RCD solution locked boolean for property edit menu
        /// </summary>
        [Category("Residual-current protection solution")]
        [PropertyOrder(1)]
        public bool IsRcdSolutionLocked
        {
            get
            {
                return _isRcdSolutionLocked;
            }
            set
            {
                // The value is stored and notified before the check below. In every setter of this
                // class, MethodInfo.GetCurrentMethod().Name gives the accessor's method name, here
                // set_IsRcdSolutionLocked, and that string is what OnPropertyChanged receives.
                _isRcdSolutionLocked = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // Unlocking with no Implementation asks the host to switch to the RCD solution
                // view. Locking, or unlocking while an Implementation is set, only updates the
                // value.
                if (_isRcdSolutionLocked == false)
                {
                    if (string.IsNullOrEmpty(this.Implementation))
                    {
                        RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                    }
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Initialize the representation again after constructor
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            // The order matters. Base initialization runs first, then one full catalogue pass that
            // also refreshes the implementation list. Only after that is _calculationDone set, so
            // the value corrections made during that pass do not start further queries.
            base.InitializeAfterConstructor();
            this.GetEntireCatalogue(true);
            this._calculationDone = true;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the entire catalogue
        /// </summary>
        /// <param name="updateImplementation">If true then implementation is updated otherwise it is not</param>
        /// <param name="lockSolFromInput">Indicated if the solution should be locked by default</param>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            // Does nothing when no calculation service is returned or no Implementation is
            // selected. In that case the lists, selections and disabled flags keep their previous
            // state.
            ICalculationService client = PluginManager.Instance.GetCalculationService();

            if (client != null)
            {
                if (!string.IsNullOrEmpty(this.Implementation))
                {
                    RcdBreakerConfig cfg = new RcdBreakerConfig();

                    cfg.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                    cfg.Language = PluginManager.Instance.GetApplicationCulture().Name;

                    // The filter is keyed by property name and compares keys case-insensitively.
                    // Dictionary.Add throws on a repeated key, so each property may appear only
                    // once. Every selection is converted to its Global form before it is added.
                    Dictionary<string, string> rcdbPropertiesFilter = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    // Implementation
                    string implKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Implementation);
                    rcdbPropertiesFilter.Add(implKey, Decorator.Migrate(implKey, this.Implementation, RegionalTypeEnumeration.Global));

                    // Class
                    string classKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                    rcdbPropertiesFilter.Add(classKey, Decorator.Migrate(classKey, this.Class, RegionalTypeEnumeration.Global));

                    // RCD Designation
                    string desigKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdDesignation);
                    rcdbPropertiesFilter.Add(desigKey, Decorator.Migrate(desigKey, this.RcdDesignation, RegionalTypeEnumeration.Global));

                    // Rating
                    string ratingKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdRating);
                    rcdbPropertiesFilter.Add(ratingKey, Decorator.Migrate(ratingKey, this.RcdRating, RegionalTypeEnumeration.Global));

                    // PolesCount
                    string polesKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.PolesCount);
                    rcdbPropertiesFilter.Add(polesKey, Decorator.Migrate(polesKey, this.PolesCount, RegionalTypeEnumeration.Global));

                    // SensivityMode
                    string sensValueKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.SensivityMode);
                    rcdbPropertiesFilter.Add(sensValueKey, Decorator.Migrate(sensValueKey, this.SensivityMode, RegionalTypeEnumeration.Global));

                    // Sensivities
                    string sensKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Sensivities);
                    rcdbPropertiesFilter.Add(sensKey, Decorator.Migrate(sensKey, this.Sensivities, RegionalTypeEnumeration.Global));

                    // TempoMode
                    string tempoValueKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.TempoMode);
                    rcdbPropertiesFilter.Add(tempoValueKey, Decorator.Migrate(tempoValueKey, this.TempoMode, RegionalTypeEnumeration.Global));

                    // StandardTypeOf
                    string stdTypeOfKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf);
                    // StandardTypeOf is not one of the nine selections declared in this class, but
                    // it is part of the filter too. It is converted through the expression
                    // overload of Migrate rather than a key string.
                    rcdbPropertiesFilter.Add(stdTypeOfKey, Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, this.StandardTypeOf, RegionalTypeEnumeration.Global));

                    // Input Voltage
                    string returnParam = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);

                    // The source voltage comes from the host through GetSourceVr. When the host
                    // returns nothing, the fixed text 400 is sent under InputVoltage instead.
                    if (string.IsNullOrEmpty(returnParam))
                    {
                        rcdbPropertiesFilter.Add("InputVoltage", "400");
                    }
                    else
                    {
                        rcdbPropertiesFilter.Add("InputVoltage", returnParam);
                    }

                    // One call both updates and returns the component configuration for this
                    // filter. Every refill below reads its range values from this container, not
                    // from the constructor's config.
                    PropertyContainer pcInform = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetCircuitBreaker), rcdbPropertiesFilter);
                    // Recorded after the query so that a setter which called this method can
                    // decide afterward whether to relock the solution.
                    this.lockSol = lockSolFromInput;

                    // Only the initial pass from InitializeAfterConstructor asks for the
                    // implementation list. Setter-driven requeries pass false and leave that list
                    // and the Implementation choice as they are.
                    if (updateImplementation)
                    {
                        // Fill implementation list
                        ElectricalPropertyAttribute epImplem = pcInform.GetProperty<NetCircuitBreaker>(x => x.Implementation);

                        // A property with no range values in the returned container leaves its
                        // list and selection untouched.
                        if (epImplem.RangeValues != null)
                        {
                            RegionalDictionary implemList = epImplem.RangeValues.Value;
                            List<string> implemDE = implemList.LocalValueList.ToList();

                            // The null branch creates the collection once. It is then cleared and
                            // refilled like an existing collection, which keeps the instance that
                            // editors already hold.
                            if (_implemValueList == null)
                            {
                                this._implemValueList = new ObservableCollection<string>(implemDE);
                            }

                            this._implemValueList.Clear();

                            foreach (string implem in implemDE)
                            {
                                this._implemValueList.Add(implem);
                            }

                            // Check that current value is inside the new range values
                            if (!_implemValueList.Contains(Decorator.Migrate(implKey, this.Implementation, RegionalTypeEnumeration.Local)))
                            {
                                // The current value, in Local form, is missing from the new range,
                                // so the first entry is taken; unlike the other lists, no
                                // displayed default is tried. This runs only in the initial pass,
                                // before _calculationDone is set, so the assignment does not
                                // requery.
                                this.Implementation = _implemValueList[0];
                            }
                            else
                            {
                                // Affect the same string to trigger update UI
                                foreach (string impl in _implemValueList)
                                {
                                    // Reassigning an equal string leaves the setter's change test
                                    // false. It raises a property notification and cannot start a
                                    // requery.
                                    if (impl == this.Implementation)
                                    {
                                        this.Implementation = impl;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Update PropertyGrid
                    MakeDisable(pcInform);
                    // MakeDisable runs before the refills and reads the implementation store. The
                    // eight fill methods then run in a fixed order, so a later list sees any
                    // selection an earlier one changed.
                    FillClassValues(pcInform);
                    FillDesignationValues(pcInform);
                    FillRatingValues(pcInform);
                    FillPolesValues(pcInform);
                    FillSensmodeValues(pcInform);
                    FillSensValues(pcInform);
                    FillTempomodeValues(pcInform);
                    FillTempoValues(pcInform);

                    if (refreshViewModel)
                    {
                        // Raised only after every list has been refilled, so the switched view
                        // sees the new values. The flag is cleared afterward so the next query
                        // does not switch again.
                        RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                        this.refreshViewModel = false;
                    }
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Make disabled some properties
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void MakeDisable(PropertyContainer pc)
        {
            // The flags are set on the returned container's property attributes, which the
            // property grid reads. The earth-leakage implementation, the earth-leakage class and
            // the polarity are disabled on every call.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
            ep.IsDisabled = true;

            ElectricalPropertyAttribute ep2 = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageClass);
            ep2.IsDisabled = true;

            // Distance from origin is disabled only when the host reports no distribution type. A
            // non-empty answer leaves its flag as the container already has it.
            string distType = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);

            if (string.IsNullOrEmpty(distType))
            {
                ElectricalPropertyAttribute ep3 = pc.GetProperty<NetCircuitBreaker>(x => x.DistanceFromOrigin);
                ep3.IsDisabled = true;
            }

            // The stored implementation, in Global form, is compared with the literal Separated.
            // That case disables rating and poles; any other implementation enables both, so
            // switching the implementation toggles them back.
            string implem = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, this._rcdImplementation, RegionalTypeEnumeration.Global);

            if (implem == "Separated")
            {
                ElectricalPropertyAttribute epRating = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
                epRating.IsDisabled = true;

                ElectricalPropertyAttribute epPoles = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
                epPoles.IsDisabled = true;
            }
            else
            {
                ElectricalPropertyAttribute epRating = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
                epRating.IsDisabled = false;

                ElectricalPropertyAttribute epPoles = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
                epPoles.IsDisabled = false;
            }

            ElectricalPropertyAttribute ep4 = pc.GetProperty<NetCircuitBreaker>(x => x.Polarity);
            ep4.IsDisabled = true;
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillClassValues(PropertyContainer pc)
        {
            // Refreshes the class list from the container and pulls the selection back into range.
            // The other fill methods below follow the same steps for their own property.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.Class);

            if (ep.RangeValues != null)
            {
                RegionalDictionary clsList = ep.RangeValues.Value;
                List<string> clsDE = clsList.LocalValueList.ToList();

                if (_classValueList == null)
                {
                    this._classValueList = new ObservableCollection<string>(clsDE);
                }

                // The list is cleared and refilled rather than replaced, so an editor holding this
                // collection receives change notifications for the new entries.
                this._classValueList.Clear();

                foreach (string cls in clsDE)
                {
                    this._classValueList.Add(cls);
                }

                // Check value
                string clsKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                // Membership is tested on the Local form of the current value. For example, a
                // stored class absent from a new two-entry range with an empty default becomes the
                // first of the two. After initialization, such a replacement counts as a real
                // change in the setter, which starts a nested GetEntireCatalogue and unlocks the
                // solution before this method returns.
                if (!_classValueList.Contains(Decorator.Migrate(clsKey, this.Class, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        // Requires at least one range value; an empty list makes this index throw.
                        this.Class = _classValueList[0];
                    }
                    else
                    {
                        this.Class = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string cls in _classValueList)
                    {
                        // Reassigns the equal string only to raise a notification. The setter's
                        // change test stays false, so no requery starts.
                        if (cls == this.Class)
                        {
                            this.Class = cls;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            // Designation refresh with the same steps. After initialization, a replacement goes
            // through the RcdDesignation setter, re-enters GetEntireCatalogue, and relocks the
            // solution because that nested query sets lockSol to true.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);

            if (ep.RangeValues != null)
            {
                RegionalDictionary desigList = ep.RangeValues.Value;
                List<string> desigDE = desigList.LocalValueList.ToList();

                if (_designValueList == null)
                {
                    this._designValueList = new ObservableCollection<string>(desigDE);
                }

                // The list is cleared and refilled in place, as for the class list.
                this._designValueList.Clear();

                foreach (string desig in desigDE)
                {
                    this._designValueList.Add(desig);
                }

                // Check value
                string rcdKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdDesignation);
                // Out of range: the displayed default is used when there is one, else the first
                // entry.
                if (!_designValueList.Contains(Decorator.Migrate(rcdKey, this.RcdDesignation, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        this.RcdDesignation = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string desig in _designValueList)
                    {
                        // An equal reassignment notifies only and starts no query.
                        if (desig == this.RcdDesignation)
                        {
                            this.RcdDesignation = desig;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillRatingValues(PropertyContainer pc)
        {
            // Rating refresh with the same steps. In the container, rating may also be disabled by
            // MakeDisable, but its list is still refreshed here.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);

            if (ep.RangeValues != null)
            {
                RegionalDictionary ratingList = ep.RangeValues.Value;
                List<string> ratingDE = ratingList.LocalValueList.ToList();

                if (_rcdRatingValueList == null)
                {
                    this._rcdRatingValueList = new ObservableCollection<string>(ratingDE);
                }

                this._rcdRatingValueList.Clear();

                foreach (string rating in ratingDE)
                {
                    this._rcdRatingValueList.Add(rating);
                }

                // Check value
                string ratingKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdRating);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the RcdRating setter.
                if (!_rcdRatingValueList.Contains(Decorator.Migrate(ratingKey, this.RcdRating, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        this.RcdRating = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string rate in _rcdRatingValueList)
                    {
                        // An equal reassignment notifies only.
                        if (rate == this.RcdRating)
                        {
                            this.RcdRating = rate;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillPolesValues(PropertyContainer pc)
        {
            // Poles-count refresh with the same steps. Like rating, it is still refilled when
            // MakeDisable has disabled it.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);

            if (ep.RangeValues != null)
            {
                RegionalDictionary polesList = ep.RangeValues.Value;
                List<string> polesDE = polesList.LocalValueList.ToList();

                if (_rcdPolesValueList == null)
                {
                    this._rcdPolesValueList = new ObservableCollection<string>(polesDE);
                }

                this._rcdPolesValueList.Clear();

                foreach (string poles in polesDE)
                {
                    this._rcdPolesValueList.Add(poles);
                }

                // Check value
                string polesKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.PolesCount);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the PolesCount setter.
                if (!_rcdPolesValueList.Contains(Decorator.Migrate(polesKey, this.PolesCount, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.PolesCount = _rcdPolesValueList[0];
                    }
                    else
                    {
                        this.PolesCount = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string poles in _rcdPolesValueList)
                    {
                        // An equal reassignment notifies only.
                        if (poles == this.PolesCount)
                        {
                            this.PolesCount = poles;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillSensmodeValues(PropertyContainer pc)
        {
            // Sensitivity-mode refresh with the same steps.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);

            if (ep.RangeValues != null)
            {
                RegionalDictionary sensmodeList = ep.RangeValues.Value;
                List<string> sensmodeDE = sensmodeList.LocalValueList.ToList();

                if (_sensmodeValueList == null)
                {
                    this._sensmodeValueList = new ObservableCollection<string>(sensmodeDE);
                }

                this._sensmodeValueList.Clear();

                foreach (string mode in sensmodeDE)
                {
                    this._sensmodeValueList.Add(mode);
                }

                // Check value
                string modeKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.SensivityMode);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the SensivityMode setter.
                if (!_sensmodeValueList.Contains(Decorator.Migrate(modeKey, this.SensivityMode, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        this.SensivityMode = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string mode in _sensmodeValueList)
                    {
                        // An equal reassignment notifies only.
                        if (mode == this.SensivityMode)
                        {
                            this.SensivityMode = mode;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillSensValues(PropertyContainer pc)
        {
            // Sensitivity-value refresh with the same steps. It runs after the mode refill, so it
            // filters against a sensitivity mode that is already corrected.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.Sensivities);

            if (ep.RangeValues != null)
            {
                RegionalDictionary sensList = ep.RangeValues.Value;
                List<string> sensDE = sensList.LocalValueList.ToList();

                if (_sensValueList == null)
                {
                    this._sensValueList = new ObservableCollection<string>(sensDE);
                }

                this._sensValueList.Clear();

                foreach (string sens in sensDE)
                {
                    this._sensValueList.Add(sens);
                }

                // Check value
                string sensKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Sensivities);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the Sensivities setter.
                if (!_sensValueList.Contains(Decorator.Migrate(sensKey, this.Sensivities, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        this.Sensivities = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string sens in _sensValueList)
                    {
                        // An equal reassignment notifies only.
                        if (sens == this.Sensivities)
                        {
                            this.Sensivities = sens;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillTempomodeValues(PropertyContainer pc)
        {
            // Time-delay-mode refresh with the same steps.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.TempoMode);

            if (ep.RangeValues != null)
            {
                RegionalDictionary tempomodeList = ep.RangeValues.Value;
                List<string> tempomodeDE = tempomodeList.LocalValueList.ToList();

                if (_tempomodeValueList == null)
                {
                    this._tempomodeValueList = new ObservableCollection<string>(tempomodeDE);
                }

                this._tempomodeValueList.Clear();

                foreach (string mode in tempomodeDE)
                {
                    this._tempomodeValueList.Add(mode);
                }

                // Check value
                string modeKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.TempoMode);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the TempoMode setter.
                if (!_tempomodeValueList.Contains(Decorator.Migrate(modeKey, this.TempoMode, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        this.TempoMode = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string mode in _tempomodeValueList)
                    {
                        // An equal reassignment notifies only.
                        if (mode == this.TempoMode)
                        {
                            this.TempoMode = mode;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fill affiliated property values
        /// </summary>
        /// <param name="pc">Property container</param>
        internal void FillTempoValues(PropertyContainer pc)
        {
            // Time-delay-value refresh, the last of the fill methods.
            ElectricalPropertyAttribute ep = pc.GetProperty<NetCircuitBreaker>(x => x.Tempos);

            if (ep.RangeValues != null)
            {
                RegionalDictionary tempoList = ep.RangeValues.Value;
                List<string> tempoDE = tempoList.LocalValueList.ToList();

                if (_tempoValueList == null)
                {
                    this._tempoValueList = new ObservableCollection<string>(tempoDE);
                }

                this._tempoValueList.Clear();

                foreach (string tempo in tempoDE)
                {
                    this._tempoValueList.Add(tempo);
                }

                // Check value
                string tempoKey = Decorator.GetPropName<NetCircuitBreaker>(x => x.Tempos);
                // Out of range: the displayed default is used, else the first entry. After
                // initialization, the change requeries through the Tempos setter.
                if (!_tempoValueList.Contains(Decorator.Migrate(tempoKey, this.Tempos, RegionalTypeEnumeration.Local)))
                {
                    if (string.IsNullOrEmpty(ep.DisplayedDefaultValue))
                    {
                        this.Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        this.Tempos = ep.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Affect the same string to trigger update UI
                    foreach (string tempo in _tempoValueList)
                    {
                        // An equal reassignment notifies only.
                        if (tempo == this.Tempos)
                        {
                            this.Tempos = tempo;
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Rcd implementation
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(2)]
        public string Implementation
        {
            get
            {
                return _rcdImplementation;
            }
            set
            {
                bool isChanged = false;

                // The incoming value is converted to Global form and then to the Local form of the
                // earth-leakage implementation, so it can be compared directly with
                // EarthLeakageImplementation.
                string valueFromModel = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, value, RegionalTypeEnumeration.Global);

                string globalValue = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation, this.EarthLeakageImplementation, RegionalTypeEnumeration.Global);
                string valueFromModelGlobal = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation,valueFromModel, RegionalTypeEnumeration.Local);

                // While the backing field is still empty, as during loading, a mismatch makes the
                // setter adopt the earth-leakage implementation instead, converted back to this
                // property's Local form. Once a value exists, a mismatch writes the new choice
                // into EarthLeakageImplementation, which keeps the two in step.
                if(EarthLeakageImplementation != valueFromModelGlobal)
                {
                    if (string.IsNullOrEmpty(_rcdImplementation))
                    {
                        string migratedValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, globalValue, RegionalTypeEnumeration.Local);
                        value = migratedValue;
                    }
                    else
                    {
                        EarthLeakageImplementation = valueFromModelGlobal;
                    }
                }

                // A change counts only when a previous value existed and differs, and the first
                // catalogue pass is done. The first assignment from empty never requeries.
                if (_rcdImplementation != value && !string.IsNullOrEmpty(_rcdImplementation))
                {
                    if(_calculationDone == true)
                    {
                        isChanged = true;
                        // Only an implementation change marks the solution view for rebuilding at
                        // the end of the requery.
                        refreshViewModel = true;
                    }
                }

                _rcdImplementation = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // Notification comes before the requery, so the query filters on the new value.
                // The lock is cleared afterward, so an implementation change always leaves the RCD
                // solution unlocked even though the requery set lockSol.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// Rcd Class
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(3)]
        public string Class
        {
            get
            {
                return _rcdClass;
            }
            set
            {
                bool isChanged = false;

                // Works like Implementation but against EarthLeakageClass: while empty it adopts
                // the earth-leakage class, and afterward it pushes the new class into
                // EarthLeakageClass.
                string valueFromModel = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, value, RegionalTypeEnumeration.Global);

                string globalValue = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, this.EarthLeakageClass, RegionalTypeEnumeration.Global);
                string valueFromModelGlobal = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, valueFromModel, RegionalTypeEnumeration.Local);

                if (EarthLeakageClass != valueFromModelGlobal)
                {
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        string migratedValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, globalValue, RegionalTypeEnumeration.Local);
                        value = migratedValue;
                    }
                    else
                    {
                        EarthLeakageClass = valueFromModelGlobal;
                    }
                }

                // Unlike Implementation, a class change does not set refreshViewModel, so it
                // requeries without switching the view.
                if (_rcdClass != value && !string.IsNullOrEmpty(_rcdClass))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdClass = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // A real class change requeries and then always unlocks the solution.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// Rcd Designation
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(4)]
        public string RcdDesignation
        {
            get
            {
                return _rcdDesignation;
            }
            set
            {
                // The seven solution setters share this pattern. There is no earth-leakage
                // syncing; a real change after initialization requeries and then relocks.
                bool isChanged = false;

                if (_rcdDesignation != value && !string.IsNullOrEmpty(_rcdDesignation))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdDesignation = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // After the requery lockSol is true, because this path always passes true, so the
                // solution is relocked. Fill methods inside that requery may already have changed
                // other selections through their own setters.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD rating
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(5)]
        public string RcdRating
        {
            get
            {
                return _rcdRating;
            }
            set
            {
                // Same pattern as RcdDesignation: change test, store, notify, requery, relock.
                bool isChanged = false;

                if (_rcdRating != value && !string.IsNullOrEmpty(_rcdRating))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdRating = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // The requery may correct the poles count or the other lists before the relock.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD poles
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(6)]
        public string PolesCount
        {
            get
            {
                return _rcdPoles;
            }
            set
            {
                // Same pattern as RcdDesignation.
                bool isChanged = false;

                if (_rcdPoles != value && !string.IsNullOrEmpty(_rcdPoles))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdPoles = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // A poles change can make the current rating or sensitivity fall out of the
                // refreshed ranges, which then reset to their defaults.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD sensitivity mode
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(7)]
        public string SensivityMode
        {
            get
            {
                return _rcdTypeOfSensitivity;
            }
            set
            {
                // Same pattern as RcdDesignation.
                bool isChanged = false;

                if (_rcdTypeOfSensitivity != value && !string.IsNullOrEmpty(_rcdTypeOfSensitivity))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdTypeOfSensitivity = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // The sensitivity values are refilled after the requery and may reset to the
                // default for the new mode.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD sensitivites
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(8)]
        public string Sensivities
        {
            get
            {
                return _rcdSensitivity;
            }
            set
            {
                // Same pattern as RcdDesignation.
                bool isChanged = false;

                if (_rcdSensitivity != value && !string.IsNullOrEmpty(_rcdSensitivity))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdSensitivity = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD Tempo mode
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(9)]
        public string TempoMode
        {
            get
            {
                return _rcdTypeOfTimedelay;
            }
            set
            {
                // Same pattern as RcdDesignation.
                bool isChanged = false;

                if (_rcdTypeOfTimedelay != value && !string.IsNullOrEmpty(_rcdTypeOfTimedelay))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdTypeOfTimedelay = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                // The time-delay values are refilled after the requery and may reset to the
                // default for the new mode.
                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// RCD Tempos
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(10)]
        public string Tempos
        {
            get
            {
                return _rcdTimedelay;
            }
            set
            {
                // Same pattern as RcdDesignation, the last of the seven solution setters.
                bool isChanged = false;

                if (_rcdTimedelay != value && !string.IsNullOrEmpty(_rcdTimedelay))
                {
                    if (_calculationDone == true)
                    {
                        isChanged = true;
                    }
                }

                _rcdTimedelay = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);

                if (isChanged)
                {
                    GetEntireCatalogue(false, true);

                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }
            }
        }
        #endregion

        #region Public methods
        #region Get lists methods
        /// <summary>
        /// Implementation values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetImplemValueList()
        {
            // Returns the live collection, not a copy. After the first assignment the fill methods
            // change it in place, so a caller holding it stays current.
            return _implemValueList;
        }

        /// <summary>
        /// Class values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetClassValueList()
        {
            return _classValueList;
        }

        /// <summary>
        /// Designation values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetDesignValueList()
        {
            return _designValueList;
        }

        /// <summary>
        /// RCD Rating values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetRcdRatingValueList()
        {
            return _rcdRatingValueList;
        }

        /// <summary>
        /// RCD Poles values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetRcdPolesValueList()
        {
            // Returns the poles list, which is separate from the breaker list under the Pole key
            // in GetValueListDelegates.
            return _rcdPolesValueList;
        }      

        /// <summary>
        /// Sensitivity mode values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetSensmodeValueList()
        {
            return _sensmodeValueList;
        }

        /// <summary>
        /// Sensitivity values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetSensValueList()
        {
            return _sensValueList;
        }

        /// <summary>
        /// Tempo mode values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetTempomodeValueList()
        {
            return _tempomodeValueList;
        }

        /// <summary>
        /// Tempo values list
        /// </summary>
        /// <returns>Collection of strings</returns>
        public ObservableCollection<String> GetTempoValueList()
        {
            // Returns the live time-delay list, refreshed in place like the others.
            return _tempoValueList;
        }

        /// <summary>
        /// Method that gets the list of values from the value list getter
        /// </summary>
        /// <returns>Collection of strings</returns>
        public Dictionary<string, Func<ObservableCollection<String>>> GetValueListDelegates()
        {
            // Maps each property name to its list getter for the dependable combo editors. The
            // getters are stored as delegates, so a list is read when an editor asks, not when the
            // map is built. Dictionary.Add throws on a repeated name, so each property appears
            // once.
            Dictionary<string, Func<ObservableCollection<String>>> dico = new Dictionary<string, Func<ObservableCollection<String>>>();

            // The first seven entries cover breaker properties whose list getters are not declared
            // in this class. The remaining nine cover the RCD lists kept above.
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Type), GetStandardTypeValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Range), GetRangeValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.BreakerDesignation), GetBreakerDesignationValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Rating), GetRatingValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Pole), GetPolesValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Curve), GetTripUnitCurveValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), GetTripUnitCurveRatingValueList);
            // From here on, each RCD selection is keyed by its own property name. For example, the
            // RcdRating key returns the RCD rating list, not the breaker rating list under Rating.
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Implementation), GetImplemValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Class), GetClassValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.RcdDesignation), GetDesignValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.RcdRating), GetRcdRatingValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.PolesCount), GetRcdPolesValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.SensivityMode), GetSensmodeValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Sensivities), GetSensValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.TempoMode), GetTempomodeValueList);
            dico.Add(GetPropName<NetCircuitBreaker>(x => x.Tempos), GetTempoValueList);

            return dico;
        }
        #endregion
        #endregion
    }
}
