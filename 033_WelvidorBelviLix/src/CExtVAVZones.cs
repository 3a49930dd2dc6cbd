/*
 * Declares an empty Revit command for the CfCreateVAVZones id, usable in floor plan, 3D, ceiling
 * plan, elevation and section views, with manual transactions and no dataset demand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevValidViewType
  (
    ViewType.FloorPlan,
    ViewType.ThreeD,
    ViewType.CeilingPlan,
    ViewType.Elevation,
    ViewType.Section
  )]
  [CommandIdAttribute(CommandId.CfCreateVAVZones)]
  public class CExtVAVZones : CExtBaseCommand
  {
  }
}
