/*
 * Backs a property-grid editor for a residual-current circuit breaker by holding the selected
 * Implementation and Class together with the option lists their combo editors show. The
 * constructor seeds both values and lists from the component config. InitializeAfterConstructor
 * then asks ComponentPropertyManager for a refreshed property container, rebuilds the lists from
 * its range values, disables dependent properties and only afterwards lets changes trigger
 * recalculation. From then on, changing either property through its setter reruns
 * GetEntireCatalogue, which refreshes the Class list and may reset Class, so the setters and the
 * catalogue lookup call into each other. Each setter also keeps its inherited EarthLeakage
 * counterpart in step.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Log;
using JaldeMex.EAP.Plugin.ViewModels.MainModels;
using JaldeMex.EAP.Plugin.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.Plugin.Utilities;
using System.Reflection;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.SRP.CurveAccessor;
using System.Windows;
using System.Linq.Expressions;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
  /// <summary>
  /// Puts the Property category before the residual-current group in the property grid.
  /// </summary>
  [CategoryOrder(("Property"), 0)]
  [CategoryOrder(("Residual-current protection"), 1)]
  internal class RcdCircuitBreakerViewModel : CircuitBreakerViewModel, IDependableComboEditor
  {
    /// <summary>
    /// Live source of the Implementation combo; it is refilled in place so the editor that already
    /// holds it sees the new options.
    /// </summary>
    private ObservableCollection<string> _implemValueList { get; set; } // Regional dependant values
    private ObservableCollection<string> _classValueList { get; set; } // Regional dependant values

      private string _rcdImplementation;
      private string _rcdClass;

      /// <summary>
      /// Set from GetEntireCatalogue's lockSolFromInput on each lookup that reaches the service.
      /// </summary>
      private bool lockSol = false;

      /// <summary>
      /// Stays false until the first lookup in InitializeAfterConstructor has run; while false, the
      /// setters never start a new lookup.
      /// </summary>
      private bool _calculationDone = false;

      public RcdCircuitBreakerViewModel(NetComponentConfig config) : base(config)
      {
        // Reads values already stored on the component; the setters may replace them with values
        // derived from the EarthLeakage properties.
        Implementation = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Implementation);
        Class = this.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Class);

        // Copies the local-language range values; if a range list is empty and no value was
        // stored, indexing [0] below throws ArgumentOutOfRangeException.
        var implemRd = config.GetRangeValues<NetCircuitBreaker>(x => x.Implementation);
        List<string> tempImplem = new List<string>();
        foreach(string implem in implemRd.LocalValueList)
        {
          tempImplem.Add(implem);
        }
        _implemValueList = new ObservableCollection<string>(tempImplem);
        if (String.IsNullOrEmpty(Implementation))
          Implementation = _implemValueList[0];

        var classRd = config.GetRangeValues<NetCircuitBreaker>(x => x.Class);
        List<string> tempClass = new List<string>();
        foreach (string cType in classRd.LocalValueList)
        {
          tempClass.Add(cType);
        }
        _classValueList = new ObservableCollection<string>(tempClass);
        if (String.IsNullOrEmpty(Class))
          Class = _classValueList[0];
      }

      public override void InitializeAfterConstructor()
      {
        base.InitializeAfterConstructor();
        // Passing true also refreshes the Implementation list and disables the dependent
        // properties; the flag is raised afterwards so assignments made during this first lookup
        // do not start another one.
        this.GetEntireCatalogue(true);
        _calculationDone = true;
      }

      /// <summary>
      /// Get the entire residual-current device catalogue according to the 
      /// selected implementation, class.
      /// </summary>
      public void GetEntireCatalogue(bool updateImplementation, bool lockSolFromInput = false)
      {
        ICalculationService service = PluginManager.Instance.GetCalculationService();
        // Without a service or a selected Implementation nothing is refreshed and both lists keep
        // their constructor contents.
        if (service != null && !String.IsNullOrEmpty(Implementation))
        {
          RcdBreakerConfig paramRcdBreaker = new RcdBreakerConfig();
          paramRcdBreaker.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
          paramRcdBreaker.Language = PluginManager.Instance.GetApplicationCulture().Name;

          // Keys match ignoring case; each value goes through Decorator.Migrate with the local
          // flag before it is sent.
          var prop = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

          string nameImplementation = Decorator.GetPropName<NetCircuitBreaker>(x => x.Implementation);
          prop.Add(nameImplementation, Decorator.Migrate(nameImplementation, Implementation, RegionalTypeEnumeration.local));


          string nameClass = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
          prop.Add(nameClass, Decorator.Migrate(nameClass, Class, RegionalTypeEnumeration.local));


          string nameStandard = Decorator.GetPropName<NetCircuitBreaker>(x => x.StandardTypeOf);
          prop.Add(nameStandard, Decorator.Migrate<NetCircuitBreaker>(x => x.StandardTypeOf, StandardTypeOf, RegionalTypeEnumeration.local));

          string sourceVRProp = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr, new string[0]);
          // When the model reports no source voltage, 400 is sent as the InputVoltage.
          if (string.IsNullOrEmpty(sourceVRProp))
          {
            prop.Add("InputVoltage", "400");
          }
          else
          {
            prop.Add("InputVoltage", sourceVRProp);
          }

          // The returned container carries the range values the lists below are rebuilt from.
          PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetCircuitBreaker), prop);

          lockSol = lockSolFromInput;

          if(updateImplementation)
          {
            ElectricalPropertyAttribute pt = pc.GetProperty<NetCircuitBreaker>(x => x.Implementation);

            if (pt.RangeValues != null)
            {
              RegionalDictionary rd = pt.RangeValues.Value;
              List<string> elements = rd.LocalValueList.ToList();

              // The list is cleared and refilled rather than replaced so the instance handed out
              // by GetImplemValueList stays the same; the null branch only covers a list never
              // created.
              if (_implemValueList == null) {
                _implemValueList = new ObservableCollection<string>(elements);
              }
              _implemValueList.Clear();

              foreach (string element in elements)
              {
                _implemValueList.Add(element);
              }

              // If the current value, migrated with the eng flag, is not among the new options,
              // the first option is chosen (an empty range list would throw here); otherwise the
              // matching entry is assigned again through the setter.
              if (!_implemValueList.Contains(Decorator.Migrate(nameImplementation, Implementation, RegionalTypeEnumeration.eng)))
              {
                Implementation = _implemValueList[0];
              }
              else
              {
                foreach (string t in _implemValueList)
                {
                  if (t == Implementation)
                  {
                    Implementation = t;
                    break;
                  }
                }
              }
            }

            this.MakeDisable(pc);
          }

          // Runs on every lookup, including those started by the setters with updateImplementation
          // false, so the Class list follows the latest Implementation.
          this.FillClassValues(pc);
        }
      }

    /// <summary>
    /// Marks the EarthLeakage and RCD detail properties read-only in the container;
    /// DistanceFromOrigin is disabled only when the model returns no distribution type.
    /// </summary>
    internal void MakeDisable(PropertyContainer pc)
    {
      ElectricalPropertyAttribute pt = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageImplementation);
      pt.IsDisabled = true;
      ElectricalPropertyAttribute pt1 = pc.GetProperty<NetCircuitBreaker>(x => x.EarthLeakageClass);
      pt1.IsDisabled = true;
      String distributionTypeProp = RaiseModelInteractionEvent(ModelInteractionCommand.GetDistributionType, new string[0]);
      if (string.IsNullOrEmpty(distributionTypeProp))
      {
        ElectricalPropertyAttribute pt2 = pc.GetProperty<NetCircuitBreaker>(x => x.DistanceFromOrigin);
        pt2.IsDisabled = true;
      }

      ElectricalPropertyAttribute pt3 = pc.GetProperty<NetCircuitBreaker>(x => x.Polarity);
      pt3.IsDisabled = true;

      ElectricalPropertyAttribute pt4 = pc.GetProperty<NetCircuitBreaker>(x => x.RcdDesignation);
      pt4.IsDisabled = true;

      ElectricalPropertyAttribute pt5 = pc.GetProperty<NetCircuitBreaker>(x => x.RcdRating);
      pt5.IsDisabled = true;

      ElectricalPropertyAttribute pt6 = pc.GetProperty<NetCircuitBreaker>(x => x.PolesCount);
      pt6.IsDisabled = true;

      ElectricalPropertyAttribute pt7 = pc.GetProperty<NetCircuitBreaker>(x => x.SensivityMode);
      pt7.IsDisabled = true;

      ElectricalPropertyAttribute pt8 = pc.GetProperty<NetCircuitBreaker>(x => x.Sensivities);
      pt8.IsDisabled = true;

      ElectricalPropertyAttribute pt9 = pc.GetProperty<NetCircuitBreaker>(x => x.TempoMode);
      pt9.IsDisabled = true;

      ElectricalPropertyAttribute pt10 = pc.GetProperty<NetCircuitBreaker>(x => x.Tempos);
      pt10.IsDisabled = true;
    }

    /// <summary>
    /// Same refresh as for Implementation: refill in place and fall back to the first entry when
    /// the current Class is absent. Assigning Class here can itself start another lookup once
    /// _calculationDone is set; that chain stops when an assignment leaves Class unchanged.
    /// </summary>
    internal void FillClassValues(PropertyContainer pc)
        {
            var pt = pc.GetProperty<NetCircuitBreaker>(x => x.Class);
            if (pt.RangeValues != null)
            {
                var rd = pt.RangeValues.Value;
                List<string> elements = rd.LocalValueList.ToList();

                if (_classValueList == null)
                {
                  _classValueList = new ObservableCollection<string>(elements);
                }
                _classValueList.Clear();

                foreach (string element in elements)
                {
                  _classValueList.Add(element);
                }

                string nameClass = Decorator.GetPropName<NetCircuitBreaker>(x => x.Class);
                if (!_classValueList.Contains(Decorator.Migrate(nameClass, Class, RegionalTypeEnumeration.eng)))
                {
                    Class = _classValueList[0];
                }
                else
                {
                    foreach (string t in _classValueList)
                    {
                        if (t == Class)
                        {
                            Class = t;
                            break;
                        }
                    }
                }
            }
      }

    #region Public properties

    [System.ComponentModel.Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
    [PropertyOrder(2)]
    [Category("Residual-current protection")]
    public string Implementation
    {
      get
      {
        return _rcdImplementation;
      }
      set
      {
        bool needComputeAgain = false;
        // Converts the new value and the current EarthLeakageImplementation with the local flag,
        // then maps the new value back with the eng flag into the form EarthLeakageImplementation
        // uses.
        var newImplementationEngNotation = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, value, RegionalTypeEnumeration.local);
        var prevEarthLeakageImplementationEngNotation = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation, EarthLeakageImplementation, RegionalTypeEnumeration.local);

        var prevEarthLeakageImplementation = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageImplementation, newImplementationEngNotation, RegionalTypeEnumeration.eng);
          // On the first assignment (backing field empty) a mismatch is resolved in favour of the
          // existing EarthLeakageImplementation, whose value is mapped back and replaces the
          // incoming one; on later assignments the EarthLeakage property is overwritten instead.
          if(EarthLeakageImplementation != prevEarthLeakageImplementation)
          {
            if(String.IsNullOrEmpty(_rcdImplementation))
            {
              var backValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Implementation, prevEarthLeakageImplementationEngNotation, RegionalTypeEnumeration.eng);
              value = backValue;
            }
            else
            {
              EarthLeakageImplementation = prevEarthLeakageImplementation;
            }
        }

        // A lookup reruns only for a real change after a previous value existed and after
        // initialisation: going from empty to X during construction runs none, going from X to Y
        // afterwards runs one.
        if (_rcdImplementation != value && !String.IsNullOrEmpty(_rcdImplementation) && _calculationDone)
        {
          needComputeAgain = true;
        }
        _rcdImplementation = value;
        OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

        if (needComputeAgain)
        {
          // false keeps the Implementation list as it is and refreshes only the Class list; true
          // is passed on as lockSolFromInput.
          this.GetEntireCatalogue(false, true);
        }
      }
    }

    [System.ComponentModel.Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
    [PropertyOrder(3)]
    [Category("Residual-current protection")]
    public string Class
    {
      get
      {
        return _rcdClass;
      }
      set
      {
        bool needComputeAgain = false;
        // Mirrors the Implementation setter, paired with EarthLeakageClass instead of
        // EarthLeakageImplementation.
        var newClassEngNotation = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, value, RegionalTypeEnumeration.local);
        var prevEarthLeakageClassEngNotation = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, EarthLeakageClass, RegionalTypeEnumeration.local);
        var prevEarthLeakageClass = Decorator.Migrate<NetCircuitBreaker>(x => x.EarthLeakageClass, newClassEngNotation, RegionalTypeEnumeration.eng);
        if (EarthLeakageClass != prevEarthLeakageClass)
        {
          if (String.IsNullOrEmpty(_rcdClass))
          {
            var backValue = Decorator.Migrate<NetCircuitBreaker>(x => x.Class, prevEarthLeakageClassEngNotation, RegionalTypeEnumeration.eng);
            value = backValue;
          }
          else
          {
            EarthLeakageClass = prevEarthLeakageClass;
          }
        }

        // Rerunning the lookup here can reset Class again through FillClassValues if the new value
        // is not in the refreshed list.
        if (_rcdClass != value && !String.IsNullOrEmpty(_rcdClass) && _calculationDone)
        {
          needComputeAgain = true;
        }
        _rcdClass = value;
        OnPropertyChanged(MethodBase.GetCurrentMethod().Name);

        if (needComputeAgain)
        {
          this.GetEntireCatalogue(false, true);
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
    /// Maps each combo property name to the method returning its list, so the DependableComboEditor
    /// can find its options by property name; the functions return the live collections, so later
    /// in-place refills show up.
    /// </summary>
    public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
    {
      Dictionary<string, Func<ObservableCollection<string>>> temp = new Dictionary<string, Func<ObservableCollection<string>>>();
      temp.Add(this.GetPropName<NetCircuitBreaker>(x => x.Implementation), GetImplemValueList);
      temp.Add(this.GetPropName<NetCircuitBreaker>(x => x.Class), GetClassValueList);
      return temp;
    }
    #endregion
  }
}
