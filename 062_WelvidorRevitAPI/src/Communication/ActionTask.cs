using System;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication
{
  /// <summary>
  /// A task that runs an action on the active document (null when none is open).
  /// </summary>
  public class ActionTask : ExternalTask
  {
    private readonly Action<UIDocument> action;

    public ActionTask(Action<UIDocument> action)
    {
      this.action = action;
    }

    public override void Execute(UIApplication application)
    {
      action(application?.ActiveUIDocument);
    }
  }
}
