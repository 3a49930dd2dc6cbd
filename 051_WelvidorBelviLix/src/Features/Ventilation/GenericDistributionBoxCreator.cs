/*
 * Places a generic distribution box in Revit. A dialog collects length, width, height, offset and
 * classification, and the user then picks a point where a family instance is created from a
 * template RFA in the content folder. Do runs a loop around the dialog. When the dialog closes
 * through an interrupt, the user picks a reference duct or a reference height in the original
 * view, those values go back into the view model, and the dialog reopens. Install places the box
 * in one transaction: it loads the template under a fresh unique family name, renames its Size1
 * type after the dimensions, creates the instance on referenceLevel, and writes part class, size,
 * offset and classification. referenceLevel and referenceElem are fields, so they carry over from
 * one loop round to the next.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Common.BranchTools;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix.Features.Ventilation
{
	public class GenericDistributionBoxCreator : GuiFeatureImplementationBase
	{
		/// <summary>
		/// Static, so every instance of this creator reports the same view-model identifier through
		/// MainVMIdentifier.
		/// </summary>
		private static string vmId = Guid.NewGuid().ToString();
        private GenericDistributionBoxVM distributionBoxVM;
        /// <summary>
        /// Part class written to the new family type, and accepted next to 0 and 101 when picking a
        /// reference element.
        /// </summary>
        private readonly int partClassId;
        /// <summary>
        /// Level the box is placed on. It is taken from the active view on the first round that
        /// finds it null, then kept for later rounds.
        /// </summary>
        private Level? referenceLevel;
        private Level? prevReferenceLevel;
        /// <summary>
        /// Element picked on a duct-size interrupt. Its level takes precedence over referenceLevel
        /// for the elevation shown in the dialog, and it is cleared once a height reference is
        /// taken.
        /// </summary>
        private CRevDetailedElement referenceElem;
        /// <summary>
        /// Millimetre values copied from the view model when the dialog is confirmed; Install reads
        /// these fields rather than the view model.
        /// </summary>
        private double lengthMm;
        private double widthMm;
        private double heightMm;
        private double offsetMm;
        private string? classificationGuid;
        private readonly string familyNameConst = "DistributionBox";
        public GenericDistributionBoxCreator( UIApplication uiApp, int partClass) : base(uiApp)
        {
            partClassId = partClass;
        }

		public override string MainVMIdentifier => vmId;

		/// <summary>
		/// Returns the result of the last Install attempt. It returns false when the dialog was
		/// cancelled, no level was found or placement failed. The loop repeats while
		/// usedPreviousSessionDimensions stays false: after an interrupt, and after a confirmed
		/// dialog whose length, width or height is 0.001 mm or less.
		/// </summary>
		public override bool Do()
        {
            // Kept so that reference picks made in another view can be refused and the user
            // returned here.
            View originalView = Document.ActiveView;
            bool hasChangedView = false;
            bool usedPreviousSessionDimensions = false;
            distributionBoxVM = new GenericDistributionBoxVM(Document, UiDocument, partClassId);

            using var t = new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod());
            bool succeeded;
            do
            {
                // hasChangedView is set once a reference element is picked and is never reset, so
                // from then on every round reapplies referenceElem's dimensions before the dialog
                // shows.
                if (hasChangedView)
                {
                    distributionBoxVM.SetReferencedDimensionValues(referenceElem);
                }

                // Reset each round so that only the last round's Install result is returned.
                succeeded = false;
                if (referenceLevel == null)
                {
                    referenceLevel = Document?.ActiveView?.GenLevel;
                }

                // An interrupted dialog is reopened even without a valid level. Otherwise a
                // missing or deleted level ends the command with an error.
                if ((referenceLevel?.IsValidObject ?? false) || distributionBoxVM.Interrupted)
                {
                    var level = referenceElem != null ? referenceElem.level : referenceLevel;
                    // Converts from Revit internal feet to millimetres, truncated by the int cast.
                    // For example, a level at 3.5 ft is 1066.8 mm and shows as 1066; with no level
                    // the value is 0.
                    distributionBoxVM.AlignmentVm.Elevation = level != null ? (int)UnitUtils.ConvertFromInternalUnits(level.Elevation, UnitTypeId.Millimeters) : 0;
                    GenericDistributionBoxWindow window = new GenericDistributionBoxWindow();

                    if (WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(distributionBoxVM)))
                    {
                        lengthMm = distributionBoxVM.Length.Value;
                        widthMm = distributionBoxVM.Width.Value;
                        heightMm = distributionBoxVM.Height.Value;
                        offsetMm = distributionBoxVM.Offset;
                        var abs = distributionBoxVM.AlignmentVm.UseAbsoluteHeightLevels;
                        classificationGuid = distributionBoxVM.ClassificationGuid;
                        distributionBoxVM.HasPreviousSessionElevations = true;
                        distributionBoxVM.HasPreviousSessionDimensions = false;
                        MTrace.WriteLine(MTrace.Note, $"Dimensions for the box l {lengthMm}, w {widthMm}, h {heightMm}, offset {offsetMm}, use absolute: {abs}, classification Guid {classificationGuid}");
                        // Placement is skipped when any dimension is 0.001 mm or less. The loop
                        // flag then stays false and the dialog opens again.
                        if (lengthMm > 0.001 && widthMm > 0.001 && heightMm > 0.001)
                        {
                            succeeded = Install();
                            usedPreviousSessionDimensions = true;
                        }
                    }
                    else
                    {
                        // Dialog closed without confirmation. A duct-size interrupt starts a
                        // reference-element pick, a height interrupt starts a reference-height
                        // pick, and anything else is a plain cancel that ends the loop.
                        if(distributionBoxVM.Interrupted && distributionBoxVM.InterruptId == (int)GenericDistributionBoxVM.InterruptType.DuctSize )
                        {
                            // Select reference element 
                            while (true)
                            {
                                
                                referenceElem = SelectReferenceElement(ConnectorProfileType.Invalid);
                                // Accepts a pick only from the original view, and stops if nothing
                                // was picked. A pick made after switching views is refused, the
                                // original view is restored and the pick is retried.
                                if(originalView.UniqueId == Document.ActiveView.UniqueId  || referenceElem == null)
                                {
                                    break;
                                }
                                CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, CRevString.localStr(74681, "Select reference from original view only"));
                                CRevUtil.changeView(UiApplication.ActiveUIDocument, originalView);
                            }

                            // Only a real pick makes the next round copy dimensions from
                            // referenceElem.
                            hasChangedView = (referenceElem != null);
                            distributionBoxVM.HasPreviousSessionDimensions = true;
                            // Copies the alignment sub-model's absolute-height setting onto the
                            // view model before the dialog reopens.
                            distributionBoxVM.UseAbsoluteHeightLevel = distributionBoxVM.AlignmentVm.UseAbsoluteHeightLevels;
                        }
                        else if (distributionBoxVM.Interrupted && distributionBoxVM.InterruptId >= (int)GenericDistributionBoxVM.InterruptType.CeilingHeight &&
                            distributionBoxVM.InterruptId <= (int)GenericDistributionBoxVM.InterruptType.FloorHeight)
                        {
                            double offset = 0;
                            // CeilingHeight maps to CEILING and TopHeight to TOP; every other id
                            // in the range, FloorHeight included, maps to CENTER.
                            CRevAlignment alignment = distributionBoxVM.InterruptId == (int)GenericDistributionBoxVM.InterruptType.CeilingHeight ? CRevAlignment.CEILING :
                                (distributionBoxVM.InterruptId == (int)GenericDistributionBoxVM.InterruptType.TopHeight ? CRevAlignment.TOP : CRevAlignment.CENTER);
                            prevReferenceLevel = referenceLevel;
                            bool changed = false;
                            while (true)
                            {
                                // takeReferenceOffset fills offset by reference and returns
                                // whether a reference was taken. The same original-view check as
                                // for element picks applies.
                                changed = CRevUtil.takeReferenceOffset(UiDocument, ref offset, alignment, referenceElem);
                                if(originalView.UniqueId == Document.ActiveView.UniqueId || !changed)
                                {
                                    break;
                                }
                                CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, CRevString.localStr(74681, "Select reference from original view only"));
                                CRevUtil.changeView(UiApplication.ActiveUIDocument, originalView);
                            }

                            // On success, the offset and alignment go into the view model and
                            // referenceElem is dropped, so the next round's elevation comes from
                            // referenceLevel again.
                            if(changed)
                            {
                                distributionBoxVM.SetReferencedAlignmentValues(offset, alignment);
                                referenceElem = null;
                            }
                            else
                            {
                                referenceLevel = prevReferenceLevel;
                            }

                            
                            distributionBoxVM.HasPreviousSessionDimensions = true;
                            distributionBoxVM.UseAbsoluteHeightLevel = distributionBoxVM.AlignmentVm.UseAbsoluteHeightLevels;


                        }
                        else
                        {
                            // Plain cancel: setting the flag ends the loop with succeeded still
                            // false.
                            distributionBoxVM.HasPreviousSessionDimensions = false;
                            usedPreviousSessionDimensions = true;
                        }

                        // Returns the user to the view the command started in if a pick left
                        // another view active.
                        if (originalView.UniqueId != Document.ActiveView.UniqueId)
                        {
                            CRevUtil.changeView(UiApplication.ActiveUIDocument, originalView);
                        }

                    }
                }
                else
                {
                    // Reached only without a usable level and without an interrupt; the loop ends
                    // and false is returned.
                    CRevUIUtils.errMsg(28452, "Can't find level for current view.");
                    MTrace.WriteLine(MTrace.Note, "No reference level found");
                    usedPreviousSessionDimensions = true;
                }

            } while (!usedPreviousSessionDimensions);

            MTrace.WriteLine(MTrace.Note, $"GenericDistributionBoxCreator end: Result {succeeded}");
            return succeeded;
        }

        /// <summary>
        /// Returns true only when the transaction commits. A failed point pick, a missing template,
        /// a failed name generation, a missing Size1 type, a failed instance creation or a missing
        /// part-class parameter all give false. Where the failure happens inside the transaction,
        /// it is disposed without Commit, which rolls back the loaded family.
        /// </summary>
        private bool Install()
        {
            using(var c = new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
            {
                // Captured before the pick so that a view switch during PickPoint can be detected
                // in the cancel handler.
                View currentView = Document.ActiveView;
                try
                {
                    // Pressing Esc throws OperationCanceledException, and a missing work plane
                    // surfaces as InvalidOperationException; both are caught at the end of
                    // Install.
                    XYZ? p = UiDocument.Selection.PickPoint(CRevString.localStr(71704, "Click a point to place the distribution box"));
                    string contentDir = CRevAppUtils.contentFolder();
                    // The template path is fixed relative to the content folder returned by
                    // CRevAppUtils.
                    string rfaPath = contentDir + "\\Design\\MC Generic Distribution Box.rfa";

                    if (p != null)
                    {
                        if (File.Exists(rfaPath))
                        {
                            string? name = GenerateFamilyName(familyNameConst);

                            if (!string.IsNullOrEmpty(name))
                            {
                                using (Transaction tr = new Transaction(Document, CRevString.localStr(71702, "Distribution box")))
                                {
                                    tr.Start();
                                    // Family load
                                    Family family = null;
                                    if (!Document.LoadFamily(rfaPath, out family) || family == null)
                                    {
                                        MTrace.WriteLine(MTrace.Error, "Error: Family could not be loaded from the template.");
                                        return false;
                                    }
                                    // Characters Revit rejects are stripped here, after
                                    // GenerateFamilyName has already checked uniqueness on the
                                    // unstripped name.
                                    StaticUtils.RemoveIllegalRevitCharacters(ref name);
                                    family.Name = name;
                                    // Family Symbol name
                                    FamilySymbol? fs = Document.FamilySymbol(name, "Size1");
                                    // The template is expected to hold a type named Size1 in the
                                    // renamed family. If it does not, nothing is placed and the
                                    // transaction rolls back.
                                    if (fs != null)
                                    {
                                        fs.Activate();
                                        // Renames the type after the size using double.ToString.
                                        // For example, 600, 400 and 300 give 600x400x300;
                                        // fractions keep their digits with the current culture's
                                        // decimal separator.
                                        fs.Name = lengthMm.ToString() + "x" + widthMm.ToString() + "x" + heightMm.ToString();
                                        MTrace.WriteLine(MTrace.Note, $"Family symbol created ({name})");
                                        FamilyInstance? box = null;
                                        // The instance is hosted on referenceLevel at the picked
                                        // point, not on referenceElem's level.
                                        box = Document.NewFamilyInstance(p, fs, referenceLevel, StructuralType.NonStructural);

                                        if (box != null)
                                        {
                                            MTrace.WriteLine(MTrace.Note, $"Family instance ({box.Name}, {box.Id.GetValue()}) created to level {box?.LevelId.GetValueOrNull()} to point ({p?.X},{p?.Y},{p?.Z})");

                                            var familyDimesionsParams = new CElementParameters(fs);

                                            // Part class lives on the type. A template without
                                            // that parameter is rejected, and the transaction
                                            // rolls back on return.
                                            if (!familyDimesionsParams.paramExists(CParamId.kPartClass))
                                            {
                                                CRevUIUtils.errMsg(71706, "Distribution box installation failed. Invalid template RFA");
                                                MTrace.WriteLine(MTrace.Note, $"No partClass parameter. Invalid family template");
                                                return false;
                                            }

                                            familyDimesionsParams.setValue<int>(CParamId.kPartClass, partClassId);
                                            var elemParams = new CElementParameters(box);

                                            // Size goes to shared instance parameters, each passed
                                            // with a millimetre unit id.
                                            elemParams.setValue(Welvidor.RevitCommonUtils.CSharedParamId.DISTRIBUTION_BOX_LENGTH, lengthMm, UnitTypeId.Millimeters);
                                            elemParams.setValue(Welvidor.RevitCommonUtils.CSharedParamId.DISTRIBUTION_BOX_WIDTH, widthMm, UnitTypeId.Millimeters);
                                            elemParams.setValue(Welvidor.RevitCommonUtils.CSharedParamId.DISTRIBUTION_BOX_HEIGHT, heightMm, UnitTypeId.Millimeters);
                                            // The document is regenerated after the size writes
                                            // and again after the offset write, so the detailed
                                            // element built below works on the updated instance.
                                            box.Document.Regenerate();
                                            elemParams.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, offsetMm, UnitTypeId.Millimeters);
                                            box.Document.Regenerate();

                                            var element = CRevElementFactory.instance.createDetailedElement(box);
                                            element.updateElevation();
                                            // Classification is written to the box's type only
                                            // when the dialog supplied a classification GUID.
                                            if(!string.IsNullOrEmpty(classificationGuid))
                                            {
                                                var document = CRevDocument.get(Document);

                                                var symbols = new List<FamilySymbol>() { box.Symbol };
                                                CRevClassificationHandler.updateClassificationParameters(document, symbols, partClassId, classificationGuid,
                                                    true, CRevClassificationHandler.AdditionalPropsId.Tandf, true);
                                            }

                                            tr.Commit();
                                            return tr.GetStatus() == TransactionStatus.Committed;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MTrace.WriteLine(MTrace.Error, "Error: Proper family name could not be generated.");
                            }
                        }
                        else
                        {
                            string msg = CRevString.localStr(71708, "Family cannot be created. Template RFA not found for the general distribution box.");
                            CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, $"{msg}: {rfaPath}");
                        }
                    }
                    else
                    {
                        MTrace.WriteLine(MTrace.Error, "A valid installation point was not given");
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // ESC pressed
                    if(currentView.UniqueId != Document.ActiveView.UniqueId)
                    {
                        // Esc during PickPoint: if the user also switched views, a message
                        // explains why placing stopped. Either way Install returns false.
                        MTrace.WriteLine(MTrace.Note, "User changed view");
                        string msg = CRevString.localStr(71702, "Distribution box") + ": " + CRevString.localStr(74680, "Active view was changed");
                        CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, msg);
                    }

                    MTrace.WriteLine(MTrace.Note, "User cancelled the operation");
                    
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    // No work plane set
                    MTrace.WriteLine(MTrace.Error, "Exception (InvalidOperationException/No work plane): " + ex.Message);
                    string msg1 = CRevString.localStr(71702, "Distribution box") + ": " + CRevString.localStr(826, "Can only be used if work plane is set");
                    CRevUIUtils.errMsg(CommonTxtId.kDefaultStr, msg1);
                }
            }

            // Reached after any cancel, error or missing element; the result is false.
            return false;
        }

        /// <summary>
        /// Returns base_0, base_1 and so on, stopping at the first suffix whose name matches no
        /// duct-fitting family in the document. For example, with DistributionBox_0 and
        /// DistributionBox_1 present it returns DistributionBox_2. If all 100000 names are taken it
        /// returns an empty string, which Install treats as failure.
        /// </summary>
        private string? GenerateFamilyName(string name)
        {
            List<Family> families = Document.Families(BuiltInCategory.OST_DuctFitting);
            string? testName = String.Empty;

            // The loop ends as soon as testName is non-empty, that is, at the first free name.
            for (int i = 0; string.IsNullOrEmpty(testName) && i < 100000; i++)
            {
                testName = name + "_" + i.ToString();

                if (families.Find(item => item.Name.Equals(testName)) != null)
                {
                    // Clearing the name marks a clash and keeps the loop going.
                    testName = String.Empty;
                }
            }

            return testName;
        }

        /// <summary>
        /// Categories a reference element may belong to: ducts, flex ducts and duct fittings. Each
        /// call builds a new list.
        /// </summary>
        private List<BuiltInCategory> Categories()
        {
            var categories = new List<BuiltInCategory>()
            {
                BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctFitting
            };

            return categories;
        }

        /// <summary>
        /// Part classes accepted for the reference pick, including this creator's own partClassId.
        /// </summary>
        private List<int> PartClasses()
        {
            var partClasses = new List<int>()
            {
                0,
                101,
                partClassId
            };

            return partClasses;
        }

        /// <summary>
        /// Lets the user pick one element limited to Categories and PartClasses, and wraps it in a
        /// CRevDetailedElement; returns null when nothing is picked. Passing
        /// ConnectorProfileType.Invalid, as Do does, skips the shape filter. The point and
        /// reference filled by selectElementSmart are not used.
        /// </summary>
        private CRevDetailedElement SelectReferenceElement(ConnectorProfileType shape)
        {
            var selection = new CRevSelection(UiDocument);
            selection.statusBarTip = CRevString.localStr(74374, "Select a duct or distribution box to reference");
            selection.filter.addRule(new CRevCategoryFilterRule(Categories()));
            selection.filter.addRule(new CRevPartClassFilterRule(PartClasses()));
            if (shape != ConnectorProfileType.Invalid)
            {
                selection.filter.addRule(new CRevElementShapeFilterRule(shape));
            }

            XYZ point = XYZ.Zero;
            Reference? reference = null;

            var selectedElem = selection.selectElementSmart(ref point, ref reference);

            if (selectedElem == null)
            {
                MTrace.WriteLine(MTrace.Note, "No referenced element is found");
                return null;
            }

            MTrace.WriteLine(MTrace.Note, $"The referenced element Id is {selectedElem.Id}");
            CRevDetailedElement referencedElem = new CRevDetailedElement(selectedElem);
            return referencedElem;
        }

    }
}
