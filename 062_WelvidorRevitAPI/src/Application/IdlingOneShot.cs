using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Welvidor.RevitAPI.Application
{
  /// <summary>
  /// Runs an action once, at the application's next idle moment, then stops listening.
  /// </summary>
  public class IdlingOneShot
  {
    private readonly UIApplication application;
    private readonly Action<UIApplication> action;

    public IdlingOneShot(UIApplication application, Action<UIApplication> action)
    {
      this.application = application;
      this.action = action;
      application.Idling += OnIdling;
    }

    private void OnIdling(object sender, IdlingEventArgs e)
    {
      application.Idling -= OnIdling;
      action(application);
    }
  }
}
