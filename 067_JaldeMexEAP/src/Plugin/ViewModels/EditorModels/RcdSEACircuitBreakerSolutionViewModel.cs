/*
 * Backs a property-grid editor for the residual-current options of a circuit breaker: nine string
 * choices, each paired with an observable list of allowed values. The constructor reads stored
 * values and config defaults, and InitializeAfterConstructor then fetches a catalogue filtered by
 * the current choices and refills every list, correcting values that fall outside them. Once that
 * first load is done, changing a choice reloads the catalogue from its setter, so the choices
 * narrow each other, and a load counter lets a nested reload replace an outer one. Implementation
 * and Class are mirrored into earth-leakage properties and unlock the solution, while the other
 * seven choices can lock it.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Commands;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.UserCommands;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// These attributes order the property-grid categories; this class's own properties use two of
    /// them, "Residual-current protection" and "Residual-current protection solution".
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    [CategoryOrder("Residual-current protection solution", 2)]
    [CategoryOrder("Solution", 3)]
    [CategoryOrder("Manual", 4)]
    class RcdSEACircuitBreakerSolutionViewModel : SEACircuitBreakerSolutionViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Values are converted to this fixed region form when they are sent to the catalogue
        /// request and when Implementation is tested against "Separated".
        /// </summary>
        private const RegionalTypeEnumeration RegionEu = RegionalTypeEnumeration.EU;
        /// <summary>
        /// Read from Decorator on each access; the allowed lists are matched in this region form,
        /// and the earth-leakage mirrors are written in it.
        /// </summary>
        private RegionalTypeEnumeration RegionDevice => Decorator.RegionDevice;
        /// <summary>
        /// A null or empty backing value marks a choice as not yet set; the setters then skip
        /// reloading, and the Implementation and Class setters may adopt the earth-leakage value
        /// instead.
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

        /// <summary>
        /// One list of allowed values per choice; after construction the Fill methods clear and
        /// refill these same instances rather than replacing them, so anyone still holding a list
        /// sees the new entries.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private ObservableCollection<string> _classValueList { get; set; }
        private ObservableCollection<string> _designValueList { get; set; }
        private ObservableCollection<string> _rcdRatingValueList { get; set; }
        private ObservableCollection<string> _rcdPolesValueList { get; set; }
        private ObservableCollection<string> _sensmodeValueList { get; set; }
        private ObservableCollection<string> _sensValueList { get; set; }
        private ObservableCollection<string> _tempomodeValueList { get; set; }
        private ObservableCollection<string> _tempoValueList { get; set; }

        /// <summary>
        /// Holds the lockSolFromInput argument of the last GetEntireCatalogue call that got past
        /// its guard; every setter reload passes true, so right after a reload that ran, the seven
        /// solution setters find it true and lock the solution.
        /// </summary>
        private bool lockSol = false;
        /// <summary>
        /// Backing value for IsRcdSolutionLocked; the property setter has no equality check, so it
        /// always notifies.
        /// </summary>
        private bool _isRcdSolutionLocked = false;
        /// <summary>
        /// Stays false through the constructor and the first catalogue load, so setters reached
        /// there change values without starting nested reloads.
        /// </summary>
        private bool _calculationDone = false;
        /// <summary>
        /// Set by the Implementation setter and cleared by the load that runs to its end after
        /// raising the view-switch request.
        /// </summary>
        private bool refreshViewModel = false;
        /// <summary>
        /// Load counter: each load records its own number, and a larger value seen after a fill
        /// means a newer load has already refilled the lists.
        /// </summary>
        private int _catalogueLoadCount = 0;

        /// <summary>
        /// Setters run here while _calculationDone is false, so no reload starts; when a stored
        /// value is empty, its range list must have at least one entry, or indexing it at [0]
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public RcdSEACircuitBreakerSolutionViewModel(NetComponentConfig config) : base(config)
        {

            // Stored as text; null or empty counts as "false", and bool.Parse accepts "true" or
            // "false" in any letter case but throws FormatException for any other text.
            string isRcdSolutionLocked = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.IsRcdSolutionLocked);
            if (string.IsNullOrEmpty(isRcdSolutionLocked))
            {
                isRcdSolutionLocked = "false";
            }
            // Implementation is still unset at this point, so a false value makes the setter raise
            // SwitchToCBRcdSolutionView during construction.
            IsRcdSolutionLocked = bool.Parse(isRcdSolutionLocked);

            // This is the first assignment, with an empty backing field, so when the stored
            // EarthLeakageImplementation disagrees, the setter keeps the earth-leakage value,
            // converted back, instead of the stored one; Class behaves the same on the next line.
            Implementation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Implementation);
            Class = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Class);
            RcdDesignation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.RcdDesignation);
            RcdRating = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.RcdRating);
            PolesCount = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.PolesCount);
            SensivityMode = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.SensivityMode);
            Sensivities = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Sensivities);
            TempoMode = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.TempoMode);
            Tempos = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Tempos);

            // The regional range values are copied into a new list and then into the observable
            // collection that the combo editor reads.
            RegionalDictionary implemCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.Implementation);
            var localImplemList = new List<string>();
            foreach (var item in implemCollection.LocalValueList)
            {
                localImplemList.Add(item);
            }
            _implemValueList = new ObservableCollection<string>(localImplemList);
            // Implementation and Class fall back straight to the first list entry, while the seven
            // choices below try the attribute's DisplayedDefaultValue first.
            if (string.IsNullOrEmpty(this.Implementation)) this.Implementation = _implemValueList[0];

            RegionalDictionary classCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.Class);
            var localClassList = new List<string>();
            foreach (var item in classCollection.LocalValueList)
            {
                localClassList.Add(item);
            }
            _classValueList = new ObservableCollection<string>(localClassList);
            if (string.IsNullOrEmpty(this.Class)) this.Class = _classValueList[0];

            ElectricalPropertyAttribute designationDefault = config.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);
            RegionalDictionary designCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.RcdDesignation);
            var localDesignList = new List<string>();
            foreach (var item in designCollection.LocalValueList)
            {
                localDesignList.Add(item);
            }
            _designValueList = new ObservableCollection<string>(localDesignList);
            // For example, with no stored designation and a non-empty DisplayedDefaultValue, that
            // default is used; if the default is empty too, the first allowed entry is used.
            if (string.IsNullOrEmpty(this.RcdDesignation))
            {
                if (string.IsNullOrEmpty(designationDefault.DisplayedDefaultValue))
                {
                    this.RcdDesignation = _designValueList[0];
                }
                else
                {
                    this.RcdDesignation = designationDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute rcdRatingDefault = config.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
            RegionalDictionary rcdRatingCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.RcdRating);
            var localRcdRatingList = new List<string>();
            foreach (var item in rcdRatingCollection.LocalValueList)
            {
                localRcdRatingList.Add(item);
            }
            _rcdRatingValueList = new ObservableCollection<string>(localRcdRatingList);
            if (string.IsNullOrEmpty(this.RcdRating))
            {
                if (string.IsNullOrEmpty(rcdRatingDefault.DisplayedDefaultValue))
                {
                    this.RcdRating = _rcdRatingValueList[0];
                }
                else
                {
                    this.RcdRating = rcdRatingDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute polesCountDefault = config.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
            RegionalDictionary polesCountCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.PolesCount);
            var localPolesCountList = new List<string>();
            foreach (var item in polesCountCollection.LocalValueList)
            {
                localPolesCountList.Add(item);
            }
            _rcdPolesValueList = new ObservableCollection<string>(localPolesCountList);
            if (string.IsNullOrEmpty(this.PolesCount))
            {
                if (string.IsNullOrEmpty(polesCountDefault.DisplayedDefaultValue))
                {
                    this.PolesCount = _rcdPolesValueList[0];
                }
                else
                {
                    this.PolesCount = polesCountDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute sensModeDefault = config.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);
            RegionalDictionary sensModeCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.SensivityMode);
            var localSensModeList = new List<string>();
            foreach (var item in sensModeCollection.LocalValueList)
            {
                localSensModeList.Add(item);
            }
            _sensmodeValueList = new ObservableCollection<string>(localSensModeList);
            if (string.IsNullOrEmpty(this.SensivityMode))
            {
                if (string.IsNullOrEmpty(sensModeDefault.DisplayedDefaultValue))
                {
                    this.SensivityMode = _sensmodeValueList[0];
                }
                else
                {
                    this.SensivityMode = sensModeDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute sensitivitiesDefault = config.GetProperty<NetCircuitBreaker>(x => x.Sensivities);
            RegionalDictionary sensitivitiesCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.Sensivities);
            var localSensitivitiesList = new List<string>();
            foreach (var item in sensitivitiesCollection.LocalValueList)
            {
                localSensitivitiesList.Add(item);
            }
            _sensValueList = new ObservableCollection<string>(localSensitivitiesList);
            if (string.IsNullOrEmpty(this.Sensivities))
            {
                if (string.IsNullOrEmpty(sensitivitiesDefault.DisplayedDefaultValue))
                {
                    this.Sensivities = _sensValueList[0];
                }
                else
                {
                    this.Sensivities = sensitivitiesDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute tempoModeDefault = config.GetProperty<NetCircuitBreaker>(x => x.TempoMode);
            RegionalDictionary tempoModeCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.TempoMode);
            var localTempoModeList = new List<string>();
            foreach (var item in tempoModeCollection.LocalValueList)
            {
                localTempoModeList.Add(item);
            }
            _tempomodeValueList = new ObservableCollection<string>(localTempoModeList);
            if (string.IsNullOrEmpty(this.TempoMode))
            {
                if (string.IsNullOrEmpty(tempoModeDefault.DisplayedDefaultValue))
                {
                    this.TempoMode = _tempomodeValueList[0];
                }
                else
                {
                    this.TempoMode = tempoModeDefault.DisplayedDefaultValue;
                }
            }

            ElectricalPropertyAttribute tempoDefault = config.GetProperty<NetCircuitBreaker>(x => x.Tempos);
            RegionalDictionary tempoCollection = config.GetRangeValues<NetCircuitBreaker>(x => x.Tempos);
            var localTempoList = new List<string>();
            foreach (var item in tempoCollection.LocalValueList)
            {
                localTempoList.Add(item);
            }
            _tempoValueList = new ObservableCollection<string>(localTempoList);
            if (string.IsNullOrEmpty(this.Tempos))
            {
                if (string.IsNullOrEmpty(tempoDefault.DisplayedDefaultValue))
                {
                    this.Tempos = _tempoValueList[0];
                }
                else
                {
                    this.Tempos = tempoDefault.DisplayedDefaultValue;
                }
            }

        }

        /// <summary>
        /// Locking state of the RCD solution; the Implementation and Class setters clear it after
        /// their reloads, and the other seven setters set it after theirs when lockSol is true.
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
                _isRcdSolutionLocked = value;
                // The name passed is that of the running accessor method, obtained through
                // reflection.
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                // Unlocking while no implementation is chosen asks the host to switch to the
                // circuit-breaker RCD solution view.
                if (_isRcdSolutionLocked == false && string.IsNullOrEmpty(this.Implementation))
                {
                    base.RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                }
            }
        }

        /// <summary>
        /// The base initialisation runs first, then the full catalogue load that also refreshes the
        /// implementation list, and only then are setter-driven reloads allowed.
        /// </summary>
        override public void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            // This is the only shown call with updateImplementation true; every setter reload
            // leaves the implementation list as it is.
            GetEntireCatalogue(true);
            // Setting this after the load means that values corrected inside the first load do not
            // start nested reloads.
            _calculationDone = true;
        }

        /// <summary>
        /// Sends the current choices, converted to EU form, plus an input voltage to the component
        /// property manager, and gets back a property container whose attributes carry the allowed
        /// ranges. It optionally refills the implementation list, sets the disabled flags, then
        /// refills the eight other lists in order. Each fill may correct a value, and the setter
        /// can start a newer load that takes over. lockSolFromInput is copied into lockSol for the
        /// calling setter to read.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            // Without a calculation service or a chosen implementation, nothing happens: no list
            // changes and lockSol keeps its previous value.
            if (calcService != null && !string.IsNullOrEmpty(this.Implementation))
            {
                RcdBreakerConfig config = new RcdBreakerConfig();
                config.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                config.Language = PluginManager.Instance.GetApplicationCulture().Name;

                // Keys are property names compared without regard to case; Add throws on a
                // repeated key, so each name is added once. Tempos is not among the values sent.
                Dictionary<string, string> data = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                string implementation = Decorator.GetPropName<NetCircuitBreaker>(x => x.Implementation);
                data.Add(implementation, Decorator.Migrate(implementation, this.Implementation, RegionEu));
                string Class = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                data.Add(Class, Decorator.Migrate(Class, this.Class, RegionEu));
                string rcdDesignation = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdDesignation);
                data.Add(rcdDesignation, Decorator.Migrate(rcdDesignation, this.RcdDesignation, RegionEu));
                string rcdRating = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdRating);
                data.Add(rcdRating, Decorator.Migrate(rcdRating, this.RcdRating, RegionEu));
                string polesCount = Decorator.GetPropName<NetCircuitBreaker>(x => x.PolesCount);
                data.Add(polesCount, Decorator.Migrate(polesCount, this.PolesCount, RegionEu));
                string sensivityMode = Decorator.GetPropName<NetCircuitBreaker>(x => x.SensivityMode);
                data.Add(sensivityMode, Decorator.Migrate(sensivityMode, this.SensivityMode, RegionEu));
                string sensivities = Decorator.GetPropName<NetCircuitBreaker>(x => x.Sensivities);
                data.Add(sensivities, Decorator.Migrate(sensivities, this.Sensivities, RegionEu));
                string tempoMode = Decorator.GetPropName<NetCircuitBreaker>(x => x.TempoMode);
                data.Add(tempoMode, Decorator.Migrate(tempoMode, this.TempoMode, RegionEu));
                string standardTypeOf = Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf);
                // StandardTypeOf comes from this object's inherited state and uses the expression
                // overload of Migrate.
                data.Add(standardTypeOf, Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, this.StandardTypeOf, RegionEu));

                // The voltage is asked of the host; a null or empty reply falls back to the
                // literal "400".
                string inputVoltage = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                if (string.IsNullOrEmpty(inputVoltage))
                {
                    data.Add("InputVoltage", "400");
                }
                else
                {
                    data.Add("InputVoltage", inputVoltage);
                }

                // All the range lists and defaults used below are read from this container, and
                // MakeDisable writes IsDisabled flags onto its attributes.
                PropertyContainer calcEntireCatalog = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetCircuitBreaker), data);
                // The number is taken after the request and before any fill, so a load started by
                // a setter during the fills always gets a larger number.
                int loadId = ++_catalogueLoadCount;

                lockSol = lockSolFromInput;
                

                if (updateImplementation)
                {
                    ElectricalPropertyAttribute implementationModel = calcEntireCatalog.GetProperty<NetCircuitBreaker>(x => x.Implementation);
                    // When the container has no range for Implementation, the list and the value
                    // stay as they were.
                    if (implementationModel.RangeValues != null)
                    {
                        var rangeValues = implementationModel.RangeValues.Value;
                        var localValues = rangeValues.LocalValueList.ToList<string>();

                        // The list already exists after construction, so in practice it is cleared
                        // and refilled in place.
                        if (_implemValueList == null) { _implemValueList = new ObservableCollection<string>(localValues); }
                        _implemValueList.Clear();
                        foreach (var item in localValues)
                        {
                            _implemValueList.Add(item);
                        }
                        // The current value is converted to the device region form before the
                        // lookup; when it is not allowed, the first entry is used, and no reload
                        // follows because this path only runs while _calculationDone is false.
                        if (!_implemValueList.Contains(Decorator.Migrate(implementation, this.Implementation, Decorator.RegionDevice)))
                        {
                            this.Implementation = _implemValueList[0];
                        }
                        else
                        {
                            // Assigning the equal entry leaves the value unchanged, so no reload
                            // starts, but the setter still re-syncs EarthLeakageImplementation and
                            // notifies the grid.
                            foreach (var item in _implemValueList)
                            {
                                if (item == this.Implementation)
                                {
                                    this.Implementation = item;
                                    break;
                                }
                            }
                        }                        
                    }
                }

                // Runs before the fills and reads _rcdImplementation as it stands, so the
                // "Separated" check uses the implementation chosen before this load.
                MakeDisable(calcEntireCatalog);
                // A setter reached during a refill may start a newer reload, which refills every
                // list itself; this older catalogue is then dropped.
                FillClassValues(calcEntireCatalog);
                // For example, load 3 reaches FillRatingValues, the allowed ratings no longer
                // include "A", so RcdRating changes and its setter runs load 4, which refills
                // every list; back here 3 != 4, so load 3 stops without applying its older
                // container.
                if (loadId != _catalogueLoadCount) return;
                FillDesignationValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillRatingValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillPolesValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillSensmodeValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillSensValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillTempomodeValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;
                FillTempoValues(calcEntireCatalog);
                if (loadId != _catalogueLoadCount) return;

                // Only the load that runs to the end gets here, so when an Implementation change
                // is overtaken by nested loads, the newest load raises the view switch.
                if (refreshViewModel)
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                    refreshViewModel = false;
                }
            }
        }

        /// <summary>
        /// Marks attributes in the given container as disabled. The two earth-leakage properties
        /// and Polarity are always disabled, DistanceFromOrigin is disabled when the host reports
        /// no distribution type, and RcdRating and PolesCount depend on the implementation.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            // These two properties are kept in step by the Implementation and Class setters, so
            // they are not edited directly.
            ElectricalPropertyAttribute earthLeakageImplem = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
            earthLeakageImplem.IsDisabled = true;
            ElectricalPropertyAttribute earthLeakageClass = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageClass);
            earthLeakageClass.IsDisabled = true;

            string distribType = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            if (string.IsNullOrEmpty(distribType))
            {
                ElectricalPropertyAttribute distance = pc.GetProperty<NetCircuitBreaker>(x => x.DistanceFromOrigin);
                distance.IsDisabled = true;
            }

            // The backing field is compared in EU form, so the literal matches whatever the device
            // region calls this implementation.
            string implem = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, this._rcdImplementation, RegionEu);
            // A "Separated" implementation disables RcdRating and PolesCount; any other value
            // re-enables them, so the flags follow the implementation on every load.
            if (implem == "Separated")
            {
                ElectricalPropertyAttribute rcdrating = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
                rcdrating.IsDisabled = true;
                ElectricalPropertyAttribute polecount = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
                polecount.IsDisabled = true;
            }
            else
            {
                ElectricalPropertyAttribute rcdrating = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
                rcdrating.IsDisabled = false;
                ElectricalPropertyAttribute polecount = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
                polecount.IsDisabled = false;
            }

            ElectricalPropertyAttribute polarity = pc.GetProperty<NetCircuitBreaker>(x => x.Polarity);
            polarity.IsDisabled = true;
        }

        /// <summary>
        /// Replaces the allowed classes with the container's range and then makes Class valid. A
        /// value not in the list, when compared in device region form, becomes the attribute
        /// default, or the first entry if the default is empty. A valid value is reassigned as it
        /// is. The seven Fill methods below follow the same steps for their own choice and list.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute classAttri = pc.GetProperty<NetCircuitBreaker>(x => x.Class);
            // When the container has no range for Class, the list and the value stay as they were.
            if (classAttri.RangeValues != null)
            {
                var rangeValues = classAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                // Clearing and refilling keeps the same collection instance for anyone bound to
                // it; an empty range leaves the list empty, and the fallback below then throws on
                // [0] unless a default is given.
                if (_classValueList == null) { _classValueList = new ObservableCollection<string>(localValues); }
                _classValueList.Clear();
                foreach (var item in localValues)
                {
                    _classValueList.Add(item);
                }
                string _Class = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                // For example, if the list now holds "A" and "AC" and Class is "F", Class is set
                // to the default, or to "A" if the default is empty; once the first load is done,
                // that change makes the Class setter reload and unlock the solution.
                if (!_classValueList.Contains(Decorator.Migrate(_Class, this.Class, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(classAttri.DisplayedDefaultValue))
                    {
                        this.Class = _classValueList[0];
                    }
                    else
                    {
                        this.Class = classAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Reassigning the matching entry changes nothing, so no reload starts; the
                    // setter still runs its earth-leakage sync and notifies.
                    foreach (var item in _classValueList)
                    {
                        if (item == this.Class)
                        {
                            this.Class = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for RcdDesignation; a corrected designation, once the
        /// first load is done, reloads through the setter and then locks the solution when lockSol
        /// is set.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute designationAttri = pc.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);
            if (designationAttri.RangeValues != null)
            {
                var rangeValues = designationAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_designValueList == null) { _designValueList = new ObservableCollection<string>(localValues); }
                _designValueList.Clear();
                foreach (var item in localValues)
                {
                    _designValueList.Add(item);
                }

                string rcdDesignation = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdDesignation);
                if (!_designValueList.Contains(Decorator.Migrate(rcdDesignation, this.RcdDesignation, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(designationAttri.DisplayedDefaultValue))
                    {
                        this.RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        this.RcdDesignation = designationAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _designValueList)
                    {
                        if (item == this.RcdDesignation)
                        {
                            this.RcdDesignation = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for RcdRating; a corrected rating after the first load
        /// reloads through its setter, which can take over from the load that called this.
        /// </summary>
        internal void FillRatingValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute ratingAttri = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
            if (ratingAttri.RangeValues != null)
            {
                var rangeValues = ratingAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_rcdRatingValueList == null) { _rcdRatingValueList = new ObservableCollection<string>(localValues); }
                _rcdRatingValueList.Clear();
                foreach (var item in localValues)
                {
                    _rcdRatingValueList.Add(item);
                }

                string rcdRating = Decorator.GetPropName<NetCircuitBreaker>(x => x.RcdRating);
                if (!_rcdRatingValueList.Contains(Decorator.Migrate(rcdRating, this.RcdRating, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(ratingAttri.DisplayedDefaultValue))
                    {
                        this.RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        this.RcdRating = ratingAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _rcdRatingValueList)
                    {
                        if (item == this.RcdRating)
                        {
                            this.RcdRating = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for PolesCount, with the same reload behaviour on a
        /// corrected value.
        /// </summary>
        internal void FillPolesValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute polesAttri = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
            if (polesAttri.RangeValues != null)
            {
                var rangeValues = polesAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_rcdPolesValueList == null) { _rcdPolesValueList = new ObservableCollection<string>(localValues); }
                _rcdPolesValueList.Clear();
                foreach (var item in localValues)
                {
                    _rcdPolesValueList.Add(item);
                }

                string polesCount = Decorator.GetPropName<NetCircuitBreaker>(x => x.PolesCount);
                if (!_rcdPolesValueList.Contains(Decorator.Migrate(polesCount, this.PolesCount, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(polesAttri.DisplayedDefaultValue))
                    {
                        this.PolesCount = _rcdPolesValueList[0];
                    }
                    else
                    {
                        this.PolesCount = polesAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _rcdPolesValueList)
                    {
                        if (item == this.PolesCount)
                        {
                            this.PolesCount = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for SensivityMode, with the same reload behaviour on a
        /// corrected value.
        /// </summary>
        internal void FillSensmodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute sensModeAttri = pc.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);
            if (sensModeAttri.RangeValues != null)
            {
                var rangeValues = sensModeAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_sensmodeValueList == null) { _sensmodeValueList = new ObservableCollection<string>(localValues); }
                _sensmodeValueList.Clear();
                foreach (var item in localValues)
                {
                    _sensmodeValueList.Add(item);
                }

                string sensMode = Decorator.GetPropName<NetCircuitBreaker>(x => x.SensivityMode);
                if (!_sensmodeValueList.Contains(Decorator.Migrate(sensMode, this.SensivityMode, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(sensModeAttri.DisplayedDefaultValue))
                    {
                        this.SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        this.SensivityMode = sensModeAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _sensmodeValueList)
                    {
                        if (item == this.SensivityMode)
                        {
                            this.SensivityMode = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for Sensivities, with the same reload behaviour on a
        /// corrected value.
        /// </summary>
        internal void FillSensValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute sensAttri = pc.GetProperty<NetCircuitBreaker>(x => x.Sensivities);
            if (sensAttri.RangeValues != null)
            {
                var rangeValues = sensAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_sensValueList == null) { _sensValueList = new ObservableCollection<string>(localValues); }
                _sensValueList.Clear();
                foreach (var item in localValues)
                {
                    _sensValueList.Add(item);
                }

                string sensivities = Decorator.GetPropName<NetCircuitBreaker>(x => x.Sensivities);
                if (!_sensValueList.Contains(Decorator.Migrate(sensivities, this.Sensivities, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(sensAttri.DisplayedDefaultValue))
                    {
                        this.Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        this.Sensivities = sensAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _sensValueList)
                    {
                        if (item == this.Sensivities)
                        {
                            this.Sensivities = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for TempoMode, with the same reload behaviour on a
        /// corrected value.
        /// </summary>
        internal void FillTempomodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute tempomodeAttri = pc.GetProperty<NetCircuitBreaker>(x => x.TempoMode);
            if (tempomodeAttri.RangeValues != null)
            {
                var rangeValues = tempomodeAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_tempomodeValueList == null) { _tempomodeValueList = new ObservableCollection<string>(localValues); }
                _tempomodeValueList.Clear();
                foreach (var item in localValues)
                {
                    _tempomodeValueList.Add(item);
                }

                string tempomode = Decorator.GetPropName<NetCircuitBreaker>(x => x.TempoMode);
                if (!_tempomodeValueList.Contains(Decorator.Migrate(tempomode, this.TempoMode, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(tempomodeAttri.DisplayedDefaultValue))
                    {
                        this.TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        this.TempoMode = tempomodeAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _tempomodeValueList)
                    {
                        if (item == this.TempoMode)
                        {
                            this.TempoMode = item;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same steps as FillClassValues for Tempos; this runs last, so a correction here reloads
        /// after all the other lists have already been filled.
        /// </summary>
        internal void FillTempoValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute tempoAttri = pc.GetProperty<NetCircuitBreaker>(x => x.Tempos);
            if (tempoAttri.RangeValues != null)
            {
                var rangeValues = tempoAttri.RangeValues.Value;
                var localValues = rangeValues.LocalValueList.ToList<string>();

                if (_tempoValueList == null) { _tempoValueList = new ObservableCollection<string>(localValues); }
                _tempoValueList.Clear();
                foreach (var item in localValues)
                {
                    _tempoValueList.Add(item);
                }

                string tempos = Decorator.GetPropName<NetCircuitBreaker>(x => x.Tempos);
                if (!_tempoValueList.Contains(Decorator.Migrate(tempos, this.Tempos, Decorator.RegionDevice)))
                {
                    if (string.IsNullOrEmpty(tempoAttri.DisplayedDefaultValue))
                    {
                        this.Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        this.Tempos = tempoAttri.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var item in _tempoValueList)
                    {
                        if (item == this.Tempos)
                        {
                            this.Tempos = item;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chosen implementation, kept in step with EarthLeakageImplementation. A real change after
        /// the first load reloads the catalogue, marks the view for refresh and unlocks the
        /// solution.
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
                bool implemModif = false;
                // The value passes through two conversions: to EU form as an Implementation value,
                // then to device region form as an EarthLeakageImplementation value, which is what
                // the mirror property holds.
                string migratedImplem = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, value, RegionEu);
                string oldImplem = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation, this.EarthLeakageImplementation, RegionEu);
                string migratedEarthLeakImplem = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation, migratedImplem, RegionDevice);
                // When the mirror disagrees: on the first assignment the existing earth-leakage
                // value wins and replaces the incoming one; on later assignments the incoming
                // value overwrites the mirror.
                if (this.EarthLeakageImplementation != migratedEarthLeakImplem)
                {
                    if (string.IsNullOrEmpty(_rcdImplementation))
                    {
                        string newImplem = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, oldImplem, RegionDevice);
                        value = newImplem;
                    }
                    else
                    {
                        this.EarthLeakageImplementation = migratedEarthLeakImplem;
                    }
                }
                // A reload needs a real change, a value that was already set before and a finished
                // first load; for example, changing from one chosen implementation to another
                // after initialisation qualifies, but the first assignment from empty does not.
                if (_rcdImplementation != value)
                {
                    if (!string.IsNullOrEmpty(_rcdImplementation))
                    {
                        if (_calculationDone)
                        {
                            implemModif = true;
                            // Consumed at the end of the reload below, which then asks the host to
                            // switch views.
                            refreshViewModel = true;
                        }
                    }
                }
                _rcdImplementation = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                // The new value and notification come first, so the reload sends the new
                // implementation.
                if (implemModif)
                {
                    GetEntireCatalogue(false, true);
                    // Assigned after the reload, so the unlock wins even though the reload may
                    // have corrected other choices; with a non-empty implementation, this raises
                    // no view switch.
                    IsRcdSolutionLocked = false;
                    
                }
            }
        }

        /// <summary>
        /// Chosen class, kept in step with EarthLeakageClass in the same way as Implementation; a
        /// real change after the first load reloads and unlocks, but it does not mark the view for
        /// refresh.
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(3)]
        public string  Class
        {
            get
            {
                return _rcdClass;
            }
            set
            {
                bool classModif = false;
                string migratedClass = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, value, RegionEu);
                string oldclass = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, this.EarthLeakageClass, RegionEu);
                string migratedEarthClass = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, migratedClass, RegionDevice);
                // As with Implementation, the first assignment adopts the existing earth-leakage
                // class, and later assignments overwrite it.
                if (this.EarthLeakageClass != migratedEarthClass)
                {
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        string newClass = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, oldclass, RegionDevice);
                        value = newClass;
                    }
                    else
                    {
                        this.EarthLeakageClass = migratedEarthClass;
                    }
                }
                if (_rcdClass != value)
                {
                    if (!string.IsNullOrEmpty(_rcdClass))
                    {
                        if (_calculationDone)
                        {
                            classModif = true;
                        }
                    }
                }
                _rcdClass = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (classModif)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// Chosen designation; a real change after the first load reloads the catalogue and then
        /// locks the solution when lockSol is true.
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
                bool designationModif = false;
                // For example, after initialisation, changing from "X" to "Y" reloads; assigning
                // "Y" again, or assigning while the old value is empty, does not.
                if (_rcdDesignation != value)
                {
                    if (!string.IsNullOrEmpty(_rcdDesignation))
                    {
                        if (_calculationDone)
                        {
                            designationModif = true;
                        }
                    }
                }
                _rcdDesignation = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (designationModif)
                {
                    GetEntireCatalogue(false, true);
                    // lockSol is read after the reload, which set it to true if it got past its
                    // guard; if the guard stopped it, lockSol keeps the value left by an earlier
                    // load.
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen RCD rating; same change, reload and lock rules as RcdDesignation. It is disabled
        /// in the grid when the implementation is "Separated".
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
                bool ratingModif = false;
                if (_rcdRating != value)
                {
                    if (!string.IsNullOrEmpty(_rcdRating))
                    {
                        if (_calculationDone)
                        {
                            ratingModif = true;
                        }
                    }
                }
                _rcdRating = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (ratingModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen pole count; same change, reload and lock rules as RcdDesignation. It is disabled
        /// in the grid when the implementation is "Separated".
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
                bool polesModif = false;
                if (_rcdPoles != value)
                {
                    if (!string.IsNullOrEmpty(_rcdPoles))
                    {
                        if (_calculationDone)
                        {
                            polesModif = true;
                        }
                    }
                }
                _rcdPoles = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (polesModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen sensitivity mode; same change, reload and lock rules as RcdDesignation.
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
                bool sensModif = false;
                if (_rcdTypeOfSensitivity != value)
                {
                    if (!string.IsNullOrEmpty(_rcdTypeOfSensitivity))
                    {
                        if (_calculationDone)
                        {
                            sensModif = true;
                        }
                    }
                }
                _rcdTypeOfSensitivity = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (sensModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen sensitivity; same change, reload and lock rules as RcdDesignation.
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
                bool sensModif = false;
                if (_rcdSensitivity != value)
                {
                    if (!string.IsNullOrEmpty(_rcdSensitivity))
                    {
                        if (_calculationDone)
                        {
                            sensModif = true;
                        }
                    }
                }
                _rcdSensitivity = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (sensModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen time-delay mode; same change, reload and lock rules as RcdDesignation.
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
                bool tempoModif = false;
                if (_rcdTypeOfTimedelay != value)
                {
                    if (!string.IsNullOrEmpty(_rcdTypeOfTimedelay))
                    {
                        if (_calculationDone)
                        {
                            tempoModif = true;
                        }
                    }
                }
                _rcdTypeOfTimedelay = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (tempoModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Chosen time delay; same change, reload and lock rules as RcdDesignation. Its value is
        /// not part of the catalogue request, but its list is still refilled from the response.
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
                bool tempoModif = false;
                if (_rcdTimedelay != value)
                {
                    if (!string.IsNullOrEmpty(_rcdTimedelay))
                    {
                        if (_calculationDone)
                        {
                            tempoModif = true;
                        }
                    }
                }
                _rcdTimedelay = value;
                base.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (tempoModif)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Returns the current list instance; because the Fill methods refill it in place, the
        /// instance stays the same after construction.
        /// </summary>
        public ObservableCollection<string> GetImplemValueList()
        {
            return _implemValueList;
        }

        public ObservableCollection<string> GetClassValueList()
        {
            return _classValueList;
        }

        public ObservableCollection<string> GetDesignValueList()
        {
            return _designValueList;
        }

        public ObservableCollection<string> GetRcdRatingValueList()
        {
            return _rcdRatingValueList;
        }

        public ObservableCollection<string> GetRcdPolesValueList()
        {
            return _rcdPolesValueList;
        }

        public ObservableCollection<string> GetSensmodeValueList()
        {
            return _sensmodeValueList;
        }

        public ObservableCollection<string> GetSensValueList()
        {
            return _sensValueList;
        }

        public ObservableCollection<string> GetTempomodeValueList()
        {
            return _tempomodeValueList;
        }

        public ObservableCollection<string> GetTempoValueList()
        {
            return _tempoValueList;
        }

        /// <summary>
        /// Maps each editable property name to a getter for its allowed values, covering the
        /// inherited breaker lists and the nine RCD lists here. Getters are handed out instead of
        /// lists, so each call reads the field at that moment; Add throws if two names match.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> delDict = new Dictionary<string, Func<ObservableCollection<string>>>();
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Type), GetStandardTypeValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Range), GetRangeValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.BreakerDesignation), GetBreakerDesignationValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Rating), GetRatingValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Pole), GetPolesValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Curve), GetTripUnitCurveValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.TripUnitRating), GetTripUnitCurveRatingValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Implementation), GetImplemValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Class), GetClassValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.RcdDesignation), GetDesignValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.RcdRating), GetRcdRatingValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.PolesCount), GetRcdPolesValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.SensivityMode), GetSensmodeValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Sensivities), GetSensValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.TempoMode), GetTempomodeValueList);
            delDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Tempos), GetTempoValueList);
            return delDict;
        }
    }
}
