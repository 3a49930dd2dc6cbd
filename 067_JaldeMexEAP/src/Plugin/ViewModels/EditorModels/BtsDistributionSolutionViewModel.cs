/*
 * Property-grid view model that lets the user pick a range, designation and constitution for a BTS
 * distribution component, each from a combo list whose contents depend on the others. The
 * constructor loads the stored values and first lists from the config, and falls back to the first
 * list entry when a value is empty. InitializeAfterConstructor then rebuilds every list for the
 * current range and sets _calculationDone; only after that do user changes count as edits that
 * lock the solution. A range change reloads the catalogue, which refills the designation and
 * constitution lists and resets their values when they are no longer offered.
 * GetValueListDelegates exposes the live lists by property name to DependableComboEditor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Methods;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;



namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Solution", 1)]
    class BtsDistributionSolutionViewModel : BtsDistributionViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Pending-lock flag. GetEntireCatalogue sets it from its argument, and the Designation and
        /// Constitution setters set it on a real edit. While it is true, every Designation or
        /// Constitution assignment also sets IsSolutionLocked.
        /// </summary>
        private bool lockSol = false;
        private bool _isSolutionLocked = false;
        private ObservableCollection<String> _rangeValueList { get; set; }
        private ObservableCollection<String> _designationValueList { get; set; }
        private ObservableCollection<String> _constitutionValueList { get; set; }
        /// <summary>
        /// Stays false through construction and the first catalogue load, so the setters treat
        /// those assignments as setup rather than user edits.
        /// </summary>
        private bool _calculationDone = false;

        private string _range = string.Empty;
        private string _designation = string.Empty;
        private string _constitution = string.Empty;

        public BtsDistributionSolutionViewModel(NetComponentConfig config) : base(config)
        {
            // The stored flag is text. An empty value is read as false, and any text bool.Parse
            // cannot read throws here.
            var property = GetPropertyLocalValue<NetBtsDistribution>(x => x.IsSolutionLocked);
            if (string.IsNullOrEmpty(property)) property = "false";
            IsSolutionLocked = bool.Parse(property);

            // These go through the setters, but _calculationDone is still false, so no catalogue
            // reload or lock happens.
            Range = GetPropertyLocalValue<NetBtsDistribution>(x => x.Range);
            Designation = GetPropertyLocalValue<NetBtsDistribution>(x => x.Designation);
            Constitution = GetPropertyLocalValue<NetBtsDistribution>(x => x.Constitution);


            //Get range, designation and constitution values
            var rangeDictionary = config.GetRangeValues<NetBtsDistribution>(x => x.Range);
            var rangeValues = new List<String>();
            foreach (var item in rangeDictionary.LocalValueList)
            {
                rangeValues.Add(item);
            }
            _rangeValueList = new ObservableCollection<String>(rangeValues);
            // An empty stored range takes the first offered value. If the config offers no values,
            // indexing [0] throws.
            if (string.IsNullOrEmpty(Range)) Range = _rangeValueList[0];

            var designationDictionary = config.GetRangeValues<NetBtsDistribution>(x => x.Designation);
            var designationValues = new List<String>();
            foreach (var item in designationDictionary.LocalValueList)
            {
                designationValues.Add(item);
            }
            _designationValueList = new ObservableCollection<String>(designationValues);
            if (string.IsNullOrEmpty(Designation)) Designation = _designationValueList[0];

            var constitutionDictionary = config.GetRangeValues<NetBtsDistribution>(x => x.Constitution);
            var controlValues = new List<String>();
            foreach (var item in constitutionDictionary.LocalValueList)
            {
                // Only constitution entries containing the character "3" are offered;
                // FillConstitutionValues applies the same filter on refresh.
                if (item.Contains("3"))
                {
                    controlValues.Add(item);
                }
            }
            _constitutionValueList = new ObservableCollection<String>(controlValues);
            if (string.IsNullOrEmpty(Constitution)) Constitution = _constitutionValueList[0];
        }

        [Category("Solution")]
        [PropertyOrderAttribute(13)]
        public bool IsSolutionLocked
        {
            get
            {
                return _isSolutionLocked;
            }
            set
            {
                _isSolutionLocked = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            // Passes updateRange true so the range list is rebuilt too. _calculationDone is set
            // only afterwards, so values reset inside the fill methods do not mark the solution
            // locked.
            GetEntireCatalogue(true);
            _calculationDone = true;
        }

        /// <summary>
        /// Does nothing unless a calculation service exists and Range is non-empty. It builds a
        /// config request holding only the current Range, converted to enum naming. It gets back a
        /// property container whose designation and constitution values fit that range, then
        /// refills the lists from it.
        /// </summary>
        public void GetEntireCatalogue(bool updateRange, bool lockSolFromInput = false)
        {
            var calculationService = PluginManager.Instance.GetCalculationService();

            if (calculationService != null && !string.IsNullOrEmpty(Range))
            {
                var componentConfig = new BtsSolutionConfig();
                componentConfig.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                componentConfig.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // Keys are compared ignoring case, and the only entry is the Range property name.
                var newDictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                var rangeName = Decorator.GetPropName<NetBtsDistribution>(x => x.Range);
                newDictionary.Add(rangeName, Decorator.Migrate(rangeName, Range, RegionalTypeEnumeration.EnumNaming));

                var newPropertyContainer1 = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetBtsDistribution), newDictionary);

                // The flag is reset before the fill methods run. When called from the Range setter
                // it is true, so any designation or constitution reset during the refill sets
                // IsSolutionLocked; when called from initialization it is false.
                lockSol = lockSolFromInput;

                if (updateRange)
                {
                    // Fill the range list
                    var rangeoPropAttr = newPropertyContainer1.GetProperty<NetBtsDistribution>(x => x.Range);
                    if (rangeoPropAttr.RangeValues != null)
                    {
                        RegionalDictionary rangeValueStrings = rangeoPropAttr.RangeValues.Value;
                        
                        // The existing collection is cleared and refilled rather than replaced, so
                        // editors already holding it through GetRangeValueList see the new
                        // entries.
                        var rangeValues = rangeValueStrings.LocalValueList.ToList();

                        if (_rangeValueList == null)
                        {
                            _rangeValueList = new ObservableCollection<String>(rangeValues);
                        }
                        else
                        {
                            _rangeValueList.Clear();
                            foreach (var item in rangeValues)
                            {
                                _rangeValueList.Add(item);
                            }
                        }
                        _range = Range;
                    }
                }

                // Both lists are filled from the same container built for the current range. Each
                // fill may reassign its property when the current value is not offered.
                FillDesignationValues(newPropertyContainer1);
                FillConstitutionValues(newPropertyContainer1);
            }
        }

        [Category("Solution")]
        [PropertyOrderAttribute(14)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Range
        {
            get
            {
                return _range;
            }
            set
            {
                bool lockSolFromInput = false;
                // A change counts as user input only when the value differs, the previous value
                // was non-empty, and initialization has finished. For example, after init,
                // changing "A" to "B" sets the flag, but the first assignment from empty does not.
                if ((_range != value) && !string.IsNullOrEmpty(_range) && _calculationDone)
                {
                    lockSolFromInput = true;
                }
                // The field is updated before the catalogue reload because GetEntireCatalogue
                // reads Range to build its request.
                _range = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSolFromInput)
                {
                    GetEntireCatalogue(true, true);
                    // lockSol is true here because the reload was asked for with lockSolFromInput
                    // true, so a range change always ends with the solution locked.
                    if (lockSol) IsSolutionLocked = true;
                }
            }
        }

        [Category("Solution")]
        [PropertyOrderAttribute(15)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Designation
        {
            get
            {
                return _designation;
            }
            set
            {
                // Unlike Range, this stores the flag in the shared lockSol field, so it also
                // affects later Designation and Constitution assignments until GetEntireCatalogue
                // resets it.
                if ((_designation != value) && !string.IsNullOrEmpty(_designation) && _calculationDone)
                {
                    lockSol = true;
                }
                _designation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol) IsSolutionLocked = true;
            }
        }

        [Category("Solution")]
        [PropertyOrderAttribute(16)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Constitution
        {
            get
            {
                return _constitution;
            }
            set
            {
                if ((_constitution != value) && !string.IsNullOrEmpty(_constitution) && _calculationDone)
                {
                    lockSol = true;
                }
                _constitution = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
                if (lockSol) IsSolutionLocked = true;
            }
        }

        /// <summary>
        /// Refreshes the designation list in place from the container's range values, then makes
        /// sure Designation is one of them. If it is not offered, the first entry is chosen, which
        /// throws when the new list is empty.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            var designationAttr = pc.GetProperty<NetBtsDistribution>(x => x.Designation);
            if (designationAttr.RangeValues != null)
            {
                RegionalDictionary designationValueStrings = designationAttr.RangeValues.Value;

                var designationValues = designationValueStrings.LocalValueList.ToList();

                if (_designationValueList == null)
                {
                    _designationValueList = new ObservableCollection<String>(designationValues);
                }
                else
                {
                    _designationValueList.Clear();
                    foreach (var item in designationValues)
                    {
                        _designationValueList.Add(item);
                    }
                }

                var designationPropName = Decorator.GetPropName<NetBtsDistribution>(x => x.Designation);

                // The membership test converts Designation to its local-string form first, while
                // the loop below compares the unconverted value.
                if (!_designationValueList.Contains(Decorator.Migrate(designationPropName, Designation, RegionalTypeEnumeration.LocalString)))
                {
                    Designation = _designationValueList[0];
                }
                else
                {
                    foreach (var item in _designationValueList)
                    {
                        if (item == Designation)
                        {
                            // Reassigning the matching item raises a change notification even
                            // though the value is equal, and locks the solution if lockSol is set.
                            Designation = item;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh-and-validate steps as FillDesignationValues, with the extra "3" filter
        /// applied to the refreshed constitution list.
        /// </summary>
        internal void FillConstitutionValues(PropertyContainer pc)
        {
            var constitutionAttr = pc.GetProperty<NetBtsDistribution>(x => x.Constitution);
            if (constitutionAttr.RangeValues != null)
            {
                RegionalDictionary constitutionValueStrings = constitutionAttr.RangeValues.Value;


                var constitutionValuesList = constitutionValueStrings.LocalValueList.ToList();

                if (_constitutionValueList == null)
                {
                    // A newly created collection is cleared right away and refilled below, so only
                    // filtered entries remain.
                    _constitutionValueList = new ObservableCollection<String>(constitutionValuesList);
                }
                _constitutionValueList.Clear();
                foreach (var item in constitutionValuesList)
                {
                    if (item.Contains("3"))
                    {
                        _constitutionValueList.Add(item);
                    }
                }

                var constitutionPropName = Decorator.GetPropName<NetBtsDistribution>(x => x.Constitution);

                if (!_constitutionValueList.Contains(Decorator.Migrate(constitutionPropName, Constitution, RegionalTypeEnumeration.LocalString)))
                {
                    // Falls back to the first filtered entry, which throws if no entry contains
                    // "3".
                    Constitution = _constitutionValueList[0];
                }
                else
                {
                    foreach (var item in _constitutionValueList)
                    {
                        if (item == Constitution)
                        {
                            Constitution = item;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same collection instance that the fill methods update in place, or null if
        /// it was never built.
        /// </summary>
        public ObservableCollection<string> GetRangeValueList()
        {
            return this._rangeValueList;
        }

        public ObservableCollection<string> GetDesignationValueList()
        {
            return this._designationValueList;
        }
        public ObservableCollection<string> GetConstitutionValueList()
        {
            return this._constitutionValueList;
        }

        /// <summary>
        /// Builds a new map on each call from property name to list getter. The getters read the
        /// fields when invoked, so callers always get the current collections.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> _dependableValueListDelegates = new Dictionary<string, Func<ObservableCollection<string>>>();
            _dependableValueListDelegates.Add(GetPropName<NetBtsDistribution>(x => x.Range), new Func<ObservableCollection<string>>(GetRangeValueList));
            _dependableValueListDelegates.Add(GetPropName<NetBtsDistribution>(x => x.Designation), new Func<ObservableCollection<string>>(GetDesignationValueList));
            _dependableValueListDelegates.Add(GetPropName<NetBtsDistribution>(x => x.Constitution), new Func<ObservableCollection<string>>(GetConstitutionValueList));
            return _dependableValueListDelegates;
        }
    }
}
