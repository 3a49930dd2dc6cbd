using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication
{
  /// <summary>
  /// Work queued to run inside Revit's API context (from a modeless window or another thread).
  /// </summary>
  public abstract class ExternalTask
  {
    public abstract void Execute(UIApplication application);
  }
}
