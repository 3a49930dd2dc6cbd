using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;

using System.Windows.Forms;


namespace Welvidor.BelviLix
{
  /// <summary>
  /// Performs the Help BelviLix command
  /// </summary>
  [Journaling(JournalingMode.NoCommandData)]
  [Transaction(TransactionMode.Manual)]
  [CommandId(CommandId.HelpBelviLix)]
  public partial class CExtHelpBelviLix : IExternalCommand, IRevitCommand
  {
  }
}
