/*
 * Subclass of the product properties command that keeps its parent's behaviour but is registered
 * under the CSaCloudUpdateProperty id.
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
  [CommandIdAttribute(CommandId.CSaCloudUpdateProperty)]
  public class CExtShowCloudProperties : CExtShowProductProperties
  {
    /// <summary>
    /// Static, so one value is shared by this class and its subclasses.
    /// </summary>
    protected static string ExcludedCloudApp = "CLOUD";
  }
}
