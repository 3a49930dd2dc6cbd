/*
 * Declares a Revit command with an empty body, so everything it does at run time is inherited from
 * CExtBaseCommand and governed by the attributes on the class.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// Under TransactionMode.Manual, the command itself must open a transaction before it changes
   /// the model; Revit does not open one for it.
   /// </summary>
   [Transaction(TransactionMode.Manual)]
   [Journaling(JournalingMode.UsingCommandData)]
   [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan,
      ViewType.AreaPlan, ViewType.Elevation, ViewType.Section,
      ViewType.Legend, ViewType.Detail, ViewType.DraftingView, ViewType.ThreeD)]
   [ARevDatasetDemandAttribute(false)]
   [CommandId(CommandId.CreateAndUpdateDeviceGroups)]
   public class CExtCreateAndUpdateDeviceGroups: CExtBaseCommand
   {
      // don't touch >>
      public CExtCreateAndUpdateDeviceGroups()
      {

      } // << don't touch
   } // CExtCreateAndUpdateDeviceGroups
} // Welvidor.BelviLix
