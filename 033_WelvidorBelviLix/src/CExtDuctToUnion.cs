/*
 * Declares an empty Revit command class that takes all behaviour from CExtBaseCommand, with manual
 * transactions, a false dataset demand, duct fitting and duct curve categories, and the
 * CfDuctingToUnion id.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.DB.Mechanical;
using Welvidor;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevVirtualDbCategories(BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_DuctCurves)]
  [CommandIdAttribute(CommandId.CfDuctingToUnion)]
  public class CExtDuctToUnion : CExtBaseCommand
  {
  }
}
