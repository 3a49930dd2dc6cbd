/*
 * Edits the residual-current protection part of a fuse combination unit in a property grid,
 * offering Implementation and Class as combo boxes whose choices come from regional range values.
 * The constructor seeds both lists from the component config. InitializeAfterConstructor then asks
 * the calculation service for the full catalogue: it refreshes the implementation list, disables
 * the derived RCD fields and refreshes the class list. Each setter mirrors its value into the
 * matching earth-leakage property, converting through standard enum names. Once initialization has
 * finished, a real change to a previously set value triggers a catalogue refresh of the class list
 * only. GetValueListDelegates hands the list getters to the dependable combo editor by property
 * name.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Shapes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

using JaldeMex.EAP.Plugin.ViewModels.EditorModels;
using JaldeMex.EAP.Plugin.ViewModels;
using JaldeMex.EAP.Plugin.Views;
using System.Collections.ObjectModel;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.FunctionalBlockBuilder.Shapes.Electrical;
using JaldeMex.EAP.FunctionalBlockBuilder.Shapes.Physical;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Residual-current fields are grouped under their own category, which is shown after the
    /// general properties.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    internal class RcdSEAFuseCombinationUnitViewModel : SEAFuseCombinationUnitViewModel, IDependableComboEditor
    {
        #region ploperty do not remove
        /// <summary>
        /// Backing store for Implementation, held in its local form, the same form the value lists
        /// contain; it is null until the constructor's first assignment.
        /// </summary>
        private string _rcdImplementation;
        private string _rcdClass;
        /// <summary>
        /// Choices for the Implementation combo. On refresh this same instance is cleared and
        /// refilled, so an editor bound to it sees the updates.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private ObservableCollection<string> _classValueList { get; set; }
        #endregion
        private bool lockSol = false;
        /// <summary>
        /// Stays false until InitializeAfterConstructor has run, so assignments made during
        /// construction and during the first catalogue load never start another refresh.
        /// </summary>
        private bool _calculationDone = false;
        #region constructor
        public RcdSEAFuseCombinationUnitViewModel(NetComponentConfig config) : base(config)
        {
            // Both values are assigned before the lists exist. The setters run here with
            // _calculationDone false, so they only sync with the earth-leakage properties.
            Implementation = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Implementation);
            Class = GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Class);

            // Copies the regional local values into an observable list for the combo box.
            RegionalDictionary reg = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Implementation);
            List<string> list = new List<string>();
            foreach (string item in reg.LocalValueList)
            {
                list.Add(item);
            }
            _implemValueList = new ObservableCollection<string>(list);
            // With no stored value, the first range entry becomes the default. An empty range list
            // would make this index throw.
            if (String.IsNullOrEmpty(Implementation))
                Implementation = _implemValueList[0];
            RegionalDictionary regClass = config.GetRangeValues<NetFuseCombinationUnit>(x => x.Class);
            List<string> list_class = new List<string>();
            foreach (string item in regClass.LocalValueList)
            {
                list_class.Add(item);
            }
            _classValueList = new ObservableCollection<string>(list_class);
            if (String.IsNullOrEmpty(Class))
                Class = _classValueList[0];

        }
        /// <summary>
        /// Runs the first full catalogue load, including the implementation list update, and only
        /// then allows setter-driven refreshes.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalogue(true);
            _calculationDone = true;
        }
        #endregion constructor

        #region do not remove propery painting
        /// <summary>
        /// Rebuilds the combo choices from the component config returned for the current
        /// selections. Nothing happens when no service is available or Implementation is empty.
        /// Passing true for updateImplementation also refreshes the implementation list and
        /// disables derived fields. The setters pass false, so only the class list is refilled.
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            CalculationServiceReference.ICalculationService service = PluginManager.Instance.GetCalculationService();
            if (service != null && !String.IsNullOrEmpty(Implementation))
            {
                RcdBreakerConfig config = new RcdBreakerConfig();
                config.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                config.Language = PluginManager.Instance.GetApplicationCulture().Name;

                // Keys are matched case-insensitively, and values are converted to their standard
                // enum names before being passed on.
                Dictionary<string, string> updatedProperties = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                string key = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Implementation);
                updatedProperties.Add(key, Decorator.Migrate(key, Implementation, RegionalTypeEnumeration.NameStandardEnum));

                string key1 = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);
                updatedProperties.Add(key1, Decorator.Migrate(key1, Class, RegionalTypeEnumeration.NameStandardEnum));

                #region for voltage input
                    // The source voltage reported by the surrounding model is used as
                    // InputVoltage; when it reports nothing, 400 is used.
                    string sourceVr = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);

                if (String.IsNullOrEmpty(sourceVr))
                {
                    updatedProperties.Add("InputVoltage", "400");
                }
                else
                {
                    updatedProperties.Add("InputVoltage", sourceVr);
                }
                #endregion
                // The returned container carries the range values that the lists below are
                // refilled from.
                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetFuseCombinationUnit), updatedProperties);

                lockSol = lockSolFromInput;
                if (updateImplementation)
                {
                    //implement
                    ElectricalPropertyAttribute eImplem = pc.GetProperty<NetFuseCombinationUnit>(x => x.Implementation);
                    if (null != eImplem.RangeValues)
                    {
                        RegionalDictionary elementRegions = eImplem.RangeValues.Value;
                        List<string> values = elementRegions.LocalValueList.ToList();
                        if (_implemValueList == null)
                        {
                            _implemValueList = new ObservableCollection<string>(values);
                        }
                        _implemValueList.Clear();
                        foreach (string value in values)
                        {
                            _implemValueList.Add(value);
                        }
                        // The comparison is done in local form, and a current value not among the
                        // new choices falls back to the first one. For example, if the list now
                        // holds only A and B and Implementation was C, it becomes A.
                        if (!_implemValueList.Contains(Decorator.Migrate(key, Implementation, RegionalTypeEnumeration.LocalValue)))
                        {
                            Implementation = _implemValueList[0];
                        }
                        else
                        {
                            // When the value is still valid, reassigning the equal entry goes
                            // through the setter again. This re-raises change notification and the
                            // earth-leakage sync without a refresh, because the stored value does
                            // not change.
                            foreach (string valueIter in _implemValueList)
                            {
                                if (valueIter == Implementation)
                                {
                                    Implementation = valueIter;
                                    break;
                                }
                            }
                        }
                    }
                    // Derived RCD fields are made read-only in the grid only on the full-load
                    // path.
                    MakeDisable(pc);
                }

                FillClassValues(pc);
            }
        }

        /// <summary>
        /// Sets IsDisabled on the earth-leakage, designation, rating, pole, sensitivity and
        /// time-delay attributes of the given container.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            ElectricalPropertyAttribute eRcdTesting = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation);
            eRcdTesting.IsDisabled = true;

            ElectricalPropertyAttribute eRCDClass = pc.GetProperty<NetFuseCombinationUnit>(x => x.EarthLeakageClass);
            eRCDClass.IsDisabled = true;

            // DistanceFromOrigin stays editable only when the model reports a distribution type.
            string networkType = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            if (string.IsNullOrEmpty(networkType))
            {
                ElectricalPropertyAttribute eDisF = pc.GetProperty<NetFuseCombinationUnit>(x => x.DistanceFromOrigin);
                eDisF.IsDisabled = true;
            }

            ElectricalPropertyAttribute eRcdDesignation = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdDesignation);
            eRcdDesignation.IsDisabled = true;
            ElectricalPropertyAttribute eRcdIn = pc.GetProperty<NetFuseCombinationUnit>(x => x.RcdRating);
            eRcdIn.IsDisabled = true;
            ElectricalPropertyAttribute ePoleCount = pc.GetProperty<NetFuseCombinationUnit>(x => x.PolesCount);
            ePoleCount.IsDisabled = true;
            ElectricalPropertyAttribute eSensivitymode = pc.GetProperty<NetFuseCombinationUnit>(x => x.SensivityMode);
            eSensivitymode.IsDisabled = true;
            ElectricalPropertyAttribute eSensivity = pc.GetProperty<NetFuseCombinationUnit>(x => x.Sensivities);
            eSensivity.IsDisabled = true;
            ElectricalPropertyAttribute eTempomode = pc.GetProperty<NetFuseCombinationUnit>(x => x.TempoMode);
            eTempomode.IsDisabled = true;
            ElectricalPropertyAttribute eTempo = pc.GetProperty<NetFuseCombinationUnit>(x => x.Tempos);
            eTempo.IsDisabled = true;
        }
        /// <summary>
        /// Applies the same refill-and-validate steps as the implementation list, this time to
        /// Class. After initialization, assigning a fallback value through the setter can start
        /// another GetEntireCatalogue call.
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {

            ElectricalPropertyAttribute eClass = pc.GetProperty<NetFuseCombinationUnit>(x => x.Class);
            if (null != eClass.RangeValues)
            {
                RegionalDictionary elementRegions = eClass.RangeValues.Value;
                List<string> values = elementRegions.LocalValueList.ToList();
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(values);
                }
                _classValueList.Clear();
                foreach (string value in values)
                {
                    _classValueList.Add(value);
                }

                string key = Decorator.GetPropName<NetFuseCombinationUnit>(x => x.Class);

                if (!_classValueList.Contains(Decorator.Migrate(key, Class, RegionalTypeEnumeration.LocalValue)))
                {
                    Class = _classValueList[0];
                }
                else
                {
                    foreach (string valueIter in _classValueList)
                    {
                        if (valueIter == Class)
                        {
                            Class = valueIter;
                            break;
                        }
                    }
                }
            }
        }
 
        #endregion

        #region Property For formwork
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(2)]
        [Category("Residual-current protection")]
        public string Implementation
        {
            get { return _rcdImplementation; }
            // Keeps Implementation and EarthLeakageImplementation in step by converting the
            // incoming value to its standard name and then to the earth-leakage local form.
            set
            {
                bool currentActionNeeded = false;

                string migratedValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, value, RegionalTypeEnumeration.NameStandardEnum);

                string localTargetPropValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, EarthLeakageImplementation, RegionalTypeEnumeration.NameStandardEnum);
                string localSlavePropValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageImplementation, migratedValue, RegionalTypeEnumeration.LocalValue);
                // On the first assignment, with nothing stored yet, the earth-leakage value wins
                // and is converted back into the Implementation local form. Later assignments push
                // the new value into EarthLeakageImplementation instead.
                if (EarthLeakageImplementation != localSlavePropValue)
                {
                    if (String.IsNullOrEmpty(_rcdImplementation))
                    {
                        string newValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Implementation, localTargetPropValue, RegionalTypeEnumeration.LocalValue);
                        value = newValue;
                    }
                    else
                        EarthLeakageImplementation = localSlavePropValue;
                }
                // A refresh is needed only for a real change to an already set value after
                // initialization. The first assignment and reassigning the same value both skip
                // it.
                if (_rcdImplementation != value &&
                    !String.IsNullOrEmpty(_rcdImplementation) &&
                    _calculationDone)
                {
                    currentActionNeeded = true;
                }
                // The value is stored and announced before the refresh, so GetEntireCatalogue
                // reads the new Implementation.
                this._rcdImplementation = value;
                // GetCurrentMethod inside a setter yields the accessor name, set_Implementation,
                // and that name is what gets passed here.
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (currentActionNeeded)
                {
                    GetEntireCatalogue(false, true);
                }
            }
        }


        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(3)]
        [Category("Residual-current protection")]
        public string Class
        {
            get { return _rcdClass; }
            // Mirrors the Implementation setter for Class and EarthLeakageClass. The first
            // assignment adopts the earth-leakage value, later ones push into it, and a real
            // change after initialization refreshes the class list.
            set
            {
                bool currentActionNeeded = false;

                string migratedValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, value, RegionalTypeEnumeration.NameStandardEnum);

                string localTargetPropValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, EarthLeakageClass, RegionalTypeEnumeration.NameStandardEnum);
                string localSlavePropValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.EarthLeakageClass, migratedValue, RegionalTypeEnumeration.LocalValue);
                if (EarthLeakageClass != localSlavePropValue)
                {
                    if (String.IsNullOrEmpty(_rcdClass))
                    {
                        string newValue = Decorator.Migrate<NetFuseCombinationUnit>(x => x.Class, localTargetPropValue, RegionalTypeEnumeration.LocalValue);
                        value = newValue;
                    }
                    else
                    EarthLeakageClass = localSlavePropValue;
                }
                if (_rcdClass != value &&
                    !String.IsNullOrEmpty(_rcdClass) &&
                    _calculationDone)
                {
                    currentActionNeeded = true;
                }
                this._rcdClass = value;
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

                if (currentActionNeeded)
                {
                    GetEntireCatalogue(false, true);
                }
            }
        }
               
        #endregion

        #region DependableComboEditor members
        /// <summary>
        /// Returns the live collection rather than a copy, so the editor sees every later refill.
        /// </summary>
        public ObservableCollection<string> GetImplemValueList()
        {
            return _implemValueList;
        }

        public ObservableCollection<string> GetClassValueList()
        {
            return _classValueList;
        }
    
        #endregion
        /// <summary>
        /// Maps each combo property name to the getter of its value list, letting
        /// DependableComboEditor look up the choices for the property it is editing.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> dic =
                new Dictionary<string, Func<ObservableCollection<string>>>();
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Implementation), this.GetImplemValueList);
            dic.Add(this.GetPropName<NetFuseCombinationUnit>(x => x.Class), this.GetClassValueList);

            return dic;
        }
    }
}
