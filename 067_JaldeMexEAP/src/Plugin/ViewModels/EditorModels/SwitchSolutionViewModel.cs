/*
 * Editor view model that picks a switch through a chain of eleven catalogue selections, each
 * chosen from a list the calculation service returns for the selections above it. The constructor
 * loads the stored values without querying the service. InitializeAfterConstructor then calls
 * GetEntireCatalouge, which walks the Update...List methods in order from Range down to
 * IcwBreakingTime and creates each option collection. After that first load, a changed selection
 * locks the solution and refreshes the next list in its setter; the next property's reassignment
 * carries the refresh on down the chain. The combo editors read the option collections through
 * GetValueListDelegates, and the collections are refilled in place rather than replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JaldeMex.EAP.Adapter.FunctionalBlockBuilder.Interfaces;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Enumerations;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Utilities;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Puts the "Property" category before the "Solution" category in the property grid; the
    /// PropertyOrder values 3 to 14 below order the solution fields inside it.
    /// </summary>
    [CategoryOrder("Property", 1)]
    [CategoryOrder("Solution", 2)]
    class SwitchSolutionViewModel : SwitchViewModel, IDependableComboEditor
    {
        private NetComponentConfig netSwitchconfig;
        /// <summary>
        /// Option lists, one for each combo property. Each stays null until its Update...List
        /// method first runs. After that the same instance is cleared and refilled, so an editor
        /// that holds the collection keeps seeing the current options and gets change
        /// notifications.
        /// </summary>
        private ObservableCollection<string> _rangeValueList { get; set; }
        private ObservableCollection<string> _switchDesignationValueList { get; set; }
        private ObservableCollection<string> _ratingValueList { get; set; }
        private ObservableCollection<string> _polesValueList { get; set; }
        /// <summary>
        /// These four lists (withdrawable, remote opening, breaking visible, motor mechanism) only
        /// ever hold one entry: the first value the service returns, passed through
        /// Decorator.Migrate toward the Local form.
        /// </summary>
        private ObservableCollection<string> _isWithdrawableValueList { get; set; }
        private ObservableCollection<string> _hasRemoteOpeningValueList { get; set; }
        private ObservableCollection<string> _isBreakingVisibleValueList { get; set; }
        private ObservableCollection<string> _hasMotorMechanismValueList { get; set; }
        private ObservableCollection<string> _icmValueList { get; set; }
        private ObservableCollection<string> _icwValueList { get; set; }
        private ObservableCollection<string> _icwBreakingTimeValueList { get; set; }
        /// <summary>
        /// Backing values start empty. In the setters, an empty previous value is what stops the
        /// first assignment, made in the constructor, from counting as a change and refreshing the
        /// lists below it.
        /// </summary>
        private string _range = string.Empty;
        private string _switchDesignation = string.Empty;
        private string _rating = string.Empty;
        private string _poles = string.Empty;
        private string _isWithdrawable = string.Empty;
        private string _hasRemoteOpening = string.Empty;
        private string _isBreakingVisible = string.Empty;
        private string _hasMotorMechanism = string.Empty;
        private string _icm = string.Empty;
        private string _icw = string.Empty;
        private string _icwBreakingTime = string.Empty;
        /// <summary>
        /// Written by the IsSolutionLocked setter. Every cascading setter sets it back to true, so
        /// any refreshed selection locks the solution.
        /// </summary>
        private bool _isSolutionLocked = false;
        /// <summary>
        /// True except while GetEntireCatalouge runs UpdateRangeList with Poles empty. While it is
        /// false, the first-load branch of each Update method overwrites the selection with the
        /// list's first entry, and the setters ignore plain value changes.
        /// </summary>
        private bool _isCalculationDone = true;
        /// <summary>
        /// Set to true by the first cascading setter, and no line of this class sets it back to
        /// false. From then on the setters from SwitchDesignation to Icw cascade on any assignment,
        /// even one that repeats the current value.
        /// </summary>
        private bool _isValueChanged = false;
        /// <summary>
        /// Text returned by the GetSourceVr interaction. The Update methods send 400 as
        /// InputVoltage when it is empty and Convert.ToInt16 of it otherwise, so non-numeric text
        /// throws FormatException and values outside the Int16 range throw OverflowException.
        /// </summary>
        private string vrValue = string.Empty;
        /// <summary>
        /// Fetched lazily by the setters. If PluginManager returns null, that setter skips the
        /// refresh and the next setter tries again.
        /// </summary>
        private ICalculationService calcService = null;

        /// <summary>
        /// Loads each stored NetSwitch value through its setter. Every previous value is empty and
        /// _isValueChanged is false, so none of these assignments reaches the calculation service.
        /// </summary>
        public SwitchSolutionViewModel(NetComponentConfig config) : base(config)
        {
            netSwitchconfig = config;
            Range = GetPropertyLocalValue<NetSwitch>(x => x.Range);
            SwitchDesignation = GetPropertyLocalValue<NetSwitch>(x => x.SwitchDesignation);
            Rating = GetPropertyLocalValue<NetSwitch>(x => x.Rating);
            Poles = GetPropertyLocalValue<NetSwitch>(x => x.Poles);
            IsWithdrawable = GetPropertyLocalValue<NetSwitch>(x => x.IsWithdrawable);
            HasRemoteOpening = GetPropertyLocalValue<NetSwitch>(x => x.HasRemoteOpening);
            IsBreakingVisible = GetPropertyLocalValue<NetSwitch>(x => x.IsBreakingVisible);
            HasMotorMechanism = GetPropertyLocalValue<NetSwitch>(x => x.HasMotorMechanism);
            Icm = GetPropertyLocalValue<NetSwitch>(x => x.Icm);
            Icw = GetPropertyLocalValue<NetSwitch>(x => x.Icw);
            IcwBreakingTime = GetPropertyLocalValue<NetSwitch>(x => x.IcwBreakingTime);
            // Read after Icm so that the unlock check in the IsSolutionLocked setter sees the
            // loaded Icm. bool.Parse accepts only "True" or "False" in any letter case and throws
            // on other text.
            IsSolutionLocked = bool.Parse(GetPropertyLocalValue<NetSwitch>(x => x.IsSolutionLocked));
            // Read last. Nothing earlier in the constructor uses it, because no list update runs
            // during construction.
            vrValue = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
        }

        /// <summary>
        /// The catalogue load waits until the base initialisation has run, and it runs once the
        /// stored values and vrValue are in place.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            GetEntireCatalouge(); 
        }

        /// <summary>
        /// Setting it to true only stores the value and notifies. Setting it to false while Icm
        /// holds the string "0" also empties Rating and Icm and raises SwitchToSwitchDataView.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [DisplayName("Lock the Solution?")]
        [PropertyOrder(3)]
        public bool IsSolutionLocked
        {
            get { return _isSolutionLocked; }
            set
            {
                _isSolutionLocked = value;
                OnPropertyChanged("IsSolutionLocked");
                if (!_isSolutionLocked && Icm == "0")
                {
                    // Rating and Icm each check that their new value is non-empty before
                    // cascading, so clearing them here triggers no list refresh or service call.
                    ClearSolutionValues();
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToSwitchDataView);
                }
            }
        }

        /// <summary>
        /// First link of the chain. Its options come from UpdateRangeList, and a changed value
        /// refreshes the designation list.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(4)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Range
        {
            get { return _range; }
            set
            {
                bool isRangeChanged = false;
                // Unlike the setters further down, there is no _isValueChanged clause here.
                // Assigning the current Range again never cascades, and neither does the first
                // fill from an empty value, nor any change made while _isCalculationDone is false.
                if (_range != value && !string.IsNullOrEmpty(_range) && _isCalculationDone)
                {
                    isRangeChanged = true;
                }
                _range = value;
                OnPropertyChanged("Range");
                if (isRangeChanged)
                {
                    // Lock the solution and mark that a user-driven refresh is under way. The flag
                    // makes every later setter in the chain cascade even when it keeps its value.
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        // A fresh request with only regulation area and language.
                        // UpdateSwitchDesignationList adds the current Range and the input voltage
                        // before the service call.
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        // Example: Range changes from "Y" to "X". The designation list is
                        // refetched for "X", and SwitchDesignation becomes the old value if it is
                        // still offered or the first entry if not. That assignment cascades, and
                        // so on down to IcwBreakingTime: ten service calls for one edit if every
                        // value stays non-empty.
                        UpdateSwitchDesignationList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Second link. It cascades into UpdateRatingList, which sends the current Range and
        /// SwitchDesignation.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(5)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string SwitchDesignation
        {
            get { return _switchDesignation; }
            set
            {
                bool isSwitchDesignationChanged = false;
                // The _isValueChanged clause is how a refresh from above continues. When an Update
                // method reassigns this property, even to an unchanged value, the setter passes
                // the refresh on.
                if (((_switchDesignation != value) && !string.IsNullOrEmpty(_switchDesignation) && _isCalculationDone) || _isValueChanged == true)
                {
                    isSwitchDesignationChanged = true;
                }
                _switchDesignation = value;
                OnPropertyChanged("SwitchDesignation");
                if (isSwitchDesignationChanged)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateRatingList(param, calcService);
                    }
                }
            }
        }

        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(6)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Rating
        {
            get { return _rating; }
            set
            {
                bool isRatingChanged = false;
                if (((_rating != value) && !string.IsNullOrEmpty(_rating) && _isCalculationDone) || _isValueChanged == true)
                {
                    isRatingChanged = true;
                }
                _rating = value;
                OnPropertyChanged("Rating");
                if (isRatingChanged && !string.IsNullOrEmpty(_rating))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdatePolesList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Fourth link. It cascades into UpdateIsWithdrawableList, which sends Poles converted with
        /// Convert.ToInt16.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(7)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Poles
        {
            get { return _poles; }
            set
            {
                bool isPolesChanged = false;
                if (((_poles != value) && !string.IsNullOrEmpty(_poles) && _isCalculationDone) || _isValueChanged == true)
                {
                    isPolesChanged = true;
                 }
                _poles = value;
                OnPropertyChanged("Poles");
                if (isPolesChanged)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateIsWithdrawableList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the Local form produced by Decorator.Migrate. The Update methods further down
        /// migrate it back to Native before sending it to the service.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(8)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string IsWithdrawable
        {
            get { return _isWithdrawable; }
            set
            {
                bool isWtihDrawableChanged = false;
                if (((_isWithdrawable != value) && !string.IsNullOrEmpty(_isWithdrawable) && _isCalculationDone) || _isValueChanged == true)
                {
                    isWtihDrawableChanged = true;
                }
                _isWithdrawable = value;
                OnPropertyChanged("IsWithdrawable");
                // Refreshes the remote opening list, whose request carries Range,
                // SwitchDesignation, Rating, Poles and this value.
                if (isWtihDrawableChanged)
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateHasRemoteOpeningList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the Local form. It cascades into UpdateIsBreakingVisibleList only when the new
        /// value is non-empty.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(9)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string HasRemoteOpening
        {
            get { return _hasRemoteOpening; }
            set
            {
                bool isRemoteOpeningChanged = false;
                if (((_hasRemoteOpening != value) && !string.IsNullOrEmpty(_hasRemoteOpening) && _isCalculationDone) || _isValueChanged == true)
                {
                    isRemoteOpeningChanged = true;
                }
                _hasRemoteOpening = value;
                OnPropertyChanged("HasRemoteOpening");
                if (isRemoteOpeningChanged && !string.IsNullOrEmpty(_hasRemoteOpening))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateIsBreakingVisibleList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the Local form. It cascades into UpdateHasMotorMechanismList only when the new
        /// value is non-empty.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(10)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string IsBreakingVisible
        {
            get { return _isBreakingVisible; }
            set
            {
                bool isBreakingVisibleChanged = false;
                if (((_isBreakingVisible != value) && !string.IsNullOrEmpty(_isBreakingVisible) && _isCalculationDone) || _isValueChanged == true)
                {
                    isBreakingVisibleChanged = true;
                }
                _isBreakingVisible = value;
                OnPropertyChanged("IsBreakingVisible");
                if (isBreakingVisibleChanged && !string.IsNullOrEmpty(_isBreakingVisible))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateHasMotorMechanismList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the Local form. A non-empty change refreshes the Icm list, which needs all the
        /// selections above it.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(11)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string HasMotorMechanism
        {
            get { return _hasMotorMechanism; }
            set
            {
                bool isMotorMechanismChanged = false;
                if (((_hasMotorMechanism != value) && !string.IsNullOrEmpty(_hasMotorMechanism) && _isCalculationDone) || _isValueChanged == true)
                {
                    isMotorMechanismChanged = true;
                }
                _hasMotorMechanism = value;
                OnPropertyChanged("HasMotorMechanism");
                if (isMotorMechanismChanged && !string.IsNullOrEmpty(_hasMotorMechanism))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateIcmList(param, calcService);
                    }
                }
            }
        }

        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(12)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Icm
        {
            get { return _icm; }
            set
            {
                bool isIcmChanged = false;
                if ((((_icm != value) && !string.IsNullOrEmpty(_icm) && _isCalculationDone)) || _isValueChanged == true)
                {
                    isIcmChanged = true;
                }
                _icm = value;
                OnPropertyChanged("Icm");
                if (isIcmChanged && !string.IsNullOrEmpty(_icm))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateIcwList(param, calcService);
                    }
                }
            }
        }

        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(13)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string Icw
        {
            get { return _icw; }
            set
            {
                bool isIcwChanged = false;
                if (((_icw != value) && !string.IsNullOrEmpty(_icw) && _isCalculationDone) || _isValueChanged == true)
                {
                    isIcwChanged = true;
                }
                _icw = value;
                OnPropertyChanged("Icw");
                if (isIcwChanged && !string.IsNullOrEmpty(_icw))
                {
                    IsSolutionLocked = true;
                    _isValueChanged = true;
                    if (calcService == null)
                    {
                        calcService = PluginManager.Instance.GetCalculationService();
                    }
                    if (calcService != null)
                    {
                        SwitchSolutionConfig param = new SwitchSolutionConfig();
                        param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                        param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                        UpdateIcwBreakingTimeList(param, calcService);
                    }
                }
            }
        }

        /// <summary>
        /// End of the chain. The setter only stores and notifies, so a refresh stops here.
        /// </summary>
        [System.ComponentModel.Category("Solution")]
        [PropertyOrder(14)]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string IcwBreakingTime
        {
            get { return _icwBreakingTime; }
            set
            {
                _icwBreakingTime = value;
                OnPropertyChanged("IcwBreakingTime");
            }
        }

        /// <summary>
        /// Sends a request with only regulation area and language, and no list kind or selections.
        /// A null service makes it a no-op.
        /// </summary>
        public void GetSwitchSolutionValues()
        {
            SwitchSolutionConfig param = new SwitchSolutionConfig();
            param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
            param.Language = PluginManager.Instance.GetApplicationCulture().Name;
            ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                calcService.GetSwitchSolutionValues(param);
            }
        }

        /// <summary>
        /// First full load of every option list. It uses its own service lookup rather than the
        /// lazily filled field.
        /// </summary>
        public override void GetEntireCatalouge(bool refreshValues = false)
        {
            ICalculationService calcService = PluginManager.Instance.GetCalculationService();
            if (calcService != null)
            {
                SwitchSolutionConfig param = new SwitchSolutionConfig();
                param.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                param.Language = PluginManager.Instance.GetApplicationCulture().Name;
                // The same voltage rule as in the Update methods: 400 when vrValue is empty,
                // otherwise its Int16 value.
                if (string.IsNullOrEmpty(vrValue))
                {
                    param.InputVoltage = 400;
                }
                else
                {
                    param.InputVoltage = Convert.ToInt16(vrValue);
                }
                // An empty Poles is taken to mean there is no stored calculation. While
                // _isCalculationDone is false, each first-load branch replaces the selections with
                // the first entry of each list.
                if (string.IsNullOrEmpty(Poles))
                {
                    _isCalculationDone = false;
                }
                // On the first call every list is null, so each Update method creates its list and
                // calls the next one directly. That is eleven service calls sharing one request
                // object, which collects the selections as it goes down.
                UpdateRangeList(param, calcService);
                // Restored before returning, so edits made afterwards count as real changes in the
                // setters.
                _isCalculationDone = true;
            }
        }

        /// <summary>
        /// Fetches the range list. This method and each of the ones below first write its own list
        /// kind into the shared request; earlier kinds and selections left in it are overwritten or
        /// kept.
        /// </summary>
        internal void UpdateRangeList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.RangesList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeRangeValue = calcService.GetSwitchSolutionValues(param);
            List<string> rangeValue = new List<string>(nativeRangeValue);
            // First-load branch. It fills the new list and continues the chain by a direct call,
            // because the setter does not cascade while _isValueChanged is false.
            if (_rangeValueList == null)
            {
                _rangeValueList = new ObservableCollection<string>(rangeValue);

                // RangeValueList[0] is set only if calculation has not done
                // otherwise Range property will have the user selected value
                if (!_isCalculationDone)
                    Range = rangeValue[0];
                UpdateSwitchDesignationList(param, calcService);
            }
            else
            {
                // Later calls refill the existing collection instead of replacing it, so bound
                // editors keep their reference.
                _rangeValueList.Clear();
                foreach (string range in rangeValue)
                {
                    _rangeValueList.Add(range);
                }
                // The current Range is kept if it is still offered; otherwise it becomes the first
                // entry. An empty result throws ArgumentOutOfRangeException at rangeValue[0].
                // Keeping the same value does not cascade, so the lists below are then left as
                // they are.
                if (!string.IsNullOrEmpty(Range) && rangeValue.Contains(Range))
                {
                    int index = rangeValue.FindIndex(x => x == Range);
                    Range = rangeValue[index];
                }
                else
                {
                    Range = rangeValue[0];
                }
            }
        }

        /// <summary>
        /// Requests the designations for the current Range. On later calls the chain goes on only
        /// through the SwitchDesignation setter.
        /// </summary>
        internal void UpdateSwitchDesignationList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.DesignationList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeSwdValue = calcService.GetSwitchSolutionValues(param);
            List<string> swdValue = new List<string>(nativeSwdValue);
            if (_switchDesignationValueList == null)
            {
                _switchDesignationValueList = new ObservableCollection<string>(swdValue);

                // SwitchDesignationValueList[0] is set only if calculation has not done
                // otherwise SwitchDesignation property will have the user selected value
                if (!_isCalculationDone)
                    SwitchDesignation = swdValue[0];
                UpdateRatingList(param, calcService);
            }
            else
            {
                _switchDesignationValueList.Clear();
                foreach (string swd in swdValue)
                {
                    _switchDesignationValueList.Add(swd);
                }
                // Example: current "D2" with the returned list ["D1","D2"]: index 1 is found and
                // "D2" is assigned again. With _isValueChanged true, that repeated assignment
                // still refreshes the rating list.
                if (!string.IsNullOrEmpty(SwitchDesignation) && swdValue.Contains(SwitchDesignation))
                {
                    int index = swdValue.FindIndex(x => x == SwitchDesignation);
                    SwitchDesignation = swdValue[index];
                }
                else
                {
                    SwitchDesignation = swdValue[0];
                }
            }
        }

        /// <summary>
        /// Sends Range and SwitchDesignation and fetches the ratings offered for them.
        /// </summary>
        internal void UpdateRatingList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.RatingList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeRatingValue = calcService.GetSwitchSolutionValues(param);
            List<string> ratingValue = new List<string>(nativeRatingValue);
            if (_ratingValueList == null)
            {
                _ratingValueList = new ObservableCollection<string>(ratingValue);

                // RatingValueList[0] is set only if calculation has not done
                // otherwise Rating property will have the user selected value
                if (!_isCalculationDone)
                    Rating = ratingValue[0];
                UpdatePolesList(param, calcService);
            }
            else
            {
                _ratingValueList.Clear();
                foreach (string rating in ratingValue)
                {
                    _ratingValueList.Add(rating);
                }
                // Keeps the current rating if it is still offered, otherwise takes the first one.
                // The assignment triggers UpdatePolesList through the setter when the cascade
                // conditions hold.
                if (!string.IsNullOrEmpty(Rating) && ratingValue.Contains(Rating))
                {
                    int index = ratingValue.FindIndex(x => x == Rating);
                    Rating = ratingValue[index];
                }
                else
                {
                    Rating = ratingValue[0];
                }
            }
        }

        internal void UpdatePolesList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.PolesList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativePolesValue = calcService.GetSwitchSolutionValues(param);
            List<string> polesValue = new List<string>(nativePolesValue);
            if (_polesValueList == null)
            {
                _polesValueList = new ObservableCollection<string>(polesValue);

                // PolesValueList[0] is set only if calculation has not done
                // otherwise Poles property will have the user selected value
                if (!_isCalculationDone)
                    Poles = polesValue[0];
                UpdateIsWithdrawableList(param, calcService);
            }
            else
            {
                _polesValueList.Clear();
                foreach (string pole in polesValue)
                {
                    _polesValueList.Add(pole);
                }
                if (!string.IsNullOrEmpty(Poles) && polesValue.Contains(Poles))
                {
                    int index = polesValue.FindIndex(x => x == Poles);
                    Poles = polesValue[index];
                }
                else
                {
                    Poles = polesValue[0];
                }
            }
        }

        /// <summary>
        /// Adds Poles as an Int16 and asks for the withdrawal options.
        /// </summary>
        internal void UpdateIsWithdrawableList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.WithdrawalList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeIsWtdValue = calcService.GetSwitchSolutionValues(param);
            List<string> tempIsWtdValueList = new List<string>();
            // Only the first returned value is used, converted to the Local form, so the option
            // list always has exactly one entry. An empty service result fails at
            // nativeIsWtdValue[0].
            tempIsWtdValueList.Add(Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, nativeIsWtdValue[0], RegionalTypeEnumeration.Local));
            List<string> isWtdValue = new List<string>(tempIsWtdValueList);
            // Besides the no-calculation case, the first-load branch also fills IsWithdrawable
            // when it is empty, so a stored calculation missing this value still gets one.
            if (_isWithdrawableValueList == null)
            {
                _isWithdrawableValueList = new ObservableCollection<string>(isWtdValue);

                // IsWithdrawableValueList[0] is set only if calculation has not done
                // otherwise IsWithdrawable property will have the user selected value
                if (!_isCalculationDone || string.IsNullOrEmpty(IsWithdrawable))
                    IsWithdrawable = isWtdValue[0];
                UpdateHasRemoteOpeningList(param, calcService);
            }
            else
            {
                _isWithdrawableValueList.Clear();
                foreach (string isWtd in isWtdValue)
                {
                    _isWithdrawableValueList.Add(isWtd);
                }
                if (!string.IsNullOrEmpty(IsWithdrawable) && isWtdValue.Contains(IsWithdrawable))
                {
                    int index = isWtdValue.FindIndex(x => x == IsWithdrawable);
                    IsWithdrawable = isWtdValue[index];
                }
                else
                {
                    IsWithdrawable = isWtdValue[0];
                }
            }
        }

        /// <summary>
        /// Sends the withdrawal choice back in Native form along with the earlier selections, and
        /// reads the single remote opening option.
        /// </summary>
        internal void UpdateHasRemoteOpeningList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            // Converts the stored Local text back to the Native form that the service request
            // expects.
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.RemoteOpeningList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeHROValue = calcService.GetSwitchSolutionValues(param);
            List<string> tempHROValueList = new List<string>();
            // As with withdrawal, only the first service value is kept, in Local form.
            tempHROValueList.Add(Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, nativeHROValue[0], RegionalTypeEnumeration.Local));
            List<string> hroValue = new List<string>(tempHROValueList);
            if (_hasRemoteOpeningValueList == null)
            {
                _hasRemoteOpeningValueList = new ObservableCollection<string>(hroValue);

                // HasRemoteOpeningValueList[0] is set only if calculation has not done
                // otherwise HasRemoteOpening property will have the user selected value
                if (!_isCalculationDone || string.IsNullOrEmpty(HasRemoteOpening))
                    HasRemoteOpening = hroValue[0];
                UpdateIsBreakingVisibleList(param, calcService);
            }
            else
            {
                _hasRemoteOpeningValueList.Clear();
                foreach (string hro in hroValue)
                {
                    _hasRemoteOpeningValueList.Add(hro);
                }
                if (!string.IsNullOrEmpty(HasRemoteOpening) && hroValue.Contains(HasRemoteOpening))
                {
                    int index = hroValue.FindIndex(x => x == HasRemoteOpening);
                    HasRemoteOpening = hroValue[index];
                }
                else
                {
                    HasRemoteOpening = hroValue[0];
                }
            }
        }

        /// <summary>
        /// Adds the Native remote opening value and fetches the single breaking visibility option.
        /// </summary>
        internal void UpdateIsBreakingVisibleList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.HasRemoteOpening = Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, HasRemoteOpening, RegionalTypeEnumeration.Native);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.BreakVisibilityList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeIBVValue = calcService.GetSwitchSolutionValues(param);
            List<string> tempIBVValueList = new List<string>();
            tempIBVValueList.Add(Decorator.Migrate<NetSwitch>(c => c.IsBreakingVisible, nativeIBVValue[0], RegionalTypeEnumeration.Local));
            List<string> ibvValue = new List<string>(tempIBVValueList);
            if (_isBreakingVisibleValueList == null)
            {
                _isBreakingVisibleValueList = new ObservableCollection<string>(ibvValue);

                // IsBreakingVisibleValueList[0] is set only if calculation has not done
                // otherwise IsBreakingVisible property will have the user selected value
                if (!_isCalculationDone || string.IsNullOrEmpty(IsBreakingVisible))
                    IsBreakingVisible = ibvValue[0];
                UpdateHasMotorMechanismList(param, calcService);
            }
            else
            {
                _isBreakingVisibleValueList.Clear();
                foreach (string ibv in ibvValue)
                {
                    _isBreakingVisibleValueList.Add(ibv);
                }
                if (!string.IsNullOrEmpty(IsBreakingVisible) && ibvValue.Contains(IsBreakingVisible))
                {
                    int index = ibvValue.FindIndex(x => x == IsBreakingVisible);
                    IsBreakingVisible = ibvValue[index];
                }
                else
                {
                    IsBreakingVisible = ibvValue[0];
                }
            }
        }

        /// <summary>
        /// Adds the Native breaking visibility value and fetches the single motor mechanism option.
        /// </summary>
        internal void UpdateHasMotorMechanismList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.HasRemoteOpening = Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, HasRemoteOpening, RegionalTypeEnumeration.Native);
            param.IsBreakingVisible = Decorator.Migrate<NetSwitch>(c => c.IsBreakingVisible, IsBreakingVisible, RegionalTypeEnumeration.Native);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.MotorMechanismList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeHMMValue = calcService.GetSwitchSolutionValues(param);
            List<string> tempHMMValueList = new List<string>();
            tempHMMValueList.Add(Decorator.Migrate<NetSwitch>(c => c.HasMotorMechanism, nativeHMMValue[0], RegionalTypeEnumeration.Local));
            List<string> hmMValue = new List<string>(tempHMMValueList);
            if (_hasMotorMechanismValueList == null)
            {
                _hasMotorMechanismValueList = new ObservableCollection<string>(hmMValue);

                // HasMotorMechanismValueList[0] is set only if calculation has not done
                // otherwise HasMotorMechanism property will have the user selected value
                if (!_isCalculationDone || string.IsNullOrEmpty(HasMotorMechanism))
                    HasMotorMechanism = hmMValue[0];
                UpdateIcmList(param, calcService);
            }
            else
            {
                _hasMotorMechanismValueList.Clear();
                foreach (string hmm in hmMValue)
                {
                    _hasMotorMechanismValueList.Add(hmm);
                }
                if (!string.IsNullOrEmpty(HasMotorMechanism) && hmMValue.Contains(HasMotorMechanism))
                {
                    int index = hmMValue.FindIndex(x => x == HasMotorMechanism);
                    HasMotorMechanism = hmMValue[index];
                }
                else
                {
                    HasMotorMechanism = hmMValue[0];
                }
            }
        }

        /// <summary>
        /// Sends all eight selections above and fetches the Icm list, which may hold several
        /// values.
        /// </summary>
        internal void UpdateIcmList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.HasRemoteOpening = Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, HasRemoteOpening, RegionalTypeEnumeration.Native);
            param.IsBreakingVisible = Decorator.Migrate<NetSwitch>(c => c.IsBreakingVisible, IsBreakingVisible, RegionalTypeEnumeration.Native);
            param.HasMotorMechanism = Decorator.Migrate<NetSwitch>(c => c.HasMotorMechanism, HasMotorMechanism, RegionalTypeEnumeration.Native);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.IcmList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400; 
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeIcmValue = calcService.GetSwitchSolutionValues(param);
            List<string> icmValue = new List<string>(nativeIcmValue);
            if (_icmValueList == null)
            {
                _icmValueList = new ObservableCollection<string>(icmValue);

                // IcmValueList[0] is set only if calculation has not done
                // otherwise Icm property will have the user selected value
                if (!_isCalculationDone)
                    Icm = icmValue[0];
                UpdateIcwList(param, calcService);
            }
            else
            {
                _icmValueList.Clear();
                foreach (string icm in icmValue)
                {
                    _icmValueList.Add(icm);
                }
                if (!string.IsNullOrEmpty(Icm) && icmValue.Contains(Icm))
                {
                    int index = icmValue.FindIndex(x => x == Icm);
                    Icm = icmValue[index];
                }
                else
                {
                    Icm = icmValue[0];
                }
            }
        }

        /// <summary>
        /// Adds Icm as a double and fetches the Icw options.
        /// </summary>
        internal void UpdateIcwList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.HasRemoteOpening = Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, HasRemoteOpening, RegionalTypeEnumeration.Native);
            param.IsBreakingVisible = Decorator.Migrate<NetSwitch>(c => c.IsBreakingVisible, IsBreakingVisible, RegionalTypeEnumeration.Native);
            param.HasMotorMechanism = Decorator.Migrate<NetSwitch>(c => c.HasMotorMechanism, HasMotorMechanism, RegionalTypeEnumeration.Native);
            param.Icm = Convert.ToDouble(Icm);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.IcwList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeIcwValue = calcService.GetSwitchSolutionValues(param);
            List<string> icwValue = new List<string>(nativeIcwValue);
            if (_icwValueList == null)
            {
                _icwValueList = new ObservableCollection<string>(icwValue);

                // IcwValueList[0] is set only if calculation has not done
                // otherwise Icw property will have the user selected value
                if (!_isCalculationDone)
                    Icw = icwValue[0];
                UpdateIcwBreakingTimeList(param, calcService);
            }
            else
            {
                _icwValueList.Clear();
                foreach (string icw in icwValue)
                {
                    _icwValueList.Add(icw);
                }
                if (!string.IsNullOrEmpty(Icw) && icwValue.Contains(Icw))
                {
                    int index = icwValue.FindIndex(x => x == Icw);
                    Icw = icwValue[index];
                }
                else
                {
                    Icw = icwValue[0];
                }
            }
        }

        /// <summary>
        /// Last list. It adds Icw as a double and fetches the breaking times. No further Update
        /// method follows, in either branch.
        /// </summary>
        internal void UpdateIcwBreakingTimeList(SwitchSolutionConfig param, ICalculationService calcService)
        {
            param.Range = Range;
            param.SwitchDesignation = SwitchDesignation;
            param.Rating = Convert.ToDouble(Rating);
            param.Poles = Convert.ToInt16(Poles);
            param.IsWithdrawable = Decorator.Migrate<NetSwitch>(c => c.IsWithdrawable, IsWithdrawable, RegionalTypeEnumeration.Native);
            param.HasRemoteOpening = Decorator.Migrate<NetSwitch>(c => c.HasRemoteOpening, HasRemoteOpening, RegionalTypeEnumeration.Native);
            param.IsBreakingVisible = Decorator.Migrate<NetSwitch>(c => c.IsBreakingVisible, IsBreakingVisible, RegionalTypeEnumeration.Native);
            param.HasMotorMechanism = Decorator.Migrate<NetSwitch>(c => c.HasMotorMechanism, HasMotorMechanism, RegionalTypeEnumeration.Native);
            param.Icm = Convert.ToDouble(Icm);
            param.Icw = Convert.ToDouble(Icw);
            param.GetSwitchValuesEnum = GetSwitchValuesEnumType.IcwBreakingTimeList.ToString();
            if (string.IsNullOrEmpty(vrValue))
            {
                param.InputVoltage = 400;
            }
            else
            {
                param.InputVoltage = Convert.ToInt16(vrValue);
            }
            var nativeIcwBTValue = calcService.GetSwitchSolutionValues(param);
            List<string> icwBTValue = new List<string>(nativeIcwBTValue);
            if (_icwBreakingTimeValueList == null)
            {
                _icwBreakingTimeValueList = new ObservableCollection<string>(icwBTValue);

                // IcwBreakingTimeValueList[0] is set only if calculation has not done
                // otherwise IcwBreakingTime property will have the user selected value
                if (!_isCalculationDone || string.IsNullOrEmpty(IcwBreakingTime))
                    IcwBreakingTime = icwBTValue[0];
            }
            else
            {
                _icwBreakingTimeValueList.Clear();
                foreach (string icwBT in icwBTValue)
                {
                    _icwBreakingTimeValueList.Add(icwBT);
                }
                // Keeps the current breaking time if it is still offered, otherwise takes the
                // first one. Its setter does not cascade, so the refresh ends here.
                if (!string.IsNullOrEmpty(IcwBreakingTime) && icwBTValue.Contains(IcwBreakingTime))
                {
                    int index = icwBTValue.FindIndex(x => x == IcwBreakingTime);
                    IcwBreakingTime = icwBTValue[index];
                }
                else
                {
                    IcwBreakingTime = icwBTValue[0];
                }
            }
        }

        /// <summary>
        /// Used when the solution is unlocked with Icm equal to "0". Both setters get an empty
        /// value, which their non-empty checks keep from cascading.
        /// </summary>
        internal void ClearSolutionValues()
        {
            Rating = string.Empty;
            Icm = string.Empty;
        }

        /// <summary>
        /// Maps each NetSwitch property name from GetPropName to a getter, so the combo editor
        /// reads the collection at the moment it needs it. Dictionary.Add would throw if two names
        /// came out the same.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            var result = new Dictionary<string, Func<ObservableCollection<string>>>(); result.Add(GetPropName<NetSwitch>(x => x.Range), GetRangeValueList);
            result.Add(GetPropName<NetSwitch>(x => x.SwitchDesignation), GetSwitchDesignationValueList);
            result.Add(GetPropName<NetSwitch>(x => x.Rating), GetRatingValueList);
            result.Add(GetPropName<NetSwitch>(x => x.Poles), GetPolesValueList);
            result.Add(GetPropName<NetSwitch>(x => x.IsWithdrawable), GetIsWithdrawableValueList);
            result.Add(GetPropName<NetSwitch>(x => x.HasRemoteOpening), GetHasRemoteOpeningValueList);
            result.Add(GetPropName<NetSwitch>(x => x.IsBreakingVisible), GetIsBreakingVisibleValueList);
            result.Add(GetPropName<NetSwitch>(x => x.HasMotorMechanism), GetHasMotorMechanismValueList);
            result.Add(GetPropName<NetSwitch>(x => x.Icm), GetIcmValueList);
            result.Add(GetPropName<NetSwitch>(x => x.Icw), GetIcwValueList);
            result.Add(GetPropName<NetSwitch>(x => x.IcwBreakingTime), GetIcwBreakingTimeValueList);
            return result;
        }

        /// <summary>
        /// These getters return null until GetEntireCatalouge has created the lists, and stay null
        /// if no calculation service was available.
        /// </summary>
        public ObservableCollection<string> GetRangeValueList()
        {
            return _rangeValueList;
        }
        public ObservableCollection<string> GetSwitchDesignationValueList()
        {
            return _switchDesignationValueList;
        }
        public ObservableCollection<string> GetRatingValueList()
        {
            return _ratingValueList;
        }
        public ObservableCollection<string> GetPolesValueList()
        {
            return _polesValueList;
        }
        public ObservableCollection<string> GetIsWithdrawableValueList()
        {
            return _isWithdrawableValueList;
        }
        public ObservableCollection<string> GetHasRemoteOpeningValueList()
        {
            return _hasRemoteOpeningValueList;
        }
        public ObservableCollection<string> GetIsBreakingVisibleValueList()
        {
            return _isBreakingVisibleValueList;
        }
        public ObservableCollection<string> GetHasMotorMechanismValueList()
        {
            return _hasMotorMechanismValueList;
        }
        public ObservableCollection<string> GetIcmValueList()
        {
            return _icmValueList;
        }
        public ObservableCollection<string> GetIcwValueList()
        {
            return _icwValueList;
        }
        public ObservableCollection<string> GetIcwBreakingTimeValueList()
        {
            return _icwBreakingTimeValueList;
        }

    }
}
