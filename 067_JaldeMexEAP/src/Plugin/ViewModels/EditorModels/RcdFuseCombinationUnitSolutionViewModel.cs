/*
 * Backs a property-grid editor for a fuse combination unit with residual-current protection,
 * adding nine string selections and their option lists on top of
 * FuseCombinationUnitSolutionViewModel. The constructor loads stored values and first option lists
 * from the config and fills blank selections with a default or the first option.
 * InitializeAfterConstructor then calls GetEntireCatalogue, which sends the current selections to
 * ComponentPropertyManager and refills every list from the returned container through the Fill
 * methods. Once that first pass sets _calculationDone, changing a selection re-runs the catalogue
 * and locks or unlocks the solution. The lists reach the combo editors through the
 * IDependableComboEditor getters and the name-to-delegate map.
 */
using JaldeMex.EAP.Adapter.Base;
using JaldeMex.EAP.Adapter.Contracts;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Controls;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Collections.ObjectModel;
using JaldeMex.EAP.Plugin.CalculationServiceReference;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The CategoryOrder attributes fix the order of the property-grid groups, so the Category
    /// names on the properties below must match these strings exactly or the property lands in an
    /// unordered group.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    [CategoryOrder("Residual-current protection solution", 2)]
    [CategoryOrder("Solution", 3)]
    [CategoryOrder("Manual", 4)]
    internal class RcdFuseCombinationUnitSolutionViewModel
        : FuseCombinationUnitSolutionViewModel, IDependableComboEditor
    {
        #region Fields
        /// <summary>
        /// Backing stores for the nine selections; each is written only through its property
        /// setter, so the change detection and catalogue refresh run. The value lists below hold
        /// the options that the matching combo editor shows.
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

        //value lists
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _implemValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _classValueList { get; set; }
        //ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _designValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _rcdRatingValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _rcdPolesValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _sensmodeValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _sensValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _tempomodeValueList { get; set; }
        // ReSharper disable once InconsistentNaming
        private ObservableCollection<string> _tempoValueList { get; set; }

        /// <summary>
        /// Holds the lockSolFromInput flag of the last GetEntireCatalogue call that passed its
        /// guard; the solution setters read it after a recalculation to decide whether to set
        /// IsRcdSolutionLocked back to true.
        /// </summary>
        private bool lockSol = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs in a fixed order: lock flag, then stored selections, then option lists. The lists
        /// must exist before a blank selection can fall back to an option. _calculationDone is
        /// still false here, so none of these assignments starts a catalogue request.
        /// </summary>
        public RcdFuseCombinationUnitSolutionViewModel(NetComponentConfig config)
            : base(config)
        {
            // The stored lock flag comes back as a string; a missing or empty value is treated as
            // unlocked.
            var temp = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.IsRcdSolutionLocked);
            if (string.IsNullOrEmpty(temp))
            {
                temp = "false";
            }
            // Boolean.Parse accepts only "true" or "false" in any case, so any other stored text
            // throws a FormatException here. The setter runs while Implementation is still empty,
            // so an unlocked value raises SwitchToCBRcdSolutionView during construction.
            IsRcdSolutionLocked = Boolean.Parse(temp);
            // Each assignment goes through its setter. For Implementation and Class, the setter
            // also reconciles the value with the earth-leakage counterpart from the base class.
            // Because the backing field is still empty at this point, a mismatching earth-leakage
            // value replaces the stored one.
            Implementation = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Implementation);
            Class = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Class);
            RcdDesignation = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.RcdDesignation);
            RcdRating = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.RcdRating);
            PolesCount = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.PolesCount);
            SensivityMode = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.SensivityMode);
            Sensivities = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Sensivities);
            TempoMode = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.TempoMode);
            Tempos = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Tempos);

            //value lists
            //Implementation list

            var localValueListImplem = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Implementation);
            // Copies the config's LocalValueList into a fresh list so the observable collection
            // owns its own entries.
            var valueListImplem = new List<string>();
            foreach (var value in localValueListImplem.LocalValueList)
            {
                valueListImplem.Add(value);
            }
            // This collection instance is later cleared and refilled in place rather than
            // replaced, so the combo editors that hold it keep seeing current options.
            _implemValueList = new ObservableCollection<string>(valueListImplem);
            // Implementation has no configured default check, unlike the solution properties, so a
            // blank value always takes the first option. An empty option list makes the indexer
            // throw ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(Implementation))
                Implementation = _implemValueList[0];

            //Class list
            var localValueListClass = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Class);
            var valueListClass = new List<string>();
            foreach (var value in localValueListClass.LocalValueList)
            {
                valueListClass.Add(value);
            }
            _classValueList = new ObservableCollection<string>(valueListClass);
            // Class follows the same rule as Implementation: a blank stored value takes the first
            // option, with no configured default consulted.
            if (string.IsNullOrEmpty(Class))
                Class = _classValueList[0];

            //Designation list
            var propDesignation = config.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
            var localValueListDesign = config.GetRangeValues<NetFuseCombinationUnit>(x => x.RcdDesignation);
            var valueListDesign = new List<string>();
            foreach (var value in localValueListDesign.LocalValueList)
            {
                valueListDesign.Add(value);
            }
            _designValueList = new ObservableCollection<string>(valueListDesign);
            // The solution properties prefer the property's DisplayedDefaultValue over the first
            // option, and they only replace a blank stored value. For example, with options [X, Y]
            // and default Y, a blank designation becomes Y; with no default it becomes X.
            if (string.IsNullOrEmpty(RcdDesignation))
            {
                if(string.IsNullOrEmpty(propDesignation.DisplayedDefaultValue))
                {
                    RcdDesignation = _designValueList[0];
                }
                else
                {
                    RcdDesignation = propDesignation.DisplayedDefaultValue;
                }
            }

            //Rating list
            var propRating = config.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
            var localValueListRating = config.GetRangeValues<NetFuseCombinationUnit>(x => x.RcdRating);
            var valueListRating = new List<string>();
            foreach (var value in localValueListRating.LocalValueList)
            {
                valueListRating.Add(value);
            }
            _rcdRatingValueList = new ObservableCollection<string>(valueListRating);
            if (string.IsNullOrEmpty(RcdRating))
            {
                if (string.IsNullOrEmpty(propRating.DisplayedDefaultValue))
                {
                    RcdRating = _rcdRatingValueList[0];
                }
                else
                {
                    RcdRating = propRating.DisplayedDefaultValue;
                }
            }

            //Poles list
            var propPoles = config.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
            var localValueListPoles = config.GetRangeValues<NetFuseCombinationUnit>(x => x.PolesCount);
            var valueListPoles = new List<string>();
            foreach (var value in localValueListPoles.LocalValueList)
            {
                valueListPoles.Add(value);
            }
            // The poles, sensitivity mode, sensitivity, time-delay mode and time-delay blocks
            // repeat the designation pattern: load the range, build the collection, and fill a
            // blank value from the default or the first option.
            _rcdPolesValueList = new ObservableCollection<string>(valueListPoles);
            if (string.IsNullOrEmpty(PolesCount))
            {
                if (string.IsNullOrEmpty(propPoles.DisplayedDefaultValue))
                {
                    PolesCount = _rcdPolesValueList[0];
                }
                else
                {
                    PolesCount = propPoles.DisplayedDefaultValue;
                }
            }

            //Sensitivity mode list
            var propSensMode = config.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
            var localValueListSensMode = config.GetRangeValues<NetFuseCombinationUnit>(x => x.SensivityMode);
            var valueListSensMode = new List<string>();
            foreach (var value in localValueListSensMode.LocalValueList)
            {
                valueListSensMode.Add(value);
            }
            _sensmodeValueList = new ObservableCollection<string>(valueListSensMode);
            if (string.IsNullOrEmpty(SensivityMode))
            {
                if (string.IsNullOrEmpty(propSensMode.DisplayedDefaultValue))
                {
                    SensivityMode = _sensmodeValueList[0];
                }
                else
                {
                    SensivityMode = propSensMode.DisplayedDefaultValue;
                }
            }

            //Sensitivity list
            var propSens = config.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
            var localValueListSens = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Sensivities);
            var valueListSens = new List<string>();
            foreach (var value in localValueListSens.LocalValueList)
            {
                valueListSens.Add(value);
            }
            _sensValueList = new ObservableCollection<string>(valueListSens);
            if (string.IsNullOrEmpty(Sensivities))
            {
                if (string.IsNullOrEmpty(propSens.DisplayedDefaultValue))
                {
                    Sensivities = _sensValueList[0];
                }
                else
                {
                    Sensivities = propSens.DisplayedDefaultValue;
                }
            }

            //Time delay mode list
            var propTempoMode = config.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
            var localValueListTempoMode = config.GetRangeValues<NetFuseCombinationUnit>(x => x.TempoMode);
            var valueListTempoMode = new List<string>();
            foreach (var value in localValueListTempoMode.LocalValueList)
            {
                valueListTempoMode.Add(value);
            }
            _tempomodeValueList = new ObservableCollection<string>(valueListTempoMode);
            if (string.IsNullOrEmpty(TempoMode))
            {
                if (string.IsNullOrEmpty(propTempoMode.DisplayedDefaultValue))
                {
                    TempoMode = _tempomodeValueList[0];
                }
                else
                {
                    TempoMode = propTempoMode.DisplayedDefaultValue;
                }
            }

            //Time delay list
            var propTempo = config.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
            var localValueListTempo = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Tempos);
            var valueListTempo = new List<string>();
            foreach (var value in localValueListTempo.LocalValueList)
            {
                valueListTempo.Add(value);
            }
            _tempoValueList = new ObservableCollection<string>(valueListTempo);
            if (string.IsNullOrEmpty(Tempos))
            {
                if (string.IsNullOrEmpty(propTempo.DisplayedDefaultValue))
                {
                    Tempos = _tempoValueList[0];
                }
                else
                {
                    Tempos = propTempo.DisplayedDefaultValue;
                }
            }
        }

        #endregion

        #region RCD properties

        /// <summary>
        /// Lock state of the residual-current solution, read from storage in the constructor and
        /// changed by the RCD setters after a recalculation.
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
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                // Fires on every assignment of false while Implementation is empty, not only when
                // the value changes. Once an implementation is chosen, unlocking no longer
                // switches the view.
                if (!_isRcdSolutionLocked && string.IsNullOrEmpty(Implementation))
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                }
            }
        }

        /// <summary>
        /// Backing store for IsRcdSolutionLocked; it starts unlocked until the constructor applies
        /// the stored flag.
        /// </summary>
        private bool _isRcdSolutionLocked = false;

        /// <summary>
        /// The first catalogue fetch asks for the implementation list as well, and it runs while
        /// _calculationDone is false, so the values the Fill methods assign do not cascade into
        /// further fetches.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalogue(true);
            // Set only after the first fetch has finished. From here on, a changed, previously
            // non-empty selection triggers a new GetEntireCatalogue and a lock update.
            _calculationDone = true;
        }

        /// <summary>
        /// Gate for the setters' recalculation. It stays false through construction and the first
        /// catalogue fetch.
        /// </summary>
        private bool _calculationDone = false;

        /// <summary>
        /// Rebuilds the option lists from the current selections. It sends the selections to
        /// ComponentPropertyManager, optionally refreshes the implementation list, updates the
        /// enabled state, then refills every other list, which can reassign selections.
        /// updateImplementation is true only on the initial call. The setters pass false and
        /// lockSolFromInput true.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            ICalculationService _calculationServiceClient = PluginManager.Instance.GetCalculationService();
            // Without a calculation service or a chosen implementation, nothing is recalculated
            // and lockSol keeps its previous value, so the setters then act on an older flag.
            if (_calculationServiceClient != null && !string.IsNullOrEmpty(Implementation))
            {
                var pdConfig = new RcdBreakerConfig();

                pdConfig.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                pdConfig.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // Keys compare case-insensitively. Add throws on a repeated key, so each property
                // name and "InputVoltage" may appear only once.
                var dict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Implementation);
                // Each selection is converted with Decorator.Migrate to the Default form before it
                // is sent. The dictionary carries the current values of Implementation through
                // TempoMode.
                dict.Add(PropName, Decorator.Migrate(PropName, Implementation, RegionalTypeEnumeration.Default));
                var PropName1 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                dict.Add(PropName1, Decorator.Migrate(PropName1, Class, RegionalTypeEnumeration.Default));
                var PropName2 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation);
                dict.Add(PropName2, Decorator.Migrate(PropName2, RcdDesignation, RegionalTypeEnumeration.Default));
                var PropName3 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating);
                dict.Add(PropName3, Decorator.Migrate(PropName3, RcdRating, RegionalTypeEnumeration.Default));
                var PropName4 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount);
                dict.Add(PropName4, Decorator.Migrate(PropName4, PolesCount, RegionalTypeEnumeration.Default));
                var PropName5 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode);
                dict.Add(PropName5, Decorator.Migrate(PropName5, SensivityMode, RegionalTypeEnumeration.Default));
                var PropName6 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities);
                dict.Add(PropName6, Decorator.Migrate(PropName6, Sensivities, RegionalTypeEnumeration.Default));
                var PropName7 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode);
                dict.Add(PropName7, Decorator.Migrate(PropName7, TempoMode, RegionalTypeEnumeration.Default));
                // The source voltage is asked of the surrounding model through a model-interaction
                // command that returns a string.
                var strVr = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                // An empty answer falls back to the literal "400", so the request always carries
                // an InputVoltage entry.
                if (string.IsNullOrEmpty(strVr))
                    dict.Add("InputVoltage", "400");
                else
                    dict.Add("InputVoltage", strVr);

                // Returns the property container whose range values, defaults and enabled flags
                // drive everything that follows in this method.
                var newPropContainer = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetFuseCombinationUnit), dict);
                // Stored before the Fill methods run, because their property assignments can
                // re-enter the setters, which read lockSol.
                lockSol = lockSolFromInput;
                // Only the initial call refreshes the implementation list; a recalculation started
                // by a selection change leaves the implementation options as they were.
                if(updateImplementation)
                {
                    var propImplem = newPropContainer.GetProperty<NetFuseCombinationUnit>(x => x.Implementation);
                    if (propImplem.RangeValues != null)
                    {
                        var valueListImplem = propImplem.RangeValues.Value;
                        var listImplemStr = valueListImplem.LocalValueList.ToList();
                        // Guards a null collection. The entries added here are cleared and
                        // re-added just below, so the end result is the same either way.
                        if (_implemValueList == null)
                        {
                            _implemValueList = new ObservableCollection<string>(listImplemStr);
                        }
                        // Refilled in place so any holder of the collection returned by
                        // GetImplemValueList sees the new options.
                        _implemValueList.Clear();
                        foreach (var v in listImplemStr)
                        {
                            _implemValueList.Add(v);
                        }
                        // The current value is converted to the EAP form before the membership
                        // test. If it is absent, the first option is taken; for example, options
                        // [X, Y] with current Z gives X.
                        if (!_implemValueList.Contains(Decorator.Migrate(PropName, Implementation, RegionalTypeEnumeration.EAP)))
                        {
                            Implementation = _implemValueList[0];
                        }
                        else
                        {
                            // Reassigns an equal value, which re-raises the property notification
                            // and the earth-leakage reconciliation. Because the value is
                            // unchanged, no new recalculation starts. If only the converted form
                            // matched, no entry equals the raw value and nothing is reassigned.
                            foreach (var v in _implemValueList)
                            {
                                if (v == Implementation)
                                {
                                    Implementation = v;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Runs before the lists are refilled, using the implementation as it stands after
                // the optional refresh above.
                MakeDisableRcd(newPropContainer);

                // Each Fill method can reassign its selection. A real change there re-enters its
                // setter, which, after initialisation, starts a nested GetEntireCatalogue before
                // the remaining lists are filled.
                FillClassValues(newPropContainer);
                FillDesignationValues(newPropContainer);
                FillRatingValues(newPropContainer);
                FillPolesValues(newPropContainer);
                FillSensmodeValues(newPropContainer);
                FillSensValues(newPropContainer);
                FillTempomodeValues(newPropContainer);
                FillTempoValues(newPropContainer);

                // Set only by the Implementation setter. The view switch happens once, after all
                // lists are refilled, and the flag is cleared so later recalculations do not
                // repeat it.
                if(refreshViewModel)
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCBRcdSolutionView);
                    refreshViewModel = false;
                }
            }
        }

        /// <summary>
        /// Pending request to switch to the RCD solution view at the end of the next catalogue pass
        /// that gets past its guard.
        /// </summary>
        private bool refreshViewModel = false;
        /// <summary>
        /// Sets enabled flags in the freshly returned container. The earth-leakage implementation
        /// and class are always disabled here. The distance from origin is disabled only when the
        /// distribution type comes back empty, and rating and poles are enabled or disabled
        /// according to the implementation.
        /// </summary>
        internal void MakeDisableRcd(PropertyContainer pc)
        {
            var prop = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
            prop.IsDisabled = true;
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageClass);
            prop1.IsDisabled = true;

            // Only disables DistanceFromOrigin; a non-empty distribution type leaves that
            // property's flag as the container returned it.
            var distType = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            if (string.IsNullOrEmpty(distType))
            {
                var prop2 = pc.GetProperty<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);
                prop2.IsDisabled = true;
            }

            // Compares the backing field in its Default form, so the check against the literal
            // below does not depend on which form the field holds.
            var strRcdImpl = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, _rcdImplementation, RegionalTypeEnumeration.Default);
            // A "Separated" implementation disables both rating and pole count; any other value
            // re-enables them, so switching away from it restores editing.
            if (strRcdImpl == "Separated")
            {
                var propRcd = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
                propRcd.IsDisabled = true;
                var propPoles = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
                propPoles.IsDisabled = true;
            }
            else
            {
                var propRcd = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
                propRcd.IsDisabled = false;
                var propPoles = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
                propPoles.IsDisabled = false;
            }
        }

        /// <summary>
        /// Refreshes the class options from the container and keeps or replaces the current class.
        /// When the range is null, both list and value are left alone. For example, with options
        /// [A, B], default empty, and class C, the class becomes A; with class B it stays B.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            //Class list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.Class);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                // Covers a list never created; the entries are cleared and re-added right after,
                // giving the same contents.
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(listStr);
                }
                _classValueList.Clear();
                foreach (var v in listStr)
                {
                    _classValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                // Membership is tested on the EAP form of the current class. A missing value falls
                // back to DisplayedDefaultValue, or the first option if that is empty.
                if (!_classValueList.Contains(Decorator.Migrate(PropName, Class, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        // An empty refreshed list makes this indexer throw
                        // ArgumentOutOfRangeException.
                        Class = _classValueList[0];
                    }
                    else
                    {
                        Class = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    // Same-value reassignment: it raises the notification and reconciles
                    // EarthLeakageClass, but starts no recalculation because the value is
                    // unchanged.
                    foreach (var v in _classValueList)
                    {
                        if (v == Class)
                        {
                            Class = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule as the class list, applied to the designation options; a
        /// changed designation re-enters its setter and may trigger a nested recalculation.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            //Designation list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_designValueList == null)
                {
                    _designValueList = new ObservableCollection<string>(listStr);
                }
                _designValueList.Clear();
                foreach (var v in listStr)
                {
                    _designValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation);
                if (!_designValueList.Contains(Decorator.Migrate(PropName, RcdDesignation, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        RcdDesignation = _designValueList[0];
                    }
                    else
                    {
                        RcdDesignation = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _designValueList)
                    {
                        if (v == RcdDesignation)
                        {
                            RcdDesignation = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule for the rating options. A replacement value here, after
        /// initialisation, causes a nested GetEntireCatalogue and a lock according to lockSol.
        /// </summary>
        internal void FillRatingValues(PropertyContainer pc)
        {
            //Rating list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_rcdRatingValueList == null)
                {
                    _rcdRatingValueList = new ObservableCollection<string>(listStr);
                }
                _rcdRatingValueList.Clear();
                foreach (var v in listStr)
                {
                    _rcdRatingValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating);
                if (!_rcdRatingValueList.Contains(Decorator.Migrate(PropName, RcdRating, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        RcdRating = _rcdRatingValueList[0];
                    }
                    else
                    {
                        RcdRating = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _rcdRatingValueList)
                    {
                        if (v == RcdRating)
                        {
                            RcdRating = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule for the pole-count options; when the range is null the current
        /// count and list stay unchanged.
        /// </summary>
        internal void FillPolesValues(PropertyContainer pc)
        {
            //Poles list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_rcdPolesValueList == null)
                {
                    _rcdPolesValueList = new ObservableCollection<string>(listStr);
                }
                _rcdPolesValueList.Clear();
                foreach (var v in listStr)
                {
                    _rcdPolesValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount);
                if (!_rcdPolesValueList.Contains(Decorator.Migrate(PropName, PolesCount, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        PolesCount =  _rcdPolesValueList[0];
                    }
                    else
                    {
                        PolesCount = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _rcdPolesValueList)
                    {
                        if (v == PolesCount)
                        {
                            PolesCount = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule for the sensitivity-mode options, testing membership on the
        /// EAP form of the current mode.
        /// </summary>
        internal void FillSensmodeValues(PropertyContainer pc)
        {
            //Sensitivity mode list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_sensmodeValueList == null)
                {
                    _sensmodeValueList = new ObservableCollection<string>(listStr);
                }
                _sensmodeValueList.Clear();
                foreach (var v in listStr)
                {
                    _sensmodeValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode);
                if (!_sensmodeValueList.Contains(Decorator.Migrate(PropName, SensivityMode, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        SensivityMode = _sensmodeValueList[0];
                    }
                    else
                    {
                        SensivityMode = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _sensmodeValueList)
                    {
                        if (v == SensivityMode)
                        {
                            SensivityMode = v;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same keep-or-replace rule for the sensitivity options, falling back to
        /// DisplayedDefaultValue before the first entry.
        /// </summary>
        internal void FillSensValues(PropertyContainer pc)
        {
            //Sensitivity list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_sensValueList == null)
                {
                    _sensValueList = new ObservableCollection<string>(listStr);
                }
                _sensValueList.Clear();
                foreach (var v in listStr)
                {
                    _sensValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities);
                if (!_sensValueList.Contains(Decorator.Migrate(PropName, Sensivities, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        Sensivities = _sensValueList[0];
                    }
                    else
                    {
                        Sensivities = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _sensValueList)
                    {
                        if (v == Sensivities)
                        {
                            Sensivities = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule for the time-delay mode options.
        /// </summary>
        internal void FillTempomodeValues(PropertyContainer pc)
        {
            //Time delay mode list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_tempomodeValueList == null)
                {
                    _tempomodeValueList = new ObservableCollection<string>(listStr);
                }
                _tempomodeValueList.Clear();
                foreach (var v in listStr)
                {
                    _tempomodeValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode);
                if (!_tempomodeValueList.Contains(Decorator.Migrate(PropName, TempoMode, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        TempoMode = _tempomodeValueList[0];
                    }
                    else
                    {
                        TempoMode = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _tempomodeValueList)
                    {
                        if (v == TempoMode)
                        {
                            TempoMode = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same keep-or-replace rule for the time-delay options; this is the last list refilled in
        /// a catalogue pass.
        /// </summary>
        internal void FillTempoValues(PropertyContainer pc)
        {
            //Time delay list
            var prop1 = pc.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
            if (prop1.RangeValues != null)
            {
                var valueList = prop1.RangeValues.Value;
                var listStr = valueList.LocalValueList.ToList();
                if (_tempoValueList == null)
                {
                    _tempoValueList = new ObservableCollection<string>(listStr);
                }
                _tempoValueList.Clear();
                foreach (var v in listStr)
                {
                    _tempoValueList.Add(v);
                }
                var PropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Tempos);
                if (!_tempoValueList.Contains(Decorator.Migrate(PropName, Tempos, RegionalTypeEnumeration.EAP)))
                {
                    if (string.IsNullOrEmpty(prop1.DisplayedDefaultValue))
                    {
                        Tempos = _tempoValueList[0];
                    }
                    else
                    {
                        Tempos = prop1.DisplayedDefaultValue;
                    }
                }
                else
                {
                    foreach (var v in _tempoValueList)
                    {
                        if (v == Tempos)
                        {
                            Tempos = v;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The chosen implementation. Its setter keeps the base class's EarthLeakageImplementation
        /// consistent. A real change after initialisation refreshes the catalogue, requests a view
        /// switch, and finally unlocks the solution.
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(2)]
        public string Implementation
        {
            get
            {
                return _rcdImplementation;
            }
            set
            {
                var isImplementationUpdated = false;

                // strValue is the new value in Default form; strEarthLeakageImpl is the current
                // earth-leakage implementation in Default form.
                var strValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, value, RegionalTypeEnumeration.Default);
                var strEarthLeakageImpl = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation,
                                                                                    EarthLeakageImplementation, RegionalTypeEnumeration.Default);

                // The new value expressed as an earth-leakage implementation in EAP form, to
                // compare with the stored earth-leakage value.
                var strEarthLeakageImplPrev = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, strValue, RegionalTypeEnumeration.EAP);
                if (EarthLeakageImplementation != strEarthLeakageImplPrev)
                {
                    // On the first assignment the existing earth-leakage implementation wins: the
                    // incoming value is replaced by it, converted to Implementation's EAP form.
                    if(string.IsNullOrEmpty(_rcdImplementation))
                    {
                        var strEarthLeakageImplPrevEAP = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, strEarthLeakageImpl,
                            RegionalTypeEnumeration.EAP);
                        value = strEarthLeakageImplPrevEAP;
                    }
                    else
                    {
                        // Once an implementation is set, a new value instead overwrites the
                        // earth-leakage implementation so the two stay in step.
                        EarthLeakageImplementation = strEarthLeakageImplPrev;
                    }
                }

                // A recalculation needs a real change of an already non-empty value after
                // initialisation. For example, going from null to X, or from X to X, does nothing
                // here; going from X to Y recalculates.
                if (_rcdImplementation != value && !string.IsNullOrEmpty(_rcdImplementation) && _calculationDone)
                {
                    isImplementationUpdated = true;
                    // Only an implementation change asks for the view switch at the end of the
                    // next catalogue pass.
                    refreshViewModel = true;
                }

                _rcdImplementation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                // The field is written and announced before recalculating, because
                // GetEntireCatalogue reads Implementation. Unlocking comes last, overriding any
                // lock set by nested setters during the refresh.
                if (isImplementationUpdated)
                {
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }
            }
        }

        /// <summary>
        /// The chosen class, synchronised with the base class's EarthLeakageClass in the same way
        /// as Implementation, but without requesting a view switch.
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(3)]
        public string Class
        {
            get
            {
                return _rcdClass;
            }
            set
            {
                var isClassUpdated = false;

                var strValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, value, RegionalTypeEnumeration.Default);

                var strEarthLeakageClass = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, EarthLeakageClass,
                                                                                     RegionalTypeEnumeration.Default);
                var strEarthLeakageClassPrev = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, strValue,
                                                                                         RegionalTypeEnumeration.EAP);

                // On the first assignment the earth-leakage class replaces the incoming value;
                // after that, the new value overwrites EarthLeakageClass.
                if (EarthLeakageClass != strEarthLeakageClassPrev)
                {
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        var strEarthLeakageClassPrevEAP = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, strEarthLeakageClass,
                                                                                                RegionalTypeEnumeration.EAP);
                        value = strEarthLeakageClassPrevEAP;
                    }
                    else
                    {
                        EarthLeakageClass = strEarthLeakageClassPrev;
                    }
                }

                // Same change rule as Implementation: only a change from a non-empty value after
                // initialisation recalculates.
                if (_rcdClass != value && !string.IsNullOrEmpty(_rcdClass) && _calculationDone)
                {
                    isClassUpdated = true;
                }
                _rcdClass = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isClassUpdated)
                {
                    // The recalculation reads the new class; the solution is then unlocked
                    // regardless of what nested setters did.
                    GetEntireCatalogue(false, true);
                    IsRcdSolutionLocked = false;
                }

            }
        }

        /// <summary>
        /// A solution selection. A real change after initialisation refreshes the catalogue and
        /// then locks the solution if lockSol is set.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(4)]
        public string RcdDesignation
        {
            get
            {
                return _rcdDesignation;
            }
            set
            {
                var isDesignationUpdated = false;
                // Blank-to-value assignments from the constructor and Fill methods, and repeated
                // equal values, skip the recalculation.
                if (_rcdDesignation != value && !string.IsNullOrEmpty(_rcdDesignation) && _calculationDone)
                {
                    isDesignationUpdated = true;
                }
                _rcdDesignation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isDesignationUpdated)
                {
                    // Passing true makes lockSol true for this pass. If the catalogue guard
                    // returns early, lockSol keeps the flag from an earlier call, so the lock
                    // below may not follow.
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        /// <summary>
        /// Rating selection; it follows the same change, recalculate and lock rule as
        /// RcdDesignation. MakeDisableRcd disables it for a "Separated" implementation.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(5)]
        public string RcdRating
        {
            get
            {
                return _rcdRating;
            }
            set
            {
                var isRatingUpdated = false;
                if (_rcdRating != value && !string.IsNullOrEmpty(_rcdRating) && _calculationDone)
                {
                    isRatingUpdated = true;
                }
                _rcdRating = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isRatingUpdated)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        /// <summary>
        /// Pole-count selection with the same change, recalculate and lock rule; it is disabled
        /// alongside the rating for a "Separated" implementation.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(6)]
        public string PolesCount
        {
            get
            {
                return _rcdPoles;
            }
            set
            {
                var isPolesUpdated = false;
                if (_rcdPoles != value && !string.IsNullOrEmpty(_rcdPoles) && _calculationDone)
                {
                    isPolesUpdated = true;
                }
                _rcdPoles = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if(isPolesUpdated)
                { 
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        /// <summary>
        /// Sensitivity-mode selection; a real change after initialisation refreshes the catalogue,
        /// which can replace the sensitivity if it is no longer offered.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(7)]
        public string SensivityMode
        {
            get
            {
                return _rcdTypeOfSensitivity;
            }
            set
            {
                var isModeUpdated = false;
                if (_rcdTypeOfSensitivity != value && !string.IsNullOrEmpty(_rcdTypeOfSensitivity) && _calculationDone)
                {
                    isModeUpdated = true;
                }
                _rcdTypeOfSensitivity = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isModeUpdated)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }


        /// <summary>
        /// Sensitivity selection, following the same change, recalculate and lock rule as the other
        /// solution properties.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(8)]
        public string Sensivities
        {
            get
            {
                return _rcdSensitivity;
            }
            set
            {
                var isSensUpdated = false;
                if (_rcdSensitivity != value && !string.IsNullOrEmpty(_rcdSensitivity) && _calculationDone)
                {
                    isSensUpdated = true;
                }
                _rcdSensitivity = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isSensUpdated)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        /// <summary>
        /// Time-delay mode selection; a real change refreshes the catalogue, which may replace the
        /// time delay from the new options.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(9)]
        public string TempoMode
        {
            get
            {
                return _rcdTypeOfTimedelay;
            }
            set
            {
                var isModeUpdated = false;
                if (_rcdTypeOfTimedelay != value && !string.IsNullOrEmpty(_rcdTypeOfTimedelay) && _calculationDone)
                {
                    isModeUpdated = true;
                }
                _rcdTypeOfTimedelay = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isModeUpdated)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        /// <summary>
        /// Time-delay selection, with the same change, recalculate and lock rule.
        /// </summary>
        [Category("Residual-current protection solution")]
        [Editor(typeof(Views.DependableComboEditor), typeof(Views.DependableComboEditor))]
        [PropertyOrder(10)]
        public string Tempos
        {
            get
            {
                return _rcdTimedelay;
            }
            set
            {
                var isModeUpdated = false;
                if (_rcdTimedelay != value && !string.IsNullOrEmpty(_rcdTimedelay) && _calculationDone)
                {
                    isModeUpdated = true;
                }
                _rcdTimedelay = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (isModeUpdated)
                {
                    GetEntireCatalogue(false, true);
                    if (lockSol)
                        IsRcdSolutionLocked = true;
                }

            }
        }

        #endregion

        #region IDependableComboEditor members
        /// <summary>
        /// Return the live collections, so a caller that keeps one sees later in-place refills. A
        /// Fill method whose range comes back null leaves its collection unchanged.
        /// </summary>
        public ObservableCollection<string> GetImplemValueList()
        {
            return _implemValueList;
        }

        // ReSharper disable once InconsistentNaming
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

        // ReSharper disable once InconsistentNaming
        public ObservableCollection<string> GetRcdPolesValueList()
        {
            return _rcdPolesValueList;
        }
        // ReSharper disable once InconsistentNaming
        public ObservableCollection<string> GetSensmodeValueList()
        {
            return _sensmodeValueList;
        }
        // ReSharper disable once InconsistentNaming
        public ObservableCollection<string> GetSensValueList()
        {
            return _sensValueList;
        }
        // ReSharper disable once InconsistentNaming
        public ObservableCollection<string> GetTempomodeValueList()
        {
            return _tempomodeValueList;
        }
        // ReSharper disable once InconsistentNaming
        public ObservableCollection<string> GetTempoValueList()
        {
            return _tempoValueList;
        }

        /// <summary>
        /// Maps each property name to the getter for its options. The delegates are invoked later,
        /// so they return the collection held at call time. Dictionary.Add throws if two properties
        /// resolve to the same name.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            var dictValueListDelegates = new Dictionary<string, Func<ObservableCollection<string>>>();

            // The fuse-part entries bind the property names to the list getters available to this
            // class, so one map serves both the fuse and the residual-current editors.
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Technology), GetTechnologyValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseTypeOf), GetTypeValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseSize), GetFuseSizeValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.PhaseRating), GetPhaseRatingValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.NeutralRating), GetNeutralRatingValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierRange), GetFuseRangeValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierDesignation), GetFuseDesignationValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.FuseCarrierPolarity), GetFusePolarityValueList);

            // The residual-current entries link each of the nine RCD properties to the collection
            // that GetEntireCatalogue refills.
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Implementation), GetImplemValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Class), GetClassValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.RcdDesignation), GetDesignValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.RcdRating), GetRcdRatingValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.PolesCount), GetRcdPolesValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.SensivityMode), GetSensmodeValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Sensivities), GetSensValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.TempoMode), GetTempomodeValueList);
            dictValueListDelegates.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Tempos), GetTempoValueList);

            return dictValueListDelegates;
        }
        #endregion

    }
}
