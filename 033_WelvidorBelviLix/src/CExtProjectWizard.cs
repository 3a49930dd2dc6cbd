/*
 * Declares an empty Revit command for the CgProjectWizard id, using manual transactions and no
 * dataset demand.
 */
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [CommandIdAttribute(CommandId.CgProjectWizard)]
  public class CExtProjectWizard : CExtBaseCommand
  {
  }
}
