/// <summary>
/// Solution's component ViewModel
/// </summary>

#region Using Directives

using System;
using System.Collections.Generic;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.PropertyGridUpdate;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Views;
using System.Collections.ObjectModel;
using System.ComponentModel;
using EAPCommon= JaldeMex.EAP.Common;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.Linq;


#endregion

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    using EAP = JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource;
    [CategoryOrder("Property", 0)]
    [CategoryOrder("Composition Solution", 1)]
    [CategoryOrder("Phase Solution", 2)]
    [CategoryOrder("Neutral Solution", 3)]
    [CategoryOrder("PE Solution", 4)]
    class LVCableViewModel : EditorBaseViewModel, IDependableComboEditor, IHyperlinkEditor
    {
        #region Range Parameters
        
        /// <summary>
        /// Each max is filled from the component configuration in the constructor through an out
        /// argument, which is allowed for readonly fields. The initial 0 on each min is also
        /// replaced by that call.
        /// </summary>
        private readonly double lengthMax;
        private readonly double lengthMin = 0;
        private readonly double DeltaUMaxMax;
        private readonly double DeltaUMaxMin = 0;
        private readonly double Thdi3Max;
        private readonly double Thdi3Min = 0;
        private readonly double KUserMax;
        private readonly double KUserMin = 0;

        #endregion

        /// <summary>
        /// The PE type list is one collection instance, cleared and refilled in place, so an editor
        /// that keeps the reference returned by GetPeTypeValueList always sees the current choices.
        /// </summary>
        protected ObservableCollection<string> _peValueList { get; set; }
        protected ObservableCollection<string> _compChoiceValueList { get; set; }

        /// <summary>
        /// The order of the steps matters. Each range is read before its property is assigned,
        /// because the setters check against it. The PE lists exist before LiveConductorType is
        /// assigned, because that setter rebuilds them.
        /// </summary>
        public LVCableViewModel(NetComponentConfig config)
            : base(config, typeof(NetCable))
        {
           //Get Component Choice
           ComponentChoice = GetPropertyLocalValue<NetCable>(x => x.ComponentChoice);

           //Get PE Value List From Regional Dictionary
           RegionalDictionary peDic = config.GetRangeValues<NetCable>(x=>x.PEConductorType);
           // peList keeps the full regional PE choices, while _peValueList is the filtered copy
           // shown in the editor. UpdatePeValues rebuilds the second from the first.
           peList = peDic.LocalValueList.ToList();
            _peValueList = new ObservableCollection<string>(peList);

            //Get Min Max values of Length
            GetMaxMinpropertyvalue<NetCable>(x => x.Length, out lengthMax, out lengthMin);
            // The value loaded from the configuration goes through the validating setter. If it is
            // not numeric or is out of range, _length stays empty and a validation message is
            // raised instead.
            Length = GetPropertyLocalValue<NetCable>(x => x.Length);

            //Phase Conductor Material
            PhaseConductorCore = GetPropertyLocalValue<NetCable>(x => x.PhaseConductorCore);

            //PE Conductor Material
            PEConductorCore = GetPropertyLocalValue<NetCable>(x => x.PEConductorCore);
           
            //Insulation
            Insulation = GetPropertyLocalValue<NetCable>(x => x.Insulation);

            //Live Conductors
            LiveConductorType = GetPropertyLocalValue<NetCable>(x => x.LiveConductorType);

            //Get Min Max values of Δmax
            GetMaxMinpropertyvalue<NetCable>(x => x.DeltaUMax, out DeltaUMaxMax, out DeltaUMaxMin);
            // Same pattern as Length: the range is read first, then the value is set through the
            // validating setter.
            DeltaUMax = GetPropertyLocalValue<NetCable>(x => x.DeltaUMax);

            //Based on (I) 
            SizingCurrentChoice = GetPropertyLocalValue<NetCable>(x => x.SizingCurrentChoice);
            
            //PE Conductors Choice
            PEConductorType = GetPropertyLocalValue<NetCable>(x => x.PEConductorType);

            //Based on (Czp)
            CsaMaxRequested = GetPropertyLocalValue<NetCable>(x => x.CsaMaxRequested);

            //Get Min Max values of kuser
            GetMaxMinpropertyvalue<NetCable>(x => x.KUser, out KUserMax, out KUserMin);
            // KUser uses the same pattern: the range is read first, then the value goes through
            // the setter's range check.
            KUser = GetPropertyLocalValue<NetCable>(x => x.KUser);

            //Get Min Max values of Thdi3
            GetMaxMinpropertyvalue<NetCable>(x => x.Thdi3,out Thdi3Max, out Thdi3Min);
            // Thdi3 is validated against its range even though the grid shows it read-only.
            Thdi3 = GetPropertyLocalValue<NetCable>(x => x.Thdi3);

            //Installation Method
            InstallationMethod = GetPropertyLocalValue<NetCable>(x => x.InstallationMethod);

            // The default type list comes from the NetBts ComponentChoice range values, not from
            // NetCable.
            RegionalDictionary regionalDictionaryForBTS = config.GetRangeValues<NetBts>(x => x.ComponentChoice);
            List<string> listBTsForFrCatalog = new List<string>();
            listBTsForFrCatalog = regionalDictionaryForBTS.LocalValueList.ToList();
            _compChoiceValueList = new ObservableCollection<string>(listBTsForFrCatalog);
            // If the configuration gives no component choice, the first entry of that list becomes
            // the default. An empty list would make the [0] index throw.
            if (string.IsNullOrEmpty(ComponentChoice))
                ComponentChoice = _compChoiceValueList[0];
        }

        [Category("Property")]
        [ItemsSource(typeof(SizeWithCurrentTypeItemSource))]
        [PropertyOrder(1)]
        public string SizingCurrentChoice
        {
            get { return _sizingCurrentChoice; }
            set
            {
                _sizingCurrentChoice = value;
                OnPropertyChanged("SizingCurrentChoice");
            }
        }

        [Category("Property")]
        [DisplayName("Type")]
        [ItemsSource(typeof(CableTypeItemSource))]
        [PropertyOrder(2)]
        public string ComponentChoice
        {
            get { return _componentType; }
            set
            {
                _componentType = value;
                OnPropertyChanged("ComponentChoice");
            }
        }

        [Category("Property")]
        [DisplayName("Cable length (m)")]
        [PropertyOrder(3)]
        public string Length
        {
            get { return _length; }
            set
            {
                // A value that fails ValidatingDouble leaves the stored length unchanged and
                // raises no change notification.
                if (!ValidatingDouble("Length", value))
                    return;
                // The lower bound is exclusive and the upper bound inclusive. For example, with a
                // range of 0 to 500, "0" is rejected, "0.5" and "500" are accepted, and "500.1" is
                // rejected.
                if (Convert.ToDouble(value) > lengthMin && Convert.ToDouble(value) <= lengthMax)
                {
                    _length = value;
                    OnPropertyChanged("Length");

                }
                else
                {
                    // The message is filled with the current min and max so the user sees the
                    // allowed range.
                    string msg = String.Format(EAP.resLengthmustbegreaterthanLenminorlesserthanLenmax, lengthMin, lengthMax);
                    OnValidationMessage(msg);

                }  
            }
        }

        [Category("Property")]
        [DisplayName("Conductor metal of phase(s)")]
        [PropertyOrder(4)]
        [ItemsSource(typeof(CableConductorCoreItemSource))]
        public string PhaseConductorCore
        {
            get { return _phaseConductorCore; }
            set
            {
                _phaseConductorCore = value;
                OnPropertyChanged("PhaseConductorCore");
                // The field is stored and announced before the catalogue refresh, so
                // GetEntireCatalouge sees the new metal. The refresh does nothing in this class
                // unless a subclass overrides it.
                GetEntireCatalouge(false);
            }
        }


        [Category("Property")]
        [DisplayName("Conductor metal of PE")]
        [ItemsSource(typeof(CableConductorCoreItemSource))]
        [PropertyOrder(5)]
        public string PEConductorCore
        {
            get { return _pEConductorCore; }
            set
            {
                _pEConductorCore = value;
                OnPropertyChanged("PEConductorCore");
                // This triggers the same catalogue refresh as the phase metal.
                GetEntireCatalouge(false);
            }
        }

        [Category("Property")]
        [DisplayName("Insulation")]
        [ItemsSource(typeof(CableInsulationItemSource))]
        [PropertyOrder(6)]
        public string Insulation
        {
            get { return _insulation; }
            set
            {
                _insulation = value;
                OnPropertyChanged("Insulation");

            }
        }

        [Category("Property")]
        [DisplayName("Live Conductors")]
        [ItemsSource(typeof(CableLiveConductorsItemSource))]
        [PropertyOrder(7)]
        public string LiveConductorType
        {
            get { return _liveConductorType; }
            set
            {
                // condtype becomes true only when the value really changes from a non-empty
                // previous value. The first assignment in the constructor, made from an empty
                // field, therefore leaves the configured installation method alone.
                bool condtype = false;
                if(_liveConductorType != value)
                {
                    if(!string.IsNullOrEmpty(_liveConductorType))
                    condtype = true;
                }
                _liveConductorType = value;
                OnPropertyChanged("LiveConductorType");
                if(condtype)
                {
                    // On a user change, a multicore cable forces method "31/E" and a single-core
                    // cable forces "31/F". Any other text leaves InstallationMethod as it was.
                    if (string.Equals(LiveConductorType, EAP.resMulticore, StringComparison.InvariantCultureIgnoreCase))
                    {
                        InstallationMethod = "31/E";
                    }
                    else if (string.Equals(LiveConductorType, EAP.resSinglecore, StringComparison.InvariantCultureIgnoreCase))
                    {
                        InstallationMethod = "31/F";
                    }
                }
                // The PE choices are rebuilt before the catalogue refresh, so any reset of
                // PEConductorType has already happened when GetEntireCatalouge runs.
                UpdatePeValues();
                //Pass value to get pecorecsa value based on this selection
                GetEntireCatalouge(true, true, false, false);

            }
        }

        /// <summary>
        /// Rebuilds the PE choices for the current live conductor type and makes sure
        /// PEConductorType is one of them. Nothing happens while LiveConductorType is empty.
        /// </summary>
        private void UpdatePeValues()
        {

            if (!string.IsNullOrEmpty(LiveConductorType))
            {
                // The collection is cleared instead of replaced, so its reference, which the combo
                // editor gets from GetPeTypeValueList, stays valid.
                _peValueList.Clear();
                // For multicore cables, every regional PE choice is offered, including the "PE
                // included" entry.
                if (LiveConductorType.Equals(EAP.resMulticore, StringComparison.InvariantCultureIgnoreCase))
                {
                    List<string> list = new List<string>();
                    foreach (string val in peList) { list.Add(val); }
                    foreach (string pevalue in list)
                    {
                        _peValueList.Add(pevalue);
                    }
                   
                    if(string.IsNullOrEmpty(PEConductorType))
                    {
                        // Assigning PEConductorType here runs its setter. While refreshViewmodel
                        // is true, that setter calls UpdatePeValues again. The second pass finds
                        // the value in the list and does not reassign it, so the recursion stops.
                        PEConductorType = _peValueList[0];
                    }
                    else
                    {
                        if (!_peValueList.Contains(PEConductorType))
                        {
                            PEConductorType = _peValueList[0];
                        }
                    }

                    
                }
                else
                {
                    List<string> list = new List<string>();
                    foreach (string val in peList)
                    {
                        // For any type other than multicore, the "PE included" entry is dropped.
                        // For example, the choices {A, PE included, B} become {A, B}. A current
                        // selection of "PE included" is then reset to A.
                        if(val != EAP.resPEincluded)
                        list.Add(val);
                    }
                    foreach (string pevalue in list)
                    {
                        _peValueList.Add(pevalue);
                    }

                    if (string.IsNullOrEmpty(PEConductorType))
                    {
                        PEConductorType = _peValueList[0];
                    }
                    else
                    {
                        if(!_peValueList.Contains(PEConductorType))
                        {
                            // The fallback is the first remaining entry. If the filter leaves the
                            // list empty, the [0] index throws.
                            PEConductorType = _peValueList[0];
                        }
                    }
                }
            }
        }

        [Category("Property")]
        [Editor(typeof(DependableComboEditor), typeof(DependableComboEditor))]
        [PropertyOrder(8)]
        public string PEConductorType
        {
            // The editor gets its choices through GetValueListDelegates and not through an
            // ItemsSource attribute, because the allowed values depend on LiveConductorType.
            get { return _pEConductorType; }
            set
            {
                _pEConductorType = value;
                OnPropertyChanged("PEConductorType");
                // Subclasses can set refreshViewmodel to false to store the value without the PE
                // list rebuild and catalogue refresh. While it is true, every assignment,
                // including those made inside UpdatePeValues, triggers both.
                if (refreshViewmodel)
                {
                    UpdatePeValues();
                    GetEntireCatalouge(true, true, false, false);
                }
               
            }
        }

        /// <summary>
        /// Maps the PEConductorType property name to a function that returns the live PE list. The
        /// DependableComboEditor looks up its choices by that name.
        /// </summary>
        public Dictionary<string, Func<ObservableCollection<string>>> GetValueListDelegates()
        {
            Dictionary<string, Func<ObservableCollection<string>>> dictionary =
                new Dictionary<string, Func<ObservableCollection<string>>>();
            dictionary.Add(GetPropName<NetCable>(x => x.PEConductorType), GetPeTypeValueList);
            return dictionary;
        }

        public ObservableCollection<string> GetPeTypeValueList()
        {
            // This returns the same instance each time, not a copy, so later rebuilds show up in
            // the editor.
            return _peValueList;
        }



        [Category("Property")]
        [DisplayName("Installation Method")]
        [PropertyOrder(9)]
        [ReadOnly(true)]
        public string InstallationMethod
        {
            // The grid shows this read-only. Apart from the constructor, the value changes only
            // when LiveConductorType changes.
            get { return _installationMethod; }
            set
            {
                _installationMethod = value;
                OnPropertyChanged("InstallationMethod");
            }
        }

        [Category("Property")]
        [ItemsSource(typeof(MaxPermissibleCsaItemSource))]
        [PropertyOrder(10)]
        public string CsaMaxRequested
        {
            get { return _csaMaxRequested; }
            set
            {
                _csaMaxRequested = value;
                OnPropertyChanged("CsaMaxRequested");
            }
        }

        [Category("Property")]
        [PropertyOrder(11)]
        [ReadOnly(true)]
        public string Thdi3
        {
            get { return _thdi3; }
            set
            {
                if (!ValidatingDouble("Thdi3", value))
                    return;
                // Unlike the other numeric fields, both bounds are inclusive here, so a value
                // equal to Thdi3Min is accepted.
                if (Convert.ToDouble(value) >= Thdi3Min && Convert.ToDouble(value) <= Thdi3Max)
                {
                    _thdi3 = value;
                    OnPropertyChanged("Thdi3");
                }
                else
                {
                    string msg = String.Format(EAP.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, Thdi3Min, Thdi3Max);
                    OnValidationMessage(msg);

                }
            }
        }

        [Category("Property")]
        [DisplayName("Δ max. circuit (%)")]
        [PropertyOrder(12)]
        public string DeltaUMax
        {
            get { return _deltaUMax; }
            set
            {
                if (!ValidatingDouble("DeltaUMax", value))
                    return;
                // The lower bound is exclusive and the upper bound inclusive. With a range of 0 to
                // 5, "0" is rejected and "5" is accepted.
                if (Convert.ToDouble(value) > DeltaUMaxMin && Convert.ToDouble(value) <= DeltaUMaxMax)
                {
                    _deltaUMax = value;
                    OnPropertyChanged("DeltaUMax");
                }
                else
                {
                    string msg = String.Format(EAP.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, DeltaUMaxMin, DeltaUMaxMax);
                    OnValidationMessage(msg);

                }              
            }
        }

        [Category("Property")]
        [PropertyOrder(13)]
        public string KUser
        {
            get { return _kUser; }
            set
            {
                if (!ValidatingDouble("KUser", value))
                    return;
                // The same bounds rule applies as for DeltaUMax: the minimum is excluded and the
                // maximum allowed.
                if ((Convert.ToDouble(value) > KUserMin) && (Convert.ToDouble(value) <= KUserMax))
                {
                    _kUser = value;
                    OnPropertyChanged("KUser");
                }
                else
                {
                    string msg = String.Format(EAP.resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax, KUserMin, KUserMax);
                    OnValidationMessage(msg);

                }
            }
        }

        [Category("Manual")]
        [DisplayName("Product selection")]
        [PropertyOrder(7)]
        [Editor(typeof(HyperlinkEditor), typeof(HyperlinkEditor))]
        public string ProductSelectionHyperlink
        {
            // The property holds fixed link text and has no setter. Clicking it runs the action
            // registered in GetHyperlinkDelegates.
            get { return "Select another product"; }
        }

       

        #region Variables

        private string _length = string.Empty;
        private string _componentType = string.Empty;
        private string _liveConductorType = string.Empty;
        private string _phaseConductorCore = string.Empty;
        private string _pEConductorCore = string.Empty;
        private string _insulation = string.Empty;
        private string _deltaUMax = string.Empty;
        private string _sizingCurrentChoice = string.Empty;
        private string _pEConductorType = string.Empty;
        private string _installationMethod = string.Empty;
        private string _csaMaxRequested = string.Empty;
        private string _thdi3 = string.Empty;
        private string _kUser = string.Empty;
        /// <summary>
        /// Guards the refresh in the PEConductorType setter. It is protected so subclasses can
        /// switch it off.
        /// </summary>
        protected bool refreshViewmodel = true;
        private readonly List<string> peList = new List<string>();
        #endregion

        #region ItemSources

        /// <summary>
        /// Cable type Item source for dropdown
        /// </summary>
        public class CableTypeItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                // Each item source reads the allowed values of one NetCable property through
                // GetItemCollection, and the grid uses them to fill that property's dropdown.
                return GetItemCollection<NetCable>(x => x.ComponentChoice);
            }
        }

        /// <summary>
        ///  Size with current type Item source for dropdown
        /// </summary>
        public class SizeWithCurrentTypeItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetCable>(x => x.SizingCurrentChoice);
            }
        }

        /// <summary>
        /// Phase Conductor Core Item source for dropdown
        /// </summary>
        public class CableConductorCoreItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                // PhaseConductorCore and PEConductorCore both use this source, so both dropdowns
                // offer the phase conductor metal values.
                return GetItemCollection<NetCable>(x => x.PhaseConductorCore);
            }
        }

        public class PeCoreItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                // This source lists the full PEConductorType range, without the filter that
                // UpdatePeValues applies.
                return GetItemCollection<NetCable>(x => x.PEConductorType);
            }
        }

        /// <summary>
        /// MaxPermissibleCsa Item source for dropdown
        /// </summary>
        public class MaxPermissibleCsaItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetCable>(x => x.CsaMaxRequested);
            }
        }

        /// <summary>
        ///  Insulation's Item source for dropdown
        /// </summary>
        public class CableInsulationItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetCable>(x => x.Insulation);
            }
        }

        /// <summary>
        ///  Live Conductors' item source for dropdown
        /// </summary>
        public class CableLiveConductorsItemSource : ItemsBaseSource
        {
            public override Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemCollection GetValues()
            {
                return GetItemCollection<NetCable>(x => x.LiveConductorType);
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The base version is empty, so in this class the calls from the setters have no effect.
        /// The flags tell an override which parts to refresh. LiveConductorType and PEConductorType
        /// pass (true, true, false, false), while the metal setters pass only false.
        /// </summary>
        public virtual void GetEntireCatalouge(bool updateConductorConstitution, bool updatecsa = true, bool updatenbr = true, bool lockSolFromInput = true)
        {

        }
        public Dictionary<string, Action> GetHyperlinkDelegates()
        {
            Dictionary<string, Action> dictionary = new Dictionary<string, Action>();
            // The key is the property name, so the hyperlink editor can find the action for the
            // property it shows.
            dictionary.Add(this.GetPropName<LVCableViewModel>(x => x.ProductSelectionHyperlink),
                    ExecuteProductSelectionHyperlinkCommand);
            return dictionary;
        }

        protected virtual void ExecuteProductSelectionHyperlinkCommand()
        {
            // Asks the host to switch to the cable solution view. It is virtual so subclasses can
            // change what the link does.
            RaiseModelInteractionEvent(ModelInteractionCommand.SwitchToCableSolutionView);
        }

        #endregion
    }
}
