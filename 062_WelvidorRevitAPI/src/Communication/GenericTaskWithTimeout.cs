using System;
using Autodesk.Revit.UI;

namespace Welvidor.RevitAPI.Communication
{
  /// <summary>
  /// A task that runs an action with an argument on the active document, unless it waited in the
  /// queue longer than its timeout; a late task is dropped.
  /// </summary>
  public class GenericTaskWithTimeout<T> : ExternalTask
  {
    private readonly T argument;
    private readonly Action<UIDocument, T> action;
    private readonly TimeSpan timeout;
    private readonly DateTime queued = DateTime.Now;

    public GenericTaskWithTimeout(T argument, Action<UIDocument, T> action, TimeSpan timeout)
    {
      this.argument = argument;
      this.action = action;
      this.timeout = timeout;
    }

    public override void Execute(UIApplication application)
    {
      if (DateTime.Now - queued <= timeout)
      {
        action(application?.ActiveUIDocument, argument);
      }
    }
  }
}
