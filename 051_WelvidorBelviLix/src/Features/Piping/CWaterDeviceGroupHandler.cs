using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Opens the domestic water device groups dialog.
  /// </summary>
  public static class CWaterDeviceGroupHandler
  {
    public static bool showWaterDeviceGroupDialog(UIApplication uiApp)
    {
      return new Features.Piping.ManageWaterDeviceGroups(uiApp, false).Do();
    }
  }
}
