using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;



namespace Welvidor.BelviLix
{
  /// <summary>
  /// Performs the Help command
  /// </summary>
  [Journaling(JournalingMode.NoCommandData)]
  [Transaction(TransactionMode.Manual)]
  [CommandId(CommandId.OnlineHelpBelviLix)]
  public partial class CExtOnlineHelpBelviLix : IExternalCommand, IRevitCommand
  {
  }
}
