/*
 * Runs an IFC export of a Revit document either from the UI (Do) or from the batch framework
 * (Run), and both paths end in DoExport. DoExport prepares the HVAC UI discipline, calls the
 * shared CRevIfcBatchExport instance, and collects messages in a CRevOperationResult. A nonzero
 * export code becomes a warning, and the class attributes declare the dataset and virtual data the
 * batch context must supply.
 */
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Export;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Features.Export
{
   /// <summary>
   /// This command exports all IFC-configurations
   /// </summary>
   [ARevDatasetDemand(true, true)]
   [ARevVirtualDbCategories(
      VirtualDataCategory.Arc_Wall |
      VirtualDataCategory.Wall |
      VirtualDataCategory.Generic |
      VirtualDataCategory.Level |
      VirtualDataCategory.LevelLink |
      VirtualDataCategory.Pilaster |
      VirtualDataCategory.WallCutout |
      VirtualDataCategory.Room |
      VirtualDataCategory.RoomLink |
      VirtualDataCategory.Brep |
      VirtualDataCategory.Space |
      VirtualDataCategory.SpaceBoundary |
      VirtualDataCategory.HVACCenterline |
      VirtualDataCategory.HVACCenterlineId |
      VirtualDataCategory.HVACCenterlineNode |
      VirtualDataCategory.MEPModel |
      VirtualDataCategory.MEPModelLink)]
   [ARevVirtualDbContentId(VirtualDataContentId.DefaultOpeningData)]
   [BatchableCommand("04219f2e-6213-4a70-a09c-92cb02c1aa45", CommandId.IfcBatchExport)]
   public class IfcBatchExport : FeatureImplementationBase, IBatchFeature, IBatchCommand
   {
      private string defaultConfName;
      /// <summary>
      /// Only Do sets this to true, so a fresh instance driven through Run leaves it false and
      /// shows no error dialog.
      /// </summary>
      private bool uiRun;

      public IfcBatchExport(UIApplication uiApp, string defaultConf) : base(uiApp)
      {
         defaultConfName = defaultConf;
      }

      public IfcBatchExport(UIApplication uiApp) : base(uiApp)
      {
         defaultConfName = CRevIFCExportConfiguration.defaultConfName;
      }

      public IfcBatchExport()
      {
         defaultConfName = CRevIFCExportConfiguration.defaultConfName;
      }

      /// <summary>
      /// Marks the run as interactive and reduces the operation result to its overall success flag.
      /// </summary>
      public override bool Do()
      {
         using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
         {
            uiRun = true;
            return DoExport().isOverallSuccess;
         }
      }

      public BatchCommandContext GetBatchExecutionContext()
      {
         // The demand provider is built from the runtime type, so it sees the attributes declared
         // on this class.
         CRevAttributeEnvDemandProvider x = new CRevAttributeEnvDemandProvider(GetType());
         return new BatchCommandContext(this, BatchUtils.DefaultLogFileLocation("Ifc Batch Export"), x);
      }

      public CRevOperationResult Run(BatchCommandData data)
      {
         // Binds the batch data's UIApplication before DoExport, which reads UiApplication and
         // Document.
         SetApplication(data.UiApplication);
         return DoExport();
      }

      private CRevOperationResult DoExport()
      {
         using (new MTraceFunc(System.Reflection.MethodBase.GetCurrentMethod()))
         {
            CRevResultMessage retMsg = null;
            CRevOperationResult result = new CRevOperationResult();

            using (CRevInitUI retVal = new CRevInitUI())
            {
               // If initialisation fails, the export is skipped and no cleanUpUI call is made.
               if (retVal.initUI(UIDisciplines.DISCIPLINE_HVAC))
               {
                  result.Add(new CRevResultMessage("Exporting " + Document.FileName(), 44952));
                  // Run manual export that exports all IFC-configurations
                  int code = CRevIfcBatchExport.instance.doManualExport(UiApplication, Document);
                  // A nonzero return is treated as a message code: it is looked up as localized
                  // text, falling back to "Unknown message", and added as a warning.
                  if (code != 0)
                  {
                     retMsg = result.addResultMessage(CRevString.localStr(code, "Unknown message"), code, CRevResultMessage.ResultType.RESULT_WARNING);
                  }

                  // Cleanup runs after the export and before any message is shown, whether or not
                  // a warning was produced.
                  retVal.cleanUpUI(UIDisciplines.DISCIPLINE_HVAC);
                  if (retMsg != null)
                  {
                     // A warning is shown in a dialog only on the UI path; in batch runs it stays
                     // in the returned result.
                     if (uiRun)
                     {
                        CRevUIUtils.errMsg(retMsg);
                     }
                  }
                  else
                  {
                     // The completion message is added only when no warning was recorded.
                     result.Add(new CRevResultMessage(CRevString.localStr(44906, "IFC batch export completed. Check log file of each configuration for details"), 0));
                  }

                  return result;
               }
               else
               {
                  // The initialisation error is returned on its own, after the opening "Exporting"
                  // message is never added.
                  result.addResultMessage(retVal.lastError);
                  return result;
               }
            }
         }
      }

   }
}
