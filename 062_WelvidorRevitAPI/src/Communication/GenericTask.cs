using System;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication
{
  /// <summary>
  /// A task that runs an action with an argument on the active document (null when none is open).
  /// </summary>
  public class GenericTask<T> : ExternalTask
  {
    private readonly T argument;
    private readonly Action<UIDocument, T> action;

    public GenericTask(T argument, Action<UIDocument, T> action)
    {
      this.argument = argument;
      this.action = action;
    }

    public override void Execute(UIApplication application)
    {
      action(application?.ActiveUIDocument, argument);
    }
  }
}
