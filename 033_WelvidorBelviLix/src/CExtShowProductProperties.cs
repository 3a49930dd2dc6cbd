/*
 * Declares an empty Revit command for the CvShowHvacProperties id, marked with a fixed
 * SharedCommand GUID; CExtShowCloudProperties inherits from it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [SharedCommand("56A4C964-1071-4052-81DD-6E0C0D9AA521")]
  [CommandIdAttribute(CommandId.CvShowHvacProperties)]
  public class CExtShowProductProperties : CExtBaseCommand
  {
  }
}
