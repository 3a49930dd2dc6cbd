using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using BelviLix.PluginManager.PluginManagerLoaderMcRevit;
using Microsoft.Win32;
using Xunit;

namespace BelviLixPluginManagerLoaderMcRevit.Tests
{
  public class MagiPluginManagerTests : IDisposable
  {
    private const string Key = @"SOFTWARE\Welvidor Oy\Plugin Manager\mcrev\r2059";

    public void Dispose()
    {
      Registry.LocalMachine.DeleteSubKeyTree(Key, false);
      Registry.CurrentUser.DeleteSubKeyTree(Key, false);
    }

    /// <summary>
    /// OnStartup hands Revit's first Idling to this handler. WPF does not run here, so the window's
    /// opening shows as the missing PresentationFramework.
    /// </summary>
    [Fact]
    public void FirstIdlingOpensTheWindowOncePerInstalledVersion()
    {
      Dispose();
      UIApplication revit = RevitSession.Start("2059");
      MethodInfo idling = typeof(MagiPluginManager).GetMethod("Idling", BindingFlags.Instance | BindingFlags.NonPublic);
      object[] args = { revit, Activator.CreateInstance(typeof(IdlingEventArgs), true) };

      idling.Invoke(new MagiPluginManager(), args); // nothing installed: no window
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Key))
        key.SetValue("CurrentVersion", "3.0");
      var opened = Assert.Throws<TargetInvocationException>(() => idling.Invoke(new MagiPluginManager(), args));
      Assert.Contains("PresentationFramework", Assert.IsType<FileNotFoundException>(opened.InnerException).FileName);
      idling.Invoke(new MagiPluginManager(), args); // the next session sees the version recorded
    }
  }
}
