/*
 * Abstract base for features that hold a validated UIApplication. Application, UiDocument and
 * Document are read through that object on every access, and subclasses put their action in Do.
 * The parameterless constructor leaves UiApplication null, so these accessors throw until
 * SetApplication has run.
 */
namespace Welvidor.BelviLix.Features.Core.Implementation
{
  using System;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.UI;

  [ARevDatasetDemandAttribute(true)]
  [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD)]
  public abstract class FeatureImplementationBase
  {
    protected FeatureImplementationBase()
    {
    }

    protected FeatureImplementationBase(UIApplication uiApp)
    {
      this.SetApplication(uiApp);
    }

    public UIApplication UiApplication
    {
      get;
      private set;
    }

    public Autodesk.Revit.ApplicationServices.Application Application
    {
      get
      {
        return this.UiApplication.Application;
      }
    }

    public Autodesk.Revit.UI.UIDocument UiDocument
    {
      get
      {
        return this.UiApplication.ActiveUIDocument;
      }
    }

    public Document Document
    {
      get
      {
        // ActiveUIDocument is null when no document is active, so this accessor then throws.
        return this.UiApplication.ActiveUIDocument.Document;
      }
    }

    public abstract bool Do();

    /// <summary>
    /// Rejects a null UIApplication with ArgumentNullException and one whose IsValidObject is false
    /// with InvalidOperationException. Only after both checks is it stored.
    /// </summary>
    protected void SetApplication(UIApplication uiApp)
    {
      if (uiApp == null)
      {
        throw new ArgumentNullException(nameof(uiApp));
      }

      if (!uiApp.IsValidObject)
      {
        throw new InvalidOperationException("UI Application is not valid.");
      }

      this.UiApplication = uiApp;
    }
  }
}
