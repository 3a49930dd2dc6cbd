/*
 * Holds the property-grid state of a residual-current circuit breaker, adding two combo-edited
 * choices, Implementation and Class, to the base breaker view model. The constructor fills both
 * choices and their value lists from the component config. InitializeAfterConstructor then calls
 * GetEntireCatalogue, which sends the current choices and the source voltage to
 * ComponentPropertyManager and gets back an updated property container. From that container it
 * refills the lists, reconciles the selections and disables dependent properties. After that first
 * pass, changing either choice through its setter mirrors it into the earth-leakage counterpart
 * and runs GetEntireCatalogue again.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.Plugin.ViewModels.ControlModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using JaldeMex.EAP.Plugin.Ribbon.Edit;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the general "Property" category above the residual-current group in the grid.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    internal class RcdSEACircuitBreakerViewModel : SEACircuitBreakerViewModel, IDependableComboEditor
    {
        /// <summary>
        /// An empty or null backing value means the setter has not been assigned yet, and the
        /// setters treat that as first initialization.
        /// </summary>
        private string _rcdImplementation;
        private string _rcdClass;

        /// <summary>
        /// These collections are cleared and refilled in place on refresh, so the instances handed
        /// out by GetImplemValueList and GetClassValueList keep raising change notifications.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private ObservableCollection<string> _classValueList { get; set; }

        /// <summary>
        /// Records the lockSolFromInput argument of the most recent GetEntireCatalogue call that
        /// reached the container update.
        /// </summary>
        private bool lockSol = false;
        /// <summary>
        /// Stays false through construction and the first catalogue pass, so setter calls made then
        /// never start a nested catalogue refresh.
        /// </summary>
        private bool _calculationDone = false;

        public RcdSEACircuitBreakerViewModel(NetComponentConfig config) : base(config)
        {
            // Both assignments go through the setters while the backing fields are still empty, so
            // the first-initialization branch may replace the stored value with the one derived
            // from the earth-leakage property.
            Implementation = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Implementation);
            Class = GetPropertyLocalValue<NetCircuitBreaker>(x => x.Class);

            // Implementation values
            RegionalDictionary implemDublet = config.GetRangeValues<NetCircuitBreaker>(x => x.Implementation);
            // Copies the local-language entries of the range; if the range is empty and no value
            // is stored, the index access below throws.
            List<string> origImpValues = new List<string>();
            foreach (var item in implemDublet.LocalValueList)
            {
                origImpValues.Add(item);
            }
            _implemValueList = new ObservableCollection<string>(origImpValues);
            // Falls back to the first allowed entry only when no value was stored on the
            // component.
            if (string.IsNullOrEmpty(Implementation))
                Implementation = _implemValueList[0];

            // Class values
            RegionalDictionary classDublet = config.GetRangeValues<NetCircuitBreaker>(x => x.Class);
            List<string> origStdValues = new List<string>();
            foreach (var item in classDublet.LocalValueList)
            {
                origStdValues.Add(item);
            }
            _classValueList = new ObservableCollection<string>(origStdValues);
            if (string.IsNullOrEmpty(Class))
                Class = _classValueList[0];
        }

        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();

            // Passes true so the first pass reloads the implementation list and applies
            // MakeDisable as well as the class list.
            GetEntireCatalogue(true, false);

            // Set only after the first pass, so any reassignment of Implementation or Class inside
            // that pass does not recurse into GetEntireCatalogue.
            _calculationDone = true;
        }

        /// <summary>
        /// for obtaining catalogue items, with updating implementation
        /// </summary>
        public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
        {
            var serv = PluginManager.Instance.GetCalculationService();
            // Without a calculation service or an Implementation the method does nothing, leaving
            // the lists as the constructor built them.
            if (serv != null && !string.IsNullOrEmpty(Implementation))
            {
                RcdBreakerConfig Conf = new RcdBreakerConfig();
                Conf.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                Conf.Language = PluginManager.Instance.GetApplicationCulture().Name;

                // Keys are matched case-insensitively, so casing differences in the property names
                // do not create separate entries.
                Dictionary<string, string> addParams = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                string name1 = Decorator.GetPropName<NetCircuitBreaker>(x => x.Implementation);
                string name2 = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                string name3 = Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf);

                // The choices are sent in their English enumeration form, converted from whatever
                // local form the grid shows.
                addParams.Add(name1, Decorator.Migrate(name1, this.Implementation, RegionalTypeEnumeration.EnumerationEnglish));
                addParams.Add(name2, Decorator.Migrate(name2, this.Class, RegionalTypeEnumeration.EnumerationEnglish));
                addParams.Add(name3, Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.EnumerationEnglish));

                // Uses the voltage reported by the source model; when none comes back the value
                // "400" is sent instead.
                var voltage = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                if (string.IsNullOrEmpty(voltage))
                {
                    addParams.Add("InputVoltage", "400");
                }
                else
                {
                    addParams.Add("InputVoltage", voltage);
                }

                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetCircuitBreaker), addParams);
                // Stored only after the container update, so a skipped call (no service or no
                // Implementation) leaves the flag as it was.
                lockSol = lockSolFromInput;

                if (updateImplementation)
                {
                    // The implementation list is reloaded only when updateImplementation is true;
                    // setter-triggered refreshes pass false and keep the current list.
                    ElectricalPropertyAttribute att = pc.GetProperty<NetCircuitBreaker>(x => x.Implementation);

                    if (att.RangeValues != null)
                    {
                        RegionalDictionary implemDublet = att.RangeValues.Value;
                        List<string> impValues = implemDublet.LocalValueList.ToList();
                        // The null check only guards the first creation; the list is cleared right
                        // after, so the same instance is always refilled.
                        if (_implemValueList == null)
                        {
                            _implemValueList = new ObservableCollection<string>(impValues);
                        }
                        _implemValueList.Clear();

                        foreach (var item in impValues)
                        {
                            _implemValueList.Add(item);
                        }

                        // Membership is tested on the local form of the current value, but the
                        // loop below compares the raw Implementation, so the reassignment there
                        // happens only when that raw value is itself in the list.
                        if (!_implemValueList.Contains(Decorator.Migrate(name1, this.Implementation, RegionalTypeEnumeration.EnumerationLocal)))
                        {
                            // Goes through the setter. After the first pass, if Implementation "A"
                            // is missing from a new list ["B","C"], it becomes "B". The setter
                            // then sees a changed, non-empty value and calls
                            // GetEntireCatalogue(false, true) in a nested call before this method
                            // goes on to MakeDisable and FillClassValues.
                            Implementation = _implemValueList[0];
                        }
                        else
                        {
                            foreach (var item in _implemValueList)
                            {
                                if (item == Implementation)
                                {
                                    // Re-assigning the same value raises a property change but
                                    // starts no refresh, because the setter's change test fails.
                                    Implementation = item;
                                    break;
                                }
                            }
                        }
                    }

                    // Runs only on the implementation-updating path; refreshes started by a setter
                    // skip it.
                    MakeDisable(pc);
                }

                // Runs on every call that reaches the container update, so a change of
                // Implementation or Class always refreshes the class list.
                FillClassValues(pc);
            }
        }

        /// <summary>
        /// Disable properties that are automatically associated with chosen implementation
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {
            // GetProperty results are used without a null check, so every property listed here
            // must be present in the container.
            var propL1 = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
            propL1.IsDisabled = true;

            var propL2 = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageClass);
            propL2.IsDisabled = true;

            // Distribution view related
            var Type = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType);
            // DistanceFromOrigin is disabled only when no distribution type is returned; otherwise
            // it is left as it was, not re-enabled.
            if (string.IsNullOrEmpty(Type))
            {
                var propL3 = pc.GetProperty<NetCircuitBreaker>(x => x.DistanceFromOrigin);
                propL3.IsDisabled = true;
            }

            // IEE related
            var propIE1 = pc.GetProperty<NetCircuitBreaker>(x => x.Polarity);
            propIE1.IsDisabled = true;

            var propIE2 = pc.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);
            propIE2.IsDisabled = true;

            var propIE3 = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
            propIE3.IsDisabled = true;

            var propIE4 = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
            propIE4.IsDisabled = true;

            var propIE5 = pc.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);
            propIE5.IsDisabled = true;

            var propIE6 = pc.GetProperty<NetCircuitBreaker>(x => x.Sensivities);
            propIE6.IsDisabled = true;

            var propIE7 = pc.GetProperty<NetCircuitBreaker>(x => x.TempoMode);
            propIE7.IsDisabled = true;

            var propIE8 = pc.GetProperty<NetCircuitBreaker>(x => x.Tempos);
            propIE8.IsDisabled = true;
        }

        /// <summary>
        /// Filling values for class property
        /// </summary>
        internal void FillClassValues(PropertyContainer pc)
        {
            // standard type of RCD
            ElectricalPropertyAttribute att1 = pc.GetProperty<NetCircuitBreaker>(x => x.Class);
            // With no range on the Class property the list and the current Class stay unchanged.
            if (att1.RangeValues != null)
            {
                RegionalDictionary implemDublet = att1.RangeValues.Value;
                List<string> impValues = implemDublet.LocalValueList.ToList();
                if (_classValueList == null)
                {
                    _classValueList = new ObservableCollection<string>(impValues);
                }
                _classValueList.Clear();

                foreach (var item in impValues)
                {
                    _classValueList.Add(item);
                }

                string name = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                if (!_classValueList.Contains(Decorator.Migrate(name, this.Class, RegionalTypeEnumeration.EnumerationLocal)))
                {
                    // Goes through the Class setter, so after the first pass a changed value
                    // triggers another GetEntireCatalogue, which calls this method again. The
                    // refill then finds the new Class in the list and stops there.
                    Class = _classValueList[0];
                }
                else
                {
                    foreach (var item in _classValueList)
                    {
                        if (item == Class)
                        {
                            Class = item;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the combo editor that pulls its items through GetValueListDelegates, placed second
        /// in the residual-current category.
        /// </summary>
        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(2)]
        public string Implementation
        {
            get
            {
                return _rcdImplementation;
            }
            set
            {
                bool refresh = false;
                // change mimic EarthLeakageImplementation prop content
                // Implementation content
                string valueNew = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.Implementation, value, RegionalTypeEnumeration.EnumerationEnglish);

                // Current earth-leakage implementation in English form, kept for the
                // first-initialization case below.
                string EarthLeaImplOrig = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.EarthLeakageImplementation, EarthLeakageImplementation, RegionalTypeEnumeration.EnumerationEnglish);

                // The new value expressed as a local earth-leakage implementation, used to decide
                // whether the mirror has to change.
                string EarthLeaImplNew = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.EarthLeakageImplementation, valueNew, RegionalTypeEnumeration.EnumerationLocal);

                if (EarthLeakageImplementation != EarthLeaImplNew)
                {
                    // On the first assignment the existing earth-leakage value wins. If the
                    // constructor passes "X" while EarthLeakageImplementation holds another value,
                    // Implementation becomes the local form of that other value instead of "X".
                    if (string.IsNullOrEmpty(_rcdImplementation))
                    {
                        // it means first initialization
                        valueNew = Decorator.Migrate<NetCircuitBreaker>
                            (x => x.Implementation, EarthLeaImplOrig, RegionalTypeEnumeration.EnumerationLocal);
                        value = valueNew;
                    }
                    else
                    { 
                    // def. provider initiated content
                    // mimic content
                        EarthLeakageImplementation = EarthLeaImplNew;
                    }
                }

                // cond. for initiating re-initialization of PropertyContainer
                if (_rcdImplementation != value && !string.IsNullOrEmpty(_rcdImplementation) && _calculationDone == true)
                {
                    refresh = true;
                }

                // Stored before the refresh, so GetEntireCatalogue sends the new value to the
                // property manager.
                _rcdImplementation = value;

                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);
                
                // cond. for refresh suits with adding to this point too
                if (refresh == true)
                {
                    // Passes false and true: the container and class list are rebuilt and lockSol
                    // is set, but the implementation list and disabled properties are left as they
                    // were.
                    GetEntireCatalogue(false, true); // for re-init of parameter container
                }
            }
        }

        [Category("Residual-current protection")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [Xceed.Wpf.Toolkit.PropertyGrid.Attributes.PropertyOrderAttribute(3)]
        public string Class
        {
            get
            {
                return _rcdClass;
            }
            set
            {
                bool refresh = false;
                // change mimic EarthLeakageClass prop content
                // Class content
                string valueNew = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.Class, value, RegionalTypeEnumeration.EnumerationEnglish);

                // Current earth-leakage class in English form, used only if this turns out to be
                // the first assignment.
                string EarthLeaClassOrig = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.EarthLeakageClass, EarthLeakageClass, RegionalTypeEnumeration.EnumerationEnglish);

                string EarthLeaClassNew = Decorator.Migrate<NetCircuitBreaker>
                    (x => x.EarthLeakageClass, valueNew, RegionalTypeEnumeration.EnumerationLocal);

                if (EarthLeakageClass != EarthLeaClassNew)
                {
                    // Same rule as Implementation: on first assignment the value derived from
                    // EarthLeakageClass replaces the incoming one; afterwards the new class is
                    // mirrored into EarthLeakageClass.
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        // it means first initialization
                        valueNew = Decorator.Migrate<NetCircuitBreaker>
                            (x => x.Class, EarthLeaClassOrig, RegionalTypeEnumeration.EnumerationLocal);
                        value = valueNew;
                    }
                    else
                    {
                        // def. provider initiated content
                        // mimic content
                        EarthLeakageClass = EarthLeaClassNew;
                    }
                }

                // cond. for initiating re-initialization of PropertyContainer
                if (_rcdClass != value && !string.IsNullOrEmpty(_rcdClass) && _calculationDone == true)
                {
                    refresh = true;
                }

                _rcdClass = value;

                OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name);

                // cond. for refresh suits with adding to this point too
                if (refresh == true)
                {
                    // This refresh calls FillClassValues, which may reassign Class if it is no
                    // longer in the refreshed list. Otherwise the value stays equal and no further
                    // refresh follows.
                    GetEntireCatalogue(false, true); // for re-init of parameter container
                }
            }
        }

        /// <summary>
        /// Returns the live collection, not a copy, so later refills are visible to the caller.
        /// </summary>
        public ObservableCollection<string> GetImplemValueList()
        {
            return _implemValueList;
        }
        public ObservableCollection<string> GetClassValueList()
        {
            return _classValueList;
        }

        /// <summary>
        /// Maps each combo property name to the getter of its list, so the editor reads the current
        /// collection when it needs it; a new dictionary is built on every call.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> returnDict = new Dictionary<string, Func<ObservableCollection<string>>>();
            returnDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Implementation), GetImplemValueList);
            returnDict.Add(this.GetPropName<NetCircuitBreaker>(x => x.Class), GetClassValueList);

            return returnDict;
        }
    }
}
