/*
 * Backs a property-grid editor for a riser's catalogue solution, keeping three linked choices
 * (range, designation, constitution) and their dropdown lists consistent with each other. The
 * constructor restores stored values and seeds each list from the config, defaulting any empty
 * choice to the first entry. InitializeAfterConstructor then asks the catalogue for the lists
 * valid for the current range and sets _calculationDone, after which user edits take effect. A
 * changed Range reloads all three lists; a changed Designation or Constitution locks the solution.
 * The combo editor reads the live lists through GetValueListDelegates, keyed by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels.SubTypes;
using System.ComponentModel;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Constants;
using System.Linq.Expressions;
using System.Reflection;
using JaldeMex.EAP.Plugin.ViewModels.Connections;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels.DistributionLink;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Common.ElectricalBlockAccessor.Interfaces;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Orders the grid categories so "Property" is shown before "Solution".
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Solution", 1)]
    internal class BtsRiserSolutionViewModel : BtsRiserViewModel, JaldeMex.EAP.Plugin.Views.IDependableComboEditor
    {
        /// <summary>
        /// These three collections feed the dropdowns; after construction they are cleared and
        /// refilled in place rather than replaced, so an editor holding a reference sees the new
        /// items.
        /// </summary>
        private ObservableCollection<string> _rangeValueList { get; set; }
        private ObservableCollection<string> _designationValueList { get; set; }
        private ObservableCollection<string> _constitutionValueList { get; set; }

        /// <summary>
        /// Pending-lock flag shared by GetEntireCatalogue and the Designation and Constitution
        /// setters; once true, every later Designation or Constitution assignment also sets
        /// IsSolutionLocked, until GetEntireCatalogue overwrites it.
        /// </summary>
        private bool lockSol = false;
        private bool _isSolutionLocked = false;
        /// <summary>
        /// Stays false through construction and the first catalogue load, so setters called while
        /// loading values neither reload the catalogue nor request a lock.
        /// </summary>
        private bool _calculationDone = false;
        private string _range = string.Empty;
        private string _designation = string.Empty;
        private string _constitution = string.Empty;

        #region constructor

        // The constructor should have a NetComponentConfig varaible, this will give the component the data needed to work
        // And it should be passed to the baseclass to pass it along for the binding to define itself.
        public BtsRiserSolutionViewModel(JaldeMex.EAP.FunctionalBlockBuilder.NetComponentConfig config)
            : base(config)
        {
            // The stored value is a string; null or empty means unlocked, and Boolean.Parse throws
            // for anything other than "true" or "false" in any casing.
            string isSolutionLocked = this.GetPropertyLocalValue<NetBtsRiser>(x => x.IsSolutionLocked);
            if (string.IsNullOrEmpty(isSolutionLocked))
            {
                isSolutionLocked = "false";
            }
            this.IsSolutionLocked = Boolean.Parse(isSolutionLocked);
            // _range is still empty and _calculationDone false here, so this assignment does not
            // trigger a catalogue reload.
            this.Range = this.GetPropertyLocalValue<NetBtsRiser>(x => x.Range);
            this.Designation = this.GetPropertyLocalValue<NetBtsRiser>(x => x.Designation);
            this.Constitution = this.GetPropertyLocalValue<NetBtsRiser>(x => x.Constitution);

            #region valuelists
            // Seeds the range list from the config's local values; if the stored range is empty
            // the first entry is used, and an empty list makes the [0] index throw.
            RegionalDictionary solutiontmp = config.GetRangeValues<NetBtsRiser>(x => x.Range);
            List<string> tmpSol = new List<string>();
            foreach (string val in solutiontmp.LocalValueList)
            {
                tmpSol.Add(val);
            }
            this._rangeValueList = new ObservableCollection<string>(tmpSol);
            if (string.IsNullOrEmpty(this.Range)) this.Range = this._rangeValueList[0];

            RegionalDictionary designationtmp = config.GetRangeValues<NetBtsRiser>(x => x.Designation);
            List<string> tmpDesignation = new List<string>();
            foreach (string val in designationtmp.LocalValueList)
            {
                tmpDesignation.Add(val);
            }
            this._designationValueList = new ObservableCollection<string>(tmpDesignation);
            if (string.IsNullOrEmpty(this.Designation)) this.Designation = this._designationValueList[0];

            RegionalDictionary constitutiontmp = config.GetRangeValues<NetBtsRiser>(x => x.Constitution);
            List<string> tmpConstitution = new List<string>();
            foreach (string val in constitutiontmp.LocalValueList)
            {
                // Only entries containing "3" are offered; FillConstitutionValues applies the same
                // filter so both fillings give matching lists.
                if(val.Contains("3"))
                {
                    tmpConstitution.Add(val);
                }
            }
            this._constitutionValueList = new ObservableCollection<string>(tmpConstitution);
            if (string.IsNullOrEmpty(this.Constitution)) this.Constitution = this._constitutionValueList[0];

            #endregion
        }

        /// <summary>
        /// The setter raises a change notification even when the value is unchanged.
        /// </summary>
        [Category("Solution")]
        [PropertyOrder(13)]
        public bool IsSolutionLocked
        {
            get
            {
                return _isSolutionLocked;
            }
            set
            {
                _isSolutionLocked = value;
                this.OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Called after constructor. Get filtered list of solutions and update migrated type of solution if needed
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            // Base initialisation runs first so the catalogue query sees a fully initialised base
            // model.
            base.InitializeAfterConstructor();

            // Loads with updateRange true and no lock request, so the stored choices are refreshed
            // without locking the solution.
            this.GetEntireCatalogue(true);

            // Set only after the fill, so any corrections made by the fill methods do not count as
            // user edits.
            this._calculationDone = true;
        }

        /// <summary>
        /// Get filtered list of solution and migrate type of solution if needed
        /// </summary>
        /// <param name="updateRange">False: update only designation and constitution, True: update all, including range</param>
        /// <param name="lockSolFromInput">If true: locking solution (because range was changed manually by the user),
        ///  if false: not locking solution</param>
        public void GetEntireCatalogue(bool updateRange, bool lockSolFromInput = false)
        {
            // If no calculation service exists or Range is empty, nothing is reloaded and the
            // constructor's lists remain.
            var service = JaldeMex.EAP.Plugin.PluginManager.Instance.GetCalculationService();
            if (service != null && !string.IsNullOrEmpty(Range))
            {
                BtsSolutionConfig genConf = new BtsSolutionConfig();
                genConf.RegulationArea = JaldeMex.EAP.Plugin.PluginManager.Instance.GetApplicationRegulationArea();
                genConf.Language = JaldeMex.EAP.Plugin.PluginManager.Instance.GetApplicationCulture().Name;
                // Case-insensitive map of property name to value; the current Range is converted
                // to its local-caption form before the component config is updated, and the
                // returned container then holds designation and constitution ranges valid for that
                // range.
                Dictionary<string, string> propertyValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                string proRange = Decorator.GetPropName<NetBtsRiser>((x => x.Range));
                propertyValues.Add(proRange, Decorator.Migrate(proRange, Range, RegionalTypeEnumeration.LOCAL_CAPTION));

                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetBtsRiser),
                    propertyValues);

                // Overwrites any earlier pending lock with the caller's request: false from
                // initialisation, true from a changed Range.
                lockSol = lockSolFromInput;
                if (updateRange)
                {
                    ElectricalPropertyAttribute solutions = pc.GetProperty<NetBtsRiser>(x => x.Range) as ElectricalPropertyAttribute;
                    if (solutions.RangeValues != null)
                    {
                        RegionalDictionary rd2 = solutions.RangeValues.Value;
                        List<string> originalSol = rd2.LocalValueList.ToList();

                        // Covers the case where the list was never created; otherwise the existing
                        // instance is kept and refilled.
                        if (this._rangeValueList == null)
                        {
                            this._rangeValueList = new ObservableCollection<string>(originalSol);
                        }

                        _rangeValueList.Clear();
                        foreach (string sol in originalSol)
                        {
                            _rangeValueList.Add(sol);
                        }

                        this._range = this.Range;
                    }
                }

                // Designation and constitution are refilled on every successful query, whether or
                // not updateRange is set, because their valid values depend on the range.
                this.FillDesignationValues(pc);
                this.FillConstitutionValues(pc);
            }
        }

        [Category("Solution")]
        [PropertyOrder(14)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Range
        {
            get
            {
                return this._range;
            }
            set
            {
                // A reload happens only when the value really changes, the previous value was not
                // empty, and initialisation has finished; for example, the constructor's first
                // assignment from "" never reloads.
                bool callGetEntireCatalogue = false;
                if(_range != value && !string.IsNullOrEmpty(_range) && _calculationDone)
                {
                    callGetEntireCatalogue = true;
                }
                // The field is updated and the change raised before the reload so
                // GetEntireCatalogue queries with the new range.
                this._range = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if(callGetEntireCatalogue)
                {
                    this.GetEntireCatalogue(true, true);
                    // lockSol was set from lockSolFromInput, so a user-driven range change ends
                    // with the solution locked.
                    if (lockSol) this.IsSolutionLocked = true;
                }
            }
        }

        [Category("Solution")]
        [PropertyOrder(15)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Designation
        {
            get
            {
                return this._designation;
            }
            set
            {
                // An edit after initialisation that replaces a non-empty value requests a lock;
                // the first assignment in the constructor does not.
                if(_designation != value && !string.IsNullOrEmpty(_designation) && _calculationDone)
                {
                    lockSol = true;
                }
                this._designation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if(lockSol) this.IsSolutionLocked = true;
            }
        }

        [Category("Solution")]
        [PropertyOrder(16)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Constitution
        {
            get
            {
                return this._constitution;
            }
            set
            {
                if (_constitution != value && !string.IsNullOrEmpty(_constitution) && _calculationDone)
                {
                    lockSol = true;
                }
                this._constitution = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (lockSol) this.IsSolutionLocked = true;
            }
        }
        #endregion constructor

        /// <summary>
        /// Refills the designation list from the container and makes the current designation valid;
        /// if the container has no range values, the list and value are left as they are.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute designations = pc.GetProperty<NetBtsRiser>(x => x.Designation) as ElectricalPropertyAttribute;
            if (designations.RangeValues != null)
            {
                RegionalDictionary designationsDictionary = designations.RangeValues.Value;
                List<string> originalDesignations = designationsDictionary.LocalValueList.ToList();

                if (_designationValueList == null)
                {
                    _designationValueList = new ObservableCollection<string>(originalDesignations);
                }

                _designationValueList.Clear();
                foreach (string sol in originalDesignations)
                {
                    _designationValueList.Add(sol);
                }

                string proDesignation = Decorator.GetPropName<NetBtsRiser>((x => x.Designation));
                // Membership is tested with the current value converted to its local form; if it
                // is absent, the first entry is chosen, which throws when the list is empty.
                if (!_designationValueList.Contains(Decorator.Migrate(proDesignation, Designation, RegionalTypeEnumeration.LOCAL_VALUE)))
                {
                    // After initialisation this counts as a changed designation, so the setter
                    // requests a lock.
                    this.Designation = _designationValueList[0];
                }
                else
                {
                    // Compares against the unconverted value, so it reassigns only when the stored
                    // value already equals an entry; that reassignment is a no-change set that
                    // raises a notification without requesting a lock.
                    foreach(var designationVal in _designationValueList)
                    {
                        if (designationVal == this.Designation)
                        {
                            this.Designation = designationVal;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same refill-and-validate sequence as FillDesignationValues, with the "3" filter applied;
        /// the filtered list can be empty even when the source is not, and then the [0] fallback
        /// throws.
        /// </summary>
        internal void FillConstitutionValues(PropertyContainer pc)
        {
            ElectricalPropertyAttribute constitutions = pc.GetProperty<NetBtsRiser>(x => x.Constitution) as ElectricalPropertyAttribute;
            if (constitutions.RangeValues != null)
            {
                RegionalDictionary constitutionsDictionary = constitutions.RangeValues.Value;
                List<string> originalConstitutions = constitutionsDictionary.LocalValueList.ToList();

                if (_constitutionValueList == null)
                {
                    _constitutionValueList = new ObservableCollection<string>(originalConstitutions);
                }

                _constitutionValueList.Clear();
                foreach (string sol in originalConstitutions)
                {
                    if (sol.Contains("3"))
                    {
                        _constitutionValueList.Add(sol);
                    }
                }

                string proConstitution = Decorator.GetPropName<NetBtsRiser>((x => x.Constitution));
                if (!_constitutionValueList.Contains(Decorator.Migrate(proConstitution, Constitution, RegionalTypeEnumeration.LOCAL_VALUE)))
                {
                    // A replacement here after initialisation requests a lock through the
                    // Constitution setter, as in the designation case.
                    this.Constitution = _constitutionValueList[0];
                }
                else
                {
                    foreach (var constitutionVal in _constitutionValueList)
                    {
                        if (constitutionVal == this.Constitution)
                        {
                            this.Constitution = constitutionVal;
                            break;
                        }
                    }
                }
            }
        }

        #region interface
        /// <summary>
        /// Each getter returns the live collection, not a copy, so callers see later refills.
        /// </summary>
        public ObservableCollection<string> GetRangeValueList() {
            return _rangeValueList;
        }

        public ObservableCollection<string> GetDesignationValueList()
        {
            return _designationValueList;
        }

        public ObservableCollection<string> GetConstitutionValueList()
        {
            return _constitutionValueList;
        }

        /// <summary>
        /// Builds a new map on each call, keyed by the three property names; the values are
        /// delegates, so the editor fetches the current collection each time it invokes them.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> valueListDelegates = new Dictionary<string, Func<ObservableCollection<string>>>();
            valueListDelegates.Add(this.GetPropName<NetBtsRiser>(x => x.Range)
                , this.GetRangeValueList);
            valueListDelegates.Add(this.GetPropName<NetBtsRiser>(x => x.Designation)
                , this.GetDesignationValueList);
            valueListDelegates.Add(this.GetPropName<NetBtsRiser>(x => x.Constitution)
                , this.GetConstitutionValueList);
            return valueListDelegates;
        }
        #endregion interface
    }
}
