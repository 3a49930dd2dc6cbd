/*
 * Edits the residual-current (RCD) part of a switch in a property grid: it keeps one selected
 * value and one list of allowed values for each of nine RCD properties. The constructor fills the
 * values and lists from stored local values, configured ranges and defaults.
 * InitializeAfterConstructor then runs GetEntireCatalogue once, which sends the current selections
 * as constraints to ComponentPropertyManager and refills every list from the container it returns.
 * After that first run, a user change to any RCD property triggers another catalogue run and then
 * locks or unlocks the RCD solution. GetValueListDelegates hands the lists to the combo editors by
 * property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Automation.Peers;
using JaldeMex.EAP.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.ModelElements;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Collections.ObjectModel;
using JaldeMex.EAP.Plugin.Properties;
using JaldeMex.EAP.Plugin.Views;
using System.Diagnostics.CodeAnalysis;
using JaldeMex.EAP.Plugin.ViewModels.ProductWizard;
using Newtonsoft.Json;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// View model for the switch's RCD settings. It adds nine dependent RCD combo properties to the
    /// switch properties of the base class. The CategoryOrder attributes set the order of the
    /// property-grid groups; the category names used by the properties below must match these
    /// strings.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    [CategoryOrder("Residual-current protection solution", 2)]
    [CategoryOrder("Solution", 3)]
    [CategoryOrder("Manual", 4)]
    class RcdSwitchSolutionViewModel : SwitchSolutionViewModel, IDependableComboEditor
    {
        //RCD
        private string _rcdImplementation;
        /// <summary>
        /// Allowed Implementation values. GetEntireCatalogue clears and refills this collection in
        /// place, so an editor that already holds it sees the new entries. The lists that follow
        /// work the same way for their properties.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private string _rcdClass;
        private ObservableCollection<string> _classValueList { get; set; }
        private string _rcdDesignation;
        private ObservableCollection<string> _designValueList { get; set; }
        private string _rcdRating;
        private ObservableCollection<string> _rcdRatingValueList { get; set; }
        private string _rcdPoles;
        private ObservableCollection<string> _rcdPolesValueList { get; set; }
        private string _rcdTypeOfSensitivity;
        private ObservableCollection<string> _sensmodeValueList { get; set; }
        private string _rcdSensitivity;
        private ObservableCollection<string> _sensValueList { get; set; }
        private string _rcdTypeOfTimedelay;
        private ObservableCollection<string> _tempomodeValueList { get; set; }
        private string _rcdTimedelay;
        private ObservableCollection<string> _tempoValueList { get; set; }

        // this boolean is used to lock rcd solution if an input parameter modifiled by user is on rcd part
        private bool lockSol = false;
        //RCD solution
        private bool _isRcdSolutionLocked = false;
        /// <summary>
        /// Stays false until InitializeAfterConstructor has finished its first catalogue run. Every
        /// RCD setter checks it, so values assigned during construction and during that first run
        /// never start another catalogue request.
        /// </summary>
        private bool _calculationDone = false;

        /// <summary>
        /// Set only by the Implementation setter. GetEntireCatalogue reads it at the end of a run,
        /// raises SwitchToSwitchRcdSolutionView once, and then clears it.
        /// </summary>
        private bool refreshViewModel = false;

        /// <summary>
        /// Loads each RCD property from the stored local value. Where that value is empty, it falls
        /// back to the range's DisplayedDefaultValue or to the first range entry. Every setter runs
        /// here while _calculationDone is false, so no catalogue request is made yet.
        /// </summary>
        public RcdSwitchSolutionViewModel(NetComponentConfig config)
             : base(config)
        {
            //RCD
            string isLockedString = GetPropertyLocalValue<NetSwitch>(x => x.IsRcdSolutionLocked);
            // An empty or missing stored flag counts as unlocked, so bool.Parse never sees an
            // empty string. Any other text that is not a boolean would still make bool.Parse throw
            // FormatException.
            if (string.IsNullOrEmpty(isLockedString))
            {
                isLockedString = "false";
            }
            IsRcdSolutionLocked = bool.Parse(isLockedString);
            
            // Implementation is assigned before Class and before the lists exist. Its setter still
            // compares the value with EarthLeakageImplementation and may replace it, even on this
            // first assignment.
            Implementation = GetPropertyLocalValue<NetSwitch>(x => x.Implementation);
            Class = GetPropertyLocalValue<NetSwitch>(x => x.Class);
            RcdDesignation = GetPropertyLocalValue<NetSwitch>(x => x.RcdDesignation);
            RcdRating = GetPropertyLocalValue<NetSwitch>(x => x.RcdRating);
            PolesCount = GetPropertyLocalValue<NetSwitch>(x => x.PolesCount);
            SensivityMode = GetPropertyLocalValue<NetSwitch>(x => x.SensivityMode);
            Sensivities = GetPropertyLocalValue<NetSwitch>(x => x.Sensivities);
            TempoMode = GetPropertyLocalValue<NetSwitch>(x => x.TempoMode);
            Tempos = GetPropertyLocalValue<NetSwitch>(x => x.Tempos);

            // Copies the configured Implementation range into a new observable list. If the range
            // has no entries, indexing [0] below throws ArgumentOutOfRangeException whenever
            // Implementation is still empty.
            var tmpImplem = config.GetRangeValues<NetSwitch>(x => x.Implementation);
            var resultImplem = new List<string>();
            foreach (string str in tmpImplem.LocalValueList)
            {
                resultImplem.Add(str);
            }
            _implemValueList = new ObservableCollection<string>(resultImplem);
            // Implementation and Class fall back straight to the first entry. The seven properties
            // after them try DisplayedDefaultValue first.
            if (string.IsNullOrEmpty(Implementation)) Implementation = _implemValueList[0];

            var tmpClass = config.GetRangeValues<NetSwitch>(x => x.Class);
            var resultClass = new List<string>();
            foreach (string str in tmpClass.LocalValueList)
            {
                resultClass.Add(str);
            }
            _classValueList = new ObservableCollection<string>(resultClass);
            if (string.IsNullOrEmpty(Class)) Class = _classValueList[0];

            // The property attribute is fetched only for its DisplayedDefaultValue, which is the
            // fallback when no designation is stored.
            var def = config.GetProperty<NetSwitch>(x => x.RcdDesignation);
            var tmpDesign = config.GetRangeValues<NetSwitch>(x => x.RcdDesignation);
            var resultDesign = new List<string>();
            foreach (string str in tmpDesign.LocalValueList)
            {
                resultDesign.Add(str);
            }
            _designValueList = new ObservableCollection<string>(resultDesign);
            if (string.IsNullOrEmpty(RcdDesignation))
            {
                // Worked case: no stored designation, an empty DisplayedDefaultValue and a range
                // of two entries gives the first entry. A non-empty default is used as it is, even
                // if it is not in the list.
                if (string.IsNullOrEmpty(def.DisplayedDefaultValue))
                {
                    RcdDesignation = _designValueList[0];
                }
                else
                {
                    RcdDesignation = def.DisplayedDefaultValue;
                }
            }

            // Same pattern as the designation: stored value, then the rating attribute's
            // DisplayedDefaultValue, then the first range entry.
            var r = config.GetProperty<NetSwitch>(x => x.RcdRating);
            var tmpRcdRating = config.GetRangeValues<NetSwitch>(x => x.RcdRating);
            var resultRated = new List<string>();
            foreach (string str in tmpRcdRating.LocalValueList)
            {
                resultRated.Add(str);
            }
            _rcdRatingValueList = new ObservableCollection<string>(resultRated);
            if (string.IsNullOrEmpty(RcdRating))
            {
                if (string.IsNullOrEmpty(r.DisplayedDefaultValue))
                {
                    RcdRating = _rcdRatingValueList[0];
                }
                else
                {
                    RcdRating = r.DisplayedDefaultValue;
                }
            }

            // Fills the RCD pole count list and picks stored, default or first value in that
            // order.
            var p = config.GetProperty<NetSwitch>(x => x.PolesCount);
            var tmpRcdPoles = config.GetRangeValues<NetSwitch>(x => x.PolesCount);
            var resultRcdPoles = new List<string>();
            foreach (string str in tmpRcdPoles.LocalValueList)
            {
                resultRcdPoles.Add(str);
            }
            _rcdPolesValueList = new ObservableCollection<string>(resultRcdPoles);
            if (string.IsNullOrEmpty(PolesCount))
            {
                if (string.IsNullOrEmpty(p.DisplayedDefaultValue))
                {
                    PolesCount = _rcdPolesValueList[0];
                }
                else
                {
                    PolesCount = p.DisplayedDefaultValue;
                }
            }

            // Fills the sensitivity-mode list and picks stored, default or first value in that
            // order.
            var sm = config.GetProperty<NetSwitch>(x => x.SensivityMode);
            var tmpSM = config.GetRangeValues<NetSwitch>(x => x.SensivityMode);
            var resulsm = new List<string>();
            foreach (string str in tmpSM.LocalValueList)
            {
                resulsm.Add(str);
            }
            _sensmodeValueList = new ObservableCollection<string>(resulsm);
            if (string.IsNullOrEmpty(SensivityMode))
            {
                if (string.IsNullOrEmpty(sm.DisplayedDefaultValue))
                {
                    SensivityMode = _sensmodeValueList[0];
                }
                else
                {
                    SensivityMode = sm.DisplayedDefaultValue;
                }
            }


            // Fills the sensitivity list and picks stored, default or first value in that order.
            var s = config.GetProperty<NetSwitch>(x => x.Sensivities);
            var tmpsens = config.GetRangeValues<NetSwitch>(x => x.Sensivities);
            var resultsens = new List<string>();
            foreach (string str in tmpsens.LocalValueList)
            {
                resultsens.Add(str);
            }
            _sensValueList = new ObservableCollection<string>(resultsens);
            if (string.IsNullOrEmpty(Sensivities))
            {
                if (string.IsNullOrEmpty(s.DisplayedDefaultValue))
                {
                    Sensivities = _sensValueList[0];
                }
                else
                {
                    Sensivities = s.DisplayedDefaultValue;
                }
            }

            // Fills the time-delay-mode list and picks stored, default or first value in that
            // order.
            var t = config.GetProperty<NetSwitch>(x => x.TempoMode);
            var tmptm= config.GetRangeValues<NetSwitch>(x => x.TempoMode);
            var resulttm = new List<string>();
            foreach (string str in tmptm.LocalValueList)
            {
                resulttm.Add(str);
            }
            _tempomodeValueList = new ObservableCollection<string>(resulttm);
            if (string.IsNullOrEmpty(TempoMode))
            {
                if (string.IsNullOrEmpty(t.DisplayedDefaultValue))
                {
                    TempoMode = _tempomodeValueList[0];
                }
                else
                {
                    TempoMode = t.DisplayedDefaultValue;
                }
            }

            // Fills the time-delay list, the last of the nine, and picks stored, default or first
            // value in that order.
            var te = config.GetProperty<NetSwitch>(x => x.Tempos);
            var tmptemp = config.GetRangeValues<NetSwitch>(x => x.Tempos);
            var resulttemp = new List<string>();
            foreach (string str in tmptemp.LocalValueList)
            {
                resulttemp.Add(str);
            }
            _tempoValueList = new ObservableCollection<string>(resulttemp);
            if (string.IsNullOrEmpty(Tempos))
            {
                if (string.IsNullOrEmpty(te.DisplayedDefaultValue))
                {
                    Tempos = _tempoValueList[0];
                }
                else
                {
                    Tempos = te.DisplayedDefaultValue;
                }
            }
        }
        
        /// <summary>
        /// Shall we allow RCD solution to change ?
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
                // Setting this never starts a catalogue run itself. The RCD setters below assign
                // it after they have run GetEntireCatalogue.
                _isRcdSolutionLocked = value;
                // GetCurrentMethod inside a setter returns the accessor's name, so the string
                // passed is "set_IsRcdSolutionLocked", not the bare property name.
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                // Unlocking while no implementation is chosen asks the host, through the
                // interaction event, to switch to the RCD solution view.
                if (!_isRcdSolutionLocked && string.IsNullOrEmpty(Implementation) )
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToSwitchRcdSolutionView);
                }
            }
        }

        /// <summary>
        /// The base initialisation runs first. Then the catalogue is fetched with
        /// updateImplementation true, and only afterwards is _calculationDone set. Any property
        /// change made by the fills in this first run is therefore treated as initialisation, not
        /// as user input.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalogue(true);
            _calculationDone = true;
        }

        /// <summary>
        /// Asks the component configuration for the RCD values that fit the current selections,
        /// then refreshes all nine lists and fixes any selection that is no longer allowed. Only
        /// InitializeAfterConstructor passes updateImplementation as true; the setters pass false
        /// together with lockSolFromInput true.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            var calculationService = PluginManager.Instance.GetCalculationService();
            // With no calculation service or no Implementation, the method does nothing: the
            // lists, the selections and the lockSol field keep their previous state.
            if (calculationService != null && !string.IsNullOrEmpty(Implementation))
            {
                // This config object is filled with the regulation area and culture name, but it
                // is not passed on anywhere below.
                var config = new RcdBreakerConfig();
                config.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                config.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // Keys compare without regard to case. Add throws on a duplicate key, so each
                // property name may appear only once.
                Dictionary<string, string> constraints = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                string implem = Decorator.GetPropName<NetSwitch>(x => x.Implementation);
                // Each selection is migrated to its Local form before it is sent, and the key is
                // the reflected NetSwitch property name. The same two-step pattern repeats for
                // each constraint below.
                constraints.Add(implem, Decorator.Migrate(implem, Implementation, RegionalTypeEnumeration.Local));
                string clazz = Decorator.GetPropName<NetSwitch>(x => x.Class);
                constraints.Add(clazz, Decorator.Migrate(clazz, Class, RegionalTypeEnumeration.Local));
                string design = Decorator.GetPropName<NetSwitch>(x => x.RcdDesignation);
                constraints.Add(design, Decorator.Migrate(design, RcdDesignation, RegionalTypeEnumeration.Local));
                string rceRating = Decorator.GetPropName<NetSwitch>(x => x.RcdRating);
                constraints.Add(rceRating, Decorator.Migrate(rceRating, RcdRating, RegionalTypeEnumeration.Local));
                string rcdPole = Decorator.GetPropName<NetSwitch>(x => x.PolesCount);
                constraints.Add(rcdPole, Decorator.Migrate(rcdPole, PolesCount, RegionalTypeEnumeration.Local));
                string sensMode = Decorator.GetPropName<NetSwitch>(x => x.SensivityMode);
                constraints.Add(sensMode, Decorator.Migrate(sensMode, SensivityMode, RegionalTypeEnumeration.Local));
                string sens = Decorator.GetPropName<NetSwitch>(x => x.Sensivities);
                constraints.Add(sens, Decorator.Migrate(sens, Sensivities, RegionalTypeEnumeration.Local));
                string tempoMode = Decorator.GetPropName<NetSwitch>(x => x.TempoMode);
                // Tempos is not added, so the request carries eight RCD constraints plus
                // InputVoltage. The current time delay does not take part in the query.
                constraints.Add(tempoMode, Decorator.Migrate(tempoMode, TempoMode, RegionalTypeEnumeration.Local));
                // The source voltage is obtained by raising an interaction event and using the
                // string it returns.
                string inputVoltage = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                if (string.IsNullOrEmpty(inputVoltage))
                {
                    // With no source value, the literal "400" is sent, so the InputVoltage key is
                    // present in every request.
                    constraints.Add("InputVoltage", "400");
                }
                else
                {
                    constraints.Add("InputVoltage", inputVoltage);
                }
                // The returned container supplies the range values and the IsDisabled flags that
                // MakeDisable and every Fill method below read and write.
                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetSwitch), constraints);
                // The shared lockSol field is overwritten on each run that gets this far. RCD
                // setters read it right after their own call, so their call's argument decides.
                // Example: a RcdRating change calls with true, so the field is true and the setter
                // locks the solution.
                lockSol = lockSolFromInput;

                if (updateImplementation)
                {
                    
                    // Only the first run refreshes the Implementation list. Later runs keep
                    // whatever list and selection already exist.
                    ElectricalPropertyAttribute implemAttr = pc.GetProperty<NetSwitch>(x => x.Implementation);
                    if (implemAttr.RangeValues != null)
                    {
                        RegionalDictionary regSet = implemAttr.RangeValues.Value;
                        var values = regSet.LocalValueList.ToList();
                        if (_implemValueList == null)
                        {
                            _implemValueList = new ObservableCollection<string>(values);
                        }
                        _implemValueList.Clear();
                        foreach (string str in values)
                        {
                            _implemValueList.Add(str);
                        }
                        // The current value is migrated to its Global form before the membership
                        // test. If it is absent, the first entry is taken, with no
                        // DisplayedDefaultValue fallback, unlike the other lists.
                        if (!_implemValueList.Contains((Decorator.Migrate(implem, Implementation, RegionalTypeEnumeration.Global))))
                        {
                            Implementation = _implemValueList[0];
                        }
                        else
                        {
                            // When a match is found, the same string is assigned again. The setter
                            // then re-runs its earth-leakage reconciliation and raises a change
                            // notification, but starts no new catalogue run because the value is
                            // unchanged.
                            foreach (string val in _implemValueList)
                            {
                                if (val == Implementation)
                                {
                                    Implementation = val;
                                    break;
                                }
                            }
                        }

                    }
                }

                // Disabling runs before the fills and writes its flags into the same container.
                // The fills then run in a fixed order. If a fill changes a non-empty value after
                // initialisation, that setter starts a nested GetEntireCatalogue with the new
                // value before the remaining outer fills run.
                MakeDisable(pc);
                FillClassValues(pc);
                FillDesignationValues(pc);
                FillRatingValues(pc);
                FillPolesValues(pc);
                FillSensmodeValues(pc);
                FillSensValues(pc);
                FillTempomodeValues(pc);
                FillTempoValues(pc);
                // The view switch is requested at most once per run, and only after all lists have
                // been refreshed.
                if (refreshViewModel)
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToSwitchRcdSolutionView);
                    refreshViewModel = false;
                }
            }

        }

        /// <summary>
        /// Sets which RCD fields the grid may edit. Both earth-leakage attributes are disabled on
        /// every call. Rating and poles are disabled only when the Local form of the current
        /// implementation is "Separated", and enabled otherwise.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            ElectricalPropertyAttribute EarthLeakageImplemAttr = pc.GetProperty<NetSwitch>(x => x.EarthLeakageImplementation);
            EarthLeakageImplemAttr.IsDisabled = true;
            ElectricalPropertyAttribute EarthLeakageClattr = pc.GetProperty<NetSwitch>(x => x.EarthLeakageClass);
            EarthLeakageClattr.IsDisabled = true;
            // Reads the backing field directly, so any value assigned during this run is already
            // reflected here.
            var tmpImplem = Decorator.Migrate<NetSwitch>(x => x.Implementation, _rcdImplementation, RegionalTypeEnumeration.Local);
            if (tmpImplem == "Separated")
            {
                //Block rating and poles
                ElectricalPropertyAttribute RcdRatingattr = pc.GetProperty<NetSwitch>(x => x.RcdRating);
                RcdRatingattr.IsDisabled = true;
                ElectricalPropertyAttribute RcdPolesattr = pc.GetProperty<NetSwitch>(x => x.PolesCount);
                RcdPolesattr.IsDisabled = true;
            }
            else
            {
                //Enable rating and poles
                ElectricalPropertyAttribute RcdRatingattr = pc.GetProperty<NetSwitch>(x => x.RcdRating);
                RcdRatingattr.IsDisabled = false;
                ElectricalPropertyAttribute RcdPolesattr = pc.GetProperty<NetSwitch>(x => x.PolesCount);
                RcdPolesattr.IsDisabled = false;
            }

        }

        /// <summary>
        /// Refreshes the Class list from the container, then keeps the current class if it is still
        /// allowed. Otherwise it falls back to DisplayedDefaultValue or the first entry. When the
        /// attribute has no range values, the list and the selection are left untouched.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute classAttr = pc.GetProperty<NetSwitch>(x => x.Class);
            if (classAttr.RangeValues != null)
            {
                RegionalDictionary regSet = classAttr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                // The collection is created only if it is missing. After that it is always cleared
                // and refilled, so a list already handed to an editor keeps its identity.
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(values);
                }
                _classValueList.Clear();
                foreach (string str in values)
                {
                    _classValueList.Add(str);
                }
                string clazz = Decorator.GetPropName<NetSwitch>(x => x.Class);
                // The test checks the Global-migrated value against list entries that were read
                // from LocalValueList.
                if (!_classValueList.Contains(Decorator.Migrate(clazz, Class, RegionalTypeEnumeration.Global)))
                {
                    // An empty list with no default makes [0] throw ArgumentOutOfRangeException. A
                    // non-empty default is assigned without checking that it appears in the list.
                    if (string.IsNullOrEmpty(classAttr.DisplayedDefaultValue))
                    {
                        Class = _classValueList[0];
                    }
                    else
                    {
                        Class = classAttr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Reassigns the matching entry. The Class setter raises a notification, but
                    // the unchanged value does not trigger a new catalogue run.
                    foreach (string val in _classValueList)
                    {
                        if (val == Class)
                        {
                            Class = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps as FillClassValues, applied to RcdDesignation and its
        /// list.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute desginAttr = pc.GetProperty<NetSwitch>(x => x.RcdDesignation);
            if (desginAttr.RangeValues != null)
            {
                RegionalDictionary regSet = desginAttr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_designValueList == null)
                {
                    _designValueList = new ObservableCollection<string>(values);
                }
                _designValueList.Clear();
                foreach (string str in values)
                {
                    _designValueList.Add(str);
                }
                string design = Decorator.GetPropName<NetSwitch>(x => x.RcdDesignation);
                // Changing RcdDesignation here, once initialisation is over, re-enters
                // GetEntireCatalogue through its setter and may lock the solution.
                if (!_designValueList.Contains(Decorator.Migrate(design, RcdDesignation, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(desginAttr.DisplayedDefaultValue))
                    {
                        RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        RcdDesignation = desginAttr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _designValueList)
                    {
                        if (val == RcdDesignation)
                        {
                            RcdDesignation = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps, applied to RcdRating. This runs even when MakeDisable
        /// has just disabled the rating attribute.
        /// </summary>
        internal void FillRatingValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute RatingAttr = pc.GetProperty<NetSwitch>(x => x.RcdRating);
            if (RatingAttr.RangeValues != null)
            {
                RegionalDictionary regSet = RatingAttr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_rcdRatingValueList == null)
                {
                    _rcdRatingValueList = new ObservableCollection<string>(values);
                }
                _rcdRatingValueList.Clear();
                foreach (string str in values)
                {
                    _rcdRatingValueList.Add(str);
                }
                string rat = Decorator.GetPropName<NetSwitch>(x => x.RcdRating);
                if (!_rcdRatingValueList.Contains(Decorator.Migrate(rat, RcdRating, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(RatingAttr.DisplayedDefaultValue))
                    {
                        RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        RcdRating = RatingAttr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _rcdRatingValueList)
                    {
                        if (val == RcdRating)
                        {
                            RcdRating = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps, applied to the RCD pole count stored in PolesCount.
        /// </summary>
        internal void FillPolesValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute polesattr = pc.GetProperty<NetSwitch>(x => x.PolesCount);
            if (polesattr.RangeValues != null)
            {
                RegionalDictionary regSet = polesattr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_rcdPolesValueList == null)
                {
                    _rcdPolesValueList = new ObservableCollection<string>(values);
                }
                _rcdPolesValueList.Clear();
                foreach (string str in values)
                {
                    _rcdPolesValueList.Add(str);
                }
                string Pole = Decorator.GetPropName<NetSwitch>(x => x.PolesCount);
                if (!_rcdPolesValueList.Contains(Decorator.Migrate(Pole, PolesCount, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(polesattr.DisplayedDefaultValue))
                    {
                        PolesCount = _rcdPolesValueList[0];
                    }
                    else
                    {
                        PolesCount = polesattr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _rcdPolesValueList)
                    {
                        if (val == PolesCount)
                        {
                            PolesCount = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps, applied to SensivityMode and its list.
        /// </summary>
        internal void FillSensmodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute modeattr = pc.GetProperty<NetSwitch>(x => x.SensivityMode);
            if (modeattr.RangeValues != null)
            {
                RegionalDictionary regSet = modeattr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_sensmodeValueList == null)
                {
                    _sensmodeValueList = new ObservableCollection<string>(values);
                }
                _sensmodeValueList.Clear();
                foreach (string str in values)
                {
                    _sensmodeValueList.Add(str);
                }
                string Sensm = Decorator.GetPropName<NetSwitch>(x => x.SensivityMode);
                if (!_sensmodeValueList.Contains(Decorator.Migrate(Sensm, SensivityMode, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(modeattr.DisplayedDefaultValue))
                    {
                        SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        SensivityMode = modeattr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _sensmodeValueList)
                    {
                        if (val == SensivityMode)
                        {
                            SensivityMode = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps, applied to Sensivities and its list.
        /// </summary>
        internal void FillSensValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute sensattr = pc.GetProperty<NetSwitch>(x => x.Sensivities);
            if (sensattr.RangeValues != null)
            {
                RegionalDictionary regSet = sensattr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_sensValueList == null)
                {
                    _sensValueList = new ObservableCollection<string>(values);
                }
                _sensValueList.Clear();
                foreach (string str in values)
                {
                    _sensValueList.Add(str);
                }
                string Sensi = Decorator.GetPropName<NetSwitch>(x => x.Sensivities);
                if (!_sensValueList.Contains(Decorator.Migrate(Sensi, Sensivities, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(sensattr.DisplayedDefaultValue))
                    {
                        Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        Sensivities = sensattr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _sensValueList)
                    {
                        if (val == Sensivities)
                        {
                            Sensivities = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-reselect steps, applied to TempoMode and its list.
        /// </summary>
        internal void FillTempomodeValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute tattr = pc.GetProperty<NetSwitch>(x => x.TempoMode);
            if (tattr.RangeValues != null)
            {
                RegionalDictionary regSet = tattr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_tempomodeValueList == null)
                {
                    _tempomodeValueList = new ObservableCollection<string>(values);
                }
                _tempomodeValueList.Clear();
                foreach (string str in values)
                {
                    _tempomodeValueList.Add(str);
                }
                string temp = Decorator.GetPropName<NetSwitch>(x => x.TempoMode);
                if (!_tempomodeValueList.Contains(Decorator.Migrate(temp, TempoMode, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(tattr.DisplayedDefaultValue))
                    {
                        TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        TempoMode = tattr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _tempomodeValueList)
                    {
                        if (val == TempoMode)
                        {
                            TempoMode = val;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps, applied to Tempos. Because Tempos is not a request constraint, its selection
        /// only follows whatever range the container returns.
        /// </summary>
        internal void FillTempoValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute delayattr = pc.GetProperty<NetSwitch>(x => x.Tempos);
            if (delayattr.RangeValues != null)
            {
                RegionalDictionary regSet = delayattr.RangeValues.Value;
                var values = regSet.LocalValueList.ToList();
                if (_tempoValueList == null)
                {
                    _tempoValueList = new ObservableCollection<string>(values);
                }
                _tempoValueList.Clear();
                foreach (string str in values)
                {
                    _tempoValueList.Add(str);
                }
                string temps = Decorator.GetPropName<NetSwitch>(x => x.Tempos);
                if (!_tempoValueList.Contains(Decorator.Migrate(temps, Tempos, RegionalTypeEnumeration.Global)))
                {
                    if (string.IsNullOrEmpty(delayattr.DisplayedDefaultValue))
                    {
                        Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        Tempos = delayattr.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (string val in _tempoValueList)
                    {
                        if (val == Tempos)
                        {
                            Tempos = val;
                            break;
                        }
                    }
                }
            }
        }
     

        #region properties
        /// <summary>
        /// Gets or sets the implementation.
        /// </summary>
        /// <value>The implementation.</value>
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
                // This local flag hides the field of the same name. The field is reached only as
                // this.lockSol.
                bool lockSol = false;
                string tmpImpl = Decorator.Migrate<NetSwitch>(x => x.Implementation, value, RegionalTypeEnumeration.Local);
                string tmpEarthLeakageImp = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageImplementation, EarthLeakageImplementation, RegionalTypeEnumeration.Local);
                // Derives the earth-leakage implementation that the new RCD value maps to: first
                // to the Local form of Implementation, then to the Global form of
                // EarthLeakageImplementation.
                string nextEarthLeakageImpl = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageImplementation, tmpImpl, RegionalTypeEnumeration.Global);
                if (EarthLeakageImplementation != nextEarthLeakageImpl)
                {
                    // On the first assignment, the existing earth-leakage value wins and the
                    // incoming value is replaced by its mapped Implementation form. On later
                    // assignments, the earth-leakage value is updated to follow the RCD value
                    // instead.
                    if (string.IsNullOrEmpty(_rcdImplementation))
                    {
                        string next = Decorator.Migrate<NetSwitch>(x => x.Implementation, tmpEarthLeakageImp, RegionalTypeEnumeration.Global);
                        value = next;
                    }

                    else
                    {
                        EarthLeakageImplementation = nextEarthLeakageImpl;
                    }
                }
                // A change counts as user input only when there was a previous value, the value
                // actually differs, and the first catalogue run has finished.
                if (_rcdImplementation != value && !string.IsNullOrEmpty(_rcdImplementation) && _calculationDone)
                {
                    lockSol = true;
                    // An implementation change also asks for the RCD solution view to be switched
                    // again at the end of the next catalogue run.
                    refreshViewModel = true;
                }
                // The field is stored before the catalogue runs, because GetEntireCatalogue and
                // MakeDisable read the new value.
                _rcdImplementation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    // After an implementation change, the catalogue is requested again and the
                    // solution is always unlocked, whatever the lockSol field says.
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the class.
        /// </summary>
        /// <value>The class.</value>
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
                // Same earth-leakage reconciliation as Implementation, between Class and
                // EarthLeakageClass. It does not set refreshViewModel.
                bool lockSol = false;
                string tmpClass = Decorator.Migrate<NetSwitch>(x => x.Class, value, RegionalTypeEnumeration.Local);
                string tmpEarthLeakageClass = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageClass, EarthLeakageClass, RegionalTypeEnumeration.Local);
                string nextEarthLeakageClass = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageClass, tmpClass, RegionalTypeEnumeration.Global);
                if (EarthLeakageClass != nextEarthLeakageClass)
                {
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        string next = Decorator.Migrate<NetSwitch>(x => x.Class, tmpEarthLeakageClass, RegionalTypeEnumeration.Global);
                        value = next;
                    }

                    else
                    {
                        EarthLeakageClass = nextEarthLeakageClass;
                    }
                }
                if (_rcdClass != value && !string.IsNullOrEmpty(_rcdClass) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdClass = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                // As with Implementation, a user change to Class refreshes the catalogue and
                // unlocks the solution.
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the design of Rcd .
        /// </summary>
        /// <value>The design.</value>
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
                // From here down, the setters lock the solution after a user change instead of
                // unlocking it, and none of them touch any earth-leakage value.
                bool lockSol = false;
                if (_rcdDesignation != value && !string.IsNullOrEmpty(_rcdDesignation) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdDesignation = value;
                
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    // Locks only if the shared field is true after the call. It stays at its
                    // earlier value when the catalogue returned early for lack of a service or an
                    // Implementation.
                    if(this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets Rating of the product .
        /// </summary>
        /// <value>Rating of the product.</value>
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
                // Same change detection and locking as RcdDesignation, for the RCD rating.
                bool lockSol = false;
                if (_rcdRating != value && !string.IsNullOrEmpty(_rcdRating) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdRating = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Poles of the product .
        /// </summary>
        /// <value>The Poles.</value>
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
                // Same change detection and locking as RcdDesignation, for the RCD pole count.
                bool lockSol = false;
                if (_rcdPoles != value && !string.IsNullOrEmpty(_rcdPoles) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdPoles = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Type of sensitivity of the product .
        /// </summary>
        /// <value>The product type of sensitivity.</value>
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
                // Same change detection and locking as RcdDesignation, for the sensitivity mode.
                bool lockSol = false;
                if (_rcdTypeOfSensitivity != value && !string.IsNullOrEmpty(_rcdTypeOfSensitivity) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdTypeOfSensitivity = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Senstivity of the product .
        /// </summary>
        /// <value>The product Senstivity .</value>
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
                // Same change detection and locking as RcdDesignation, for the sensitivity.
                bool lockSol = false;
                if (_rcdSensitivity != value && !string.IsNullOrEmpty(_rcdSensitivity) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdSensitivity = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Type of Time delay of the product .
        /// </summary>
        /// <value>The product type of time delay.</value>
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
                // Same change detection and locking as RcdDesignation, for the time-delay mode.
                bool lockSol = false;
                if (_rcdTypeOfTimedelay != value && !string.IsNullOrEmpty(_rcdTypeOfTimedelay) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdTypeOfTimedelay = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Timedelay of the product .
        /// </summary>
        /// <value>The product Timedelay .</value>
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
                // Same change detection and locking as RcdDesignation. Tempos is itself never sent
                // as a constraint, yet changing it still reruns the catalogue and can lock the
                // solution.
                bool lockSol = false;
                if (_rcdTimedelay != value && !string.IsNullOrEmpty(_rcdTimedelay) && _calculationDone)
                {
                    lockSol = true;
                }
                _rcdTimedelay = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol)
                {
                    GetEntireCatalogue(false, true);
                    if (this.lockSol) IsRcdSolutionLocked = true;
                }
            }
        }
        #endregion

        #region IDependableComboEditor
        /// <summary>
        /// Each getter returns the live collection instance, which later catalogue runs refill in
        /// place.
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

        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            // Maps each property name to the function that returns its value list. The first
            // eleven entries are switch properties whose getters are not defined in this class;
            // the nine RCD entries follow. Add throws if two lambdas resolve to the same property
            // name.
            Dictionary<string, Func<ObservableCollection<string>>> valueList = new Dictionary<string, Func<ObservableCollection<string>>>();
            //SWITCH
            valueList.Add(GetPropName<NetSwitch>(x => x.Range), GetRangeValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.SwitchDesignation), GetSwitchDesignationValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Rating), GetRatingValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Poles), GetPolesValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.IsWithdrawable), GetIsWithdrawableValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.HasRemoteOpening), GetHasRemoteOpeningValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.IsBreakingVisible), GetIsBreakingVisibleValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.HasMotorMechanism), GetHasMotorMechanismValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Icm), GetIcmValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Icw), GetIcwValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.IcwBreakingTime), GetIcwBreakingTimeValueList);
            //RCD
            valueList.Add(GetPropName<NetSwitch>(x => x.Implementation), GetImplemValueList);
            // Each RCD entry is a delegate rather than a list, so a caller gets the collection the
            // field holds at the moment it invokes it.
            valueList.Add(GetPropName<NetSwitch>(x => x.Class), GetClassValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.RcdDesignation), GetDesignValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.RcdRating), GetRcdRatingValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.PolesCount), GetRcdPolesValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.SensivityMode), GetSensmodeValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Sensivities), GetSensValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.TempoMode), GetTempomodeValueList);
            valueList.Add(GetPropName<NetSwitch>(x => x.Tempos), GetTempoValueList);

            // A new dictionary is built on every call. Changes a caller makes to it do not affect
            // this view model.
            return valueList;
        }
        #endregion
    }
}
