using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace BelviLixPluginManagerLoaderMcRevit.Tests
{
  /// <summary>A stand-in Revit of the given version, made as the host runner makes it.</summary>
  internal static class RevitSession
  {
    public static UIApplication Start(string versionNumber)
    {
      var application = (Application)Activator.CreateInstance(typeof(Application), true);
      typeof(Application).GetProperty("VersionNumber").SetValue(application, versionNumber);
      return new UIApplication(application);
    }
  }
}
