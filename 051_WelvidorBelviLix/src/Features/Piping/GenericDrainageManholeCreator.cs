/*
 * Creates a round drainage manhole family instance from a template RFA using ten user-entered
 * dimensions, or updates classification parameters on existing manhole types. Do shows the window
 * in a loop. On confirmation FetchValues copies the values into fields, and they are validated as
 * integer strings. Install then picks a point and, inside one transaction, loads the template
 * under a free name, places the instance, sets the part class, dimensions, elevation and optional
 * classification. The dimension fields are shared between ManholeInputValDict, ManholeParameters
 * and SetDimensions, so FetchValues must run before Install. When the window is left through
 * interrupt 1, UpdateToProject runs instead and the window shows again.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using static Welvidor.BelviLix.Interop.Utils.CRevUIUtils;
using Welvidor.WPFAPI.Views.Utils;
using WpfValue = Welvidor.WPFAPI.WPFPrimitiveValue<double>;

namespace Welvidor.BelviLix.Features.Piping
{
  public class GenericDrainageManholeCreator : GuiFeatureImplementationBase
  {
    public override string MainVMIdentifier
    {
      get => vmId;
    }

    /// <summary>
    /// Set once per process by the static initializer and shared by all instances.
    /// </summary>
    static string vmId = Guid.NewGuid().ToString();
    GenericDrainageManholeVM drainageManholeVM;
    /// <summary>
    /// Part class written to the placed type and used to filter selection when updating.
    /// </summary>
    readonly int partClassId;
    /// <summary>
    /// Taken from the active view's level. It is null for views without one, which Do reports and
    /// then stops.
    /// </summary>
    Level referenceLevel;

    /// <summary>
    /// Dimension values in millimetres, keyed by letter in ManholeInputValDict to family parameters
    /// of the same name.
    /// </summary>
    double valueAMm;
    double valueBMm;
    double valueCMm;
    double valueDMm;
    double valueEMm;
    double valueFMm;
    double valueGMm;
    double valueHMm;
    double valueIMm;
    double valueJMm;
    double offsetMm;
    string classificationGuid;

    readonly string familyNameConst = "MC Generic Drainage Manhole Round";

    public GenericDrainageManholeCreator(
      Autodesk.Revit.UI.UIApplication uiApp,
      int partClass) : base(uiApp)
    {
      partClassId = partClass;
    }

    /// <summary>
    /// Repeats the window until result is set. Invalid input after confirmation and interrupt 1
    /// both leave result false, so the window opens again. Placement, plain cancel or a missing
    /// level end the loop. The return value is whether a manhole was committed.
    /// </summary>
    public override bool Do()
    {
      Autodesk.Revit.DB.View activeview = Document.ActiveView;

      bool result = false;

      // Reads the level before the view model is built, because the view model receives it.
      referenceLevel = Document?.ActiveView?.GenLevel;
      drainageManholeVM = new GenericDrainageManholeVM(Document, referenceLevel, partClassId);

      using (var _ = new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
      {
        bool validInstall;
        do
        {
          validInstall = false;

          if (referenceLevel?.IsValidObject == true)
          {
            var window = new GenericDrainageManholeWindow();

            if (WindowManager.Instance.ShowWindow(window, CreateDefaultWindowConfiguration(drainageManholeVM)))
            {
              FetchValues(drainageManholeVM);

              // Values are tested as their ToString() text. For example, 1500 gives "1500", which
              // passes both patterns. 12.5 gives "12.5" and 0 gives "0"; both fail the positive
              // pattern. -300 passes only the first pattern, which allows a minus sign and up to
              // five digits.
              Regex reNegative = new Regex("^(-?[0-9][0-9]{0,4})$");
              Regex rePositive = new Regex("^([1-9][0-9]{0,4})$");

              // Checking the validity of the user's input values.
              //The first one has to be non-zero positive or negative integer.
              if (reNegative.IsMatch(ManholeInputValDict().FirstOrDefault().Value.ToString()))
              {
                //Now we will evaluate the rest of the input values, which have to be non-zero positive integers.
                if (ManholeInputValDict().Skip(1).All(item => rePositive.IsMatch(item.Value.ToString())))
                {
                  classificationGuid = drainageManholeVM.ClassificationGuid;

                  // Once input passes validation, result becomes true, so the loop ends even if
                  // placement fails or is cancelled.
                  validInstall = Install();
                  result = true;
                }
              }
            }
            else
            {
              if (drainageManholeVM.Interrupted && drainageManholeVM.InterruptId == 1)
              {
                // Updates existing manhole types; result stays false, so the window is shown again
                // afterwards.
                UpdateToProject();
              }
              else
              {
                result = true;
              }
            }

            // If sketched points set active view back to original
            if (activeview.UniqueId != Document.ActiveView?.UniqueId)
            {
              // Restores the view the command started in if the window or picking changed it.
              CRevUtil.changeView(UiApplication.ActiveUIDocument, activeview);
            }
          }
          else
          {
            CRevUIUtils.errMsg(CommonTxtId.GenDistBox_NoLevel, "Can't find level for current view.");
            MTrace.WriteLine(MTrace.Note, "No reference level found");
            result = true;
          }
        } while (!result);

        MTrace.WriteLine(MTrace.Note, string.Format("GenericDistributionBoxCreator end: Result {0}", validInstall));
        return validInstall;
      }
    }

    private void FetchValues(GenericDrainageManholeVM genericDrainageManholeVM)
    {
      this.valueAMm = genericDrainageManholeVM.ValueA.Value;
      this.valueBMm = genericDrainageManholeVM.ValueB.Value;
      this.valueCMm = genericDrainageManholeVM.ValueC.Value;
      this.valueDMm = genericDrainageManholeVM.ValueD.Value;
      this.valueEMm = genericDrainageManholeVM.ValueE.Value;
      this.valueFMm = genericDrainageManholeVM.ValueF.Value;
      this.valueGMm = genericDrainageManholeVM.ValueG.Value;
      this.valueHMm = genericDrainageManholeVM.ValueH.Value;
      this.valueIMm = genericDrainageManholeVM.ValueI.Value;
      this.valueJMm = genericDrainageManholeVM.ValueJ.Value;
      // Offset comes from ValueRelativeToOffset rather than Value, unlike the dimensions.
      this.offsetMm = genericDrainageManholeVM.Offset.ValueRelativeToOffset;
    }

    /// <summary>
    /// Returns true only when the transaction commits. Escape during point picking arrives as
    /// OperationCanceledException and returns false. A missing template, failed name generation,
    /// missing symbol or instance also return false, as does a type without the class parameter. In
    /// those cases the started transaction is disposed without commit, so Revit rolls it back.
    /// </summary>
    private bool Install()
    {
      using (var _ = new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
      {
        try
        {
          if (PickPointDm(out XYZ boxOrg))
          {
            string cedPath = Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder();
            // The template is expected as "<content folder>\Design\MC Generic Drainage Manhole
            // Round.rfa".
            string fileName = cedPath + @"\Design\" + familyNameConst + ".rfa";
            if (System.IO.File.Exists(fileName))
            {
              string familyName = GenerateFamilyName(familyNameConst);

              if (!string.IsNullOrEmpty(familyName))
              {
                using (Transaction trans = new Transaction(Document, CRevString.localStr(CommonTxtId.GenMhRectTransaction, "Drainage manhole")))
                {
                  trans.Start();

                  Family loadedFamily = null;
                  Welvidor.RevitAPI.FamilyDocument.FamilyLoadOptions fLoadOpt = new Welvidor.RevitAPI.FamilyDocument.FamilyLoadOptions(true);
                  Document.LoadFamily(fileName, fLoadOpt, out loadedFamily);

                  // Tags the family with its template name before it is renamed, inside the open
                  // transaction.
                  SaveTemplateToFamily(loadedFamily);

                  loadedFamily.Name = familyName;
                  // Looks for the template's "templateSize1" type under the family's new name,
                  // then renames that type to the family name.
                  FamilySymbol symbol = ElementIter.FamilySymbol(Document, familyName, "templateSize1");
                  if (symbol != null)
                  {
                    // A type must be activated before an instance of it can be placed.
                    symbol.Activate();
                    symbol.Name = familyName;
                    MTrace.WriteLine(MTrace.Note, "Family symbol created (" + familyName + ")");

                    FamilyInstance boxInstance = null;
                    boxInstance = Document.NewFamilyInstance(boxOrg, symbol, referenceLevel, StructuralType.NonStructural);

                    if (boxInstance != null)
                    {
                      MTrace.WriteLine(MTrace.Note,
                        string.Format("Family instance ({0}, {1}) created to level {2} to point ({3},{4},{5})",
                        boxInstance.Name,
                        boxInstance.Id.GetValue(),
                        boxInstance?.LevelId.GetValueOrNull(),
                        boxOrg?.X, boxOrg?.Y, boxOrg?.Z));

                      CElementParameters boxSymbol = new CElementParameters(symbol);

                      // Aborts when the loaded template lacks the part class parameter.
                      if (!boxSymbol.paramExists(CParamId.ClassParameter))
                      {
                        errMsg(CommonTxtId.GenMhRectInstallInvalidTemplateRfa, "Drainage manhole installation failed. Invalid template RFA");
                        MTrace.WriteLine(MTrace.Note, "No partClass parameter. Invalid family template");
                        
                        return false;
                      }

                      boxSymbol.setValue(CParamId.ClassParameter, partClassId);

                      CElementParameters boxInstanceParams = new CElementParameters(boxInstance);

                      //Acces the individual dimension parameters of the drainage manhole.
                      IEnumerable<CParameter> drainageDimensionParams = ManholeParameters(boxInstanceParams);

                      //Modify the dimensions of the generic drainage manhole based on the user's input values.
                      SetDimensions(drainageDimensionParams);

                      // Regenerates after the dimensions change and again after the elevation, so
                      // updateElevation sees the final geometry.
                      boxInstance.Document.Regenerate();

                      // The offset is stored in millimetres and converted by the unit argument.
                      boxInstanceParams.setValue(BuiltInParameter.INSTANCE_ELEVATION_PARAM, offsetMm, UnitTypeId.Millimeters);
                      boxInstance.Document.Regenerate();

                      CRevElement elem = CRevElementFactory.instance.createDetailedElement(boxInstance);
                      elem.updateElevation();

                      // Classification is applied to the new type only when the view model
                      // supplied a GUID.
                      if (!string.IsNullOrEmpty(classificationGuid))
                      {
                        var revitDocument = CRevDocument.get(Document);
                        List<FamilySymbol> fs = new List<FamilySymbol>() { boxInstance.Symbol };
                        CRevClassificationHandler.updateClassificationParameters(
                   revitDocument,
                     fs,
                     partClassId,
                     classificationGuid,
                   true,
                   CRevClassificationHandler.AdditionalPropsId.System | CRevClassificationHandler.AdditionalPropsId.Group,
                   showResults: true,
                   null,
                   false);
                      }

                      trans.Commit();
                      return (trans.GetStatus() == TransactionStatus.Committed);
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
              var templateNotFoundMsg
                        = CRevString.localStr(
                          CommonTxtId.GenMhRectTemplateNotFound,
                          @"Family cannot be created. Template RFA is not found for the general drainage manhole.");

              CRevUIUtils.errMsg(CommonTxtId.NoneTxt,
                                         templateNotFoundMsg + ": " + fileName);
            }
          }
          else
          {
            MTrace.WriteLine(MTrace.Error,
              "A valid installation point was not given");
          }
        }
        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
        {
          MTrace.WriteLine(MTrace.Note, "User cancelled the operation");
        }

        return false;
      }
    }
    /// <summary>
    /// Escape is not caught here and reaches Install's handler. Only the InvalidOperationException
    /// raised when no work plane is set is turned into a message and a false result.
    /// </summary>
    private bool PickPointDm(out XYZ boxOrg)
    {

      try
      {
        boxOrg = UiDocument.Selection.PickPoint(CRevString.localStr(CommonTxtId.GenMhRectPickPosition, "Click a point to place the drainage manhole"));
      }
      catch (System.InvalidOperationException except)
      {
        MTrace.WriteLine(MTrace.Error,
          "Exception (InvalidOperationException/No work plane): " + except.Message);
        var boxNotFoundMsg = CRevString.localStr(CommonTxtId.GenMhRectTransaction, "Drainage manhole");
        var workPlaneMsg = CRevString.localStr(CommonTxtId.CanOnlyBeUsedIfWorkPlaneIsSet, "Can only be used if work plane is set");
        errMsg(CommonTxtId.NoneTxt, boxNotFoundMsg + ": " + workPlaneMsg);
        boxOrg = null;
        return false;
      }

      return true;
    }

    private void SaveTemplateToFamily(Family family)
    {
      /// <summary>
      /// Save the value as extended data of the BelviLix Generic Drainage Manhole Round
      /// family.
      /// This allows easy updating this family later
      /// </summary>
      CRevElementSettings familySettings = new CRevElementSettings(family);
      familySettings.setValue("MC_Generic_Template_Name", familyNameConst);
      // Saves without committing because the caller's transaction is still open and commits
      // everything together.
      familySettings.saveWithoutCommit();
    }

    /// <summary>
    /// Built fresh on each call from the current fields, with letters A to J as keys in insertion
    /// order. Validation in Do treats the first entry as the one allowed to be negative.
    /// </summary>
    private Dictionary<string, double> ManholeInputValDict()
    {
      Dictionary<string, double> manholeInputValues = new Dictionary<string, double>()
                                                                 {
                                                                 {"A", valueAMm },
                                                                 {"B", valueBMm },
                                                                 {"C", valueCMm },
                                                                 {"D", valueDMm },
                                                                 {"E", valueEMm },
                                                                 {"F", valueFMm },
                                                                 {"G", valueGMm },
                                                                 {"H", valueHMm },
                                                                 {"I", valueIMm },
                                                                 {"J", valueJMm },
                                                                 };
      return manholeInputValues;
    }

    /// <summary>
    /// Get the dimension parameters that match the user's input values.
    /// </summary>
    /// <param name="elemParams"></param>
    public IEnumerable<CParameter> ManholeParameters(CElementParameters elemParams)
    {
      // Looks up one instance parameter per dictionary key, named by the letter itself.
      return ManholeInputValDict().Select<KeyValuePair<string, double>, CParameter>(kvp =>
                 elemParams.parameter(kvp.Key));
    }

    private void SetDimensions(IEnumerable<CParameter> manholeParams)
    {

      Dictionary<string, double> valuesDict = ManholeInputValDict();

      foreach (CParameter param in manholeParams)
      {
        // Each parameter finds its value by its own name, so the parameter names must equal the
        // dictionary keys.
        param.set(valuesDict[param.name], UnitTypeId.Millimeters);
      }
    }

    /* ------------------------------------------------------------------------
     * Try to construct a family name that does not exist already.
     * First try the given one
     * Then try the given one with some running integer until a non-existing
     * family (with same name that is) is found
     * ------------------------------------------------------------------------ */
    private string GenerateFamilyName(string name)
    {
      var families = ElementIter.Families(Document, BuiltInCategory.OST_PlumbingFixtures);

      string testName = string.Empty;
      for (int idx = 0; (string.IsNullOrEmpty(testName)) && (idx < 100000); idx++)
      {
        testName = name + "_" + idx;

        if (families.Find(item => item.Name.Equals(testName)) == null)
        {
          testName = testName;
        }
        else
        {
          testName = string.Empty;
        }
      }

      // Illegal Revit characters are removed after the uniqueness check.
      StaticUtils.RemoveIllegalRevitCharacters(ref testName);
      return testName;
    }

    private IEnumerable<FamilySymbol> GetSelectedFamilySymbols()
    {
      /*
     * Pre-selection is not used since selecting multiple symbols as pre-selection`      
     * can't be set programatically.
     */
      var selection = new CRevSelection(UiDocument)
      {
        statusBarTip = CRevString.localStr(CommonTxtId.GenMhRectUpdateSelect, "Select the drainage manholes that you want to update.")
      };

      selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_PlumbingFixtures));
      selection.filter.addRule(new CRevPartClassFilterRule(partClassId));
      // Passing false turns off pre-selection; the user always picks interactively.
      var selectedElements = selection.selectElements(false);

      // Returns null, not an empty list, when nothing is picked.
      if (selectedElements == null || !selectedElements.Any())
      {
        MTrace.WriteLine(MTrace.Note, "No elements selected or found");
        return null;
      }

      // Keeps only family instances whose family is recognised as a generic drainage manhole.
      selectedElements = selectedElements.FindAll(item => item is FamilyInstance && (GenericDrainageManholeUpdater.IsGenericDrainageManhole((item as FamilyInstance)?.Symbol.Family)));

      var familySymbols = new HashSet<FamilySymbol>();
      foreach (Element elem in selectedElements)
      {
        FamilySymbol fs = (elem as FamilyInstance)?.Symbol;
        // Deduplicates by element id, so several instances of one type give one entry.
        if (!familySymbols.Any(x => x.Id == fs?.Id))
        {
          familySymbols.Add(fs);
        }
      }

      return familySymbols;
    }

    private bool UpdateToProject()
    {
      var revitDocument = CRevDocument.get(Document);

      var selectedSymbols = GetSelectedFamilySymbols()?.ToList();
      if (selectedSymbols != null && selectedSymbols.Any())
      {
        var operationResult = new CRevOperationResult();
        var result = CRevClassificationHandler.updateClassificationParameters(
                     revitDocument,
                     selectedSymbols,
                     partClassId,
                     drainageManholeVM.ClassificationGuid,
                     true,
                     CRevClassificationHandler.AdditionalPropsId.System | CRevClassificationHandler.AdditionalPropsId.Group,
                     showResults: true,
                     operationResult,
                     createUpdateReport: true);

        // One overall result is applied to every type's report line.
        var resultType = (result) ? CRevResultMessage.ResultType.Success : CRevResultMessage.ResultType.Failure;

        foreach (var symbol in selectedSymbols)
        {
          operationResult.addResultMessage(
            CRevString.localStr(CommonTxtId.ClassificationShParamsUpdated, "National classification shared parameters updated"),
            CommonTxtId.ClassificationShParamsUpdated,
            resultType,
            symbol);
        }

        // The report is shown whether the update succeeded or failed.
        CRevResultReportView.show(UiDocument.Application, operationResult, true);
        return result;
      }

      return false;
    }
  }
}
