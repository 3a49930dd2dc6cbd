namespace Welvidor.BelviLix.Features.Core.Implementation
{
  using Autodesk.Revit.UI;
  using Welvidor.WPFAPI.ViewModels.Interfaces;
  using Welvidor.WPFAPI.Views.Utils;

  /// <summary>
  /// Provides a common implementation for all features which
  /// require a GUI to be displayed. 
  /// </summary>
  public abstract class GuiFeatureImplementationBase : FeatureImplementationBase
  {
    protected GuiFeatureImplementationBase()
    {
    }

    protected GuiFeatureImplementationBase(UIApplication uiApp)
      : base(uiApp)
    {
    }

    /// <summary>
    /// Key used to store and restore the main view model's window settings.
    /// </summary>
    public abstract string MainVMIdentifier
    {
      get;
    }

    /// <summary>
    /// Builds a window configuration with default flags, keyed by MainVMIdentifier.
    /// </summary>
    public WindowConfiguration CreateDefaultWindowConfiguration(IRestorableVM vm)
    {
      var result = WindowConfiguration.Create(vm, this.MainVMIdentifier, WindowConfigurationFLags.UseDefault);

      return result;
    }
  }
}
