/*
 * Lets a property grid edit a cable's conductor solution. The editable values are the composition
 * and, for the phase, neutral, PE and PEN conductors, the count and the cross-section area, each
 * picked from a list of allowed strings. The constructor loads the stored values while
 * _calculationDone is false, so no setter reacts yet. InitializeAfterConstructor runs
 * GetEntireCatalouge once and only then sets _calculationDone, which arms the setters.
 * GetEntireCatalouge turns the current choices into internal form and gets a PropertyContainer of
 * allowed ranges and defaults from ComponentPropertyManager; the Fill methods then copy those
 * ranges into observable lists and move each current value onto an allowed one. Once armed, a
 * phase change reruns part of the catalogue, most changes lock the solution, and a composition
 * change may switch PEConductorType or raise SwitchToCableSolutionView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.CalculationServiceReference;
using JaldeMex.EAP.Plugin.Helpers;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// The CategoryOrder attributes fix the order of grid categories by their exact names. A
    /// property joins an ordered slot only when its Category text equals one of these names. The
    /// class implements IDependableComboEditor, and its per-property value lists are handed out
    /// through GetValueListDelegates.
    /// </summary>
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Composition", 1)]
    [CategoryOrder("Phase Solution", 2)]
    [CategoryOrder("Neutral Solution", 3)]
    [CategoryOrder("PE Solution", 4)]
    [CategoryOrder("PEN Solution", 5)]
    class LVCableSolutionViewModel : LVCableViewModel, IDependableComboEditor
    {
        /// <summary>
        /// Holds the config passed to the constructor. MakeDisable reads ComponentChoice from it,
        /// so a disable recorded in this config carries over to every PropertyContainer that
        /// MakeDisable processes later.
        /// </summary>
        NetComponentConfig netcableconfig;

        /// <summary>
        /// LV Cable values
        /// </summary>
        private ObservableCollection<string> _conductorConstitutionValueList { get; set; }
        /// <summary>
        /// The composition list is built in the constructor. Each of the other lists starts null
        /// and is created the first time its Fill method finds range values. After that, the same
        /// instance is cleared and refilled, so anyone already holding it sees the new items. Until
        /// a list is created, its getter returns null.
        /// </summary>
        private ObservableCollection<string> _phaseNbrValueList { get; set; }
        private ObservableCollection<string> _phaseCsaValueList { get; set; }
        private ObservableCollection<string> _neutralNbrValueList { get; set; }
        private ObservableCollection<string> _neutralCsaValueList { get; set; }
        private ObservableCollection<string> _peNbrValueList { get; set; }
        private ObservableCollection<string> _penNbrValueList { get; set; }
        private ObservableCollection<string> _peCsaValueList { get; set; }
        private ObservableCollection<string> _penCsaValueList { get; set; }


        #region Private Variables

        /// <summary>
        /// All conductor values start as empty strings. The Fill methods treat both empty and "0"
        /// as "no choice made" and replace them with the range default, or with the first allowed
        /// value when the default is not in the range.
        /// </summary>
        private string _phaseConductorNumberOf = string.Empty;
        private string _phaseConductorCrossSectionArea = string.Empty;
        private string _neutralConductorNumberOf = string.Empty;
        private string _neutralConductorCrossSectionArea = string.Empty;
        private string _peConductorNumberOf = string.Empty;
        private string _peConductorCrossSectionArea = string.Empty;
        private string _penConductorNumberOf = string.Empty;
        private string _penConductorCrossSectionArea = string.Empty;
        private string _conductorConstitution = string.Empty;
        /// <summary>
        /// Backing value of IsSolutionLocked. The constructor loads it from the stored value and
        /// uses false when nothing is stored.
        /// </summary>
        private bool _isSolutionLocked = false;
        private bool lockSol = true; // used to find if the solution is being locked insde the viewmodel from outside
        /// <summary>
        /// Stays false through the constructor and through the first GetEntireCatalouge run in
        /// InitializeAfterConstructor. Every value setter needs it true before it treats an
        /// assignment as a user change that locks the solution or reloads ranges. Because of this,
        /// the initial load and the first round of corrections never trigger those reactions.
        /// </summary>
        private bool _calculationDone = false;

        #endregion

        /// <summary>
        /// Loads stored values while every setter is disarmed. IsSolutionLocked is assigned before
        /// PhaseConductorNumberOf. Its setter therefore still sees the empty initial phase count
        /// rather than "0", so it never asks for the view switch during construction.
        /// </summary>
        public LVCableSolutionViewModel(NetComponentConfig config)
            : base(config)
        {
            netcableconfig = config;

            ConductorConstitution = GetPropertyLocalValue<NetCable>(x => x.ConductorConstitution);
            // The stored flag is text. Null or empty becomes "false" first. bool.Parse accepts
            // "true" or "false" in any letter case, and any other text makes it throw
            // FormatException.
            string str = GetPropertyLocalValue<NetCable>(x => x.IsSolutionLocked);
            if (string.IsNullOrEmpty(str))
            {
                str = "false";
            }
            this.IsSolutionLocked = bool.Parse(str);


            // Each assignment goes through the public setter, so ValidatingDouble still checks the
            // stored text. A value it rejects leaves the field at its empty start value.
            PhaseConductorNumberOf = GetPropertyLocalValue<NetCable>(x => x.PhaseConductorNumberOf);
            PhaseConductorCrossSectionArea = GetPropertyLocalValue<NetCable>(x => x.PhaseConductorCrossSectionArea);
            NeutralConductorNumberOf = GetPropertyLocalValue<NetCable>(x => x.NeutralConductorNumberOf);
            NeutralConductorCrossSectionArea = GetPropertyLocalValue<NetCable>(x => x.NeutralConductorCrossSectionArea);
            PEConductorNumberOf = GetPropertyLocalValue<NetCable>(x => x.PEConductorNumberOf);
            PEConductorCrossSectionArea = GetPropertyLocalValue<NetCable>(x => x.PEConductorCrossSectionArea);
            PENConductorNumberOf = GetPropertyLocalValue<NetCable>(x => x.PENConductorNumberOf);
            PENConductorCrossSectionArea = GetPropertyLocalValue<NetCable>(x => x.PENConductorCrossSectionArea);

            // The constructor's composition list keeps only the range entries whose text contains
            // the character "3", in their original order. GetEntireCatalouge later rebuilds the
            // list with the same filter from the refreshed PropertyContainer.
            RegionalDictionary conDict = config.GetRangeValues<NetCable>(x => x.ConductorConstitution);
            List<string> conductorConstitureList = new List<string>();
            foreach (string item in conDict.LocalValueList)
            {
                if (item.Contains("3"))
                    conductorConstitureList.Add(item);
            }
            // Stored as the first instance of the composition list. Later refreshes clear and
            // refill this object rather than replacing it.
            _conductorConstitutionValueList = new ObservableCollection<string>(conductorConstitureList);

        }

        /// <summary>
        /// Fills every list and snaps every value before arming the setters. If _calculationDone
        /// were set first, corrections made inside the Fill methods would count as user changes:
        /// they would lock the solution and start nested catalogue runs.
        /// </summary>
        public override void InitializeAfterConstructor()
        {
            base.InitializeAfterConstructor();
            // All four flags are true here, so the composition, both size lists of every group,
            // and the field enable states are set up in one pass.
            GetEntireCatalouge(true, true, true, true);
            _calculationDone = true;
        }

        /// <summary>
        /// gets entire catalouge
        /// </summary>
        public override void GetEntireCatalouge(bool updateConductorConstitution, bool updatecsa = true, bool updatenbr = true, bool lockSolFromInput = true)
        {
            // Rebuilds the allowed ranges from the current selections. updateConductorConstitution
            // controls whether the composition list and the neutral, PE and PEN enable states are
            // refreshed. updatecsa and updatenbr are passed to every Fill method. lockSolFromInput
            // is stored in lockSol for the ConductorConstitution setter to read. Nothing happens
            // when no calculation service is returned or no composition is chosen.
            ICalculationService service = PluginManager.Instance.GetCalculationService();

            // Only if there is something in ConductorConstitution that we need to do something
            if (service != null && !string.IsNullOrEmpty(ConductorConstitution))
            {
                // First retrieve infromation to configure the cable
                CableSolutionConfig con = new CableSolutionConfig();
                con.RegulationArea = PluginManager.Instance.GetApplicationRegulationArea();
                con.Language = PluginManager.Instance.GetApplicationCulture().Name;

                // Checking the Current PhaseConductorConstitution and gettitng phase's label 
                Dictionary<string, string> phaseConductorDictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                // Keys are property names, compared without regard to case; values are the
                // selections in internal form. Each property name is added once, since
                // Dictionary.Add throws on a repeated key.
                string phconductor = Decorator.GetPropName<NetCable>(x => x.ConductorConstitution);
                // Migrate turns the displayed composition into internal text that carries tokens
                // such as FalsePEN, TrueN_, TruePE_, TrueMulti_ and TrueSepPE. The steps below
                // rewrite those tokens so the request agrees with the other current properties
                // before the range lookup.
                string phvalue = Decorator.Migrate(phconductor, ConductorConstitution, RegionalTypeEnumeration.InternalType);

                // When the text holds FalsePEN, the neutral token follows HasNeutral. For example,
                // FalseN_ becomes TrueN_ when HasNeutral is "true" in any case, and TrueN_ becomes
                // FalseN_ when it is "false". Any other HasNeutral text leaves the token as it is.
                if (phvalue.Contains("FalsePEN"))
                {
                    string hasne = GetPropertyLocalValue<NetCable>(x => x.HasNeutral);
                    if (hasne.ToLower() == "true" && phvalue.Contains("FalseN_"))
                    {
                        phvalue = phvalue.Replace("FalseN_", "TrueN_");
                    }

                    if (hasne.ToLower() == "false" && phvalue.Contains("TrueN_"))
                    {
                        phvalue = phvalue.Replace("TrueN_", "FalseN_");
                    }
                }
                else
                {
                    // Without FalsePEN in the text, both the neutral token and the PE token are
                    // forced to their False form, whatever HasNeutral says.
                    if (phvalue.Contains("TrueN_"))
                        phvalue = phvalue.Replace("TrueN_", "FalseN_");

                    if (phvalue.Contains("TruePE_"))
                        phvalue = phvalue.Replace("TruePE_", "FalsePE_");
                }


                // The multi token follows LiveConductorType. An internal value containing "multi"
                // in any case turns FalseMulti_ into TrueMulti_, and one containing "single" turns
                // TrueMulti_ back. A value containing neither leaves the token unchanged.
                string liveconductor = Decorator.GetPropName<NetCable>(x => x.LiveConductorType);
                string lcvalue = Decorator.Migrate(liveconductor, this.LiveConductorType, RegionalTypeEnumeration.InternalType);
                if (lcvalue.ToLower().Contains("multi") && phvalue.Contains("FalseMulti_"))
                    phvalue = phvalue.Replace("FalseMulti_", "TrueMulti_");

                if (lcvalue.ToLower().Contains("single") && phvalue.Contains("TrueMulti_"))
                    phvalue = phvalue.Replace("TrueMulti_", "FalseMulti_");


                // The separate-PE token follows PEConductorType only for multi live conductors.
                string peconductor = Decorator.GetPropName<NetCable>(x => x.PEConductorType);
                string peconductorvalue = Decorator.Migrate(peconductor, this.PEConductorType, RegionalTypeEnumeration.InternalType);

                if (lcvalue.ToLower().Contains("multi"))
                {
                    if (peconductorvalue.ToLower().Contains("includedpe") && phvalue.Contains("TrueSepPE"))
                        phvalue = phvalue.Replace("TrueSepPE", "FalseSepPE");

                    // "includedpe" does not contain "sep", so at most one of these two rewrites
                    // applies to a given PE type.
                    if (peconductorvalue.ToLower().Contains("sep") && phvalue.Contains("FalseSepPE"))
                        phvalue = phvalue.Replace("FalseSepPE", "TrueSepPE");
                }
                else
                {
                    // For any live conductor type without "multi", TrueSepPE is always cleared,
                    // whatever PEConductorType holds.
                    if (phvalue.Contains("TrueSepPE"))
                        phvalue = phvalue.Replace("TrueSepPE", "FalseSepPE");

                }


                // Only the rewritten internal text is sent. The displayed ConductorConstitution
                // value is not changed by these token edits.
                phaseConductorDictionary.Add(phconductor, phvalue);


                // The cores, insulation, live conductor type, phase CSA and phase count are sent
                // in internal form, so the returned ranges depend on them as well. No neutral, PE
                // or PEN size or count is sent.
                string phconductorcore = Decorator.GetPropName<NetCable>(x => x.PhaseConductorCore);
                string phconductorcorevalue = Decorator.Migrate(phconductorcore, this.PhaseConductorCore, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phconductorcore, phconductorcorevalue);

                string phneutralconductorcore = Decorator.GetPropName<NetCable>(x => x.NeutralConductorCore);
                string phneutralconductorcorevalue = Decorator.Migrate(phneutralconductorcore, this.PhaseConductorCore, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phneutralconductorcore, phneutralconductorcorevalue);

                string pepecoreconductorcore = Decorator.GetPropName<NetCable>(x => x.PEConductorCore);
                string pepeconductorcorevalue = Decorator.Migrate(pepecoreconductorcore, this.PEConductorCore, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(pepecoreconductorcore, pepeconductorcorevalue);

                string phinsulation = Decorator.GetPropName<NetCable>(x => x.Insulation);
                string phinsulationvalue = Decorator.Migrate(phinsulation, this.Insulation, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phinsulation, phinsulationvalue);


                string phliveconductortype = Decorator.GetPropName<NetCable>(x => x.LiveConductorType);
                string phliveconductortypevalue = Decorator.Migrate(phliveconductortype, LiveConductorType, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phliveconductortype, phliveconductortypevalue);

                string phncsa = Decorator.GetPropName<NetCable>(x => x.PhaseConductorCrossSectionArea);
                string phncsavalue = Decorator.Migrate(phncsa, this.PhaseConductorCrossSectionArea, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phncsa, phncsavalue);

                string phcsaNotOf = Decorator.GetPropName<NetCable>(x => x.PhaseConductorNumberOf);
                string phcsaNotOfValue = Decorator.Migrate(phcsaNotOf, this.PhaseConductorNumberOf, RegionalTypeEnumeration.InternalType);
                phaseConductorDictionary.Add(phcsaNotOf, phcsaNotOfValue);

                // Returns a container whose properties carry the allowed RangeValues and a
                // DisplayedDefaultValue for these inputs. Everything below reads its ranges from
                // pc, not from the constructor's config.
                PropertyContainer pc = ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetCable), phaseConductorDictionary);
                // Must be set before any ConductorConstitution assignment below, because that
                // setter reads lockSol to decide whether a composition change locks the solution.
                // The value stays in place after this call until the next call overwrites it.
                lockSol = lockSolFromInput;
                // The composition refresh and the enable pass run only when asked for. The phase
                // setters pass false, so a phase change never resets the composition.
                if (updateConductorConstitution)
                {
                    ElectricalPropertyAttribute ph = pc.GetProperty<NetCable>(x => x.ConductorConstitution);

                    if (ph.RangeValues != null)
                    {
                        // RangeValues is cast to RegionalDictionary, and LocalValueList gives the
                        // values in the displayed form used by the combo lists.
                        RegionalDictionary d = (RegionalDictionary)ph.RangeValues;
                        List<string> phaseConductorConsti = d.LocalValueList.ToList();

                        // The collection is created only when missing, then cleared and refilled,
                        // so an existing instance is kept for anyone holding it.
                        if (_conductorConstitutionValueList == null)
                        {
                            _conductorConstitutionValueList = new ObservableCollection<string>(phaseConductorConsti);
                        }

                        _conductorConstitutionValueList.Clear();

                        foreach (string itm in phaseConductorConsti)
                        {
                            // Same filter as in the constructor: only entries whose text contains
                            // "3" are offered.
                            if (itm.Contains("3"))
                                _conductorConstitutionValueList.Add(itm);
                        }

                        // An unlocked solution takes the container's default composition. A locked
                        // one keeps the user's choice if the check below still finds it in the
                        // list.
                        if (!this.IsSolutionLocked)
                            ConductorConstitution = ph.DisplayedDefaultValue;

                        // Adding this check because the migration is failing to find the Replace
                        if (!_conductorConstitutionValueList.Contains(Decorator.Migrate(phconductor, ConductorConstitution, RegionalTypeEnumeration.ExternalType)))
                        {
                            // The current value, migrated back to external form, was not found, so
                            // the first entry is chosen. This needs the filtered list to hold at
                            // least one item, or the index throws ArgumentOutOfRangeException.
                            ConductorConstitution = _conductorConstitutionValueList[0];
                        }
                        else
                        {
                            // When the value is present, the loop reassigns the same string. The
                            // setter sees no difference, so it only raises PropertyChanged and
                            // does not count it as a composition change.
                            foreach (string val in _conductorConstitutionValueList)
                            {
                                if (val == ConductorConstitution)
                                {
                                    ConductorConstitution = val;
                                    break;
                                }
                            }
                        }
                    }

                    // The enable states follow the composition just chosen, so this call must come
                    // after the assignments above.
                    MakeDisable(pc);
                }

                // Phase is filled first because a counted phase change assigns "0" to neutral
                // values, which FillNeutralValues then resolves. Once _calculationDone is true, a
                // phase correction made through its setter starts another GetEntireCatalouge
                // inside this one, before this call reaches the neutral, PE and PEN lists.
                FillPhaseValues(pc, updatecsa, updatenbr);
                FillNeutralValues(pc, updatecsa, updatenbr);
                FillPeValues(pc, updatecsa, updatenbr);
                FillPenValues(pc, updatecsa, updatenbr);

            }
        }


        //Disabling the neutral, pe and pen fields according to the phase solutions
        internal void UpdateCompostion(PropertyContainer pc)
        {
            // Sets IsDisabled on the neutral, PE and PEN count and CSA properties of pc from
            // tokens in the internal composition. It writes only to the attributes in pc and
            // changes no value of this class. The rules match the first part of MakeDisable,
            // without the ComponentChoice step.
            string internalConductorConstitution = Decorator.Migrate<NetCable>(x => x.ConductorConstitution, this.ConductorConstitution, RegionalTypeEnumeration.InternalType);
            // Neutral
            bool bisNDisabled = true;
            // Only TrueN_ enables the neutral fields. Any other composition, including an empty
            // one, leaves them disabled.
            if (internalConductorConstitution.Contains("TrueN_"))
                bisNDisabled = false;
            ElectricalPropertyAttribute neutalCountProperty = pc.GetProperty<NetCable>(x => x.NeutralConductorNumberOf);
            ElectricalPropertyAttribute neutalCsaProperty = pc.GetProperty<NetCable>(x => x.NeutralConductorCrossSectionArea);
            neutalCountProperty.IsDisabled = bisNDisabled;
            neutalCsaProperty.IsDisabled = bisNDisabled;

            //PE
            bool bisPEsDisabled = true;
            // The match needs "TruePE_" with the underscore. TruePEN_ does not contain it, because
            // "TruePE" is followed by "N" there, so a PEN composition alone does not enable the PE
            // fields.
            if (internalConductorConstitution.Contains("TruePE_"))
                bisPEsDisabled = false;
            ElectricalPropertyAttribute peCsaProperty = pc.GetProperty<NetCable>(x => x.PEConductorCrossSectionArea);
            ElectricalPropertyAttribute peCountProperty = pc.GetProperty<NetCable>(x => x.PEConductorNumberOf);
            peCsaProperty.IsDisabled = bisPEsDisabled;
            peCountProperty.IsDisabled = bisPEsDisabled;


            //PEN
            bool bisPENsDisabled = true;
            // PEN fields are enabled only by TruePEN_. For example, a composition holding TruePE_
            // but not TruePEN_ enables PE and disables PEN.
            if (internalConductorConstitution.Contains("TruePEN_"))
                bisPENsDisabled = false;
            ElectricalPropertyAttribute penCsaProperty = pc.GetProperty<NetCable>(x => x.PENConductorCrossSectionArea);
            ElectricalPropertyAttribute penCountProperty = pc.GetProperty<NetCable>(x => x.PENConductorNumberOf);

            penCsaProperty.IsDisabled = bisPENsDisabled;
            penCountProperty.IsDisabled = bisPENsDisabled;

        }

        /// <summary>
        /// A method to make LVCableSolution items disabled or enabled.
        /// </summary>
        internal void MakeDisable(PropertyContainer pc)
        {

            // Applies the same three token rules as UpdateCompostion, then one extra step for
            // ComponentChoice. GetEntireCatalouge calls it after settling the composition, so the
            // flags match the final value.
            string internalConductorConstitution = Decorator.Migrate<NetCable>(x => x.ConductorConstitution, this.ConductorConstitution, RegionalTypeEnumeration.InternalType);
            // Neutral
            bool bisNDisabled = true;
            if (internalConductorConstitution.Contains("TrueN_"))
                bisNDisabled = false;
            ElectricalPropertyAttribute neutalCountProperty = pc.GetProperty<NetCable>(x => x.NeutralConductorNumberOf);
            ElectricalPropertyAttribute neutalCsaProperty = pc.GetProperty<NetCable>(x => x.NeutralConductorCrossSectionArea);
            neutalCountProperty.IsDisabled = bisNDisabled;
            neutalCsaProperty.IsDisabled = bisNDisabled;

            //PE
            bool bisPEsDisabled = true;
            if (internalConductorConstitution.Contains("TruePE_"))
                bisPEsDisabled = false;
            ElectricalPropertyAttribute peCsaProperty = pc.GetProperty<NetCable>(x => x.PEConductorCrossSectionArea);
            ElectricalPropertyAttribute peCountProperty = pc.GetProperty<NetCable>(x => x.PEConductorNumberOf);
            peCsaProperty.IsDisabled = bisPEsDisabled;
            peCountProperty.IsDisabled = bisPEsDisabled;


            //PEN
            bool bisPENsDisabled = true;
            if (internalConductorConstitution.Contains("TruePEN_"))
                bisPENsDisabled = false;
            ElectricalPropertyAttribute penCsaProperty = pc.GetProperty<NetCable>(x => x.PENConductorCrossSectionArea);
            ElectricalPropertyAttribute penCountProperty = pc.GetProperty<NetCable>(x => x.PENConductorNumberOf);

            penCsaProperty.IsDisabled = bisPENsDisabled;
            penCountProperty.IsDisabled = bisPENsDisabled;

            // This step can only disable ComponentChoice, never enable it. If pc leaves the
            // property enabled but the config kept from construction has it disabled, the pc
            // property is disabled too; an already disabled pc property is left alone.
            ElectricalPropertyAttribute phvalue = pc.GetProperty<NetCable>(x => x.ComponentChoice);

            if (!phvalue.IsDisabled)
            {
                ElectricalPropertyAttribute val = netcableconfig.GetProperty<NetCable>(x => x.ComponentChoice);
                if (val.IsDisabled)
                {
                    phvalue.IsDisabled = true;
                }
            }


        }


        /// <summary>
        /// Copies the phase CSA and phase count ranges from pc into their lists and moves each
        /// current value onto an allowed one. A part is skipped when its flag is false or its
        /// property has no RangeValues; in that case its list and value stay as they were.
        /// </summary>
        internal void FillPhaseValues(PropertyContainer pc, bool updatecsa = true, bool updatenbr = true)
        {
            if (updatecsa)
            {
                ElectricalPropertyAttribute phncsa = pc.GetProperty<NetCable>(x => x.PhaseConductorCrossSectionArea);

                if (phncsa.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)phncsa.RangeValues;
                    List<string> csaValues = d.LocalValueList.ToList();

                    // The first call creates the collection. Later calls keep the instance and
                    // refill it, so a combo already bound to it sees the change.
                    if (_phaseCsaValueList == null)
                    {
                        _phaseCsaValueList = new ObservableCollection<string>(csaValues);
                    }

                    _phaseCsaValueList.Clear();

                    foreach (string val in csaValues)
                    {
                        _phaseCsaValueList.Add(val);
                    }

                    // Empty or "0" means no choice. The range default is used when it is in the
                    // list, otherwise the first value; for example, with range {"1.5","2.5"} and
                    // default "4", an empty value becomes "1.5". An empty range makes the index
                    // throw.
                    if (string.IsNullOrEmpty(PhaseConductorCrossSectionArea) || PhaseConductorCrossSectionArea == "0")
                    {
                        if (!csaValues.Contains(phncsa.DisplayedDefaultValue))
                        {
                            PhaseConductorCrossSectionArea = csaValues[0];
                        }
                        else
                            PhaseConductorCrossSectionArea = phncsa.DisplayedDefaultValue;
                    }

                    else
                    {
                        // A non-empty value is kept only when it matches an entry exactly as text.
                        // For example, "2.50" against a list holding "2.5" is not found and falls
                        // back to the first entry.
                        bool found = false;
                        foreach (string val in csaValues)
                        {
                            if (val == this.PhaseConductorCrossSectionArea)
                            {
                                PhaseConductorCrossSectionArea = val;
                                found = true;
                                break;
                            }
                        }

                        // At this point _phaseCsaValueList holds the same items as csaValues, so
                        // the fallback is the first allowed value.
                        if (!found)
                        {
                            PhaseConductorCrossSectionArea = _phaseCsaValueList[0];
                        }

                    }

                }
            }

            // The phase count follows the same rules against the count range. A value assigned
            // here goes through the PhaseConductorNumberOf setter. Once armed, that setter assigns
            // "0" to the neutral count and reruns the count part of the catalogue.
            if (updatenbr)
            {
                ElectricalPropertyAttribute phnof = pc.GetProperty<NetCable>(x => x.PhaseConductorNumberOf);
                if (phnof.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)phnof.RangeValues;
                    List<string> nofValues = d.LocalValueList.ToList();

                    if (_phaseNbrValueList == null)
                    {
                        _phaseNbrValueList = new ObservableCollection<string>(nofValues);
                    }

                    _phaseNbrValueList.Clear();

                    foreach (string val in nofValues)
                    {
                        _phaseNbrValueList.Add(val);
                    }

                    if (string.IsNullOrEmpty(PhaseConductorNumberOf) || PhaseConductorNumberOf == "0")
                    {
                        if (!nofValues.Contains(phnof.DisplayedDefaultValue))
                        {
                            PhaseConductorNumberOf = nofValues[0];
                        }
                        else
                            PhaseConductorNumberOf = phnof.DisplayedDefaultValue;
                    }


                    else
                    {
                        // The search runs over the refreshed list, which holds the same items as
                        // nofValues. The ToString call returns the same text.
                        bool found = false;
                        foreach (string val in _phaseNbrValueList)
                        {
                            if (val == this.PhaseConductorNumberOf)
                            {
                                PhaseConductorNumberOf = val.ToString();
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            PhaseConductorNumberOf = _phaseNbrValueList[0];
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The neutral CSA and count follow the same pattern as FillPhaseValues. The phase setters
        /// assign "0" to the neutral values before rerunning the catalogue, so those values land on
        /// the neutral default or the first allowed value instead of keeping an earlier choice.
        /// </summary>
        internal void FillNeutralValues(PropertyContainer pc, bool updatecsa = true, bool updatenbr = true)
        {
            if (updatecsa)
            {
                ElectricalPropertyAttribute neutralcsa = pc.GetProperty<NetCable>(x => x.NeutralConductorCrossSectionArea);

                if (neutralcsa.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)neutralcsa.RangeValues;
                    List<string> csaValues = d.LocalValueList.ToList();

                    if (_neutralCsaValueList == null)
                    {
                        _neutralCsaValueList = new ObservableCollection<string>(csaValues);
                    }

                    _neutralCsaValueList.Clear();

                    foreach (string val in csaValues)
                    {
                        _neutralCsaValueList.Add(val);
                    }


                    // Both empty and "0" take the default path. A "0" written by a phase setter is
                    // therefore always replaced here whenever range values exist.
                    if (string.IsNullOrEmpty(NeutralConductorCrossSectionArea) || NeutralConductorCrossSectionArea == "0")
                    {
                        if (!csaValues.Contains(neutralcsa.DisplayedDefaultValue))
                        {
                            NeutralConductorCrossSectionArea = csaValues[0];
                        }
                        else
                            NeutralConductorCrossSectionArea = neutralcsa.DisplayedDefaultValue;
                    }
                    else
                    {
                        // A non-empty value outside the refreshed range falls back to the first
                        // neutral CSA entry.
                        bool found = false;
                        foreach (string val in _neutralCsaValueList)
                        {
                            if (val == this.NeutralConductorCrossSectionArea)
                            {
                                NeutralConductorCrossSectionArea = val;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            NeutralConductorCrossSectionArea = _neutralCsaValueList[0];
                        }
                    }
                }
            }

            if (updatenbr)
            {
                ElectricalPropertyAttribute neutralnof = pc.GetProperty<NetCable>(x => x.NeutralConductorNumberOf);
                if (neutralnof.RangeValues != null)
                {

                    RegionalDictionary d = (RegionalDictionary)neutralnof.RangeValues;
                    List<string> nofvalues = d.LocalValueList.ToList();

                    if (_neutralNbrValueList == null)
                    {
                        _neutralNbrValueList = new ObservableCollection<string>(nofvalues);
                    }

                    _neutralNbrValueList.Clear();

                    foreach (string val in nofvalues)
                    {
                        _neutralNbrValueList.Add(val);
                    }

                    // Same rule for the neutral count: a cleared count picks the default when it
                    // is allowed, otherwise the first entry.
                    if (string.IsNullOrEmpty(NeutralConductorNumberOf) || NeutralConductorNumberOf == "0")
                    {
                        if (!nofvalues.Contains(neutralnof.DisplayedDefaultValue))
                        {
                            NeutralConductorNumberOf = nofvalues[0];
                        }
                        else
                            NeutralConductorNumberOf = neutralnof.DisplayedDefaultValue;
                    }
                    else
                    {
                        bool found = false;
                        foreach (string val in _neutralNbrValueList)
                        {
                            if (val == this.NeutralConductorNumberOf)
                            {
                                NeutralConductorNumberOf = val;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            NeutralConductorNumberOf = _neutralNbrValueList[0];
                        }
                    }

                    // When the range allows exactly one count, the value ends as that entry
                    // whichever branch ran above. For example, with list {"1"} the neutral count
                    // always becomes "1".
                    if (_neutralNbrValueList.Count == 1)
                    {
                        NeutralConductorNumberOf = _neutralNbrValueList[0];
                    }
                }
            }
        }


        /// <summary>
        /// Applies the same pattern to the PE CSA and count. The fallbacks read csaValues and
        /// nofValues directly; after the refill these hold the same items as the observable lists.
        /// </summary>
        internal void FillPeValues(PropertyContainer pc, bool updatecsa = true, bool updatenbr = true)
        {
            if (updatecsa)
            {
                ElectricalPropertyAttribute pecsa = pc.GetProperty<NetCable>(x => x.PEConductorCrossSectionArea);
                if (pecsa.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)pecsa.RangeValues;
                    List<string> csaValues = d.LocalValueList.ToList();

                    if (_peCsaValueList == null)
                    {
                        _peCsaValueList = new ObservableCollection<string>(csaValues);
                    }

                    _peCsaValueList.Clear();

                    foreach (string val in csaValues)
                    {
                        _peCsaValueList.Add(val);
                    }

                    // An empty or "0" PE CSA takes the default when it is in the range, otherwise
                    // the first entry.
                    if (string.IsNullOrEmpty(PEConductorCrossSectionArea) || PEConductorCrossSectionArea == "0")
                    {
                        if (!csaValues.Contains(pecsa.DisplayedDefaultValue))
                        {
                            PEConductorCrossSectionArea = csaValues[0];
                        }
                        else
                            PEConductorCrossSectionArea = pecsa.DisplayedDefaultValue;
                    }

                    else
                    {
                        // An exact text match keeps the current PE CSA; otherwise the first range
                        // entry is used.
                        bool found = false;
                        foreach (string val in csaValues)
                        {
                            if (val == this.PEConductorCrossSectionArea)
                            {
                                PEConductorCrossSectionArea = val;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            PEConductorCrossSectionArea = csaValues[0];
                        }
                    }
                }
            }

            // The PE count follows the same empty-or-"0", match, or first-entry rules as the PE
            // CSA above.
            if (updatenbr)
            {
                ElectricalPropertyAttribute peNof = pc.GetProperty<NetCable>(x => x.PEConductorNumberOf);
                if (peNof.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)peNof.RangeValues;
                    List<string> nofValues = d.LocalValueList.ToList();
                    if (_peNbrValueList == null)
                    {
                        _peNbrValueList = new ObservableCollection<string>(nofValues);
                    }

                    _peNbrValueList.Clear();

                    foreach (string val in nofValues)
                    {
                        _peNbrValueList.Add(val);
                    }

                    if (string.IsNullOrEmpty(PEConductorNumberOf) || PEConductorNumberOf == "0")
                    {
                        if (!nofValues.Contains(peNof.DisplayedDefaultValue))
                        {
                            PEConductorNumberOf = nofValues[0];
                        }
                        else
                            PEConductorNumberOf = peNof.DisplayedDefaultValue;
                    }
                    else
                    {
                        bool found = false;
                        foreach (string val in nofValues)
                        {
                            if (val == this.PEConductorNumberOf)
                            {
                                PEConductorNumberOf = val;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            PEConductorNumberOf = nofValues[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same pattern to the PEN CSA and count, with the same empty-or-"0" and
        /// exact-match rules.
        /// </summary>
        internal void FillPenValues(PropertyContainer pc, bool updatecsa = true, bool updatenbr = true)
        {
            if (updatecsa)
            {
                ElectricalPropertyAttribute pencsa = pc.GetProperty<NetCable>(x => x.PENConductorCrossSectionArea);
                if (pencsa.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)pencsa.RangeValues;
                    List<string> csaValues = d.LocalValueList.ToList();

                    if (_penCsaValueList == null)
                    {
                        _penCsaValueList = new ObservableCollection<string>(csaValues);
                    }

                    _penCsaValueList.Clear();

                    foreach (string val in csaValues)
                    {
                        _penCsaValueList.Add(val);
                    }

                    if (string.IsNullOrEmpty(PENConductorCrossSectionArea) || PENConductorCrossSectionArea == "0")
                    {
                        if (!csaValues.Contains(pencsa.DisplayedDefaultValue))
                        {
                            PENConductorCrossSectionArea = csaValues[0];
                        }
                        else
                            PENConductorCrossSectionArea = pencsa.DisplayedDefaultValue;

                    }

                    else
                    {
                        bool found = false;
                        foreach (string val in csaValues)
                        {
                            if (val == this.PENConductorCrossSectionArea)
                            {
                                PENConductorCrossSectionArea = val;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            // A PEN CSA outside the range falls back to the first entry.
                            PENConductorCrossSectionArea = csaValues[0];
                        }

                    }
                }
            }

            if (updatenbr)
            {
                ElectricalPropertyAttribute penNof = pc.GetProperty<NetCable>(x => x.PENConductorNumberOf);
                if (penNof.RangeValues != null)
                {
                    RegionalDictionary d = (RegionalDictionary)penNof.RangeValues;
                    List<string> nofValues = d.LocalValueList.ToList();

                    if (_penNbrValueList == null)
                    {
                        _penNbrValueList = new ObservableCollection<string>(nofValues);
                    }

                    _penNbrValueList.Clear();

                    foreach (string val in nofValues)
                    {
                        _penNbrValueList.Add(val);
                    }

                    // An empty or "0" PEN count takes the default or the first entry, like the
                    // other groups.
                    if (string.IsNullOrEmpty(PENConductorNumberOf) || PENConductorNumberOf == "0")
                    {
                        if (!nofValues.Contains(penNof.DisplayedDefaultValue))
                        {
                            PENConductorNumberOf = nofValues[0];
                        }
                        else
                            PENConductorNumberOf = penNof.DisplayedDefaultValue;
                    }

                    else
                    {
                        // For a non-empty PEN count, the loop only reassigns a matching value. If
                        // no entry matches, the loop ends and the current count is kept unchanged.
                        foreach (string val in nofValues)
                        {
                            if (val == this.PENConductorNumberOf)
                            {
                                PENConductorNumberOf = val;
                                break;
                            }

                        }
                    }

                }
            }

        }


        /// <summary>
        /// Basic Attributes
        /// </summary>
        #region Basic Attributes
        //Composition

        [DisplayName("Composition"), Category("Composition Solution"), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(8)]
        public string ConductorConstitution
        {
            get
            {
                return _conductorConstitution;
            }
            // A change counts only when the old value was non-empty, differs from the new one, and
            // _calculationDone is set. The first assignment and assignments during initialisation
            // only store and notify. PropertyChanged is raised before the reactions below, so code
            // run by them already sees the new composition.
            set
            {
                bool compositionChanged = false;
                if (_conductorConstitution != value && !string.IsNullOrEmpty(_conductorConstitution) && _calculationDone)
                {
                    compositionChanged = true;
                }

                _conductorConstitution = value;
                OnPropertyChanged("ConductorConstitution");

                if (compositionChanged)
                {
                    // Additional check is that if has to reinitialize only if we are switching composition in way we need to change the recommendation
                    // Example is switching from PEN to separate we dont need to refresh the view, becacuse it is already in the right solution
                    // only the reverse is true
                    string internalConductorConstitution = Decorator.Migrate<NetCable>(x => x.ConductorConstitution, this._conductorConstitution, RegionalTypeEnumeration.InternalType);
                    // The composition and PE type are compared in internal form, where the code
                    // tells PE types apart by the text "includedpe" and by "Sep".
                    string internalPeConductorType = Decorator.Migrate<NetCable>(x => x.PEConductorType, this.PEConductorType, RegionalTypeEnumeration.InternalType);

                    // This case is a composition with a PE but no separate PE, while the PE type
                    // is not "includedpe" in any case. PEConductorType is set to each _peValueList
                    // entry without "Sep", and the loop does not stop at the first, so the last
                    // such entry is kept. refreshViewmodel is cleared so the view switch below is
                    // skipped.
                    if (internalConductorConstitution.Contains("TruePE_") && internalConductorConstitution.Contains("FalseSepPE") && !string.Equals(internalPeConductorType, "includedpe", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (string itm in _peValueList)
                        {
                            if (!itm.Contains("Sep"))
                            {
                                refreshViewmodel = false;
                                this.PEConductorType = itm;
                            }
                        }
                    }

                    // The opposite case: a separate-PE composition while the type is exactly
                    // "IncludedPE". The type moves to the last _peValueList entry containing
                    // "Sep", again skipping the view switch.
                    if (internalConductorConstitution.Contains("TruePE_") && internalConductorConstitution.Contains("TrueSepPE") && internalPeConductorType == "IncludedPE")
                    {
                        foreach (string itm in _peValueList)
                        {
                            if (itm.Contains("Sep"))
                            {
                                refreshViewmodel = false;
                                this.PEConductorType = itm;
                            }
                        }
                    }



                    // Only a counted composition change that did not adjust the PE type asks for
                    // the cable solution view.
                    if (refreshViewmodel)
                        RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCableSolutionView);

                    // lockSol starts true and afterwards holds the lockSolFromInput of the latest
                    // GetEntireCatalouge call. While it is true, every counted composition change
                    // locks the solution.
                    if (lockSol)
                        IsSolutionLocked = true;

                    // Reset so the suppression applies to this change only. The next counted
                    // change raises the view switch again unless it also adjusts the PE type.
                    refreshViewmodel = true;
                }
            }
        }


        /// <summary>
        /// No editor attribute is given, so the grid uses its default editor for a bool value.
        /// </summary>
        [DisplayName("Lock the Solution?"), Category("Composition Solution")]
        [PropertyOrder(9)]
        public bool IsSolutionLocked
        {
            get
            {
                return _isSolutionLocked;
            }
            // Stores and notifies on every assignment, even when the value is unchanged.
            set
            {
                _isSolutionLocked = value;
                OnPropertyChanged("IsSolutionLocked");

                // Only unlocking while the phase count is exactly "0" asks for the cable solution
                // view. Assigning false repeats this each time. Locking, or any other phase count,
                // raises nothing.
                if (!_isSolutionLocked && this.PhaseConductorNumberOf == "0")
                {
                    RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCableSolutionView);
                }

            }
        }

        /// <summary>
        /// These getters return the current field, which is null until the matching list has been
        /// created.
        /// </summary>
        public ObservableCollection<string> GetConductorConstitutionValueList()
        {
            return _conductorConstitutionValueList;
        }

        public ObservableCollection<string> GetPhaseNbrValueList()
        {
            return this._phaseNbrValueList;
        }

        public ObservableCollection<string> GetPhaseCsaValueList()
        {
            return this._phaseCsaValueList;
        }

        public ObservableCollection<string> GetNeturalNbrValueList()
        {
            return this._neutralNbrValueList;

        }

        public ObservableCollection<string> GetNeturalCsaValueList()
        {
            return this._neutralCsaValueList;
        }

        public ObservableCollection<string> GetPeNbrValueList()
        {
            return this._peNbrValueList;
        }

        public ObservableCollection<string> GetPeCsaValueList()
        {
            return this._peCsaValueList;
        }

        public ObservableCollection<string> GetPenNbrValueList()
        {
            return this._penNbrValueList;
        }

        public ObservableCollection<string> GetPenCsaValueList()
        {
            return this._penCsaValueList;
        }


        /// <summary>
        /// Maps each combo-backed property name to the getter of its value list: nine lists of this
        /// class, plus GetPeTypeValueList for PEConductorType. The delegates point at methods, so
        /// they return lists created after this dictionary was built. Each name is added once; a
        /// repeated name would make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> d = new Dictionary<string, Func<ObservableCollection<string>>>();
            d.Add(this.GetPropName<NetCable>(x => x.PhaseConductorNumberOf), new Func<ObservableCollection<string>>(GetPhaseNbrValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PhaseConductorCrossSectionArea), new Func<ObservableCollection<string>>(GetPhaseCsaValueList));
            d.Add(this.GetPropName<NetCable>(x => x.NeutralConductorNumberOf), new Func<ObservableCollection<string>>(GetNeturalNbrValueList));
            d.Add(this.GetPropName<NetCable>(x => x.NeutralConductorCrossSectionArea), new Func<ObservableCollection<string>>(GetNeturalCsaValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PEConductorCrossSectionArea), new Func<ObservableCollection<string>>(GetPeCsaValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PEConductorNumberOf), new Func<ObservableCollection<string>>(GetPeNbrValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PENConductorCrossSectionArea), new Func<ObservableCollection<string>>(GetPenCsaValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PENConductorNumberOf), new Func<ObservableCollection<string>>(GetPenNbrValueList));
            d.Add(this.GetPropName<NetCable>(x => x.ConductorConstitution), new Func<ObservableCollection<string>>(GetConductorConstitutionValueList));
            d.Add(this.GetPropName<NetCable>(x => x.PEConductorType), new Func<ObservableCollection<string>>(GetPeTypeValueList));

            return d;
        }

        #endregion// End of Basic Attributes

        #region Phase Properties
        [DisplayName("Nbr. per phase"), Category("Phase Solution")]
        [PropertyOrder(10), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]

        public string PhaseConductorNumberOf
        {
            get
            {
                return _phaseConductorNumberOf;
            }
            // A counted change locks the solution, assigns "0" to the neutral count so the refill
            // picks a fresh one, and reruns the catalogue for counts only, leaving the composition
            // and CSA lists as they are.
            set
            {
                // Unlike the other setters, the change test here runs before validation. A
                // rejected value still returns before anything is stored, locked or raised.
                bool nbrChanged = false;
                if (_phaseConductorNumberOf != value && !string.IsNullOrEmpty(_phaseConductorNumberOf) && _calculationDone)
                {
                    nbrChanged = true;
                }

                if (!ValidatingDouble("PhaseConductorNumberOf", value))
                    return;
                _phaseConductorNumberOf = value;
                OnPropertyChanged("PhaseConductorNumberOf");

                // The new count is already stored, so GetEntireCatalouge sends it in the range
                // request. If FillPhaseValues then corrects it, this setter runs again inside the
                // rerun.
                if (nbrChanged)
                {
                    IsSolutionLocked = true;
                    NeutralConductorNumberOf = "0";
                    GetEntireCatalouge(false, false, true, true);
                }
            }
        }



        [DisplayName("Phase CSA (mm^2)"), Category("Phase Solution")]
        [PropertyOrder(11), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string PhaseConductorCrossSectionArea
        {
            get
            {
                return _phaseConductorCrossSectionArea;
            }
            // A counted CSA change locks the solution, assigns "0" to the neutral CSA, and reruns
            // the catalogue for CSA lists only. The new phase CSA is stored before the rerun, so
            // it is part of the range request.
            set
            {
                if (!ValidatingDouble("PhaseConductorCrossSectionArea", value))
                    return;
                bool csaChanged = false;
                if (_phaseConductorCrossSectionArea != value && !string.IsNullOrEmpty(_phaseConductorCrossSectionArea) && _calculationDone)
                {
                    csaChanged = true;
                }

                _phaseConductorCrossSectionArea = value;
                OnPropertyChanged("PhaseConductorCrossSectionArea");

                // Locking first means the rerun's composition step, which is skipped here anyway,
                // would keep the user's composition. It also means a later unlock is needed before
                // defaults return.
                if (csaChanged)
                {

                    IsSolutionLocked = true;
                    NeutralConductorCrossSectionArea = "0";
                    GetEntireCatalouge(false, true, false, true);

                }
            }
        }

        #endregion




        #region Neutral Properties

        [DisplayName("Number of neutral conductors"), Category("Neutral Solution")]
        [PropertyOrder(12), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]

        public string NeutralConductorNumberOf
        {
            get
            {
                return _neutralConductorNumberOf;
            }
            // The neutral, PE and PEN setters share one rule. A value rejected by ValidatingDouble
            // is dropped. A counted change, with a non-empty old value and armed setters, only
            // locks the solution and reloads no ranges.
            set
            {
                if (!ValidatingDouble("NeutralConductorNumberOf", value))
                    return;
                bool nbrChanged = false;
                if (_neutralConductorNumberOf != value && !string.IsNullOrEmpty(_neutralConductorNumberOf) && _calculationDone)
                {
                    nbrChanged = true;
                }

                _neutralConductorNumberOf = value;
                OnPropertyChanged("NeutralConductorNumberOf");

                if (nbrChanged)
                {
                    IsSolutionLocked = true;
                }
            }
        }

        [DisplayName("Neutral CSA (mm^2)"), Category("Neutral Solution")]
        [PropertyOrder(13), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]

        public string NeutralConductorCrossSectionArea
        {
            get
            {
                return _neutralConductorCrossSectionArea;
            }
            // A "0" assigned by the phase CSA setter counts as a change when the old value was
            // non-empty. It then locks the solution again, which the phase setter has already
            // done.
            set
            {
                if (!ValidatingDouble("NeutralConductorCrossSectionArea", value))
                    return;
                bool csa = false;
                if (_neutralConductorCrossSectionArea != value && !string.IsNullOrEmpty(_neutralConductorCrossSectionArea) && _calculationDone)
                {
                    csa = true;
                }

                _neutralConductorCrossSectionArea = value;
                OnPropertyChanged("NeutralConductorCrossSectionArea");

                if (csa)
                {
                    IsSolutionLocked = true;
                }
            }
        }

        #endregion

        #region PE Properties

        [DisplayName("Number of PEs"), Category("PE Solution")]
        [PropertyOrder(14), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]

        public string PEConductorNumberOf
        {
            get
            {
                return _peConductorNumberOf;
            }
            // Counted PE count changes lock the solution. The PE lists are left as they are.
            set
            {
                if (!ValidatingDouble("PEConductorNumberOf", value))
                    return;
                bool pe = false;
                if (_peConductorNumberOf != value && !string.IsNullOrEmpty(_peConductorNumberOf) && _calculationDone)
                {
                    pe = true;
                }

                _peConductorNumberOf = value;
                OnPropertyChanged("PEConductorNumberOf");

                if (pe)
                {
                    IsSolutionLocked = true;
                }
            }
        }

        [DisplayName("PE CSA (mm^2)"), Category("PE Solution")]
        [PropertyOrder(15), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        public string PEConductorCrossSectionArea
        {
            get
            {
                return _peConductorCrossSectionArea;
            }
            // Counted PE CSA changes lock the solution without reloading any range.
            set
            {
                if (!ValidatingDouble("PEConductorCrossSectionArea", value))
                    return;
                bool pe = false;
                if (_peConductorCrossSectionArea != value && !string.IsNullOrEmpty(_peConductorCrossSectionArea) && _calculationDone)
                {
                    pe = true;
                }

                _peConductorCrossSectionArea = value;
                OnPropertyChanged("PEConductorCrossSectionArea");

                if (pe)
                {
                    IsSolutionLocked = true;
                }
            }
        }


        #endregion

        #region PEN Properties



        /// <summary>
        /// No DisplayName is given, so the grid shows the property name itself.
        /// </summary>
        [Category("PEN Solution"), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(16)]
        public string PENConductorNumberOf
        {
            get
            {
                return _penConductorNumberOf;
            }
            // Counted PEN count changes lock the solution without reloading any range.
            set
            {
                if (!ValidatingDouble("PENConductorNumberOf", value))
                    return;
                bool pen = false;
                if (_penConductorNumberOf != value && !string.IsNullOrEmpty(_penConductorNumberOf) && _calculationDone)
                {
                    pen = true;
                }

                _penConductorNumberOf = value;
                OnPropertyChanged("PENConductorNumberOf");

                if (pen)
                {
                    IsSolutionLocked = true;
                }
            }
        }


        [Category("PEN Solution"), Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(17)]
        public string PENConductorCrossSectionArea
        {
            get
            {
                return _penConductorCrossSectionArea;
            }
            // Counted PEN CSA changes lock the solution. Like the other non-phase setters, this
            // one never reruns the catalogue.
            set
            {
                if (!ValidatingDouble("PENConductorCrossSectionArea", value))
                    return;

                bool pen = false;
                if (_penConductorCrossSectionArea != value && !string.IsNullOrEmpty(_penConductorCrossSectionArea) && _calculationDone)
                {
                    pen = true;
                }

                _penConductorCrossSectionArea = value;
                OnPropertyChanged("PENConductorCrossSectionArea");

                if (pen)
                {
                    IsSolutionLocked = true;
                }
            }
        }

        #endregion
    }


}
