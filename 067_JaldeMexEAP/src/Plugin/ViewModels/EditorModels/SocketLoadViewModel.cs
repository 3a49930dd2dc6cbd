/*
 * Presents a socket load's data as string properties in a property grid and keeps Sr, Pr and Ir
 * consistent: changing one of them fetches the source voltage through a model-interaction event
 * and recomputes the other two in Propogation, using the power factor CosPhiRated and the relation
 * Sr = √3 · vr · Ir. Values pass through Decorator.Migrate between user and engineering units
 * around the arithmetic. The propagation flag is cleared while Propogation assigns the dependent
 * properties, so those assignments start no further round. Other setters range-check numeric
 * strings against bounds read from the NetSocket model in the constructor, and
 * IsHarmonicDistorting and Thdi3 cross-check each other, only showing an information message when
 * they disagree. Two item-source classes supply the drop-down choices for Polarity and Connection.
 */
using System.Windows;

using System.ComponentModel;
using System.Linq.Expressions;
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Views;


namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    class SocketLoadViewModel : EditorBaseViewModel
    {
        /// <summary>
        /// Maximum value of kU
        /// </summary>
        private readonly double kuMax;

        /// <summary>
        /// Upper bound for the power factor, assigned in the constructor from the NetSocket
        /// metadata.
        /// </summary>
        readonly double cosPhiRatedMax;

        readonly double thdi3Max;

        /// <summary>
        /// Upper bound for DeltaUMax; unlike most other bounds here, values equal to either limit
        /// are accepted.
        /// </summary>
        readonly double deltauToleranceMax;

        private string _cosPhiRated = string.Empty;

        private string _ku = string.Empty;

        private string _pr = string.Empty;
        private string _loadsNumber = string.Empty;

        private string _polarity = "";

        private string _connection = "";

        /// <summary>
        /// Minimum value of kU
        /// </summary>
        readonly double kuMin = 0;

        /// <summary>
        /// The zero initializers on this and the other min fields are replaced by the out arguments
        /// in the constructor.
        /// </summary>
        readonly double cosPhiRatedMin = 0;

        private string _thdi3 = string.Empty;

        private string _deltauTolerance = string.Empty;

        private string _hasNonLinearLoad = string.Empty;


        private string _sr = string.Empty;

        private string _ir = string.Empty;

        readonly double thdi3Min = 0;

        readonly double deltauToleranceMin = 0;

        /// <summary>
        /// True except while Propogation runs; the Sr, Pr and Ir setters only start a recomputation
        /// when it is set, which stops Propogation's own assignments from recursing.
        /// </summary>
        bool propagation = true; 

        /// <summary>
        /// SocketLoad view model
        /// </summary>
        /// <param name="config">NetComponentConfig NetSocket</param>
        public SocketLoadViewModel(NetComponentConfig config)
            : base(config, typeof(NetSocket))
        {
            // Pr is loaded before CosPhiRated because the CosPhiRated setter derives Sr from the
            // current Pr. Since propagation starts as true, any of these assignments that changes
            // Sr, Pr or Ir already goes through the propagation path in its setter.
            Pr = GetPropertyLocalValue<NetSocket>(x => x.Pr);

            // Each max/min pair is read before the matching value is assigned, because the setter
            // validates against those fields; a stored value outside them leaves the field empty.
            GetMaxMinpropertyvalue<NetSocket>(x => x.CosPhiRated, out cosPhiRatedMax, out cosPhiRatedMin);
            CosPhiRated = GetPropertyLocalValue<NetSocket>(x => x.CosPhiRated);

            GetMaxMinpropertyvalue<NetSocket>(x => x.Ku, out kuMax, out kuMin);
            Ku = GetPropertyLocalValue<NetSocket>(x => x.Ku);

            LoadsNumber = GetPropertyLocalValue<NetSocket>(x => x.LoadsNumber);

            Polarity = GetPropertyLocalValue<NetSocket>(x => x.Polarity);

            Connection = GetPropertyLocalValue<NetSocket>(x => x.Connection);


            GetMaxMinpropertyvalue<NetSocket>(x => x.Thdi3, out thdi3Max, out thdi3Min);
            Thdi3 = GetPropertyLocalValue<NetSocket>(x => x.Thdi3);

            GetMaxMinpropertyvalue<NetSocket>(x => x.DeltaUMax, out deltauToleranceMax, out deltauToleranceMin);
            DeltaUMax = GetPropertyLocalValue<NetSocket>(x => x.DeltaUMax);

            // Assigned after Thdi3 so that its consistency check compares against the loaded THDi3
            // value.
            IsHarmonicDistorting = GetPropertyLocalValue<NetSocket>(x => x.IsHarmonicDistorting);

            Sr = GetPropertyLocalValue<NetSocket>(x => x.Sr);
            Ir = GetPropertyLocalValue<NetSocket>(x => x.Ir);

        }

        #region public property
        [Category("Property")]
        [DisplayName("Sr")]
        [PropertyOrder(1)]
        public string Sr
        {
            get
            {
                return _sr;
            }
            set
            {
                // Propagation is requested only when the value actually differs, so re-assigning
                // the same string just raises PropertyChanged.
                bool bpropagation = false;
                if (propagation && (value != this._sr)) { bpropagation = true; }
                _sr = value;
                OnPropertyChanged("Sr");
                if (propagation && bpropagation)
                {
                    // The source voltage comes from whoever handles the model-interaction event;
                    // Propogation returns at once if it is null.
                    string vr = RaiseModelInteractionEvent(Ribbon.Edit.ModelInteractionCommand.GetSourceVr);
                    Propogation(false,false,true,vr);
                }
            }
        }

        [Category("Property")]
        [DisplayName("Pr (kW)")]
        [PropertyOrder(2)]
        public string Pr
        {
            get
            {
                return _pr;
            }
            set
            {
                if (ValidatingDouble("Pr", value))
                {
                    // Pr must lie in the half-open range (0, 10000]; the limits are fixed here
                    // rather than read from the model.
                    if (Convert.ToDouble(value) > 0 && Convert.ToDouble(value) <= 10000)
                        {
                            bool bpropagation = false;
                            if (propagation && (value != this._pr)) { bpropagation = true; }
                            _pr = value;
                            OnPropertyChanged("Pr");
                            if (propagation && bpropagation)
                            {
                                string vr = RaiseModelInteractionEvent(Ribbon.Edit.ModelInteractionCommand.GetSourceVr);
                                // Flags select the Pr branch, which derives Sr from Pr and the
                                // power factor and then Ir from Sr.
                                Propogation(false, true, false, vr);
                            }
                        }
                        else
                        {
                            OnValidationMessage(CompositeApplicationResource.resPrmustbegreaterthan0orlessthan3150kW);
                        }
                }
            }
        }

        [Category("Property")]
        [DisplayName("Ir")]
        [PropertyOrder(3)]
        public string Ir
        {
            get
            {
                return _ir;
            }
            set
            {
                bool bpropagation = false;
                if (propagation && (value != this._ir)) { bpropagation = true; }
                _ir = value;
                OnPropertyChanged("Ir");
                if (propagation && bpropagation)
                {
                    string vr = RaiseModelInteractionEvent(Ribbon.Edit.ModelInteractionCommand.GetSourceVr);
                    // Flags select the Ir branch, which derives Sr from Ir and the voltage and
                    // then Pr from Sr.
                    Propogation(true, false, false,vr);
                }
            }
        }

        [Category("Property")]
        [DisplayName("P.F.")]
        [PropertyOrder(4)]
        public string CosPhiRated
        {
            get
            {
                return _cosPhiRated;
            }
            set
            {
                if ( ValidatingDouble("CosPhiRated", value))
                {
                    if (Convert.ToDouble(value) > cosPhiRatedMin && Convert.ToDouble(value) <= cosPhiRatedMax)
                    {
                        // The new factor is stored before Sr is recomputed, because getPr and
                        // getSr read CosPhiRated during the resulting propagation.
                        _cosPhiRated = value;
                        //Update Sr accordingly
                        string pr = Decorator.Migrate<NetSocket>(x => x.Pr, Pr, RegionalTypeEnumeration.Engineering);
                        if (pr != string.Empty && value != string.Empty)
                        {
                            // Sr is Pr divided by the power factor in engineering units, converted
                            // back to user units and rounded; for example Pr 40 with factor 0.8
                            // gives 50. Assigning Sr through its setter then recomputes Ir and Pr
                            // when Sr changed.
                            string migratedValue = Decorator.Migrate<NetSocket>(x => x.Pr, (Convert.ToDouble(pr) / Convert.ToDouble(value)).ToString(), RegionalTypeEnumeration.Users);
                            Sr = Math.Round(Convert.ToDouble(migratedValue)).ToString();
                        }
                        OnPropertyChanged("CosPhiRated");
                    }
                    else
                    {
                        string str = string.Format(CompositeApplicationResource.resCosPhiratedmustbegreaterthanorlesserthan, cosPhiRatedMin, cosPhiRatedMax);
                        OnValidationMessage(str);
                    }
                }
            }
        }

        [Category("Property")]
        [DisplayName("Ku")]
        [PropertyOrder(5)]
        public string Ku
        {
            get
            {
                return _ku;
            }

            set
            {
                if ( ValidatingDouble("Ku", value))
                {
                    // Accepted range is (kuMin, kuMax]; an out-of-range value leaves _ku
                    // unchanged.
                    if (Convert.ToDouble(value) > kuMin && Convert.ToDouble(value) <= kuMax)
                    {
                       
                            _ku = value;
                            OnPropertyChanged("Ku");

                        }
                        else
                        {
                            string str = string.Format(CompositeApplicationResource.resKumustbegreaterthanorlesserthan, kuMin, kuMax);
                            OnValidationMessage(str);
                        }
                    
                }
            }
        }

        [Category("Property")]
        [DisplayName("Nbr. of circuits")]
        [PropertyOrder(6)]
        public string LoadsNumber
        {
            get
            {
                return _loadsNumber;
            }
            set
            {
                Int16 i = 0;
                // A non-integer or one outside the Int16 range fails here and only produces a
                // message.
                bool bSucceed = Int16.TryParse(value, out i);
                if (!bSucceed)
                {
                    OnValidationMessage(CompositeApplicationResource.resNbrofcircuitsmustbeawholenumber);
                }
                else if (Convert.ToInt16(value) > 0 && Convert.ToInt16(value) <= 20)
                {
                    // Storing the parsed number normalizes the text, e.g. "05" becomes "5".
                    _loadsNumber = Convert.ToInt16(value).ToString();
                    OnPropertyChanged("LoadsNumber");
                    // Because the value equals _sr, the Sr setter only raises PropertyChanged for
                    // Sr and does not call Propogation.
                    Sr = Sr; //Updating Ir
                }
                else
                {
                    OnValidationMessage(CompositeApplicationResource.resNbrofcircuitsmustbegreaterthan0orlessthan20);
                }
            }
        }

        [Category("Property")]
        [DisplayName("Number and type of conductors")]
        [PropertyOrder(7)]
        [ItemsSource(typeof(SocketLoadPolarityTypeItemSource))]
        public string Polarity
        {
            get
            {
                return _polarity;
            }
            set
            {
                _polarity = value;
                OnPropertyChanged("Polarity");
            }
        }


        [Category("Property")]
        [DisplayName("The connection indicates to which upstream phase(s) a single-phase or two phase circuit is connected")]
        [PropertyOrder(8)]
        [ItemsSource(typeof(SocketLoadConnectionTypeItemSource))]
        public string Connection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = value;
                OnPropertyChanged("Connection");
            }
        }


        [Category("Property")]
        [DisplayName("DeltauTolerance")]
        [PropertyOrder(8)]
        public string DeltaUMax
        {
            get
            {
                return _deltauTolerance;
            }
            set
            {
                if (ValidatingDouble("DeltauTolerance", value))
                {
                    // Accepted range is [deltauToleranceMin, deltauToleranceMax] inclusive; each
                    // side has its own message, formatted with the entered value and the violated
                    // limit.
                    if (Convert.ToDouble(value) > deltauToleranceMax)
                    {
                        string str = string.Format(CompositeApplicationResource.resDeltauMaxmustbegreaterthanpermisibleLimit,value, deltauToleranceMax);
                        OnValidationMessage(str);
                    }
                    else if (Convert.ToDouble(value) < deltauToleranceMin)
                    {
                        string str = string.Format(CompositeApplicationResource.resDeltauMinmustbelessthanpermisibleLimit, value, deltauToleranceMin);
                        OnValidationMessage(str);
                    }
                    else
                    {
                        _deltauTolerance = value;
                        OnPropertyChanged("DeltaUMax");
                    }
                }

            }
        }

        [Category("Property")]
        [DisplayName("NonLinear Load")]
        [PropertyOrder(9)]
        [System.ComponentModel.ReadOnly(true)]
        public string IsHarmonicDistorting
        {
            get
            {
                return _hasNonLinearLoad;
            }
            set
            {
                // The flag is stored before any check, so it is kept even when Thdi3 does not
                // parse; only the change notification depends on that.
                _hasNonLinearLoad = value;
                // Migrated to engineering form and upper-cased so "true" and "True" both compare
                // equal to "TRUE".
                string migratedValueBool = Decorator.Migrate<NetSocket>(x => x.IsHarmonicDistorting, _hasNonLinearLoad, RegionalTypeEnumeration.Engineering);
                if (ValidatingDouble("Thdi3", this.Thdi3))
                {
                    // The mismatch checks are advisory: a non-linear load with zero THDi3, or a
                    // linear load with positive THDi3, only shows an information message.
                    if (migratedValueBool.ToUpper() == "TRUE" && Convert.ToDouble(this.Thdi3) <= 0)
                    {
                        string resString = string.Format(CompositeApplicationResource.resNormallynonlinearloadhasnonnullTHDIpleasecheck);
                        ShowInformationMessage(resString, MsgType.Information);
                    }
                    else if (migratedValueBool.ToUpper() == "FALSE" && Convert.ToDouble(this.Thdi3) > 0)
                    {
                        string resString = string.Format(CompositeApplicationResource.rescheckIfloadIsStillaNonLinearLoad, this.Name);
                        ShowInformationMessage(resString, MsgType.Information);
                    }
                    OnPropertyChanged("IsHarmonicDistorting");
                }
            }
        }

        [Category("Property")]
        [DisplayName("THDi3")]
        [PropertyOrder(10)]
        [System.ComponentModel.ReadOnly(true)]
        public string Thdi3
        {
            get
            {
                return _thdi3;
            }
            set
            {
                if (ValidatingDouble("Thdi3", value))
                {
                    // Accepted range is [thdi3Min, thdi3Max] inclusive, reported separately for
                    // each side.
                    if (Convert.ToDouble(value) > thdi3Max)
                    {
                        string str = string.Format(CompositeApplicationResource.resthdi3MaxmustbegreaterthanpermisibleLimit, value, thdi3Max);
                        OnValidationMessage(str);
                    }
                    else if (Convert.ToDouble(value) < thdi3Min)
                    {
                        string str = string.Format(CompositeApplicationResource.resthdi3MinmustbelessthanpermisibleLimit, value, thdi3Min);
                        OnValidationMessage(str);
                    }
                    else
                    {
                        // Compares the new THDi3 with the current non-linear flag; either warning
                        // is informational and the value is stored afterward regardless.
                        string migratedValueBool = Decorator.Migrate<NetSocket>(x => x.IsHarmonicDistorting, _hasNonLinearLoad, RegionalTypeEnumeration.Engineering);
                        if (migratedValueBool.ToUpper() == "FALSE")
                        {
                            if (Convert.ToDouble(value) > 0)
                            {
                                string resString = string.Format(CompositeApplicationResource.resNormallyWithTHDI0theLoadShouldBeNonLinearPleaseCheck, this.Name);
                                ShowInformationMessage(resString, MsgType.Information);
                            }

                        }
                        else if (migratedValueBool.ToUpper() == "TRUE" && Convert.ToDouble(value) <= 0)
                        {
                            string resString = string.Format(CompositeApplicationResource.rescheckIfloadIsStillaNonLinearLoad, this.Name);
                            ShowInformationMessage(resString, MsgType.Information);
                        }
                        _thdi3 = value;
                        OnPropertyChanged("Thdi3");
                    }
                }
            }
        }

        public void Propogation(bool bEditIr, bool bEditPr, bool bEditSr, string vr)
        {
            // A null voltage means no source value was returned, so nothing is recomputed; an
            // empty one is treated as 0.
            if (vr == null)
                return;
            //***** value in Sr , Pr, Ir should be in kVA, kW, A respectively.******
            if (vr == "")
            {
                vr = "0";
            }
            // Cleared so that assigning Sr, Pr and Ir below does not re-enter Propogation; the
            // finally block restores it even if a conversion throws.
            propagation = false;
            try
            {
            if (bEditIr)
            {
                //migrating MW to kW upon rounding off to 0 dec places
                double sr = Math.Round(Math.Sqrt(3) * Convert.ToDouble(vr) * Convert.ToDouble(this.Ir));
                string migratedValue = Decorator.Migrate<NetSocket>(x => x.Sr, sr.ToString(), RegionalTypeEnumeration.Users);
                Sr = Math.Round(Convert.ToDouble(migratedValue)).ToString();

                //migrating MW to kW upon rounding off to 0 dec places
                double pr = getPr(this.Sr);
                Pr = Decorator.Migrate<NetSocket>(x => x.Pr, pr.ToString(), RegionalTypeEnumeration.Users);
                Pr = Math.Round(Convert.ToDouble(Pr)).ToString();
            }
            else if (bEditPr)
            {
                //migrating MW to kW upon rounding off to 0 dec places
                double sr = Math.Round(getSr(this.Pr));
                string migratedValue = Decorator.Migrate<NetSocket>(x => x.Sr, sr.ToString(), RegionalTypeEnumeration.Users);
                Sr = Math.Round(Convert.ToDouble(migratedValue)).ToString();

                Ir = Math.Round(Convert.ToDouble(sr) / (Math.Sqrt(3) * Convert.ToDouble(vr))).ToString();
            }
            else if (bEditSr)
            {
                //migrating kVA to MVA
                string sr = Decorator.Migrate<NetSocket>(x => x.Sr, Sr.ToString(), RegionalTypeEnumeration.Engineering);
                // A zero voltage sets Ir to 0 instead of dividing by zero.
                if (Convert.ToDouble(vr).Equals(0.0))
                    Ir = "0";
                else
                    Ir = Math.Round(Convert.ToDouble(sr) / (Math.Sqrt(3) * Convert.ToDouble(vr))).ToString();
           

                // Pr follows from the new Sr and the power factor, then is converted to user units
                // and rounded to a whole number.
                double pr = getPr(this.Sr);
                Pr = Decorator.Migrate<NetSocket>(x => x.Pr, pr.ToString(), RegionalTypeEnumeration.Users);
                //migrating MW to kW upon rounding off to 0 dec places
                Pr = Math.Round(Convert.ToDouble(Pr)).ToString();
            }
            }
            finally
            {
                propagation = true;
            }
        }

        /// <summary>
        /// Returns Sr times the power factor in engineering units, rounded, e.g. 50 · 0.8 = 40. The
        /// emptiness test reads the Sr property rather than the argument; every caller here passes
        /// this.Sr.
        /// </summary>
        public double getPr(string sr)
        {
            if (Sr != string.Empty)
            {
                string migratedValue = Decorator.Migrate<NetSocket>(x => x.Sr, sr, RegionalTypeEnumeration.Engineering);
                string  migratedCosValue = Decorator.Migrate<NetSocket>(x => x.CosPhiRated, CosPhiRated, RegionalTypeEnumeration.Engineering);
                return Math.Round((Convert.ToDouble(migratedValue) * Convert.ToDouble(migratedCosValue)));
            }
            else return 0.0;
           
        }
        /// <summary>
        /// Returns Pr divided by the power factor in engineering units, rounded, e.g. 40 / 0.8 =
        /// 50; an empty Pr yields 0.
        /// </summary>
        public double getSr(string pr)
        {
            if (pr != string.Empty)
            {
                string migratedValue = Decorator.Migrate<NetSocket>(x => x.Pr, pr, RegionalTypeEnumeration.Engineering);
                string migratedCosValue = Decorator.Migrate<NetSocket>(x => x.CosPhiRated, CosPhiRated, RegionalTypeEnumeration.Engineering);
                return Math.Round((Convert.ToDouble(migratedValue) / Convert.ToDouble(migratedCosValue)));
            }
            else return 0.0;
        }

        #endregion
        
    }

    /// <summary>
    /// Needed for binding
    /// </summary>
    public class SocketLoadPolarityTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Called by the property grid's ItemsSource attribute on Polarity to build its drop-down
        /// list from the NetSocket Polarity options.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetSocket>(x => x.Polarity);
        }
    }

    /// <summary>
    /// Needed for binding
    /// </summary>
    public class SocketLoadConnectionTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Builds the Connection drop-down from the NetLoad Connection options.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetLoad>(x => x.Connection);
        }
    }
}
