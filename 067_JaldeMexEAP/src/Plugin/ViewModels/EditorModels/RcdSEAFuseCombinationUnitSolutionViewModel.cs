/*
 * Drives the property-grid editor for a fuse combination unit with residual-current protection,
 * adding nine RCD selections and a lock flag to what the base view model already exposes. The
 * constructor reads each selection's local value through GetPropertyLocalValue and seeds its
 * choice list from the configuration's regional range values, falling back to a default or the
 * first entry. InitializeAfterConstructor then runs GetEntireCatalogue, which sends the current
 * selections and an input voltage to ComponentPropertyManager and rebuilds the choice lists from
 * the returned PropertyContainer. Once that first pass sets _calculationDone, changing an
 * already-set selection through its setter reruns GetEntireCatalogue, and the Fill methods it
 * calls may reassign selections in turn. GetValueListDelegates hands out the lists by property
 * name.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The Xceed PropertyGrid groups properties under these five headings in the numbered order,
    /// and each property's PropertyOrder sorts it within its heading; the lock flag and the seven
    /// solution selections share one heading, and Implementation and Class share another.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    [CategoryOrder("Residual-current protection solution", 2)]
    [CategoryOrder("Solution", 3)]
    [CategoryOrder("Manual", 4)]
    class RcdSEAFuseCombinationUnitSolutionViewModel : SEAFuseCombinationUnitSolutionViewModel, IDependableComboEditor
    {
        #region Constructor

        /// <summary>
        /// Builds the editor state from config in one pass: first the stored lock flag, then the
        /// nine stored selections, then one block per selection that loads its range values and
        /// fills the selection only if it is still empty. The selections must be assigned before
        /// their blocks run, because each block checks the value already assigned and keeps it when
        /// it is not empty.
        /// </summary>
        public RcdSEAFuseCombinationUnitSolutionViewModel(NetComponentConfig config) : base(config)
        {
            // An empty or missing stored value counts as unlocked. Any other text must be "True"
            // or "False", compared case-insensitively with surrounding whitespace allowed, or
            // bool.Parse throws FormatException and construction fails.
            var lockSolAsString = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.IsRcdSolutionLocked);
            if (String.IsNullOrEmpty(lockSolAsString))
                lockSolAsString = "false";

            // This goes through the property setter, not the field. Implementation has not been
            // assigned yet and is still null at this point, so an unlocked value makes the setter
            // raise SwitchToCBRcdSolutionView here.
            IsRcdSolutionLocked = bool.Parse(lockSolAsString);

            // These assignments run the property setters while _calculationDone is still false, so
            // none of them starts GetEntireCatalogue. The Implementation and Class setters can
            // still replace the value read here with one derived from EarthLeakageImplementation
            // or EarthLeakageClass, because their backing fields are empty on this first
            // assignment.
            Implementation = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Implementation);
            Class = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Class);
            RcdDesignation = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.RcdDesignation);
            RcdRating = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.RcdRating);
            PolesCount = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.PolesCount);
            SensivityMode = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.SensivityMode);
            Sensivities = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Sensivities);
            TempoMode = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.TempoMode);
            Tempos = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Tempos);

            // ACBI
            {
                // Copies the configuration's local range values into a fresh collection. This is
                // the list the Implementation combo offers until GetEntireCatalogue refreshes it
                // with updateImplementation set.
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Implementation);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _implemValueList = new ObservableCollection<string>(localValues);
                // Implementation and Class fall back straight to the first entry, without
                // consulting a displayed default. If the configuration supplies no values,
                // indexing the empty list throws ArgumentOutOfRangeException.
                if (String.IsNullOrEmpty(Implementation)) Implementation = _implemValueList[0];
            }

            // ClassAM
            {
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Class);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _classValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(Class)) Class = _classValueList[0];
            }

            // DesignRcd
            {
                // This block and the six after it prefer the property's DisplayedDefaultValue over
                // the first list entry. Example: with RcdDesignation empty, a list of A and B, and
                // a displayed default of B, RcdDesignation becomes B; with no displayed default it
                // becomes A.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.RcdDesignation);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _designValueList = new ObservableCollection<string>(localValues);
                // A non-empty stored value is kept even if it is not in the list; list membership
                // is checked only later by FillDesignationValues.
                if (String.IsNullOrEmpty(RcdDesignation))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        RcdDesignation = propAtt.DisplayedDefaultValue;
                    }
                }
            }

            // UndetiRcd
            {
                // Seeds the RcdRating list and fills an empty rating in the same order of
                // preference as RcdDesignation: displayed default first, then the first entry.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.RcdRating);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _rcdRatingValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(RcdRating))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        RcdRating = propAtt.DisplayedDefaultValue;
                    }
                }
            }

            // NumPole
            {
                // Seeds the PolesCount list; an empty pole count takes the displayed default, else
                // the first entry.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.PolesCount);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _rcdPolesValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(PolesCount))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        PolesCount = _rcdPolesValueList[0];
                    }
                    else
                    {
                        PolesCount = propAtt.DisplayedDefaultValue;
                    }
                }
            }
            
            // SensiModeRcd
            {
                // Seeds the SensivityMode list with the same default rule.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.SensivityMode);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _sensmodeValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(SensivityMode))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        SensivityMode = propAtt.DisplayedDefaultValue;
                    }
                }
            }

            //SensiRcd
            {
                // Seeds the Sensivities list; as in every block here, the first-entry fallback
                // throws when the list is empty and there is no displayed default.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Sensivities);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _sensValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(Sensivities))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        Sensivities = propAtt.DisplayedDefaultValue;
                    }
                }
            }

            // TempoModeRcd
            {
                // Seeds the TempoMode list with the same default rule.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.TempoMode);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _tempomodeValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(TempoMode))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        TempoMode = propAtt.DisplayedDefaultValue;
                    }
                }
            }

            //TempoRcd
            {
                // Seeds the Tempos list; this is the last selection the constructor fills.
                var propAtt = config.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
                var regionalDictionary = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Tempos);
                var localValues = new List<string>();
                foreach (string s in regionalDictionary.LocalValueList)
                {
                    localValues.Add(s);
                }
                _tempoValueList = new ObservableCollection<string>(localValues);
                if (String.IsNullOrEmpty(Tempos))
                {
                    if (String.IsNullOrEmpty(propAtt.DisplayedDefaultValue))
                    {
                        Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        Tempos = propAtt.DisplayedDefaultValue;
                    }
                }
            }
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// Choice lists for the nine combo editors. The constructor creates each one, and
        /// afterwards this class only clears and refills it in place, so the instance returned by
        /// the getters below stays the same and observers of the collection see each change.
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

        #endregion Methods

        #region Attributes
        /// <summary>
        /// Holds the lockSolFromInput argument of the last GetEntireCatalogue call that reached the
        /// calculation step. The seven solution-selection setters read it after their own
        /// recalculation to decide whether to set IsRcdSolutionLocked back to true.
        /// </summary>
        bool lockSol = false;
        /// <summary>
        /// Backing field for IsRcdSolutionLocked. This class writes it only through the property
        /// setter, so each change raises a notification.
        /// </summary>
        bool _isRcdSolutionLocked = false;
        /// <summary>
        /// Backing fields for the nine selections. An empty field marks a selection that has not
        /// been set yet, and the setters use that to skip recalculation on the first assignment.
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

        #endregion Attributes


        /// <summary>
        /// Runs the first catalogue pass with updateImplementation true, so the Implementation list
        /// is refreshed as well, and sets _calculationDone only afterwards. Because of that order,
        /// selections that the Fill methods assign during this pass do not make their setters call
        /// GetEntireCatalogue again.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalogue(true);
            _calculationDone = true;
        }

        /// <summary>
        /// Whether the RCD solution is locked. Setting it to false while Implementation is empty
        /// also raises SwitchToCBRcdSolutionView; every set raises a property notification first,
        /// whatever the value.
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
                // The name passed is the reflected accessor name, which for this setter is
                // set_IsRcdSolutionLocked. Every setter in this class uses the same call.
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (!_isRcdSolutionLocked && String.IsNullOrEmpty(Implementation))
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                }
            }
        }

        /// <summary>
        /// Recomputes the selectable values from the current selections. It sends the selections to
        /// ComponentPropertyManager, stores lockSolFromInput in lockSol, refreshes the
        /// Implementation list if asked, applies the enable and disable rules, refills the other
        /// eight lists in a fixed order, and raises a view switch when an Implementation change
        /// requested one. InitializeAfterConstructor passes true and false; the property setters
        /// pass false and true.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            var calculationService = PluginManager.Instance.GetCalculationService();
            // Without a calculation service the pass is skipped, and the lists, selections and
            // lockSol keep their current values.
            if (calculationService != null)
            {
                // An empty Implementation skips the pass as well, so nothing is recalculated until
                // an implementation has been chosen.
                if (!String.IsNullOrEmpty(Implementation))
                {
                    // Build Component to Calculate
                    RcdBreakerConfig compConfig = new RcdBreakerConfig();
                    compConfig.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                    compConfig.Language = PluginManager.Instance.GetApplicationCulture().Name;

                    // Keys are matched case-insensitively in the invariant culture, and Add throws
                    // ArgumentException if two names collide, so each property name can be added
                    // only once.
                    var properties = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    //ACBI
                    string p1 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Implementation);
                    // Each entry pairs the property's name, taken from its expression, with the
                    // current value converted to its Local regional form.
                    properties.Add(p1, Decorator.Migrate(p1, Implementation, RegionalTypeEnumeration.Local));

                    // ClassAM
                    string p2 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                    properties.Add(p2, Decorator.Migrate(p2, Class, RegionalTypeEnumeration.Local));

                    // DesignRcd
                    string p3 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation);
                    properties.Add(p3, Decorator.Migrate(p3, RcdDesignation, RegionalTypeEnumeration.Local));

                    //UndetRcd
                    string p4 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating);
                    properties.Add(p4, Decorator.Migrate(p4, RcdRating, RegionalTypeEnumeration.Local));

                    //NumPole
                    string p5 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount);
                    properties.Add(p5, Decorator.Migrate(p5, PolesCount, RegionalTypeEnumeration.Local));

                    //SensiModeRcd
                    string p6 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode);
                    properties.Add(p6, Decorator.Migrate(p6, SensivityMode, RegionalTypeEnumeration.Local));

                    //SensiRcd
                    string p7 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities);
                    properties.Add(p7, Decorator.Migrate(p7, Sensivities, RegionalTypeEnumeration.Local));

                    //TempoModeRcd
                    string p8 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode);
                    properties.Add(p8, Decorator.Migrate(p8, TempoMode, RegionalTypeEnumeration.Local));

                    // The source voltage is requested through a model-interaction event. An empty
                    // or null answer falls back to "400"; any other answer is passed on as text
                    // without being parsed.
                    string calibWithOverload = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                    if (String.IsNullOrEmpty(calibWithOverload))
                    {
                        properties.Add("InputVoltage", "400");
                    }
                    else
                    {
                        properties.Add("InputVoltage", calibWithOverload);
                    }

                    // Calculate
                    PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetFuseCombinationUnit), properties);
                    // Stored before the lists are refilled; the solution-selection setters check
                    // this flag after their own recalculation finishes.
                    lockSol = lockSolFromInput;

                    // ACBI
                    if(updateImplementation)
                    {
                        // When updateImplementation is set, the Implementation list is refreshed
                        // from the container and the current Implementation is either kept or
                        // replaced.
                        ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.Implementation);
                        if (epa.RangeValues != null)
                        {
                            var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                            List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                            // A missing list is created first; either way it is then cleared and
                            // refilled in place, so an existing list keeps its identity and its
                            // observers receive a reset followed by one add per value.
                            if (_implemValueList == null)
                            {
                                _implemValueList = new ObservableCollection<string>(localValueList);
                            }
                            _implemValueList.Clear();
                            foreach (string s in localValueList)
                            {
                                _implemValueList.Add(s);
                            }


                            // Membership is tested with Implementation in its Network regional
                            // form. If that form is absent, Implementation falls back to the first
                            // entry through its setter, and an empty list makes the index throw.
                            if (!_implemValueList.Contains(Decorator.Migrate(p1, Implementation, RegionalTypeEnumeration.Network)))
                            {
                                Implementation = _implemValueList[0];
                            }
                            else
                            {
                                // When an entry equals Implementation exactly, it is assigned
                                // back. The backing field is not empty at this point and the value
                                // does not change, so the setter raises a notification but does
                                // not recalculate. If no entry matches exactly, nothing is
                                // assigned.
                                foreach (string s in _implemValueList)
                                {
                                    if (s == Implementation)
                                    {
                                        Implementation = s;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // MakeDisableRcd runs before the lists are refilled, and the Fill methods run
                    // in grid order from Class to Tempos. Once _calculationDone is set, a
                    // selection changed by one Fill call can start a nested GetEntireCatalogue
                    // through its setter before the later lists have been refilled.
                    MakeDisableRcd(pc);
                    FillClassValues(pc);
                    FillDesignationValues(pc);
                    FillRatingValues(pc);
                    FillPolesValues(pc);
                    FillSensmodeValues(pc);
                    FillSensValues(pc);
                    FillTempomodeValues(pc);
                    FillTempoValues(pc);

                    // Only the Implementation setter sets this flag, just before it recalculates.
                    // Clearing it after the request means each Implementation change produces at
                    // most one switch.
                    if (refreshViewModel)
                    {
                        RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                        refreshViewModel = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets disabled flags on the container's property attributes. Both earth-leakage
        /// properties are disabled on every call. DistanceFromOrigin is disabled when the host
        /// reports no distribution type and is not re-enabled by this method. RcdRating and
        /// PolesCount are disabled or enabled depending on the implementation.
        /// </summary>
        internal void MakeDisableRcd(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epaT1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
            epaT1.IsDisabled = true;

            ElectricalPropertyAttribute epaT2 = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageClass);
            epaT2.IsDisabled = true;

            // The distribution type is requested through a model-interaction event, and only an
            // empty or null answer changes anything here.
            string drt = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            if (String.IsNullOrEmpty(drt))
            {
                ElectricalPropertyAttribute dft = pc.GetProperty<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);
                dft.IsDisabled = true;
            }

            // Reads the backing field directly, which holds the same value that the Implementation
            // getter returns. Example: if its Local form is "Separated", rating and pole count are
            // disabled; any other result enables them again.
            string rcdimplem = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, _rcdImplementation, RegionalTypeEnumeration.Local);
            if (rcdimplem == "Separated")
            {
                ElectricalPropertyAttribute rcdRat = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
                rcdRat.IsDisabled = true;

                ElectricalPropertyAttribute rcdNum = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
                rcdNum.IsDisabled = true;
            }
            else
            {
                ElectricalPropertyAttribute rcdRat = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
                rcdRat.IsDisabled = false;

                ElectricalPropertyAttribute rcdNum = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
                rcdNum.IsDisabled = false;
            }
        }

        /// <summary>
        /// Refreshes the Class list from the container. It keeps the current Class if the list
        /// contains it and otherwise resets Class to the displayed default or the first entry. When
        /// the container has no range values for Class, nothing changes. The seven Fill methods
        /// after it repeat these steps for their own property.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.Class);
            if (epa.RangeValues != null)
            {
                // The range values are expected to be a RegionalDictionary; any other type makes
                // this cast throw InvalidCastException.
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(localValueList);
                }
                _classValueList.Clear();
                foreach (string s in localValueList)
                {
                    _classValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                // Example: Class is X, the refreshed list is Y and Z, and the displayed default is
                // Z, so Class becomes Z. After the first pass, the setter sees an already-set
                // value change and recalculates the whole catalogue from inside this call.
                if (!_classValueList.Contains(Decorator.Migrate(pp, Class, RegionalTypeEnumeration.Network)))
                {
                    // With no displayed default the first entry is taken; an empty list makes the
                    // index throw ArgumentOutOfRangeException.
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        Class = _classValueList[0];
                    }
                    else
                    {
                        Class = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Assigning the equal entry back leaves Class unchanged, so the setter does
                    // not recalculate, although it still raises a notification and can resync
                    // EarthLeakageClass.
                    foreach (string s in _classValueList)
                    {
                        if (s == Class)
                        {
                            Class = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same refresh and fallback as FillClassValues, applied to RcdDesignation. A fallback here
        /// goes through the RcdDesignation setter, which may recalculate and then lock the solution
        /// again.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_designValueList == null)
                {
                    _designValueList = new ObservableCollection<string>(localValueList);
                }
                _designValueList.Clear();
                foreach (string s in localValueList)
                {
                    _designValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation);
                if (!_designValueList.Contains(Decorator.Migrate(pp, RcdDesignation, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        RcdDesignation = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _designValueList)
                    {
                        if (s == RcdDesignation)
                        {
                            RcdDesignation = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for RcdRating. Whether the editor is disabled was already decided by
        /// MakeDisableRcd earlier in the same pass.
        /// </summary>
        internal void FillRatingValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_rcdRatingValueList == null)
                {
                    _rcdRatingValueList = new ObservableCollection<string>(localValueList);
                }
                _rcdRatingValueList.Clear();
                foreach (string s in localValueList)
                {
                    _rcdRatingValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating);
                if (!_rcdRatingValueList.Contains(Decorator.Migrate(pp, RcdRating, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        RcdRating = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _rcdRatingValueList)
                    {
                        if (s == RcdRating)
                        {
                            RcdRating = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for PolesCount, which MakeDisableRcd may also have disabled for a "Separated"
        /// implementation.
        /// </summary>
        internal void FillPolesValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_rcdPolesValueList == null)
                {
                    _rcdPolesValueList = new ObservableCollection<string>(localValueList);
                }
                _rcdPolesValueList.Clear();
                foreach (string s in localValueList)
                {
                    _rcdPolesValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount);
                if (!_rcdPolesValueList.Contains(Decorator.Migrate(pp, PolesCount, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        PolesCount = _rcdPolesValueList[0];
                    }
                    else
                    {
                        PolesCount = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _rcdPolesValueList)
                    {
                        if (s == PolesCount)
                        {
                            PolesCount = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for SensivityMode. Because it runs before FillSensValues, a mode fallback can
        /// recalculate before the sensitivity list is refreshed.
        /// </summary>
        internal void FillSensmodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_sensmodeValueList == null)
                {
                    _sensmodeValueList = new ObservableCollection<string>(localValueList);
                }
                _sensmodeValueList.Clear();
                foreach (string s in localValueList)
                {
                    _sensmodeValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode);
                if (!_sensmodeValueList.Contains(Decorator.Migrate(pp, SensivityMode, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        SensivityMode = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _sensmodeValueList)
                    {
                        if (s == SensivityMode)
                        {
                            SensivityMode = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for Sensivities.
        /// </summary>
        internal void FillSensValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_sensValueList == null)
                {
                    _sensValueList = new ObservableCollection<string>(localValueList);
                }
                _sensValueList.Clear();
                foreach (string s in localValueList)
                {
                    _sensValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities);
                if (!_sensValueList.Contains(Decorator.Migrate(pp, Sensivities, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        Sensivities = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _sensValueList)
                    {
                        if (s == Sensivities)
                        {
                            Sensivities = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for TempoMode. Because it runs before FillTempoValues, a mode fallback can
        /// recalculate before that list is refreshed.
        /// </summary>
        internal void FillTempomodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_tempomodeValueList == null)
                {
                    _tempomodeValueList = new ObservableCollection<string>(localValueList);
                }
                _tempomodeValueList.Clear();
                foreach (string s in localValueList)
                {
                    _tempomodeValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode);
                if (!_tempomodeValueList.Contains(Decorator.Migrate(pp, TempoMode, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        TempoMode = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _tempomodeValueList)
                    {
                        if (s == TempoMode)
                        {
                            TempoMode = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same steps for Tempos, the last list refilled in each pass.
        /// </summary>
        internal void FillTempoValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute epa = pc.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
            if (epa.RangeValues != null)
            {
                var regionalDictionary = (RegionalDictionary)epa.RangeValues.Value;
                List<string> localValueList = regionalDictionary.LocalValueList.ToList();
                if (_tempoValueList == null)
                {
                    _tempoValueList = new ObservableCollection<string>(localValueList);
                }
                _tempoValueList.Clear();
                foreach (string s in localValueList)
                {
                    _tempoValueList.Add(s);
                }

                string pp = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Tempos);
                if (!_tempoValueList.Contains(Decorator.Migrate(pp, Tempos, RegionalTypeEnumeration.Network)))
                {
                    if (String.IsNullOrEmpty(epa.DisplayedDefaultValue))
                    {
                        Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        Tempos = epa.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string s in _tempoValueList)
                    {
                        if (s == Tempos)
                        {
                            Tempos = s;
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Set at the end of InitializeAfterConstructor and not cleared anywhere in this class.
        /// Until it is set, the selection setters only store values and raise notifications.
        /// </summary>
        bool _calculationDone = false;
        /// <summary>
        /// Raised by the Implementation setter just before it recalculates. GetEntireCatalogue
        /// consumes it and turns it into one SwitchToCBRcdSolutionView request.
        /// </summary>
        bool refreshViewModel = false;

        // ACBI
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(2)]
        public string Implementation
        {
            get
            {
                return _rcdImplementation;
            }

            // Keeps Implementation and EarthLeakageImplementation in step. The incoming value is
            // converted to its Local form under Implementation, then to a Network form under
            // EarthLeakageImplementation, which gives the value that property should hold. If the
            // two disagree on the first assignment, while the backing field is empty, the incoming
            // value is replaced by EarthLeakageImplementation's value converted back. On later
            // assignments, EarthLeakageImplementation is overwritten instead.
            set
            {
                bool mustRecalculate = false;
                string expectedValueFromCatalog = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, value, RegionalTypeEnumeration.Local);
                string curEpgfValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, EarthLeakageImplementation, RegionalTypeEnumeration.Local);
                string expectedLocalValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, expectedValueFromCatalog, RegionalTypeEnumeration.Network);

                if (EarthLeakageImplementation != expectedLocalValue)
                {
                    // Example: in the constructor the field is still empty, so if
                    // EarthLeakageImplementation already holds a different value, the stored
                    // Implementation comes from it instead of from GetPropertyLocalValue.
                    if (String.IsNullOrEmpty(_rcdImplementation))
                    {
                        string p = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, curEpgfValue, RegionalTypeEnumeration.Network);
                        value = p;
                    }
                    else
                    {
                        EarthLeakageImplementation = expectedLocalValue;
                    }
                }

                // Recalculation happens only when an already-set value actually changes after the
                // first catalogue pass. The refresh flag is raised at the same moment so a view
                // switch follows.
                if (_rcdImplementation != value && !String.IsNullOrEmpty(_rcdImplementation) && _calculationDone)
                {
                    mustRecalculate = true;
                    refreshViewModel = true;
                }

                _rcdImplementation = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                // The field is stored and notified first, so GetEntireCatalogue sends the new
                // value. Afterwards the lock is cleared unconditionally, unlike the solution
                // setters, which lock again based on lockSol.
                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        // ClassAM
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(3)]
        public string Class
        {
            get
            {
                return _rcdClass;
            }

            // Mirrors Class with EarthLeakageClass in the same way the Implementation setter
            // mirrors EarthLeakageImplementation, including taking the earth-leakage value on the
            // first assignment. A change here recalculates but does not request a view switch.
            set
            {
                bool mustRecalculate = false;
                string expectedValueFromCatalog = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, value, RegionalTypeEnumeration.Local);
                string curEpgfValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, EarthLeakageClass, RegionalTypeEnumeration.Local);
                string expectedLocalValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, expectedValueFromCatalog, RegionalTypeEnumeration.Network);

                if (EarthLeakageClass != expectedLocalValue)
                {
                    if (String.IsNullOrEmpty(_rcdClass))
                    {
                        string p = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, curEpgfValue, RegionalTypeEnumeration.Network);
                        value = p;
                    }
                    else
                    {
                        EarthLeakageClass = expectedLocalValue;
                    }
                }

                if (_rcdClass != value && !String.IsNullOrEmpty(_rcdClass) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdClass = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    // As with Implementation, a recalculation triggered here leaves the solution
                    // unlocked.
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        // DesignRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(4)]
        public string RcdDesignation
        {
            get
            {
                return _rcdDesignation;
            }

            // Stores the value and, when an already-set designation changes after the first pass,
            // recalculates. The recalculation is called with lockSolFromInput true, so lockSol is
            // true afterwards whenever GetEntireCatalogue got past its early checks. Example:
            // changing A to B with _calculationDone set recalculates and then sets
            // IsRcdSolutionLocked to true.
            set
            {
                bool mustRecalculate = false;
                if (_rcdDesignation != value && !String.IsNullOrEmpty(_rcdDesignation) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdDesignation = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    // If the recalculation returned early because there was no service or
                    // Implementation was empty, lockSol keeps its earlier value, and that value
                    // decides whether the lock is applied.
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // UndetiRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(5)]
        public string RcdRating
        {
            get
            {
                return _rcdRating;
            }

            // Same rule as RcdDesignation: a real change of an already-set rating after the first
            // pass recalculates and then applies lockSol to the lock.
            set
            {
                bool mustRecalculate = false;
                if (_rcdRating != value && !String.IsNullOrEmpty(_rcdRating) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdRating = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if(lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // NumPole
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(6)]
        public string PolesCount
        {
            get
            {
                return _rcdPoles;
            }

            // Same recalculate-then-relock rule for the pole count. A first assignment from an
            // empty field only stores the value and notifies.
            set
            {
                bool mustRecalculate = false;
                if (_rcdPoles != value && !String.IsNullOrEmpty(_rcdPoles) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdPoles = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // SensiModeRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(7)]
        public string SensivityMode
        {
            get
            {
                return _rcdTypeOfSensitivity;
            }

            // Same recalculate-then-relock rule for the sensitivity mode. The nested pass can
            // itself reassign Sensivities through FillSensValues.
            set
            {
                bool mustRecalculate = false;
                if (_rcdTypeOfSensitivity != value && !String.IsNullOrEmpty(_rcdTypeOfSensitivity) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdTypeOfSensitivity = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // SensiRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(8)]
        public string Sensivities
        {
            get
            {
                return _rcdSensitivity;
            }

            // Same recalculate-then-relock rule for the sensitivity value.
            set
            {
                bool mustRecalculate = false;
                if (_rcdSensitivity != value && !String.IsNullOrEmpty(_rcdSensitivity) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdSensitivity = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // TempoModeRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(9)]
        public string TempoMode
        {
            get
            {
                return _rcdTypeOfTimedelay;
            }

            // Same recalculate-then-relock rule for the time-delay mode. The nested pass can
            // reassign Tempos through FillTempoValues.
            set
            {
                bool mustRecalculate = false;
                if (_rcdTypeOfTimedelay != value && !String.IsNullOrEmpty(_rcdTypeOfTimedelay) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdTypeOfTimedelay = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        // TempoRcd
        [Category("Residual-current protection solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(10)]
        public string Tempos
        {
            get
            {
                return _rcdTimedelay;
            }

            // Same recalculate-then-relock rule for the time-delay value.
            set
            {
                bool mustRecalculate = false;
                if (_rcdTimedelay != value && !String.IsNullOrEmpty(_rcdTimedelay) && _calculationDone)
                {
                    mustRecalculate = true;
                }

                _rcdTimedelay = value;

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (mustRecalculate)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Accessors for the nine choice lists, used as delegates by GetValueListDelegates. Each
        /// returns the live collection held in its field, not a copy.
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
        /// Maps property names to functions that return each property's current choice list, so a
        /// caller holding only a property name can find the list. The first eight entries cover the
        /// fuse properties and the last nine cover the RCD selections. The functions run only when
        /// invoked, so each returns whatever collection its accessor yields at that moment.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            // Add throws ArgumentException if two property expressions resolve to the same name,
            // so each property may appear in the map once.
            var valueListDelegates = new Dictionary<string, Func<ObservableCollection<string>>>();
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Technology), GetTechnologyValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseTypeOf), GetTypeValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseSize), GetFuseSizeValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.PhaseRating), GetPhaseRatingValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.NeutralRating), GetNeutralRatingValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierRange), GetFuseRangeValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierDesignation), GetFuseDesignationValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierPolarity), GetFusePolarityValueList);

            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Implementation), GetImplemValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Class), GetClassValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation), GetDesignValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating), GetRcdRatingValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount), GetRcdPolesValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode), GetSensmodeValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities), GetSensValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode), GetTempomodeValueList);
            valueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Tempos), GetTempoValueList);

            return valueListDelegates;
        }
    }
}
