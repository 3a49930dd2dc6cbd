/*
 * Edits a power transformer component in a property grid. The constructor loads the element's
 * stored values, the Ukr bounds and the LossesType and Sr choice lists from the config. Changing
 * Insulation, LossesType, ConnectionInput, ConnectionOutput or Sr away from a non-empty value
 * calls UpdateTransformerSolutionValues. That method sends the current inputs to
 * ComponentPropertyManager, writes the returned defaults back through the setters and refills both
 * choice lists in place. Ir is recomputed from Sr and Urt2 whenever either changes. The
 * isDonePropagation and toBeChangeSrLocked flags are shared: during an update they make nested
 * update calls return early and stop the Sr setter from locking Sr.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Through IDependableComboEditor the class hands out the same two ObservableCollection
    /// instances that the update method later clears and refills, so any holder of those lists sees
    /// the new choices.
    /// </summary>
    internal class TransformerViewModel : EditorBaseViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Created once in the constructor and afterwards only cleared and refilled, never
        /// replaced, so references returned by GetLossTypeValueList stay current.
        /// </summary>
        private ObservableCollection<string> _lossesValueList { get; set; }

        private ObservableCollection<string> _srValueList { get; set; }

        #region Properties
        private string _insulation = string.Empty;
        private string _sea = string.Empty;
        /// <summary>
        /// Vr on new Plugin naming. Solution value.
        /// </summary>
        private string _urt2 = string.Empty;
        /// <summary>
        /// Starts as null rather than empty; the constructor assigns Urt2 before Sr, so the Urt2
        /// setter reads Sr while it is still null.
        /// </summary>
        private string _sr = null;
        private bool _srLocked = false;
        private string _ukr = string.Empty;
        private string _pkrt = string.Empty;
        private string _range = string.Empty;
        private string _urt20 = string.Empty;
        private string _uit0 = string.Empty;
        private string _ir = string.Empty;
        private string _connectionInput = string.Empty;
        private string _connectionOutput = string.Empty;
        private string _lossesType = string.Empty;

        #endregion

        double pkrtMin = 0;
        double pkrtMax = 0;

        /// <summary>
        /// Bounds checked by the Ukr setter; the constructor fills them from the config just before
        /// Ukr is first assigned, so that first assignment is already range-checked.
        /// </summary>
        double ukrMin = 0;
        double ukrMax = 0;

        /// <summary>
        /// Set only in the constructor and passed, unchanged, into every update request.
        /// </summary>
        private readonly string _vrInput = string.Empty;
        private readonly string _currentDemand = string.Empty;


        /// <summary>
        /// Assignment order matters here: each dependent setter sees an empty old value, so none of
        /// them triggers an update while the object is still being built.
        /// </summary>
        public TransformerViewModel(NetComponentConfig config) : base(config, typeof (NetPowerTransformer))
        {
            //Get Element properties setting basic values from the clicked element in the plane
            Insulation = GetPropertyLocalValue<NetPowerTransformer>(x => x.Insulation);
            Urt2 = GetPropertyLocalValue<NetPowerTransformer>(x => x.Vr);
            Sea = GetPropertyLocalValue<NetPowerTransformer>(x => x.Sea);

            // The out arguments come in max-then-min order, matching the declared field order.
            GetMaxMinpropertyvalue<NetPowerTransformer>(x => x.Ukr, out ukrMax, out ukrMin);
            Ukr = GetPropertyLocalValue<NetPowerTransformer>(x => x.Ukr);

            Range = GetPropertyLocalValue<NetPowerTransformer>(x => x.Range);

            GetMaxMinpropertyvalue<NetPowerTransformer>(x => x.Pkrt, out pkrtMax, out pkrtMin);
            Pkrt = GetPropertyLocalValue<NetPowerTransformer>(x => x.Pkrt);

            Uit0 = GetPropertyLocalValue<NetPowerTransformer>(x => x.Uit0);
            Urt20 = GetPropertyLocalValue<NetPowerTransformer>(x => x.Urt20);
            Ir = GetPropertyLocalValue<NetPowerTransformer>(x => x.Ir);
            LossesType = GetPropertyLocalValue<NetPowerTransformer>(x => x.LossesType);
            ConnectionInput = GetPropertyLocalValue<NetPowerTransformer>(x => x.ConnectionInput);
            ConnectionOutput = GetPropertyLocalValue<NetPowerTransformer>(x => x.ConnectionOutput);
            _vrInput = GetPropertyLocalValue<NetPowerTransformer>(x => x.VrInput);
            _currentDemand = GetPropertyLocalValue<NetPowerTransformer>(x => x.CurrentDemand);
            RegionalDictionary LossesTypeValues = config.GetRangeValues<NetPowerTransformer>(x => x.LossesType);
            List<string> lsType = LossesTypeValues.LocalValueList.ToList<string>();
            _lossesValueList = new ObservableCollection<string>(lsType);

            RegionalDictionary SrValues = config.GetRangeValues<NetPowerTransformer>(x => x.Sr);
            List<string> lsSr = SrValues.LocalValueList.ToList<string>();
            _srValueList = new ObservableCollection<string>(lsSr);

            // Must follow creation of _srValueList: with _sr still null the setter takes its
            // validation branch, which reads the first and last list entries and would throw on an
            // empty list.
            Sr = GetPropertyLocalValue<NetPowerTransformer>(x => x.Sr);
            // Runs after Sr because the Sr setter forces SrLocked to true; this restores the
            // stored flag, and bool.Parse throws if the stored text is not a boolean. A stored
            // false makes the setter pick Sr from the busbar kVA.
            SrLocked = bool.Parse(GetPropertyLocalValue<NetPowerTransformer>(x => x.SrLocked));
        }

        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();

            // Passing false fetches solution data and refreshes the choice lists without
            // overwriting the values just loaded from the element.
            UpdateTransformerSolutionValues(false);
        }


        [Category("Property")]
        [DisplayName("Technology")]
        [ItemsSource(typeof (TechItemSource))]
        public string Insulation
        {
            get { return _insulation; }
            set
            {
                var isDependencyChanged = false;

                // A recalculation is only triggered on a real change from a non-empty value, e.g.
                // "A" to "B" updates, while "" to "A" (the constructor load) or "A" to "A" does
                // not.
                if (_insulation != value && !string.IsNullOrEmpty(_insulation))
                {
                    isDependencyChanged = true;
                }
                _insulation = value;
                // The change is announced before the update runs, so the grid shows the new choice
                // even if the update rewrites other fields.
                OnPropertyChanged("Insulation");

                if (isDependencyChanged)
                {
                    UpdateTransformerSolutionValues();
                }
            }
        }


        [Category("Property")]
        [DisplayName("LossesType")]
        [Editor(typeof (DependableComboEditor), typeof (DependableComboEditor))]
        public string LossesType
        {
            get { return _lossesType; }
            set
            {
                var isDependencyChanged = false;

                if (_lossesType != value && !string.IsNullOrEmpty(_lossesType))
                {
                    isDependencyChanged = true;
                }
                _lossesType = value;
                OnPropertyChanged("LossesType");

                // Inside an update this call returns at once because isDonePropagation is set,
                // which is what stops the write-back at the end of the update from recursing.
                if (isDependencyChanged)
                {
                    UpdateTransformerSolutionValues();
                }
            }
        }

        public Dictionary<string, System.Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            var valueListDelgates = new Dictionary<string, System.Func<ObservableCollection<string>>>();

            // Keys are the view model's property names; Add throws on a duplicate key, so each
            // editable list needs its own property name.
            valueListDelgates.Add(GetPropName<TransformerViewModel>(x => x.LossesType), GetLossTypeValueList);
            valueListDelgates.Add(GetPropName<TransformerViewModel>(x => x.Sr), GetSrValueList);

            return valueListDelgates;
        }

        public ObservableCollection<string> GetLossTypeValueList()
        {
            return _lossesValueList;
        }

        public ObservableCollection<string> GetSrValueList()
        {
            return _srValueList;
        }

        [Category("Property")]
        [DisplayName("ConnectionInput")]
        [ItemsSource(typeof (ConnectionInputItemSource))]
        public string ConnectionInput
        {
            get { return _connectionInput; }
            set
            {
                var isDependencyChanged = false;

                if (_connectionInput != value && !string.IsNullOrEmpty(_connectionInput))
                {
                    isDependencyChanged = true;
                }
                _connectionInput = value;
                OnPropertyChanged("ConnectionInput");

                if (isDependencyChanged)
                {
                    UpdateTransformerSolutionValues();
                }
            }
        }

        [Category("Property")]
        [DisplayName("ConnectionOutput")]
        [ItemsSource(typeof (ConnectionOutputItemSource))]
        public string ConnectionOutput
        {
            get { return _connectionOutput; }
            set
            {
                var isDependencyChanged = false;

                if (_connectionOutput != value && !string.IsNullOrEmpty(_connectionOutput))
                {
                    isDependencyChanged = true;
                }
                _connectionOutput = value;
                OnPropertyChanged("ConnectionOutput");

                if (isDependencyChanged)
                {
                    UpdateTransformerSolutionValues();
                }
            }
        }

        [Category("Property")]
        [DisplayName("UrT2 (V)")]
        [ItemsSource(typeof (TransVoltsItemSource))]
        [PropertyOrder(9)]
        public string Urt2
        {
            get { return _urt2; }
            set
            {
                // The field is assigned before Ir is computed, and the new value itself is used as
                // the voltage in the formula.
                _urt2 = value;

                // Ir is only recomputed when the migrated Sr is non-empty, using the three-phase
                // current I = S / (√3·U) rounded to a whole number; e.g. a migrated Sr of 400000
                // with Urt2 400 gives 400000 / 692.82 ≈ 577.35, stored as "577".
                var srKvaVal = Decorator.Migrate<NetPowerTransformer>(x => x.Sr, Sr);
                if (!string.IsNullOrEmpty(srKvaVal))
                {
                    Ir = (System.Math.Round(System.Convert.ToDouble(srKvaVal)/(System.Math.Sqrt(3)*System.Convert.ToDouble(value)))).ToString();
                }

                OnPropertyChanged("Urt2");
            }
        }


        [Category("Property")]
        [ItemsSource(typeof (SysEarthingItemSource))]
        public string Sea
        {
            get { return _sea; }
            set
            {
                _sea = value;
                OnPropertyChanged("Sea");
            }
        }

        [Category("Solution")]
        [DisplayName("Range")]
        [ReadOnly(true)]
        [PropertyOrder(4)]
        public string Range
        {
            get { return _range; }
            set
            {
                _range = value;
                OnPropertyChanged("Range");
            }
        }

        [Category("Solution")]
        [DisplayName("SrT (kVA)")]
        [Editor(typeof (DependableComboEditor), typeof (DependableComboEditor))]
        [PropertyOrder(5)]
        public string Sr
        {
            get { return _sr; }
            set
            {
                // Same rule as the other dependent setters: only a change from a non-empty old
                // value triggers a recalculation.
                var isDependencyChanged = false;
                if (_sr != value && !string.IsNullOrEmpty(_sr))
                {
                    isDependencyChanged = true;
                }
                _sr = value;

                var srKvaVal = Decorator.Migrate<NetPowerTransformer>(x => x.Sr, value);
                if (!string.IsNullOrEmpty(srKvaVal))
                {
                    Ir = (System.Math.Round(System.Convert.ToDouble(srKvaVal)/(System.Math.Sqrt(3)*System.Convert.ToDouble(Urt2)))).ToString();
                }

                OnPropertyChanged("Sr");

                // A user's choice of Sr locks it; during an update the flag is false, so defaults
                // written back by the update leave SrLocked as it is.
                if (toBeChangeSrLocked)
                {
                    SrLocked = true;
                }

                if (isDependencyChanged)
                {
                    UpdateTransformerSolutionValues();
                }
                else
                {
                    // When no update runs, the new value is checked against the first and last
                    // entries of the current Sr list as the lower and upper limits.
                    OnPropertyValidation("Sr", value, _sr, _srValueList[0].ToString(),
                        _srValueList[_srValueList.Count - 1].ToString());
                }
            }
        }

        /// <summary>
        /// Re-entry guard: true only while UpdateTransformerSolutionValues is running, so setters
        /// it calls do not start another update.
        /// </summary>
        private bool isDonePropagation = false;
        /// <summary>
        /// False only during an update, which keeps the Sr setter from forcing SrLocked on while
        /// defaults are written back.
        /// </summary>
        private bool toBeChangeSrLocked = true;

        [Category("Solution")]
        [DisplayName("SrT Locked")]
        [PropertyOrder(6)]
        public bool SrLocked
        {
            get { return _srLocked; }
            set
            {
                _srLocked = value;
                OnPropertyChanged("SrLocked");

                // Unlocking chooses Sr from the busbar load; locking only stores the flag.
                if (!_srLocked)
                {
                    string busbarKvaVal = base.RaiseModelInteractionEvent(ModelInteractionCommand.GetBusbarKva);
                    if (!string.IsNullOrEmpty(busbarKvaVal))
                    {
                        // Picks the first entry strictly above the busbar kVA; e.g. with the list
                        // 100, 160, 250 a busbar value of 150 gives 160, and 160 gives 250. If no
                        // entry is larger, Sr stays unchanged and no update runs. Parsing uses the
                        // current culture.
                        foreach (var item in _srValueList)
                        {
                            if (double.Parse(item.ToString()) > double.Parse(busbarKvaVal))
                            {
                                // Writes the field instead of the Sr property so the setter does
                                // not switch SrLocked back to true or run its own validation.
                                _sr = item.ToString();
                                OnPropertyChanged("Sr");

                                var srKvaVal = Decorator.Migrate<NetPowerTransformer>(x => x.Sr, _sr);
                                if (!string.IsNullOrEmpty(srKvaVal))
                                {
                                    Ir =
                                        (System.Math.Round(System.Convert.ToDouble(srKvaVal)/
                                                  (System.Math.Sqrt(3)*System.Convert.ToDouble(Urt2)))).ToString();
                                }

                                // The update writes back the default Sr while toBeChangeSrLocked
                                // is false, so the lock stays off.
                                UpdateTransformerSolutionValues();
                                // Stops at the first match, so the smallest qualifying entry is
                                // kept only if the list is in ascending order.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ukr on new plugin naming. Solution value. Ukr% on data source.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Ukr")]
        [PropertyOrder(7)]
        public string Ukr
        {
            get { return _ukr; }
            set
            {

                // Non-numeric input returns here and the previous value is kept.
                if (!ValidatingDouble("Ukr", value))
                    return;

                double validateValue = System.Convert.ToDouble(value);

                // Both bounds are inclusive; e.g. with ukrMin 4 and ukrMax 6, the values 4 and 6
                // are stored while 3.5 or 6.5 only produce a message and leave _ukr unchanged.
                if (validateValue < ukrMin)
                {
                    string error =
                        string.Format("Value outside range: The entered value (" + value +
                            ") is not strictly greater than the permissible limit. " + ukrMin + " for UkrT");
                    OnValidationMessage(error);
                }
                else if (validateValue > ukrMax)
                {
                    string error =
                        string.Format("Value outside range: The entered value (" + value +
                            ") is not strictly greater than the permissible limit. " + ukrMax + " for UkrT");
                    OnValidationMessage(error);
                }
                else
                {
                    _ukr = value;
                    OnPropertyChanged("Ukr");
                }
            }
        }
        /// <summary>
        /// Pkrt on new plugin naming. Solution value. Pkr on data source.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Pkrt")]
        [PropertyOrder(8)]
        public string Pkrt
        {
            get { return _pkrt; }
            set
            {
                if (!ValidatingDouble("Pkrt", value))
                    return;

                // Only negative values are rejected; zero is stored.
                if (System.Convert.ToDouble(value) < 0)
                {
                    string error = string.Format(CompositeApplicationResource.respkrtMaxmustbegreaterthanpermisibleLimit, value);
                    OnValidationMessage(error);
                }
                else
                {
                    _pkrt = value;
                    OnPropertyChanged("Pkrt");
                }
            }
        }

        /// <summary>
        /// URt20 on new plugin naming. Solution value. URt20 on data source.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Urt20")]
        public string Urt20
        {
            get { return _urt20; }
            set
            {
                // Unlike Ukr and Pkrt, only the numeric check applies here; any number is stored.
                if (!ValidatingDouble("Urt20", value))
                    return;

                _urt20 = value;
                OnPropertyChanged("Urt20");
            }
        }

        /// <summary>
        /// UiT0 on new plugin naming. Solution value. UiT0 on data source.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Uit0")]
        [PropertyOrder(10)]
        public string Uit0
        {
            get { return _uit0; }
            set
            {
                if (!ValidatingDouble("Uit0", value))
                    return;

                _uit0 = value;
                OnPropertyChanged("Uit0");
            }
        }

        /// <summary>
        /// Current in Urt2 voltage.
        /// </summary>
        [Category("Solution")]
        [DisplayName("Ir")]
        [ReadOnly(true)]
        [PropertyOrder(11)]
        public string Ir
        {
            get { return _ir; }
            set
            {
                // Shown read-only in the grid; the Urt2, Sr and SrLocked setters compute it.
                _ir = value;
                OnPropertyChanged("Ir");
            }
        }

        /// <summary>
        /// Get solution values for Transformer
        /// </summary>
        /// <param name="updateProperty">True if solution values require to be updated when the propagation is performed</param>
        public void UpdateTransformerSolutionValues(bool updateProperty = true)
        {
            // Returns immediately when called from a setter that this method itself triggered.
            if (isDonePropagation)
                return;

            ICalculationService service = PluginManager.Instance.GetCalculationService();
            // Runs only when a calculation service exists and Sr, Urt2, both connections,
            // Insulation and LossesType are all non-empty; otherwise it does nothing. The service
            // is only tested here, and the actual recalculation goes through
            // ComponentPropertyManager.
            if ((service != null) && !(string.IsNullOrEmpty(Sr) || string.IsNullOrEmpty(Urt2) ||
                string.IsNullOrEmpty(ConnectionOutput) || string.IsNullOrEmpty(ConnectionInput))
                && !(string.IsNullOrEmpty(Insulation) || string.IsNullOrEmpty(LossesType)))
            {
                // Both flags are set before any setter is called below, so nested update calls
                // return early and Sr changes do not lock Sr.
                isDonePropagation = true;
                toBeChangeSrLocked = false;
                try
                {

                // Keys compare case-insensitively. Each value is passed through Decorator.Migrate
                // under its model property name; VrInput is first multiplied by 1000 (e.g. "20"
                // becomes "20000"), and a non-numeric _vrInput throws here, after which the
                // finally block still resets the flags.
                Dictionary<string, string> inputs = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase)
                {
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.VrInput),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.VrInput),
                        (System.Convert.ToDouble(_vrInput)*1000).ToString()) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.Sr),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.Sr), Sr) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.Vr),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.Vr), Urt2) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.Insulation),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.Insulation), Insulation) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.LossesType),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.LossesType), LossesType) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionInput),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionInput), ConnectionInput) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionOutput),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.ConnectionOutput), ConnectionOutput) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.SrLocked),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.SrLocked), SrLocked.ToString()) },
                    { Decorator.GetPropName<NetPowerTransformer>(x => x.CurrentDemand),
                        Decorator.Migrate(Decorator.GetPropName<NetPowerTransformer>(x => x.CurrentDemand), _currentDemand) },
                };

                var propCont = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetPowerTransformer), inputs);

                var srProp = propCont.GetProperty<NetPowerTransformer>(x => x.Sr);
                var rangeProp = propCont.GetProperty<NetPowerTransformer>(x => x.Range);
                var pkrtProp = propCont.GetProperty<NetPowerTransformer>(x => x.Pkrt);
                var uit0Prop = propCont.GetProperty<NetPowerTransformer>(x => x.Uit0);
                var urt20Prop = propCont.GetProperty<NetPowerTransformer>(x => x.Urt20);

                var conInpProp = propCont.GetProperty<NetPowerTransformer>(x => x.ConnectionInput);
                var conOutProp = propCont.GetProperty<NetPowerTransformer>(x => x.ConnectionOutput);

                var lossTypeProp = propCont.GetProperty<NetPowerTransformer>(x => x.LossesType);
                var ukrProp = propCont.GetProperty<NetPowerTransformer>(x => x.Ukr);


                // Defaults are written through the public setters, so they go through the same
                // checks as user input; for example, a Ukr default outside ukrMin..ukrMax is not
                // stored.
                if (updateProperty)
                {
                    Range = rangeProp.DisplayedDefaultValue.ToString();

                    Pkrt = pkrtProp.DisplayedDefaultValue.ToString();

                    Uit0 = uit0Prop.DisplayedDefaultValue.ToString();
                    Urt20 = urt20Prop.DisplayedDefaultValue.ToString();

                    Ukr = ukrProp.DisplayedDefaultValue.ToString();

                    ConnectionInput = conInpProp.DisplayedDefaultValue.ToString();
                    ConnectionOutput = conOutProp.DisplayedDefaultValue.ToString();
                }

                // The choice lists are refreshed even when updateProperty is false. Clear and Add
                // keep the same collection instance, so bound editors receive change notifications
                // instead of holding a stale list.
                var lossTypeList = lossTypeProp.RangeValues.Value;
                var lsType = lossTypeList.LocalValueList.ToList<string>();
                _lossesValueList.Clear();
                foreach (var item in lsType)
                {
                    _lossesValueList.Add(item);
                }
                // Set after the list is refilled, so the new default is assigned against the fresh
                // choices.
                if (updateProperty)
                    LossesType = lossTypeProp.DisplayedDefaultValue.ToString();

                var SrValues = srProp.RangeValues.Value;
                var lsSr = SrValues.LocalValueList.ToList<string>();
                _srValueList.Clear();
                foreach (var item in lsSr)
                {
                    _srValueList.Add(item);
                }
                if (updateProperty)
                {
                    // Set last, after the Sr list refill, so its validation branch uses the new
                    // first and last entries as limits; if the value changes, the update it would
                    // trigger returns early because of the guard.
                    Sr = srProp.DisplayedDefaultValue.ToString();
                }

                }
                finally
                {
                    // Restore both flags at the end, also when anything above throws, so later
                    // calls to this method run again.
                    isDonePropagation = false;
                    toBeChangeSrLocked = true;
                }
            }
        }
    }

    /// <summary>
    /// Supplies the Insulation choices named by the ItemsSource attribute on that property, read
    /// from the config for that model property.
    /// </summary>
    public class TechItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.Insulation);
        }
    }

    /// <summary>
    /// Supplies the LossesType choices through the same config helper.
    /// </summary>
    public class LossesTypeItemSource : ItemsBaseSource
    {
        public override ItemCollection GetValues()
        {
            return this.GetItemCollection<NetPowerTransformer>(x => x.LossesType);
        }
    }
}
