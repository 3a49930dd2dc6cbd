/*
 * Backs a Revit input dialog for a generic drainage manhole. It holds ten dimension fields (A to
 * J), an elevation-aware offset field, a derived total height, and a national classification
 * picker. Any change to a dimension field recomputes the total height from H, I, J, C and D. The
 * offset is shifted by the reference level's elevation while absolute height levels are on. The
 * chosen classification GUID sits in a static field, so it is shared by every instance and
 * prefills the next dialog opened in the same process.
 */
using System;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    public class GenericDrainageManholeVM : WindowVM
    {
        private Document document;
        /// <summary>
        /// Part class identifier passed to both classification handler calls, which scopes the
        /// classifications the user can pick.
        /// </summary>
        private readonly int PartClassId;
        /// <summary>
        /// Static, so a GUID picked in one dialog survives after it closes and is read by the next
        /// constructor to prefill the browser text.
        /// </summary>
        private static string classificationGuid;

        /// <summary>
        /// DefaultValues must run before Elevation is assigned, because the Elevation setter calls
        /// SetLevelElevationOffsets, which dereferences Offset and would throw if Offset were still
        /// null.
        /// </summary>
        public GenericDrainageManholeVM(Document document, Level referenceLevel, int partClassId)
        {
            this.document = document;
            PartClassId = partClassId;

            var formatErrorMsg = CRevString.localStr(60554, "Invalid format");
            DefaultValues(formatErrorMsg);

            Elevation = 0;
            if (referenceLevel != null)
            {
                // Revit stores elevations in internal units (feet), so they are converted to
                // millimetres and rounded. For example, 1.5 ft gives 457.2 mm, which is stored as
                // 457.
                var refElevation = UnitUtils.ConvertFromInternalUnits(referenceLevel.Elevation, UnitTypeId.Millimeters);
                Elevation = (int)Math.Round(refElevation);
            }

            NationalClassificationBrowser = new CRevBrowseEditAndButtonVM(string.Empty, new RelayCommand(NationalClassificationButtonCmd));
            NationalClassificationBrowser.ButtonText = "...";
            NationalClassificationBrowser.IsTextBoxTransparent = true;
            NationalClassificationBrowser.TextWidth = 270;
            NationalClassificationBrowser.ButtonWidth = 25;

            // Reuses the GUID left by an earlier instance. Passing a null document makes
            // SetNationalClassificationText fetch it itself.
            if (!string.IsNullOrEmpty(ClassificationGuid))
                SetNationalClassificationText(null, classificationGuid);

            OkCommand = new RelayCommand(OkCmdExecute, CanOkCmdExecute);
        }

        public RelayCommand OkCommand
        {
            get; private set;
        }

        public string ClassificationGuid
        {
            get { return classificationGuid; }
            set { classificationGuid = value; }
        }

        public CRevBrowseEditAndButtonVM NationalClassificationBrowser
        {
            get => PropertyValue(() => NationalClassificationBrowser);
            private set => SetPropertyValue(() => NationalClassificationBrowser, value);
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueA
        {
            get => PropertyValue(() => ValueA);
            // Assigning a new field here subscribes its change event to the total-height
            // recalculation.
            set
            {
                SetPropertyValue(() => ValueA, value);
                ValueA.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueB
        {
            get => PropertyValue(() => ValueB);
            set
            {
                SetPropertyValue(() => ValueB, value);
                ValueB.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueC
        {
            get => PropertyValue(() => ValueC);
            set
            {
                SetPropertyValue(() => ValueC, value);
                ValueC.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueD
        {
            get => PropertyValue(() => ValueD);
            set
            {
                SetPropertyValue(() => ValueD, value);
                ValueD.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueE
        {
            get => PropertyValue(() => ValueE);
            set
            {
                SetPropertyValue(() => ValueE, value);
                ValueE.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueF
        {
            get => PropertyValue(() => ValueF);
            set
            {
                SetPropertyValue(() => ValueF, value);
                ValueF.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueG
        {
            get => PropertyValue(() => ValueG);
            set
            {
                SetPropertyValue(() => ValueG, value);
                ValueG.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueH
        {
            get => PropertyValue(() => ValueH);
            set
            {
                SetPropertyValue(() => ValueH, value);
                ValueH.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueI
        {
            get => PropertyValue(() => ValueI);
            set
            {
                SetPropertyValue(() => ValueI, value);
                ValueI.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public InputFieldVM<double> ValueJ
        {
            get => PropertyValue(() => ValueJ);
            set
            {
                SetPropertyValue(() => ValueJ, value);
                ValueJ.ValueChanged += OnTotalHeightCalculationChanged;
            }
        }

        [RestorableProperty()]
        public CRevInputInputFieldWithOffsetVM<int> Offset
        {
            get => PropertyValue(() => Offset);
            set => SetPropertyValue(() => Offset, value);
        }

        [RestorableProperty()]
        public InputFieldVM<double> TotalHeight
        {
            get => PropertyValue(() => TotalHeight);
            set => SetPropertyValue(() => TotalHeight, value);
        }

        /// <summary>
        /// Toggling this re-applies the level elevation to Offset through SetLevelElevationOffsets.
        /// </summary>
        [RestorableProperty()]
        public bool UseAbsoluteHeightLevels
        {
            get => PropertyValue(() => UseAbsoluteHeightLevels);
            set
            {
                SetPropertyValue(() => UseAbsoluteHeightLevels, value);
                OnUseAbsoluteHeightLevelsChange();
            }
        }

        /// <summary>
        /// Reference level elevation in whole millimetres. Setting it immediately re-shifts Offset
        /// when absolute height levels are on.
        /// </summary>
        public int Elevation
        {
            get => PropertyValue(() => Elevation);
            set
            {
                SetPropertyValue(() => Elevation, value);
                SetLevelElevationOffsets();
            }
        }

        private void OnUseAbsoluteHeightLevelsChange()
        {
            SetLevelElevationOffsets();
        }

        /// <summary>
        /// Offset.Value includes Offset.Offset, so the old offset is removed before the new one is
        /// added. Example: value 500 with offset 0, absolute on, elevation 3048 gives 500 − 0 =
        /// 500, offset 3048, value 3548. If elevation then changes to 3000: 3548 − 3048 + 3000 =
        /// 3500. Turning absolute off: 3500 − 3000 = 500, offset 0.
        /// </summary>
        private void SetLevelElevationOffsets()
        {
            if (UseAbsoluteHeightLevels)
            {
                Offset.SetValueInternal(Offset.Value - Offset.Offset);
                Offset.Offset = Elevation;
                Offset.SetValueInternal(Offset.Value + Offset.Offset);
            }
            else if (Offset.Offset != 0)
            {
                Offset.SetValueInternal(Offset.Value - Offset.Offset);
                Offset.Offset = 0;
            }
        }

        private void OkCmdExecute(object param)
        {

        }

        private void DefaultValues(string formatErrorMsg)
        {
            // Only A uses the validator that accepts negative values. B to J must be positive.
            ValueA = new InputFieldVM<double>(formatErrorMsg, CheckNegativeDimension, 100);
            ValueA.ValueChanged += OnTotalHeightCalculationChanged;
            ValueB = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 600);
            ValueB.ValueChanged += OnTotalHeightCalculationChanged;
            ValueC = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 100);
            ValueC.ValueChanged += OnTotalHeightCalculationChanged;
            ValueD = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 150);
            ValueD.ValueChanged += OnTotalHeightCalculationChanged;
            ValueE = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 100);
            ValueE.ValueChanged += OnTotalHeightCalculationChanged;
            ValueF = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 800);
            ValueF.ValueChanged += OnTotalHeightCalculationChanged;
            ValueG = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 100);
            ValueG.ValueChanged += OnTotalHeightCalculationChanged;
            ValueH = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 450);
            ValueH.ValueChanged += OnTotalHeightCalculationChanged;
            ValueI = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 1800);
            ValueI.ValueChanged += OnTotalHeightCalculationChanged;
            ValueJ = new InputFieldVM<double>(formatErrorMsg, CheckDimension, 450);
            ValueJ.ValueChanged += OnTotalHeightCalculationChanged;
            // The second argument is the initial offset, so Offset starts unshifted until
            // SetLevelElevationOffsets applies an elevation.
            Offset = new CRevInputInputFieldWithOffsetVM<int>(formatErrorMsg, 0);
            Offset.Value = 0;
            TotalHeight = new InputFieldVM<double>(formatErrorMsg);
            // Same sum as ChangeTotalHeightValue, computed once here so the field is filled before
            // any edit. With the defaults: 450 + 1800 + 450 + 100 + 150 = 2950. A, B, E, F and G
            // do not contribute.
            TotalHeight.Value = ValueH.Value + ValueI.Value + ValueJ.Value + ValueC.Value + ValueD.Value;
        }

        /// <summary>
        /// Validates the double's string form, not its numeric range. Only 1 to 5 digits without a
        /// leading zero pass, so 0, negatives, fractions such as 12.5 (which contain a separator),
        /// and anything from 100000 upward fail.
        /// </summary>
        private bool CheckDimension(double val, out string err)
        {
            err = string.Empty;
            var regex = new Regex(@"^([1-9][0-9]{0,4})$");
            if (!regex.IsMatch(val.ToString()))
            {
                err = "1 ... 99999";
                return false;
            }
            return true;
        }

        private bool CheckNegativeDimension(double val, out string err)
        {
            err = string.Empty;
            // An optional minus sign is allowed and a first digit of 0 is accepted, so integers
            // from −99999 to 99999 pass, including 0. Fractions fail as in CheckDimension.
            var regex = new Regex(@"^(-?[0-9][0-9]{0,4})$");
            if (!regex.IsMatch(val.ToString()))
            {
                err = "-99999 ... 99999";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Attached to every dimension field, including those that do not feed the sum, so any
        /// dimension edit triggers a recalculation.
        /// </summary>
        private void OnTotalHeightCalculationChanged(object sender, EventArgs e)
        {
            ChangeTotalHeightValue();
        }
        private void ChangeTotalHeightValue()
        {
            // TotalHeight is created last in DefaultValues, so a change event raised while the
            // earlier fields are being set up finds it null and is ignored.
            if (TotalHeight != null)
            {
                TotalHeight.ForceValidation();
                TotalHeight.Value = ValueH.Value + ValueI.Value + ValueJ.Value + ValueC.Value + ValueD.Value;
            }
        }

        /// <summary>
        /// Sends the current static GUID by ref so the picker can start from it and return the new
        /// choice. A successful pick updates the text and the stored GUID. The
        /// missing-classification code shows an error message. Any other failure leaves everything
        /// unchanged and shows nothing.
        /// </summary>
        private void NationalClassificationButtonCmd(object param)
        {
            var rdoc = CRevDocument.get(document);
            var classifGuid = string.Empty;

            classifGuid = classificationGuid;

            CRevClassificationHandler.AdditionalErrorCodes errorCode;
            // The two false flags are passed through as the handler expects; their meaning is
            // defined by CRevClassificationHandler.
            var result = CRevClassificationHandler.selectNationalClassification(rdoc, PartClassId, false, ref classifGuid, false, out errorCode);

            if (result)
                SetNationalClassificationText(rdoc, classifGuid);
            else if (errorCode == CRevClassificationHandler.AdditionalErrorCodes.NoClassificationsAvailable)
                CRevUIUtils.errMsg(71220, "There is no active classification available. Define active classification for the dataset.");
        }

        private void SetNationalClassificationText(CRevDocument rdoc, string classifGuid)
        {
            // The constructor passes null here, so the document wrapper is resolved on demand.
            if (rdoc == null)
                rdoc = CRevDocument.get(document);

            var classificationFi = string.Empty;
            var classificationSw = string.Empty;
            var functionalCodeCaption = string.Empty;
            var designationCaption = string.Empty;
            var readCode = string.Empty;

            // The handler fills the ref strings. Only the functional code caption, read code and
            // designation caption are used below.
            CRevClassificationHandler.getClassificationToString(rdoc, PartClassId, classifGuid, ref classificationFi, ref classificationSw, ref functionalCodeCaption, ref designationCaption, ref readCode);

            // Shown as "<functional code> <read code> <designation>" separated by single spaces.
            // Empty parts still leave their separating spaces.
            NationalClassificationBrowser.TextField = functionalCodeCaption + " " + readCode + " " + designationCaption;
            // Stored only after the text is set, so the static GUID always matches what the
            // browser displays.
            classificationGuid = classifGuid;
        }

        /// <summary>
        /// Disabled whenever the base dialog is not in use. Only fields A to J are checked; Offset
        /// and TotalHeight validity do not block OK.
        /// </summary>
        private bool CanOkCmdExecute(object param)
        {
            if (!InUse)
                return false;

            if (!ValueA.IsValueValid ||
            !ValueB.IsValueValid ||
            !ValueC.IsValueValid ||
            !ValueD.IsValueValid ||
            !ValueE.IsValueValid ||
            !ValueF.IsValueValid ||
            !ValueG.IsValueValid ||
            !ValueH.IsValueValid ||
            !ValueI.IsValueValid ||
            !ValueJ.IsValueValid)
                return false;
            return true;
        }
    }
}
