using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;


namespace Welvidor.BelviLix
{
  /// <summary>
  /// Performs the What's New BelviLix command
  /// </summary>
  [Journaling(JournalingMode.NoCommandData)]
  [Transaction(TransactionMode.Manual)]
  [CommandId(CommandId.WhatsNewBelviLix)]
  public partial class CExtWhatsNewBelviLix : IExternalCommand, IRevitCommand
  {
  }
}
