/*
 * Presents a residual-current switch for editing in a property grid, adding Implementation and
 * Class choices to the inherited switch properties. The constructor loads both current values and
 * their allowed-value lists from the component config, and falls back to each list's first entry
 * when a value is empty. Each setter keeps its property aligned with the matching EarthLeakage
 * property by translating values between regional forms through Decorator.Migrate. The combo
 * editor obtains the allowed values through GetValueListDelegates, keyed by the NetSwitch property
 * names.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Places the inherited Property category ahead of the residual-current group in the grid.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Residual-current protection", 1)]
    class RcdSwitchViewModel : SwitchViewModel, IDependableComboEditor
    {
        private string _rcdImplementation;
        private string _rcdClass;

        /// <summary>
        /// Filled once in the constructor; the getter methods below hand out these same
        /// collections.
        /// </summary>
        private ObservableCollection<string> _implemValueList { get; set; }
        private ObservableCollection<string> _classValueList { get; set; }

        private bool lockSol = false;
        private bool _calculationDone = false;

        public RcdSwitchViewModel(NetComponentConfig config) : base(config)
        {
            // These assignments run the setters, so the earth-leakage synchronisation below
            // already applies while the backing fields are still empty.
            Implementation = GetPropertyLocalValue<NetSwitch>(x => x.Implementation);
            Class = GetPropertyLocalValue<NetSwitch>(x => x.Class);

            RegionalDictionary dicImplemSwitch = config.GetRangeValues<NetSwitch>(x => x.Implementation);
            List<string> implemList = new List<string>();
            foreach (string item in dicImplemSwitch.LocalValueList)
            {
                implemList.Add(item);
            }

            _implemValueList = new ObservableCollection<string>(implemList);
            // Indexing the first entry needs the range list to hold at least one value.
            if (string.IsNullOrEmpty(Implementation))
                Implementation = _implemValueList[0];

            RegionalDictionary dicClassSwitch = config.GetRangeValues<NetSwitch>(x => x.Class);
            List<string> classList = new List<string>();
            foreach (string item in dicClassSwitch.LocalValueList)
            {
                classList.Add(item);
            }
            _classValueList = new ObservableCollection<string>(classList);
            if (string.IsNullOrEmpty(Class))
                Class = _classValueList[0];
        }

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
                // Three translations: the new value to its FR form, the current
                // EarthLeakageImplementation to its FR form, and that FR form of the new value to
                // the NONE form of EarthLeakageImplementation, which is what that property would
                // hold to match.
                string earthLeakageImplementationFR = Decorator.Migrate<NetSwitch>(x => x.Implementation, value, RegionalTypeEnumeration.FR);
                string imp = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageImplementation, this.EarthLeakageImplementation, RegionalTypeEnumeration.FR);
                string nonImp = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageImplementation, earthLeakageImplementationFR, RegionalTypeEnumeration.NONE);

                if (this.EarthLeakageImplementation != nonImp)
                {
                    // Before the first value is stored, the existing EarthLeakageImplementation
                    // wins: the incoming value is replaced by its counterpart translated from the
                    // FR form back to NONE.
                    if (string.IsNullOrEmpty(_rcdImplementation))
                    {
                        string earthLeakageImplementationNON = Decorator.Migrate<NetSwitch>(x => x.Implementation, imp, RegionalTypeEnumeration.NONE);
                        value = earthLeakageImplementationNON;
                    }
                    else
                    {
                        // Once initialised, a differing value instead overwrites
                        // EarthLeakageImplementation so it follows the new Implementation.
                        this.EarthLeakageImplementation = nonImp;
                    }
                }

                _rcdImplementation = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);
            }
        }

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
                // Same synchronisation as Implementation, applied to Class and EarthLeakageClass.
                string earthLeakageClassFR = Decorator.Migrate<NetSwitch>(x => x.Class, value, RegionalTypeEnumeration.FR);
                string imp = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageClass, this.EarthLeakageClass, RegionalTypeEnumeration.FR);
                string nonImp = Decorator.Migrate<NetSwitch>(x => x.EarthLeakageClass, earthLeakageClassFR, RegionalTypeEnumeration.NONE);

                if (this.EarthLeakageClass != nonImp)
                {
                    if (string.IsNullOrEmpty(_rcdClass))
                    {
                        string earthLeakageClassNON = Decorator.Migrate<NetSwitch>(x => x.Class, imp, RegionalTypeEnumeration.NONE);
                        value = earthLeakageClassNON;
                    }
                    else
                    {
                        this.EarthLeakageClass = nonImp;
                    }
                }

                _rcdClass = value;
                OnPropertyChanged(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public ObservableCollection<string> GetImplemValueList() => _implemValueList;
        public ObservableCollection<string> GetClassValueList() => _classValueList;

        /// <summary>
        /// Builds a fresh map on each call from NetSwitch property names to delegates that return
        /// the lists built in the constructor, as the IDependableComboEditor contract asks.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> dic = new Dictionary<string, Func<ObservableCollection<string>>>();
            dic.Add(GetPropName<NetSwitch>(x => x.Implementation), new Func<ObservableCollection<string>>(GetImplemValueList));
            dic.Add(GetPropName<NetSwitch>(x => x.Class), new Func<ObservableCollection<string>>(GetClassValueList));
            return dic;
        }
    }
}
