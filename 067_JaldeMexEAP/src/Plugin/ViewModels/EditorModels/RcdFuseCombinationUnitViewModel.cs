/*
 * Property-grid view model for a fuse combination unit with residual-current protection, exposing
 * Implementation and Class as dependent combo boxes whose choice lists come from the component
 * configuration. The constructor loads the stored values and the initial range lists.
 * InitializeAfterConstructor then runs GetEntireCatalogue(true), which sends implementation, class
 * and input voltage to ComponentPropertyManager and refreshes both lists from the returned
 * PropertyContainer. Each setter mirrors its value onto the matching earth-leakage property. Once
 * the first pass has completed, a real change to a previously set value starts another catalogue
 * pass. GetValueListDelegates maps the two property names to their list getters.
 */
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;
using static JaldeMex.EAP.Plugin.Helpers.ComponentPropertyManager;
using System.Linq;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Plugin.Helpers;
using System.Reflection;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The two attributes place the "Property" category above "Residual-current protection" in the
    /// grid; Implementation and Class sit in the second one at positions 2 and 3.
    /// </summary>
    [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrder("Property", 0)]
    [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.CategoryOrder("Residual-current protection", 1)]
    internal class RcdFuseCombinationUnitViewModel : FuseCombinationUnitViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Backing value of Implementation, null until the first assignment; the setter treats an
        /// empty value here as "not yet initialised".
        /// </summary>
        private string _rcdImplementation;
        private string _rcdClass;
        private bool lockSol = false;


        /// <summary>
        /// Choice lists behind the two combo editors; the same instances are refilled in place by
        /// the catalogue refresh.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private ObservableCollection<string> _classValueList { get; set; }


        /// <summary>
        /// Indique si le premier calcul du composant a bien été réalisé
        /// </summary>
        private bool _calculationDone = false;

        public RcdFuseCombinationUnitViewModel(NetComponentConfig config) : base(config)
        {
            // These assignments go through the setters, but no catalogue pass is started because
            // _calculationDone is still false and the backing field is still empty.
            Implementation = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Implementation);
            Class = this.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Class);

            // Builds the initial implementation choices from the configuration's local value list.
            var implemDic = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Implementation);
            List<string> implemList = new List<string>();
            foreach (var a in implemDic.LocalValueList)
            {
                implemList.Add(a);
            }
            _implemValueList = new ObservableCollection<string>(implemList);
            // When no implementation is stored, the first range value is used, so the range list
            // must hold at least one entry here.
            if (string.IsNullOrEmpty(Implementation))
                Implementation = _implemValueList[0];


            // Same fallback logic for Class: an empty stored class takes the first entry of its
            // range list.
            var classDic = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Class);
            List<string> classList = new List<string>();
            foreach (var a in classDic.LocalValueList)
            {
                classList.Add(a);
            }
            _classValueList = new ObservableCollection<string>(classList);
            if (string.IsNullOrEmpty(Class))
                Class = _classValueList[0];
        }

        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();

            // récupérer le catalogue
            GetEntireCatalogue(true);

            // Set only after the first catalogue pass, so setter calls made during that pass do
            // not start nested recalculations.
            _calculationDone = true;
        }

        /// <summary>
        /// updateImplementation selects whether the implementation list is refreshed and properties
        /// are disabled; with false only the class list is refreshed. Nothing happens without a
        /// calculation service or with an empty Implementation.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            var calculationService = PluginManager.Instance.GetCalculationService();
            
            if (calculationService != null && !string.IsNullOrEmpty(Implementation))
            {
                RcdBreakerConfig config = new RcdBreakerConfig();
                config.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                config.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // Case-insensitive keys, so property names match regardless of casing.
                Dictionary<string, string> dicNameValue = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                string implem = this.GetPropName<NetFuseCombinationUnit>(x => x.Implementation);
                // Values are passed through Decorator.Migrate under their property name before
                // being sent.
                dicNameValue.Add(implem, Decorator.Migrate(implem, Implementation));
                string _class = this.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                dicNameValue.Add(_class, Decorator.Migrate(_class, Class));
                // Input voltage comes from the connected source; when the model returns nothing,
                // "400" is sent instead.
                string volt = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                if (string.IsNullOrEmpty(volt))
                {
                    dicNameValue.Add("InputVoltage", "400");
                }
                else
                {
                    dicNameValue.Add("InputVoltage", volt);
                }
                // The returned container carries the updated attributes, whose range values and
                // disabled flags are read and changed below.
                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetFuseCombinationUnit), dicNameValue);

                lockSol = lockSolFromInput;
                if (updateImplementation)
                {
                    ElectricalPropertyAttribute implemAttr = pc.GetProperty<NetFuseCombinationUnit>(x => x.Implementation);
                    //Mise à jour de la liste des type - Très important, afin d'éviter d'être bloqué sur un type non-compatible
                    if (implemAttr.RangeValues != null)
                    {
                        RegionalDictionary rd = implemAttr.RangeValues.Value;
                        var listLocalValues = rd.LocalValueList.ToList();
                        // Clearing and refilling the existing collection, rather than replacing
                        // it, keeps the instance handed out by GetImplemValueList and raises
                        // collection-change notifications for the bound editor.
                        if (_implemValueList == null)
                        {
                            _implemValueList = new ObservableCollection<string>(listLocalValues);
                        }
                        _implemValueList.Clear();
                        foreach (var elt in listLocalValues)
                        {
                            _implemValueList.Add(elt);
                        }

                        string implemPropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Implementation);
                        // If the current implementation, converted to local names, is no longer
                        // offered, it falls back to the first entry; for example, with a new list
                        // ["A","B"] and a current value absent from it, Implementation becomes
                        // "A".
                        if (!_implemValueList.Contains(Decorator.Migrate(implemPropName, Implementation, RegionalTypeEnumeration.LocalNames)))
                        {
                            Implementation = _implemValueList[0];
                        }
                        else
                        {
                            // Reassigning the matching entry runs the setter again, which raises a
                            // property-change notification; since the value equals the stored one,
                            // no recalculation is started.
                            foreach (var name in _implemValueList)
                            {
                                if (name == Implementation)
                                {
                                    Implementation = name;
                                    break;
                                }
                            }
                        }
                    }
                    MakeDisable(pc);
                }
                FillClassValues(pc);
            }

        }

        /// <summary>
        /// Marks the earth-leakage, RCD rating and designation, pole, sensitivity and time-delay
        /// attributes as disabled on the container; DistanceFromOrigin is disabled only when the
        /// model reports no distribution type.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            ElectricalPropertyAttribute earthImplem = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
            earthImplem.IsDisabled = true;
            ElectricalPropertyAttribute earthClass = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageClass);
            earthClass.IsDisabled = true;

            string distribution = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            if (string.IsNullOrEmpty(distribution))
            {
                ElectricalPropertyAttribute distributionAttr = pc.GetProperty<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);
                distributionAttr.IsDisabled = true;
            }

            ElectricalPropertyAttribute rcdDesignation = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
            rcdDesignation.IsDisabled = true;

            ElectricalPropertyAttribute rcdRating = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
            rcdRating.IsDisabled = true;

            ElectricalPropertyAttribute polesCount = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
            polesCount.IsDisabled = true;

            ElectricalPropertyAttribute sensivityMode = pc.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
            sensivityMode.IsDisabled = true;
            ElectricalPropertyAttribute sensivities = pc.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
            sensivities.IsDisabled = true;

            ElectricalPropertyAttribute tempoMode = pc.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
            tempoMode.IsDisabled = true;
            ElectricalPropertyAttribute tempos = pc.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
            tempos.IsDisabled = true;
        }
        /// <summary>
        /// Refreshes the class choices from the container the same way the implementation list is
        /// refreshed, falling back to the first entry when the current class is no longer allowed.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            //Mise à jour de la liste des type - Très important, afin d'éviter d'être bloqué sur un type non-compatible
            ElectricalPropertyAttribute _class = pc.GetProperty<NetFuseCombinationUnit>(x => x.Class);
            if (_class.RangeValues != null)
            {
                RegionalDictionary rd = _class.RangeValues.Value;
                var listLocalValues = rd.LocalValueList.ToList();
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(listLocalValues);
                }
                _classValueList.Clear();
                foreach (var elt in listLocalValues)
                {
                    _classValueList.Add(elt);
                }

                // Reassigning Class here can start one more catalogue pass through the setter when
                // the class actually changes and initialisation is complete.
                string classPropName = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                if (!_classValueList.Contains(Decorator.Migrate(classPropName, Class, RegionalTypeEnumeration.LocalNames)))
                {
                    Class = _classValueList[0];
                }
                else
                {
                    foreach (var name in _classValueList)
                    {
                        if (name == Class)
                        {
                            Class = name;
                            break;
                        }
                    }
                }
            }
        }

        [Category("Residual-current protection")]
        [System.ComponentModel.Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(2)]
        public string Implementation
        {
            get
            {
                return _rcdImplementation;
            }
            set
            {
                //Launch Catalogue
                bool calculate = false;
                // solExternLocal is the incoming value migrated for Implementation; solEarthLocal
                // is that value expressed as an earth-leakage implementation local name, used to
                // keep both properties in step.
                string solExternLocal = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, value);
                string fuseImple = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, this.EarthLeakageImplementation);
                string solEarthLocal = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, solExternLocal, RegionalTypeEnumeration.LocalNames);

                if (this.EarthLeakageImplementation != solEarthLocal)
                {
                    // On the first assignment the earth-leakage implementation wins and is
                    // converted back into an implementation value; afterwards the new
                    // implementation is pushed onto EarthLeakageImplementation instead.
                    if (String.IsNullOrEmpty(_rcdImplementation))
                    {
                        value = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, fuseImple, RegionalTypeEnumeration.LocalNames);
                    }
                    else
                    {
                        this.EarthLeakageImplementation = solEarthLocal;
                    }
                }

                // A recalculation is needed only for a real change of an already set value after
                // the initial calculation, which excludes the constructor assignments.
                if (_rcdImplementation != value && !String.IsNullOrEmpty(_rcdImplementation) && _calculationDone)
                {
                    calculate = true;
                }
                _rcdImplementation = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (calculate)
                {
                    // Passes false so only the class list is refreshed for the new implementation,
                    // leaving the implementation list and the disabled flags as they are.
                    GetEntireCatalogue(false, true);
                }
            }
        }


        [Category("Residual-current protection")]
        [System.ComponentModel.Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(3)]
        public string Class
        {
            get
            {
                return _rcdClass;
            }
            set
            {
                bool calculate = false;
                // Same synchronisation as Implementation, using EarthLeakageClass: the first
                // assignment adopts the earth-leakage class, later ones overwrite it.
                string solInternLocal = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, value);
                string fuseClass = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, this.EarthLeakageClass);
                string solEarthLocal = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, solInternLocal, RegionalTypeEnumeration.LocalNames);

                if (this.EarthLeakageClass != solEarthLocal)
                {
                    if (String.IsNullOrEmpty(_rcdClass))
                    {
                        value = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, fuseClass, RegionalTypeEnumeration.LocalNames);
                    }
                    else
                    {
                        this.EarthLeakageClass = solEarthLocal;
                    }
                }

                // Triggers a class-only catalogue refresh under the same three conditions as
                // Implementation.
                if (_rcdClass != value && !String.IsNullOrEmpty(_rcdClass) && _calculationDone)
                {
                    calculate = true;
                }
                _rcdClass = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (calculate)
                {
                    GetEntireCatalogue(false, true);
                }
            }
        }

        public ObservableCollection<string> GetImplemValueList()
        {
            return _implemValueList;
        }
        public ObservableCollection<string> GetClassValueList()
        {
            return _classValueList;
        }
        /// <summary>
        /// Keys come from GetPropName so they equal the bound property names; getters are returned
        /// instead of lists, so each call reads whatever collection the field holds at that time.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> dic = new Dictionary<string, Func<ObservableCollection<string>>>();

            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Implementation), GetImplemValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Class), GetClassValueList);

            return dic;
        }

    }

}
