/*
 * Shows a BTS's solution settings (Range, Designation, Constitution and a lock flag) in a property
 * grid, with combo lists whose contents depend on each other. The constructor reads the stored
 * values and fills the lists from the local configuration. InitializeAfterConstructor then runs
 * GetEntireCatalogue, which asks ComponentPropertyManager for a container recomputed for the
 * current Range, when a calculation service is available. It refills the lists from that container
 * and snaps Designation and Constitution to allowed entries. The shared flags _calculationDone and
 * lockSol decide whether a setter reloads the catalogue or marks the solution as locked.
 */
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Reflection;
using System.Linq.Expressions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The Property group is listed before Solution; the four properties declared here all belong
    /// to Solution and are ordered 13 to 16.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Solution", 1)]
    class BtsSolutionViewModel : BTSViewModel, IDependableComboEditor
    {

        /// <summary>
        /// Keeps the configuration passed in at construction, so MakeDisable can compare the
        /// disabled state of ComponentChoice against each newly fetched container.
        /// </summary>
        NetComponentConfig netbtsconfig;
        ObservableCollection<string> _rangeValueList { get; set; }
        ObservableCollection<string> _designationValueList { get; set; }
        ObservableCollection<string> _constitutionValueList { get; set; }
        /// <summary>
        /// Set by Designation and Constitution edits made after initialization, or by
        /// GetEntireCatalogue from its argument. While true, every Designation or Constitution
        /// assignment forces IsSolutionLocked to true.
        /// </summary>
        bool lockSol = false;

        /// <summary>
        /// Setters run here while _calculationDone is still false, so none of these assignments
        /// reloads the catalogue or sets lockSol.
        /// </summary>
        public BtsSolutionViewModel(NetComponentConfig config)
            : base(config)
        {
            netbtsconfig = config;
            // A missing stored value is treated as "false". Boolean.Parse accepts "true" or
            // "false" in any letter case and throws on any other text.
            String lockedsol = this.GetPropertyLocalValue<NetBts>(x => x.IsSolutionLocked);
            if (String.IsNullOrEmpty(lockedsol))
            {
                lockedsol = "false";
            }
            IsSolutionLocked = Boolean.Parse(lockedsol);

            Range = this.GetPropertyLocalValue<NetBts>(x => x.Range);
            Designation = this.GetPropertyLocalValue<NetBts>(x => x.Designation);
            Constitution = this.GetPropertyLocalValue<NetBts>(x => x.Constitution);

            RegionalDictionary dict;
            dict = config.GetRangeValues<NetBts>(x => x.Range);
            List<string> rangeValues = new List<string>();
            foreach (var i in dict.LocalValueList)
            {
                rangeValues.Add(i);
            }
            _rangeValueList = new ObservableCollection<string>(rangeValues);
            // A blank stored Range falls back to the first listed value, so the local range list
            // needs at least one entry; indexing an empty collection throws.
            if (String.IsNullOrEmpty(Range))
                Range = _rangeValueList[0];
           

            dict = config.GetRangeValues<NetBts>(x => x.Designation);
            List<string> designationValues = new List<string>();
            foreach (var i in dict.LocalValueList)
            {
                designationValues.Add(i);
            }
            _designationValueList = new ObservableCollection<string>(designationValues);
            if (String.IsNullOrEmpty(Designation))
                Designation = _designationValueList[0];
       
            dict = config.GetRangeValues<NetBts>(x => x.Constitution);
            List<string> constitutionValues = new List<string>();
            foreach (var i in dict.LocalValueList)
            {
                // Only constitution entries containing the character "3" are offered.
                // FillConstitutionValues applies the same filter, so constitutions without it
                // never appear in the list.
                if (i.Contains("3")) // !!hardcoding :( !!
                {
                    constitutionValues.Add(i);
                }
            }

            _constitutionValueList = new ObservableCollection<string>(constitutionValues);
            if (String.IsNullOrEmpty(Constitution))
                Constitution = _constitutionValueList[0];
      
        }

        bool _isSolutionLocked = false;
        [Category("Solution")]
        [DisplayName("Lock the Solution?")]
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
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);
            }
       
        }

        /// <summary>
        /// Becomes true only after the first catalogue load. Until then, the Range, Designation and
        /// Constitution setters neither reload the catalogue nor lock the solution.
        /// </summary>
        bool _calculationDone = false;
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();

            // Passing true refreshes the Range list and the ComponentChoice disabled state as well
            // as the dependent lists. Because lockSolFromInput defaults to false, this call also
            // clears lockSol.
            GetEntireCatalogue(true);
            _calculationDone = true;
        }
        /// <summary>
        /// Does nothing unless a calculation service exists and Range is non-empty. In that case,
        /// the Range list and MakeDisable run only when updateRange is true, but Designation and
        /// Constitution are always refilled.
        /// </summary>
        public void GetEntireCatalogue(Boolean updateRange, bool lockSolFromInput = false)
        {
            CalculationServiceReference.ICalculationService cs = PluginManager.Instance.GetCalculationService();
            if (cs != null && !String.IsNullOrEmpty(Range))
            {

                var btsSolutionConfig = new BtsSolutionConfig();
                btsSolutionConfig.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                btsSolutionConfig.Language = PluginManager.Instance.GetApplicationCulture().Name;


                //migrate back the Range value to Aylanti
                Dictionary<String, String> overridenValues = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                String migPropName = Decorator.GetPropName<NetBts>(x => x.Range);
                overridenValues.Add(migPropName, Decorator.Migrate(migPropName, Range, RegionalTypeEnumeration.Aylanti));

                // The returned container holds property range lists recomputed for the overridden
                // Range. Every list and flag below is read from it, not from netbtsconfig.
                PropertyContainer newPc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(
                        typeof(NetBts), overridenValues);
                

                // This is set before the Fill calls on purpose. When lockSolFromInput is true, the
                // Designation and Constitution assignments made while refilling lock the solution.
                lockSol = lockSolFromInput;

                if (updateRange)
                {
                    var rangeProp = newPc.GetProperty<NetBts>(x => x.Range);

                    if (rangeProp.RangeValues != null)
                    {
                        var rangeValues = rangeProp.RangeValues.Value;
                        List<String> rangeList = rangeValues.LocalValueList.ToList();

                        if (_rangeValueList == null)
                        {
                            _rangeValueList = new ObservableCollection<string>(rangeList);
                        }
                        // The same collection instance is cleared and refilled rather than
                        // replaced, so controls bound to it see the change through collection
                        // notifications.
                        _rangeValueList.Clear();
                        foreach (var i in rangeList)
                        {
                            _rangeValueList.Add(i);
                        }
                        _range = Range; // do not check again for validity, as the contract of updating the service is agreed to be already valid
                     }

                    // Only the updateRange path copies the disabled flag across, because only a
                    // Range change produces a new ComponentChoice state to reconcile.
                    MakeDisable(newPc);
                }
             
                // Designation is refilled before Constitution. Each method may reassign its
                // property through the setter, which can raise IsSolutionLocked.
                FillDesignationValues(newPc);
                FillConstitutionValues(newPc);
            }
        }

        /// <summary>
        /// Only ever turns IsDisabled on in the new container: when the original configuration has
        /// ComponentChoice disabled and the new one does not. It never enables it.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            var componentDefinitionProp = pc.GetProperty<NetBts>(x => x.ComponentChoice);
            if (!componentDefinitionProp.IsDisabled)
            { //avoid overriding a correct, already disabled value - hence hid
                var origCompDef = netbtsconfig.GetProperty<NetBts>(x => x.ComponentChoice);
                //Make it disabled if it is to be disabled
                if (origCompDef.IsDisabled)
                {
                    componentDefinitionProp.IsDisabled = true;
                }
            }
        }


        String _range = String.Empty;
        [Category("Solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(14)]
        public String Range
        {
            get
            {
                return _range;
            }
            set
            {
                // A reload happens only for a real change away from a non-empty value after
                // initialization. For example, "A" to "B" after InitializeAfterConstructor reruns,
                // while the first assignment from empty does not.
                Boolean rerun = false;
                if (_range != value)
                {
                    //During latest a rerun of unlocking and recalculating new solution would only deprive the user from chance for lock the solution again. That's why rerun of unlocking rule was removed here.
                    if (!String.IsNullOrEmpty(_range) && _calculationDone)
                    { //avoid re-update on first property assignment of _range
                        rerun = true;
                    }
                }

                _range = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                // GetEntireCatalogue(true, true) sets lockSol, so the refilled Designation and
                // Constitution lock the solution. The line below locks it again, but only if the
                // service was available, since otherwise lockSol keeps its earlier value.
                if (rerun)
                { // update the service
                    GetEntireCatalogue(true, true); // we have range value changed: only the entire catalogue can change, but we don't know what exactly happened
                    //lockSol will be reset at InitializeAfterConstructor (viaGetEntireCatalogue)
                    if (lockSol) IsSolutionLocked = true;
                }
            }
            
        }

        String _designation = String.Empty;

        [Category("Solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(15)]
        public String Designation
        {
            get
            {
                return _designation;
            }
            set
            {
                // After initialization, any change from a non-empty Designation marks the solution
                // for locking. lockSol stays true until GetEntireCatalogue resets it.
                if (_designation != value)
                {

                    if (!String.IsNullOrEmpty(_designation) && _calculationDone) 
                    { //avoid re-update on first property assignment of _designation

                        lockSol = true;
                    }
                }


                _designation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (lockSol) IsSolutionLocked = true;
            }
        }

        String _constitution = String.Empty;

        [Category("Solution")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(16)]
        public String Constitution
        {
            get
            {
                return _constitution;
            }
            set
            {
                
                // Works like Designation: a post-initialization change from a non-empty value sets
                // lockSol, and the lock is then applied below.
                if (_constitution != value)
                {

                    if (!String.IsNullOrEmpty(_constitution) && _calculationDone) 
                    { //avoid re-update on first property assignment of _constitution
                       lockSol = true;
                    }
                }


                _constitution = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (lockSol) IsSolutionLocked = true;
            }
        }

        /// <summary>
        /// Leaves the list and Designation untouched when the container has no range values for
        /// Designation.
        /// </summary>
        internal void FillDesignationValues(PropertyContainer pc)
        {
            var designationProp = pc.GetProperty<NetBts>(x => x.Designation);
            //Value info overwrite may also come with locking boolean so it is possibly overriden again
            if (designationProp.RangeValues != null)
            {
                var designationValues = designationProp.RangeValues.Value;
                List<String> designationList = designationValues.LocalValueList.ToList();

                if (_designationValueList == null)
                {
                    _designationValueList = new ObservableCollection<string>(designationList);
                }
                _designationValueList.Clear();
                foreach (var i in designationList)
                {
                    _designationValueList.Add(i);
                }

                //check the possiblity of restriction to have the possibliy to restore a locked solution

                var desgName = Decorator.GetPropName<NetBts>(x => x.Designation);
                // The current Designation is migrated to the None regional form before the
                // membership test. If it is absent, it falls back to the first entry, so the
                // refilled list must not be empty.
                if (!_designationValueList.Contains(Decorator.Migrate(desgName, Designation, RegionalTypeEnumeration.None)))
                { //user should not lock on a non restricted solution
                    Designation = _designationValueList[0];
                }
                else
                {
                    // Reassigning the matching value changes nothing in the field but still raises
                    // change notification and re-applies the lock when lockSol is set.
                    foreach (String item in _designationValueList)
                    {
                        if (item == Designation)
                        {
                            Designation=item;
                            break;
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Follows the same pattern as FillDesignationValues, except that entries are filtered to
        /// those containing "3" before the current Constitution is checked.
        /// </summary>
        internal void FillConstitutionValues(PropertyContainer pc)
        {
            var constitutionProp = pc.GetProperty<NetBts>(x => x.Constitution);
            if (constitutionProp.RangeValues != null)
            {

                var constitutionValues = constitutionProp.RangeValues.Value;
                List<String> constitutionList = constitutionValues.LocalValueList.ToList();


                if (_constitutionValueList == null)
                {
                    _constitutionValueList = new ObservableCollection<string>(constitutionList);
                }
                _constitutionValueList.Clear();
                foreach (var i in constitutionList)
                {
                    if (i.Contains("3")) // !!hardcoding :( !!
                    {
                        _constitutionValueList.Add(i);
                    }
                }


                // Three phase constitution is assumed.
                var desgName = Decorator.GetPropName<NetBts>(x => x.Constitution);
                // If no returned entry contains "3", the list ends up empty, and this fallback
                // then indexes an empty collection.
                if (!_constitutionValueList.Contains(Decorator.Migrate(desgName, Constitution, RegionalTypeEnumeration.None)))
                {
                    Constitution = _constitutionValueList[0];
                }
                else
                {
                    foreach (String item in _constitutionValueList)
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
        /// Each getter returns the live field, so callers receive the collection that the Fill
        /// methods later clear and repopulate.
        /// </summary>
        public ObservableCollection<String> GetRangeValueList()
        {
            return _rangeValueList;
        }

        public ObservableCollection<String> GetDesignationValueList()
        {
            return _designationValueList;
        }

        public ObservableCollection<String> GetConstitutionValueList()
        {
            return _constitutionValueList;
        }

        /// <summary>
        /// Maps each property name to the getter for its list, so the DependableComboEditor can
        /// find the options for Range, Designation or Constitution by name. A new dictionary is
        /// built on every call.
        /// </summary>
        public Dictionary<String, Func<ObservableCollection<String>>> GetValueListDelegates()
        {
            Dictionary<String, Func<ObservableCollection<String>>> ret = new Dictionary<string, Func<ObservableCollection<string>>>();

            ret.Add(this.GetPropName<NetBts>(x => x.Range), GetRangeValueList);
            ret.Add(this.GetPropName<NetBts>(x => x.Designation), GetDesignationValueList);
            ret.Add(this.GetPropName<NetBts>(x => x.Constitution), GetConstitutionValueList);

            return ret;
        }
    }
}
