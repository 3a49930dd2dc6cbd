using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using Welvidor.BelviLix.Common;
using Welvidor;
using Welvidor.RevitCommonUtils;


namespace Welvidor.BelviLix
{
  /// <summary>
  /// Performs the DalneNex manager installation command.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevIgnoreViewChecking(true)] 
  public partial class CExtInstallDalneNexMngr : IExternalCommand
  {
  }
}
