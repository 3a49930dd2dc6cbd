/*
 * Backs an editor for the project-wide electrical distribution network parameters. The constructor
 * reads each property's current local value, its permitted range, its pick-list entries and its
 * help text through the base helper. Numeric setters refuse text outside the range and show a
 * message instead of storing it. The update command asks for confirmation, copies every bound
 * value into a new ElectricalDistributionNetwork, saves it as the project parameters, writes the
 * project file and raises OnExecuteProjectParameter. The reset command asks for confirmation,
 * loads defaults into a fresh network and pushes them back through the same setters, so the same
 * range checks apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Plugin.ViewModels.EditorModels;
using JaldeMex.EAP.Plugin.Views;
using System.Linq.Expressions;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.ApplicationServices;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    /// <summary>
    /// Each range-checked property pairs a string backing field with a max/min field pair. That
    /// pair must be filled before the property is first assigned, so the constructor calls
    /// GetMaxMinpropertyvalue directly before each such assignment.
    /// </summary>
    class ProjectParameterEditorViewModel : EditorBaseViewModelHelper
    {
        /// <summary>
        /// Upper bound for TargetCosPhi. It stays 0.0 until the constructor fills it, so any
        /// positive value set before then fails value &lt;= max and is reported as too large.
        /// </summary>
        double cosPhiRatedMax;
        /// <summary>
        /// Each lower bound starts at 0.0 and is overwritten through an out argument in the
        /// constructor. The check is exclusive, so a value equal to the minimum is refused.
        /// </summary>
        double cosPhiRatedMin = 0.0;
        double reactivePowerMax;
        double reactivePowerMin = 0.0;
        double defalutAmpTempForAirMax;
        double defalutAmpTempForAirMin = 0.0;
        double defalutAmpTempForGroundMax;
        double defalutAmpTempForGroundMin = 0.0;
        double cableDeltaUMax;
        double cableDeltaUMin = 0.0;
        double passiveLoadDeltaUMax;
        double passiveLoadDeltaUMin = 0.0;
        double motorLoadDeltaUMax;
        double motorLoadDeltaUMin = 0.0;
        double lightingLoadDeltaUMax;
        double lightingLoadDeltaUMin = 0.0;
        double socketLoadDeltaUMax;
        double socketLoadDeltaUMin = 0.0;

        /// <summary>
        /// Created once in the constructor and exposed through read-only properties, so the bound
        /// commands never change for the life of the view model.
        /// </summary>
        private readonly ICommand _updateButtonCommand;
        private readonly ICommand _cancelButtonCommand;
        private readonly ICommand _resetCommand;

        /// <summary>
        /// Raised only after a confirmed update has been saved and the project file written, so
        /// subscribers see the new parameters.
        /// </summary>
        public event ExecuteProjectParameterDelegate OnExecuteProjectParameter;
        public delegate void ExecuteProjectParameterDelegate();

        private string _frequency = string.Empty;
        private string _targetCosPhi = string.Empty;
        private string _reactivePowerForCompensationThreshold = string.Empty;
        private bool _switchgearIsCascadingAllowed = false;
        private string _cablesNeutralPhaseCsaRequested = string.Empty;
        private string _cablesAirAmbientTemperature = string.Empty;
        private string _cablesGroundAmbientTemperature = string.Empty;
        private string _cablesMaxDeltaU = string.Empty;
        private string _cablesSizingCurrentChoice = string.Empty;
        private string _passiveLoadsMaxDeltaU = string.Empty;
        private string _sockectsMaxDeltaU = string.Empty;
        private string _lightingsMaxDeltaU = string.Empty;
        private string _motorsMaxDeltaU = string.Empty;
        /// <summary>
        /// Held as the text "True"/"False" rather than a bool. ExecuteResetCommand sets it back to
        /// "False" at the end of every run.
        /// </summary>
        private string _isResetChked = "False";

        /// <summary>
        /// No range check; the value is expected to come from FrequencyList.
        /// </summary>
        public string Frequency
        {
            get { return _frequency; }
            set
            {
                _frequency = value;
                OnPropertyChanged("Frequency");
            }
        }
        public ObservableCollection<string> FrequencyList { get; set; }
        public string TargetCosPhi
        {
            get { return _targetCosPhi; }
            set
            {
                if (!ValidatingDouble("TargetCosPhi", value))
                    return;
                else if (Convert.ToDouble(value) > cosPhiRatedMin && Convert.ToDouble(value) <= cosPhiRatedMax)
                {
                    _targetCosPhi = value;
                    OnPropertyChanged("TargetCosPhi");
                }
                else
                {
                    // This branch is reached only for out-of-range input, so anything not at or
                    // below the minimum must lie above the maximum.
                    if (Convert.ToDouble(value) <= cosPhiRatedMin)
                        LessThanMessage(cosPhiRatedMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resTargetPF);
                    else
                        GreaterThanMessage(cosPhiRatedMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resTargetPF);
                }
            }
        }
        public string ReactivePowerForCompensationThreshold
        {
            get { return _reactivePowerForCompensationThreshold; }
            set
            {
                // Same exclusive-minimum, inclusive-maximum pattern as TargetCosPhi, bounded by
                // reactivePowerMin and reactivePowerMax. A rejected entry leaves the previous
                // threshold in place.
                if (!ValidatingDouble("ReactivePowerForCompensationThreshold", value))
                    return;
                else if (Convert.ToDouble(value) > reactivePowerMin && Convert.ToDouble(value) <= reactivePowerMax)
                {
                    _reactivePowerForCompensationThreshold = value;
                    OnPropertyChanged("ReactivePowerForCompensationThreshold");
                }
                else
                {
                    if (Convert.ToDouble(value) <= reactivePowerMin)
                        LessThanMessage(reactivePowerMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resReactivePowerThresholdAboveWhichPowerFactorCorrectionIsRequired);
                    else
                        GreaterThanMessage(reactivePowerMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resReactivePowerThresholdAboveWhichPowerFactorCorrectionIsRequired);
                }
            }
        }
        /// <summary>
        /// Kept as a bool here. UpdateEdn turns it into "True"/"False", and the constructor and
        /// reset build it from the Migrate result.
        /// </summary>
        public bool SwitchgearIsCascadingAllowed
        {
            get { return _switchgearIsCascadingAllowed; }
            set
            {
                _switchgearIsCascadingAllowed = value;
                OnPropertyChanged("SwitchgearIsCascadingAllowed");
            }
        }

        /// <summary>
        /// Not range-checked; the choice is expected to come from
        /// CablesNeutralPhaseCsaRequestedList.
        /// </summary>
        public string CablesNeutralPhaseCsaRequested
        {
            get { return _cablesNeutralPhaseCsaRequested; }
            set
            {
                _cablesNeutralPhaseCsaRequested = value;
                OnPropertyChanged("CablesNeutralPhaseCsaRequested");
            }
        }
        /// <summary>
        /// Filled once in the constructor from the active regional entries for the property. An
        /// empty list means the configuration was unavailable or had no active entries.
        /// </summary>
        public ObservableCollection<string> CablesNeutralPhaseCsaRequestedList { get; set; }
        /// <summary>
        /// A plain auto-property: assigning it raises no PropertyChanged, so the reset raises it itself.
        /// </summary>
        public string CablesMaxCsaRequested { get; set; }
        public ObservableCollection<string> CablesMaxCsaRequestedList { get; set; }
        public string CablesAirAmbientTemperature
        {
            get { return _cablesAirAmbientTemperature; }
            set
            {
                // Bounded by defalutAmpTempForAirMin/Max. A value equal to the minimum counts as
                // too low, while a value equal to the maximum is accepted.
                if (!ValidatingDouble("CablesAirAmbientTemperature", value))
                    return;
                else if (Convert.ToDouble(value) > defalutAmpTempForAirMin && Convert.ToDouble(value) <= defalutAmpTempForAirMax)
                {
                    _cablesAirAmbientTemperature = value;
                    OnPropertyChanged("CablesAirAmbientTemperature");
                }
                else
                {
                    if (Convert.ToDouble(value) <= defalutAmpTempForAirMin)
                        LessThanMessage(defalutAmpTempForAirMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resDefaultAmbientAirTemperature);
                    else
                        GreaterThanMessage(defalutAmpTempForAirMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resDefaultAmbientAirTemperature);
                }
            }
        }
        public string CablesGroundAmbientTemperature
        {
            get { return _cablesGroundAmbientTemperature; }
            set
            {
                // Same pattern, bounded by the ground temperature pair filled in the constructor.
                if (!ValidatingDouble("CablesGroundAmbientTemperature", value))
                    return;
                else if (Convert.ToDouble(value) > defalutAmpTempForGroundMin && Convert.ToDouble(value) <= defalutAmpTempForGroundMax)
                {
                    _cablesGroundAmbientTemperature = value;
                    OnPropertyChanged("CablesGroundAmbientTemperature");
                }
                else
                {
                    if (Convert.ToDouble(value) <= defalutAmpTempForGroundMin)
                        LessThanMessage(defalutAmpTempForGroundMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resAmbientTemperatureOfCablesInTheGround);
                    else
                        GreaterThanMessage(defalutAmpTempForGroundMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resAmbientTemperatureOfCablesInTheGround);
                }
            }
        }
        public string CablesMaxDeltaU
        {
            get { return _cablesMaxDeltaU; }
            set
            {
                // Bounded by cableDeltaUMin/Max. For example, with limits 0 and 5, the text "5" is
                // stored but "5.01" triggers GreaterThanMessage.
                if (!ValidatingDouble("CablesMaxDeltaU", value))
                    return;
                else if (Convert.ToDouble(value) > cableDeltaUMin && Convert.ToDouble(value) <= cableDeltaUMax)
                {
                    _cablesMaxDeltaU = value;
                    OnPropertyChanged("CablesMaxDeltaU");
                }
                else
                {
                    if (Convert.ToDouble(value) <= cableDeltaUMin)
                        LessThanMessage(cableDeltaUMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resCablesUMax);
                    else
                        GreaterThanMessage(cableDeltaUMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resCablesUMax);
                }
            }
        }
        /// <summary>
        /// Not validated; the value is expected to come from SizingCurrentChoiceList.
        /// </summary>
        public string CablesSizingCurrentChoice
        {
            get { return _cablesSizingCurrentChoice; }
            set
            {
                _cablesSizingCurrentChoice = value;
                OnPropertyChanged("CablesSizingCurrentChoice");
            }
        }
        public ObservableCollection<string> SizingCurrentChoiceList { get; set; }
        public string PassiveLoadsMaxDeltaU
        {
            get { return _passiveLoadsMaxDeltaU; }
            set
            {
                // Bounded by passiveLoadDeltaUMin/Max; the message is labelled with the
                // generic-load resource text.
                if (!ValidatingDouble("PassiveLoadsMaxDeltaU", value))
                    return;
                else if (Convert.ToDouble(value) > passiveLoadDeltaUMin && Convert.ToDouble(value) <= passiveLoadDeltaUMax)
                {
                    _passiveLoadsMaxDeltaU = value;
                    OnPropertyChanged("PassiveLoadsMaxDeltaU");
                }
                else
                {
                    if (Convert.ToDouble(value) <= passiveLoadDeltaUMin)
                        LessThanMessage(passiveLoadDeltaUMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resGenericLoad);
                    else
                        GreaterThanMessage(passiveLoadDeltaUMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resGenericLoad);
                }
            }
        }
        public string SockectsMaxDeltaU
        {
            get { return _sockectsMaxDeltaU; }
            set
            {
                // ValidatingDouble is given the key SockectsLoadsMaxDeltaU, while change
                // notification uses SockectsMaxDeltaU. A rename must keep each string in step with
                // whatever reads it.
                if (!ValidatingDouble("SockectsLoadsMaxDeltaU", value))
                    return;
                else if (Convert.ToDouble(value) > socketLoadDeltaUMin && Convert.ToDouble(value) <= socketLoadDeltaUMax)
                {
                    _sockectsMaxDeltaU = value;
                    OnPropertyChanged("SockectsMaxDeltaU");
                }
                else
                {
                    if (Convert.ToDouble(value) <= socketLoadDeltaUMin)
                        LessThanMessage(socketLoadDeltaUMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resSocket);
                    else
                        GreaterThanMessage(socketLoadDeltaUMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resSocket);
                }
            }
        }
        public string LightingsMaxDeltaU
        {
            get { return _lightingsMaxDeltaU; }
            set
            {
                // Bounded by the lighting pair. As with the sockets setter, the validation key and
                // the notified property name are different strings.
                if (!ValidatingDouble("LightingsLoadsMaxDeltaU", value))
                    return;
                else if (Convert.ToDouble(value) > lightingLoadDeltaUMin && Convert.ToDouble(value) <= lightingLoadDeltaUMax)
                {
                    _lightingsMaxDeltaU = value;
                    OnPropertyChanged("LightingsMaxDeltaU");
                }
                else
                {
                    if (Convert.ToDouble(value) <= lightingLoadDeltaUMin)
                        LessThanMessage(lightingLoadDeltaUMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resLighting);
                    else
                        GreaterThanMessage(lightingLoadDeltaUMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resLighting);
                }
            }
        }
        public string MotorsMaxDeltaU
        {
            get { return _motorsMaxDeltaU; }
            set
            {
                // Bounded by the motor pair, with the validation key MotorsLoadsMaxDeltaU and
                // notification under MotorsMaxDeltaU.
                if (!ValidatingDouble("MotorsLoadsMaxDeltaU", value))
                    return;
                else if (Convert.ToDouble(value) > motorLoadDeltaUMin && Convert.ToDouble(value) <= motorLoadDeltaUMax)
                {
                    _motorsMaxDeltaU = value;
                    OnPropertyChanged("MotorsMaxDeltaU");
                }
                else
                {
                    if (Convert.ToDouble(value) <= motorLoadDeltaUMin)
                        LessThanMessage(motorLoadDeltaUMin.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resMotor);
                    else
                        GreaterThanMessage(motorLoadDeltaUMax.ToString(), value, JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resMotor);
                }
            }
        }
        /// <summary>
        /// Plain auto-properties assigned once in the constructor. Later assignments would raise no
        /// change notification, so a bound view would not pick them up.
        /// </summary>
        public string SockectsHelpText { get; set; }
        public string CablesMaxDeltaUHelpText { get; set; }
        public string CablesSizingCurrentChoiceHelpText { get; set; }
        public string CablesAirAmbientTemperatureHelpText { get; set; }
        public string CablesGroundAmbientTemperatureHelpText { get; set; }
        public string CablesMaxCsaRequestedHelpText { get; set; }
        public string CablesNeutralPhaseCsaRequestedHelpText { get; set; }
        public string FrequencyHelpText { get; set; }
        public string TargetCosPhiHelpText { get; set; }
        public string SwitchgearIsCascadingAllowedHelpText { get; set; }
        public string PassiveHelpText { get; set; }
        /// <summary>
        /// Bound as text; the reset command always writes "False" here after it finishes, whatever
        /// the user answered.
        /// </summary>
        public string IsResetChked
        {
            get { return _isResetChked; }
            set
            {
                _isResetChked = value;
                OnPropertyChanged("IsResetChked");
            }
        }

        /// <summary>
        /// The base class receives the configuration and the ElectricalDistributionNetwork type,
        /// which the generic lookups below are resolved against.
        /// </summary>
        public ProjectParameterEditorViewModel(NetComponentConfig config)
            : base(config, typeof(ElectricalDistributionNetwork))
        {
            // Commands are wired before any property assignment, so they exist even if an
            // assignment below shows a range message.
            _updateButtonCommand = new DelegateCommand<BaseView>(ExecuteUpdateButtonCommand);
            _cancelButtonCommand = new DelegateCommand<BaseView>(ExecuteCancelButtonCommand);
            _resetCommand = new DelegateCommand<BaseView>(ExecuteResetCommand);

            Frequency = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.Frequency);
            // Bounds are fetched before the matching property is set, because the setter validates
            // against them. If the order were swapped, max would still be 0.0, and a stored 0.95
            // would be rejected as greater than 0. This pattern repeats for every validated
            // property below.
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.TargetCosPhi, out cosPhiRatedMax, out cosPhiRatedMin);
            // The stored value goes through the validating setter. If it falls outside the range
            // just read, a message is shown and the field keeps its initial empty string.
            TargetCosPhi = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.TargetCosPhi);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.ReactivePowerForCompensationThreshold, out reactivePowerMax, out reactivePowerMin);
            ReactivePowerForCompensationThreshold = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.ReactivePowerForCompensationThreshold);
            // Raw stored text for the cascading flag; it is converted before it can be assigned to
            // the bool property.
            string SwitchgearIsCascadingAllowed_Old_Value = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed);
            // A throwaway network is wrapped only to obtain its NetComponent type for
            // PropertyDecorationImplementor.
            SLDElectricalDistributionNetwork sldEdn = new SLDElectricalDistributionNetwork(new ElectricalDistributionNetwork());
            PropertyDecorationImplementor nc = new PropertyDecorationImplementor(sldEdn.NetComponent.GetType());
            // Migrate is asked for the English regional form of the stored value.
            // Convert.ToBoolean then accepts "True" or "False" in any letter case and throws
            // FormatException for any other text.
            string value = nc.Migrate<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed, SwitchgearIsCascadingAllowed_Old_Value, RegionalTypeEnumeration.English).ToString();
            SwitchgearIsCascadingAllowed = Convert.ToBoolean(value);
            CablesNeutralPhaseCsaRequested = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesNeutralPhaseCsaRequested);
            // Assigned directly to an auto-property, so no validation or change notification
            // happens here.
            CablesMaxCsaRequested = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesMaxCsaRequested);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesAirAmbientTemperature, out defalutAmpTempForAirMax, out defalutAmpTempForAirMin);
            CablesAirAmbientTemperature = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesAirAmbientTemperature);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesGroundAmbientTemperature, out defalutAmpTempForGroundMax, out defalutAmpTempForGroundMin);
            CablesGroundAmbientTemperature = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesGroundAmbientTemperature);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesMaxDeltaU, out cableDeltaUMax, out cableDeltaUMin);
            CablesMaxDeltaU = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesMaxDeltaU);
            CablesSizingCurrentChoice = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.CablesSizingCurrentChoice);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.PassiveLoadsMaxDeltaU, out passiveLoadDeltaUMax, out passiveLoadDeltaUMin);
            PassiveLoadsMaxDeltaU = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.PassiveLoadsMaxDeltaU);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.LightingsMaxDeltaU, out lightingLoadDeltaUMax, out lightingLoadDeltaUMin);
            LightingsMaxDeltaU = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.LightingsMaxDeltaU);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.SockectsMaxDeltaU, out socketLoadDeltaUMax, out socketLoadDeltaUMin);
            SockectsMaxDeltaU = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.SockectsMaxDeltaU);
            GetMaxMinpropertyvalue<ElectricalDistributionNetwork>(x => x.MotorsMaxDeltaU, out motorLoadDeltaUMax, out motorLoadDeltaUMin);
            MotorsMaxDeltaU = GetPropertyLocalValue<ElectricalDistributionNetwork>(x => x.MotorsMaxDeltaU);
            // Pick lists are built after the values. Each one holds the active entries returned by
            // GetItemCollections, in the order the configuration lists them.
            FrequencyList = new ObservableCollection<string>(GetItemCollections<ElectricalDistributionNetwork>(x => x.Frequency));
            CablesMaxCsaRequestedList = new ObservableCollection<string>(GetItemCollections<ElectricalDistributionNetwork>(x => x.CablesMaxCsaRequested));
            CablesNeutralPhaseCsaRequestedList = new ObservableCollection<string>(GetItemCollections<ElectricalDistributionNetwork>(x => x.CablesNeutralPhaseCsaRequested));
            SizingCurrentChoiceList = new ObservableCollection<string>(GetItemCollections<ElectricalDistributionNetwork>(x => x.CablesSizingCurrentChoice));
            // Help texts come from the property metadata of ElectricalDistributionNetwork and are
            // read once.
            TargetCosPhiHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.TargetCosPhi);
            FrequencyHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.Frequency);
            SwitchgearIsCascadingAllowedHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed);
            SockectsHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.SockectsMaxDeltaU);
            PassiveHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.PassiveLoadsMaxDeltaU);
            CablesAirAmbientTemperatureHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesAirAmbientTemperature);
            CablesGroundAmbientTemperatureHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesGroundAmbientTemperature);
            CablesMaxCsaRequestedHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesMaxCsaRequested);
            CablesNeutralPhaseCsaRequestedHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesNeutralPhaseCsaRequested);
            CablesMaxDeltaUHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesMaxDeltaU);
            CablesSizingCurrentChoiceHelpText = GetHelpTextpropertyvalue<ElectricalDistributionNetwork>(x => x.CablesSizingCurrentChoice);
        }

        /// <summary>
        /// Formats the out-of-range resource text with the limit, the entered text and the field
        /// label, in that argument order, and passes the result to ShowErrorMessage.
        /// </summary>
        public void LessThanMessage(string minValue, string enteredValue, string propertyName)
        {
            string message;
            message = string.Format(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resValueOutsideAuthorisedRangeTheEnteredValue1IsLessThanThePermissibleLimit, minValue, enteredValue, propertyName);
            ShowErrorMessage(message);
            return;
        }
        /// <summary>
        /// Counterpart of LessThanMessage for the upper limit, using the same argument order.
        /// </summary>
        public void GreaterThanMessage(string maxValue, string enteredValue, string propertyName)
        {
            string message;
            message = string.Format(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resValueOutsideAuthorisedRangeTheEnteredValue1IsGreaterThanThePermissibleLimit, maxValue, enteredValue, propertyName);
            ShowErrorMessage(message);
            return;
        }

        /// <summary>
        /// Confirms, then persists the edited values. The view is closed whether or not the user
        /// confirmed.
        /// </summary>
        private void ExecuteUpdateButtonCommand(BaseView obj)
        {
            // Modal question dialog whose default answer is "Yes". Execution waits here until
            // ShowModalWindow returns.
            CalculationError ce = new CalculationError(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resDoYouwanttoapplythisvaluetoallexistingcomponents, MsgType.Question, true, "Yes");
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(ce);
            // The answer is read from PluginManager.Instance.IsOkToUpdate rather than from the
            // dialog object.
            if (PluginManager.Instance.IsOkToUpdate)
            {
                ce.Close();
                // A fresh network is used, so only the fields that UpdateEdn copies carry the
                // editor's values into the save.
                ElectricalDistributionNetwork edn = new ElectricalDistributionNetwork();
                SLDElectricalDistributionNetwork sldEdn = new SLDElectricalDistributionNetwork(edn);
                UpdateEdn(ref edn);
                sldEdn.SaveProjectParameter(edn);
                // The ProjectParameters returned here is the value stored on the project and
                // written to FullFileName.
                ProjectParameters ProAttribute = sldEdn.SaveProjectParameter(edn);
                ProjectHelper.Instance.Project.ProjectParameters = ProAttribute;
                ProjectHelper.Instance.Save(ProjectHelper.Instance.FullFileName);
                // The null check covers the case where nothing has subscribed to the event.
                if (OnExecuteProjectParameter != null)
                {
                    OnExecuteProjectParameter();
                }
            }
            // A null view argument simply leaves nothing to close.
            if (obj != null) obj.Close();
        }

        private void ExecuteCancelButtonCommand(BaseView obj)
        {
            if (obj != null) obj.Close();
        }

        public ICommand UpdateButtonCommand { get { return _updateButtonCommand; } }
        public ICommand CancelButtonCommand { get { return _cancelButtonCommand; } }
        public ICommand ResetCommand { get { return _resetCommand; } }

        /// <summary>
        /// Reads PluginManager.Instance.CompConfig rather than the configuration given to the
        /// constructor. A null configuration or a null attribute list returns an empty list instead
        /// of throwing.
        /// </summary>
        public List<string> GetItemCollections<TNetComponent>(Expression<Func<TNetComponent, string>> expr)
        {
            List<string> collection = new List<string>();
            NetComponentConfig configs = PluginManager.Instance.CompConfig;
            if (configs == null)
            {
                return collection;
            }
            else if (configs.ElectricalPropertyAttributeList == null)
            {
                return collection;
            }

            RegionalDictionary regionalDictList = configs.GetRangeValues<TNetComponent>(expr);
            foreach (RegionalKeyValue val in regionalDictList.RegionalKeyValueList)
            {
                // Inactive regional entries are skipped. The Local text of each active entry is
                // what the view shows and what the bound property receives.
                if (val.IsActive == true)
                {
                    collection.Add(val.Local);
                }
            }
            return collection;
        }
        /// <summary>
        /// Confirms, then replaces the editor's values with defaults. Nothing is saved here; saving
        /// still needs the update command.
        /// </summary>
        void ExecuteResetCommand(BaseView obj)
        {
            CalculationError ce = new CalculationError(JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resDoYouwanttoresetthevalues, MsgType.Question, true, "Yes");
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(ce);
            if (PluginManager.Instance.IsOkToUpdate)
            {
                ce.Close();
                ElectricalDistributionNetwork edn = new ElectricalDistributionNetwork();
                SLDElectricalDistributionNetwork sldEdn = new SLDElectricalDistributionNetwork(edn);
                // edn is handed to the wrapper before UpdateDefaultValues is called, and
                // ResetDefalutValues then reads its values.
                sldEdn.UpdateDefaultValues();
                ResetDefalutValues(edn);
            }
            // Runs on both answers, so the bound reset flag always returns to "False".
            IsResetChked = "False";
        }
        /// <summary>
        /// Copies every bound value into the network as text; the cascading flag becomes "True" or
        /// "False". A rejected entry never reaches this point, because its setter kept the previous
        /// text.
        /// </summary>
        private void UpdateEdn(ref ElectricalDistributionNetwork edn)
        {
            edn.Frequency = Frequency;
            edn.TargetCosPhi = TargetCosPhi;
            edn.ReactivePowerForCompensationThreshold = ReactivePowerForCompensationThreshold;
            edn.SwitchgearIsCascadingAllowed = SwitchgearIsCascadingAllowed.ToString();
            edn.CablesAirAmbientTemperature = CablesAirAmbientTemperature;
            edn.CablesGroundAmbientTemperature = CablesGroundAmbientTemperature;
            edn.CablesMaxCsaRequested = CablesMaxCsaRequested;
            edn.CablesNeutralPhaseCsaRequested = CablesNeutralPhaseCsaRequested;
            edn.CablesSizingCurrentChoice = CablesSizingCurrentChoice;
            edn.CablesMaxDeltaU = CablesMaxDeltaU;
            edn.MotorsMaxDeltaU = MotorsMaxDeltaU;
            edn.SockectsMaxDeltaU = SockectsMaxDeltaU;
            edn.LightingsMaxDeltaU = LightingsMaxDeltaU;
            edn.PassiveLoadsMaxDeltaU = PassiveLoadsMaxDeltaU;
        }
        /// <summary>
        /// Assigns through the public setters, so range checks and change notifications apply. A
        /// default outside the current bounds shows a message and leaves the old value on screen.
        /// </summary>
        private void ResetDefalutValues(ElectricalDistributionNetwork edn)
        {
            Frequency = edn.Frequency;
            TargetCosPhi = edn.TargetCosPhi;
            ReactivePowerForCompensationThreshold = edn.ReactivePowerForCompensationThreshold;
            LightingsMaxDeltaU = edn.LightingsMaxDeltaU;
            MotorsMaxDeltaU = edn.MotorsMaxDeltaU;
            SockectsMaxDeltaU = edn.SockectsMaxDeltaU;
            PassiveLoadsMaxDeltaU = edn.PassiveLoadsMaxDeltaU;
            CablesAirAmbientTemperature = edn.CablesAirAmbientTemperature;
            CablesGroundAmbientTemperature = edn.CablesGroundAmbientTemperature;
            CablesMaxCsaRequested = edn.CablesMaxCsaRequested;
            OnPropertyChanged("CablesMaxCsaRequested");
            CablesMaxDeltaU = edn.CablesMaxDeltaU;
            CablesNeutralPhaseCsaRequested = edn.CablesNeutralPhaseCsaRequested;
            CablesSizingCurrentChoice = edn.CablesSizingCurrentChoice;
            // Repeats the constructor's regional conversion of the cascading flag, starting from
            // the default network's value instead of the stored project value.
            SLDElectricalDistributionNetwork sldEdn = new SLDElectricalDistributionNetwork(edn);
            PropertyDecorationImplementor nc = new PropertyDecorationImplementor(sldEdn.NetComponent.GetType());
            string value = nc.Migrate<ElectricalDistributionNetwork>(x => x.SwitchgearIsCascadingAllowed, edn.SwitchgearIsCascadingAllowed.ToString(), RegionalTypeEnumeration.English).ToString();
            SwitchgearIsCascadingAllowed = Convert.ToBoolean(value);
        }
    }
}
