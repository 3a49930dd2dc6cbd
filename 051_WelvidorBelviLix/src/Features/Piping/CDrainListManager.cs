using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Opens the generic drainage manhole dialog (create, or update the manholes of the part class).
  /// </summary>
  public static class CDrainListManager
  {
    private const string manholeFamilyName = "MC Generic Drainage Manhole Round";

    /// <summary>
    /// The manholes' part class is the one the manhole family's types carry (ClassParameter), 0
    /// while the family is not in the project.
    /// </summary>
    public static bool ShowRevitManholeDialog(UIApplication uiApp)
    {
      Document document = uiApp.ActiveUIDocument.Document;
      FamilySymbol symbol = new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
        .FirstOrDefault(s => s.FamilyName == manholeFamilyName);
      int partClass = 0;
      if (symbol != null)
      {
        new CElementParameters(symbol).tryGetValue(CParamId.ClassParameter, ref partClass);
      }
      return new Features.Piping.GenericDrainageManholeCreator(uiApp, partClass).Do();
    }
  }
}
