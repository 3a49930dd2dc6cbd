/*
 * Backs a property-grid editor for a passive network load, keeping each value as a string and
 * checking it in its setter before storing it. Sr, Ir and Pr are linked: a user change to one of
 * them asks the host for the source voltage through RaiseModelInteractionEvent and calls
 * Propogation, which rewrites the other two from Sr = √3·Vr·Ir and Pr = Sr·P.F. The propagation
 * field is cleared while Propogation runs, so the setters it calls only store and notify and do
 * not start another round. Motors and Final Load are kept from both being true, and the non-linear
 * flag and THDi3 are cross-checked with information messages only. The item source classes at the
 * end supply the drop-down choices for the grid.
 */
using Newtonsoft.Json;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Services;
using JaldeMex.EAP.Plugin.Views;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Kore = JaldeMex.EAP.Plugin.Resources;
using System.Web;
using JaldeMex.EAP.CommonUtilities;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Values move between the model's native regional form and the en_WW form through
    /// Decorator.Migrate; most arithmetic works on en_WW values, and several results are migrated
    /// back to native before being assigned.
    /// </summary>
    internal class PassiveLoadViewModel : EditorBaseViewModel
    {
        /// <summary>
        /// Upper bounds are filled from the model by the constructor through out parameters, which
        /// is why they can be readonly; they stay fixed for the life of the editor.
        /// </summary>
        private readonly double kuMax;
        private readonly double cosPhiRatedMax;
        private readonly double thdi3Max;
        private readonly double deltauToleranceMax;
        private string _cosPhiRated = string.Empty;
        private string _ku = string.Empty;
        private string _pr = string.Empty;
        private string _loadsNumber = string.Empty;
        private string _polarity = "";
        private string _connection = "";
        /// <summary>
        /// The 0 initializer is overwritten by the constructor's GetMaxMinpropertyvalue call for
        /// Ku.
        /// </summary>
        private readonly double kuMin = 0;
        private readonly double cosPhiRatedMin = 0;
        private readonly string _finalLoad = string.Empty;
        private string _thdi3 = string.Empty;
        private string _deltauTolerance = string.Empty;
        private string _hasMotors = string.Empty;
        private string _hasNonLinearLoad = string.Empty;
        private string _hasFinalLoad = string.Empty;
        private string _sr = string.Empty;
        private string _ir = string.Empty;
        /// <summary>
        /// Both initializers are overwritten by the constructor's GetMaxMinpropertyvalue calls for
        /// Thdi3 and DeltaUMax.
        /// </summary>
        private readonly double thdi3Min = 0;
        private readonly double deltauToleranceMin = 0;
        /// <summary>
        /// Starts true so that edits of Pr, Sr and Ir propagate; Propogation sets it false while it
        /// writes the linked values and restores it in a finally block.
        /// </summary>
        private bool propagation = true;

        #region Constructor
        /// <summary>
        /// Each bound pair is read before its value is assigned because the setter validates
        /// against those bounds; with a maximum still at 0, every positive value would fail. Pr is
        /// assigned while propagation is true, so a loaded value that differs from the empty field
        /// runs propagation like a user edit. Thdi3 is assigned before IsHarmonicDistorting, whose
        /// setter reads Thdi3, and ContainsMotor before IsTerminal, so the motor and final-load
        /// check sees the loaded motor flag.
        /// </summary>
        public PassiveLoadViewModel(NetComponentConfig config)
            : base(config, typeof(NetLoad))
        {
            Pr = GetPropertyLocalValue<NetLoad>(x => x.Pr);
            GetMaxMinpropertyvalue<NetLoad>(x => x.CosPhiRated, out cosPhiRatedMax, out cosPhiRatedMin);
            CosPhiRated = GetPropertyLocalValue<NetLoad>(x => x.CosPhiRated);
            GetMaxMinpropertyvalue<NetLoad>(x => x.Ku, out kuMax, out kuMin);
            Ku = GetPropertyLocalValue<NetLoad>(x => x.Ku);
            LoadsNumber = GetPropertyLocalValue<NetLoad>(x => x.LoadsNumber);
            Polarity = GetPropertyLocalValue<NetLoad>(x => x.Polarity);
            Connection = GetPropertyLocalValue<NetLoad>(x => x.Connection);
            GetMaxMinpropertyvalue<NetLoad>(x => x.Thdi3, out thdi3Max, out thdi3Min);
            Thdi3 = GetPropertyLocalValue<NetLoad>(x => x.Thdi3);
            GetMaxMinpropertyvalue<NetLoad>(x => x.DeltaUMax, out deltauToleranceMax, out deltauToleranceMin);
            DeltaUMax = GetPropertyLocalValue<NetLoad>(x => x.DeltaUMax);
            ContainsMotor = GetPropertyLocalValue<NetLoad>(x => x.ContainsMotor);
            IsTerminal = GetPropertyLocalValue<NetLoad>(x => x.IsTerminal);
            IsHarmonicDistorting = GetPropertyLocalValue<NetLoad>(x => x.IsHarmonicDistorting);
            Sr = GetPropertyLocalValue<NetLoad>(x => x.Sr);
            Ir = GetPropertyLocalValue<NetLoad>(x => x.Ir);
        }
        #endregion

        #region Properties getters and setters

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
                if (!ValidatingDouble(nameof(Pr), value))
                    return;

                // Accepts values in (0, 10000]; anything else leaves _pr unchanged and only raises
                // a validation message.
                if (Convert.ToDouble(value) > 0 && Convert.ToDouble(value) <= 10000)
                {
                    // The change test runs before _pr is overwritten, so it compares against the
                    // old value. Re-entering the same text, or any assignment made inside
                    // Propogation (propagation false), does not start a new propagation.
                    bool editFlag = false;
                    if (propagation && value != _pr)
                        editFlag = true;
                    _pr = value;

                    OnPropertyChanged(nameof(Pr));
                    if (propagation && editFlag)
                    {
                        // Vr comes from the host through the interaction event; Propogation
                        // ignores a null result, and with the Pr flag it recomputes Sr and Ir from
                        // this new Pr.
                        var vr = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                        Propogation(false, true, false, vr);
                    }
                }
                else
                {
                    OnValidationMessage(Kore.CompositeApplicationResource.resPrmustbegreaterthan0orlessthan3150kW);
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
                if (!ValidatingDouble(nameof(CosPhiRated), value))
                    return;

                // The lower bound is exclusive and the upper inclusive, so a P.F. equal to the
                // model minimum is rejected; when that minimum is 0, this also keeps getSr from
                // dividing by a zero P.F.
                if (Convert.ToDouble(value) > cosPhiRatedMin && Convert.ToDouble(value) <= cosPhiRatedMax)
                {
                    _cosPhiRated = value;
                    // Sr is rederived as Pr / P.F., rounded to a whole number; for example, Pr 90
                    // and P.F. 0.9 give Sr 100. The assignment goes through Sr's setter, so a
                    // changed Sr then recomputes Ir and rederives Pr from it.
                    var PowerResult= Decorator.Migrate<NetLoad>(x => x.Pr, Pr, RegionalTypeEnumeration.en_WW);
                    // Skips the rederivation when the migrated Pr or the new value is empty.
                    if (PowerResult != string.Empty && value != string.Empty)
                    {
                        var Power = Decorator.Migrate<NetLoad>(x => x.Pr, (Convert.ToDouble(PowerResult) / Convert.ToDouble(value)).ToString(), RegionalTypeEnumeration.native);
                        Sr = Math.Round(Convert.ToDouble(Power)).ToString();
                    }
                    // The P.F. notification is raised after Sr and its linked values have been
                    // updated.
                    OnPropertyChanged(nameof(CosPhiRated));
                }
                else
                {
                    var strcosPhiRatedValMsg = string.Format(Kore.CompositeApplicationResource.resCosPhiratedmustbegreaterthanorlesserthan, cosPhiRatedMin, cosPhiRatedMax);
                    OnValidationMessage(strcosPhiRatedValMsg);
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
                if (!ValidatingDouble(nameof(Ku), value))
                    return;

                // The accepted range is (kuMin, kuMax]; out-of-range text is dropped, and a
                // message built from both bounds is raised.
                if (Convert.ToDouble(value) > kuMin && Convert.ToDouble(value) <= kuMax)
                {
                    _ku = value;
                    OnPropertyChanged(nameof(Ku));
                }
                else
                {
                    var strKuvalMsg = string.Format(Kore.CompositeApplicationResource.resKumustbegreaterthanorlesserthan, kuMin, kuMax);
                    OnValidationMessage(strKuvalMsg);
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
                int n;
                // Parsing as int first turns non-numeric or fractional text such as "2.5" into the
                // whole-number message, instead of letting Convert.ToInt16 throw.
                bool isNumeric = int.TryParse(value, out n);
                if (!isNumeric)
                {
                    OnValidationMessage(Kore.CompositeApplicationResource.resNbrofcircuitsmustbeawholenumber);

                }
                else if ((Convert.ToInt16(value) > 0) && (Convert.ToInt16(value) <= 20))
                {
                    // Stores the parsed number's own text, so "05" is kept as "5".
                    _loadsNumber = Convert.ToInt16(value).ToString();
                    OnPropertyChanged(nameof(LoadsNumber));
                    // Reassigning the same Sr makes its setter's change test false, so no
                    // propagation runs, but Sr's PropertyChanged is still raised and the grid
                    // refreshes it.
                    Sr = Sr;
                }
                else
                {
                    OnValidationMessage(Kore.CompositeApplicationResource.resNbrofcircuitsmustbegreaterthan0orlessthan20);
                }
            }
        }

        [Category("Property")]
        [DisplayName("Number and type of conductors")]
        [PropertyOrder(7)]
        [ItemsSourceAttribute(typeof(LoadPolarityTypeItemSource))]
        public string Polarity
        {
            get
            {
                return _polarity;
            }

            set
            {
                // There is no validation here; the allowed choices come from
                // LoadPolarityTypeItemSource in the grid.
                _polarity = value;
                OnPropertyChanged(nameof(Polarity));
            }
        }
        [Category("Property")]
        [DisplayName("The connection indicates to which upstream phase(s) a single-phase or two phase circuit is connected")]
        [PropertyOrder(8)]
        [ItemsSourceAttribute(typeof(LoadConnectionTypeItemSource))]
        public string Connection
        {
            get
            {
                return _connection;
            }

            set
            {
                // There is no validation here; the allowed choices come from
                // LoadConnectionTypeItemSource.
                _connection = value;
                OnPropertyChanged(nameof(Connection));
            }
        }
        [Category("Property")]
        [DisplayName("Final Load")]
        [PropertyOrder(9)]
        [ItemsSourceAttribute(typeof(HasFinalLoadTypeItemSource))]
        public string IsTerminal
        {
            get
            {
                return _hasFinalLoad;
            }
            set
            {
                // The value is stored before the check so that the Migrate call below reads the
                // new flag.
                _hasFinalLoad = value;
                var hasmotors = Decorator.Migrate<NetLoad>(a => a.ContainsMotor, _hasMotors, RegionalTypeEnumeration.en_WW);
                var hasFinalLoad = Decorator.Migrate<NetLoad>(a => a.IsTerminal, _hasFinalLoad, RegionalTypeEnumeration.en_WW);
                // Motors and Final Load may not both be "TRUE" in en_WW form. When this edit makes
                // both true, Motors is set to the native form of "False"; for example, with Motors
                // True, choosing Final Load True turns Motors False. ContainsMotor's setter then
                // finds motors false and does not call back here, so the pair does not recurse.
                if (hasmotors.ToUpper() == "TRUE" && hasFinalLoad.ToUpper() == "TRUE")
                {
                    var hasFinalLoadvalue = "False";
                    ContainsMotor = Decorator.Migrate<NetLoad>(a => a.ContainsMotor, hasFinalLoadvalue, RegionalTypeEnumeration.native);
                }
                OnPropertyChanged(nameof(IsTerminal));
            }
        }
        [Category("Property")]
        [DisplayName("NonLinear Load")]
        [PropertyOrder(11)]
        [ReadOnly(true)]
        public string IsHarmonicDistorting
        {
            get
            {
                return _hasNonLinearLoad;
            }
            set
            {
                
                // If Thdi3 does not parse, the setter returns after storing the flag and before
                // raising PropertyChanged.
                _hasNonLinearLoad = value;
                var isNolinearLoad = Decorator.Migrate<NetLoad>(a => a.IsHarmonicDistorting, _hasNonLinearLoad, RegionalTypeEnumeration.en_WW);
                if (!ValidatingDouble(nameof(Thdi3), Thdi3))
                    return;

                // These checks only show information messages and never reject the flag: True with
                // THDi3 ≤ 0, or False with THDi3 > 0, prompts the user to check the load.
                if (isNolinearLoad.ToUpper() == "TRUE")
                {
                    if (Convert.ToDouble(Thdi3) <= 0)
                    {
                        var strMsgDescription = string.Format(Kore.CompositeApplicationResource.resNormallynonlinearloadhasnonnullTHDIpleasecheck);
                        ShowInformationMessage(strMsgDescription, MsgType.Information);
                    }
                }
                else if (isNolinearLoad.ToUpper() == "FALSE" && Convert.ToDouble(Thdi3) > 0)
                {
                    var strMsgDescription = string.Format(Kore.CompositeApplicationResource.rescheckIfloadIsStillaNonLinearLoad, Name);
                    ShowInformationMessage(strMsgDescription, MsgType.Information);
                }

                OnPropertyChanged(nameof(IsHarmonicDistorting));
            }
        }
        [Category("Property")]
        [DisplayName("Motors")]
        [PropertyOrder(10)]
        [ItemsSourceAttribute(typeof(HasMotorTypeItemSource))]
        public string ContainsMotor
        {
            get
            {
                return _hasMotors;
            }
            set
            {
                // Mirrors IsTerminal: when Motors becomes true while Final Load is true, Final
                // Load is set to native "False". IsTerminal's setter then sees final load false
                // and does not call back.
                _hasMotors = value;
                var hasmotors = Decorator.Migrate<NetLoad>(a => a.ContainsMotor, _hasMotors, RegionalTypeEnumeration.en_WW);
                var hasFinalLoad = Decorator.Migrate<NetLoad>(a => a.IsTerminal, _hasFinalLoad, RegionalTypeEnumeration.en_WW);
                if (hasmotors.ToUpper() == "TRUE" && hasFinalLoad.ToUpper() == "TRUE")
                {
                    var hasFinalLoadvalue = "False";
                    IsTerminal = Decorator.Migrate<NetLoad>(a => a.IsTerminal, hasFinalLoadvalue, RegionalTypeEnumeration.native);
                }
                OnPropertyChanged(nameof(ContainsMotor));
            }
        }

        [Category("Property")]
        [DisplayName("THDi3")]
        [PropertyOrder(12)]
        [ReadOnly(true)]
        public string Thdi3
        {
            get
            {
                return _thdi3;
            }

            set
            {
                if (!ValidatingDouble(nameof(Thdi3), value))
                    return;

                // Both bounds are inclusive here, unlike Ku and P.F. An out-of-range value is
                // reported together with its limit and is not stored.
                if (Convert.ToDouble(value) > thdi3Max)
                {
                    var strThdi3MaxValMsg = string.Format(Kore.CompositeApplicationResource.resthdi3MaxmustbegreaterthanpermisibleLimit, value, thdi3Max);
                    OnValidationMessage(strThdi3MaxValMsg);
                }
                else if (Convert.ToDouble(value) < thdi3Min)
                {
                    var strThdi3MinValMsg = string.Format(Kore.CompositeApplicationResource.resthdi3MinmustbelessthanpermisibleLimit, value, thdi3Min);
                    OnValidationMessage(strThdi3MinValMsg);
                }
                else
                {
                    // Compares the new THDi3 with the stored non-linear flag. The messages are
                    // informational only; once the value is within the bounds, it is stored in
                    // either case.
                    var isHarmonic = Decorator.Migrate<NetLoad>(a => a.IsHarmonicDistorting, _hasNonLinearLoad, RegionalTypeEnumeration.en_WW);
                    if (isHarmonic.ToUpper() == "FALSE")
                    {
                        if (Convert.ToDouble(value) > 0)
                        {
                            var strMsgDescription = string.Format(Kore.CompositeApplicationResource.resNormallyWithTHDI0theLoadShouldBeNonLinearPleaseCheck, Name);
                            ShowInformationMessage(strMsgDescription, MsgType.Information);
                        }
                    }
                    else if (isHarmonic.ToUpper() == "TRUE" && Convert.ToDouble(value) <= 0)
                    {
                        var strMsgDescription = string.Format(Kore.CompositeApplicationResource.rescheckIfloadIsStillaNonLinearLoad, Name);
                        ShowInformationMessage(strMsgDescription, MsgType.Information);
                    }

                    _thdi3 = value;
                    OnPropertyChanged(nameof(Thdi3));
                }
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
                // The name passed to ValidatingDouble is the display name "DeltauTolerance", not
                // nameof(DeltaUMax).
                if (!ValidatingDouble("DeltauTolerance", value))
                    return;

                // The accepted range is [deltauToleranceMin, deltauToleranceMax]; a rejected value
                // leaves the old text in place.
                if (Convert.ToDouble(value) > deltauToleranceMax)
                {
                    var strDeltauMaxValMsg = string.Format(Kore.CompositeApplicationResource.resDeltauMaxmustbegreaterthanpermisibleLimit, value, deltauToleranceMax);
                    OnValidationMessage(strDeltauMaxValMsg);
                }
                else if (Convert.ToDouble(value) < deltauToleranceMin)
                {
                    var strDeltauMinValMsg = string.Format(Kore.CompositeApplicationResource.resDeltauMinmustbelessthanpermisibleLimit, value, deltauToleranceMin);
                    OnValidationMessage(strDeltauMinValMsg);
                }
                else
                {
                    _deltauTolerance = value;
                    OnPropertyChanged(nameof(DeltaUMax));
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
                // Ir is stored without numeric checks. A change made outside propagation passes
                // the Ir flag, so Sr and Pr are recomputed from it.
                bool editflag = false;
                if (propagation && value != _ir)
                    editflag = true;
                _ir = value;
                OnPropertyChanged(nameof(Ir));
                if (propagation && editflag)
                {
                    var vr = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                    Propogation(true, false, false, vr);
                }
            }
        }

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
                // Uses the same change test as Pr and Ir; with the Sr flag, Propogation recomputes
                // Ir and Pr from the new Sr.
                bool editflag = false;
                if (propagation && value != _sr)
                    editflag = true;
                _sr = value;             
                OnPropertyChanged(nameof(Sr));
                if (propagation && editflag)
                {
                    var vr = RaiseModelInteractionEvent(ModelInteractionCommand.GetSourceVr);
                    Propogation(false, false, true, vr);
                }
            }
        }

        #endregion

        /// <summary>
        /// Each caller in this class sets exactly one flag; if several were set, only the first of
        /// Ir, Pr and Sr would be handled.
        /// </summary>
        public void Propogation(bool bEditIr, bool bEditPr, bool bEditSr, string vr)
        {
            // With a null Vr nothing is recomputed. An empty Vr is treated as 0, which makes Ir
            // "0" in the Pr and Sr branches and Sr 0 in the Ir branch.
            if (vr == null)
                return;
            if (vr == "")
                vr = "0";
            // Turning propagation off makes the Sr, Pr and Ir assignments below only store and
            // notify. The finally block restores it even if a Convert call throws, so later edits
            // still propagate.
            propagation = false;
            try
            {
            if (bEditIr)
            {
                // Sr = round(√3 × Vr × Ir) to a whole number, then Pr = Sr × P.F. via getPr. For
                // example, Vr 400 and Ir 10 give 692.82 × 10 = 6928.2, so Sr is 6928; with P.F.
                // 0.8, Pr is 5542.4, stored as 5542.
                double d = Math.Round((Math.Sqrt(3) * Convert.ToDouble(vr) * Convert.ToDouble(Ir)));
                string ds = Decorator.Migrate<NetLoad>(x => x.Sr, d.ToString(), RegionalTypeEnumeration.native);
                Sr = Math.Round(Convert.ToDouble(ds), 3).ToString();
                double dPr = getPr(Sr);
                // Pr is assigned twice: first as native text, then as that text parsed and rounded
                // to three decimals. Both assignments pass Pr's range check, so a result outside
                // (0, 10000] is rejected and Pr keeps its previous value.
                Pr = Decorator.Migrate<NetLoad>(x => x.Pr, dPr.ToString(), RegionalTypeEnumeration.native);
                Pr = Math.Round(Convert.ToDouble(Pr), 3).ToString();
            }
            else if (bEditPr)
            {
                // Sr = Pr / P.F. from getSr, which is already a whole number; Ir = Sr / (√3 × Vr)
                // to three decimals. For example, Pr 90 and P.F. 0.9 give Sr 100, and Vr 400 gives
                // Ir = 100 / 692.82 ≈ 0.144. A Vr of 0 sets Ir to "0" instead of dividing.
                double d = Math.Round(getSr(Pr), 3);
                string ds = Decorator.Migrate<NetLoad>(x => x.Sr, d.ToString(), RegionalTypeEnumeration.native);
                Sr = Math.Round(Convert.ToDouble(ds), 3).ToString();
                if (Convert.ToDouble(vr).Equals(0))
                    Ir = "0";
                else
                    Ir = Math.Round(Convert.ToDouble(d) / (Math.Sqrt(3) * Convert.ToDouble(vr)), 3).ToString();
            }
            else if (bEditSr)
            {
                // Ir uses the en_WW form of the current Sr divided by √3 × Vr; for example, Sr 100
                // with Vr 400 gives Ir 0.144. Pr then follows from Sr × P.F., as in the Ir branch.
                string vrV = Decorator.Migrate<NetLoad>(a => a.Sr, Sr.ToString(), RegionalTypeEnumeration.en_WW);
                if (Convert.ToDouble(vr).Equals(0))
                    Ir = "0";
                else
                    Ir = Math.Round(Convert.ToDouble(vrV) / (Math.Sqrt(3) * Convert.ToDouble(vr)), 3).ToString();

                double dPr = getPr(Sr);
                Pr = Decorator.Migrate<NetLoad>(x => x.Pr, dPr.ToString(), RegionalTypeEnumeration.native);
                Pr = Math.Round(Convert.ToDouble(Pr), 3).ToString();
            }
            }
            finally
            {
                propagation = true;
            }
        }
        /// <summary>
        /// Returns Sr × P.F. rounded to a whole number with Math.Round's default to-even midpoint
        /// rule, so 2.5 becomes 2. It returns 0 when the Sr property is empty; every call in this
        /// class passes Sr itself as sr.
        /// </summary>
        public double getPr(string sr)
        {
            if (Sr != string.Empty)
            {
                var ssr = Decorator.Migrate<NetLoad>(x => x.Sr, sr, RegionalTypeEnumeration.en_WW);
                var scs = Decorator.Migrate<NetLoad>(x => x.CosPhiRated, CosPhiRated, RegionalTypeEnumeration.en_WW);
                return Math.Round(Convert.ToDouble(ssr) * Convert.ToDouble(scs));
            }
            else
                return 0;
        }
        /// <summary>
        /// Returns Pr / P.F. rounded to a whole number, or 0 for an empty pr; for example, Pr 90
        /// with P.F. 0.9 gives 100. P.F. is read from the current CosPhiRated, so that property
        /// must already hold a value.
        /// </summary>
        public double getSr(string pr)
        {
            if (pr != string.Empty)
            {
                var spr = Decorator.Migrate<NetLoad>(x => x.Pr, pr, RegionalTypeEnumeration.en_WW);
                var scs = Decorator.Migrate<NetLoad>(x => x.CosPhiRated, CosPhiRated, RegionalTypeEnumeration.en_WW);
                return Math.Round(Convert.ToDouble(spr) / Convert.ToDouble(scs));
            }
            else
                return 0;
        }
    }
    #region Polarity ItemsSource
    /// <summary>
    /// LoadPolarityTypeItemSource inherited from ItemsBaseSource class.
    /// </summary>
    public class LoadPolarityTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Return the collection of Load Polarity Types.
        /// </summary>
        public override ItemCollection GetValues()
        {
            // Builds the choices from NetLoad's Polarity property through the base class helper.
            return GetItemCollection<NetLoad>(x => x.Polarity);
        }
    }
    #endregion
    #region FinalLoad ItemsSource
    /// <summary>
    /// HasFinalLoadTypeItemSource inherited from ItemsBaseSource class.
    /// </summary>
    public class HasFinalLoadTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Supplies the Final Load drop-down bound to IsTerminal, with choices built from NetLoad's
        /// IsTerminal property.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetLoad>(x => x.IsTerminal);
        }
    }
    #endregion

    #region NonLinearLoad ItemsSource
    /// <summary>
    /// HasNonLinearLoadTypeItemSource inherited from ItemsBaseSource class.
    /// </summary>
    public class HasNonLinearLoadTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Builds the choices from NetLoad's IsHarmonicDistorting property.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetLoad>(x => x.IsHarmonicDistorting);
        }
    }
    #endregion
    #region HasMotor ItemsSource
    /// <summary>
    /// HasMotorTypeItemSource inherited from ItemsBaseSource class.
    /// </summary>
    public class HasMotorTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Supplies the Motors drop-down bound to ContainsMotor, with choices built from NetLoad's
        /// ContainsMotor property.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetLoad>(x => x.ContainsMotor);
        }
    }
    #endregion
    #region Connection ItemsSource
    /// <summary>
    /// LoadConnectionTypeItemSource inherited from ItemsBaseSource class.
    /// </summary>
    public class LoadConnectionTypeItemSource : ItemsBaseSource
    {
        /// <summary>
        /// Supplies the Connection drop-down, with choices built from NetLoad's Connection
        /// property.
        /// </summary>
        public override ItemCollection GetValues()
        {
            return GetItemCollection<NetLoad>(x => x.Connection);
        }
    }
    #endregion

}
