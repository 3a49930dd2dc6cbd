/*
 * Holds the state and helpers for the product information removal command: document paths, save
 * and worksharing flags, and the ids of the active view and a fallback view. removalCategories
 * narrows the document's categories to a fixed set of MEP categories and returns their names.
 * checkActiveView is fed view unique ids one at a time and settles which view to keep.
 * saveDocumentAs writes the document to m_targertPath, making it a workshared central file when
 * m_makeCentral is set.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix.Command;
using Welvidor.RevitAPI.Element;



namespace Welvidor.BelviLix
{
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevIgnoreViewChecking(true)]
  [CommandId(CommandId.ProductInfoRemoval)]
  public class CExtProductInfoRemoval : CExtBaseCommand
  {
    /// <summary>
    /// Source document path.
    /// </summary>
    protected string m_sourcePath;

    /// <summary>
    /// Target document path.
    /// </summary>
    protected string m_targertPath;

    /// <summary>
    /// Original document path.
    /// </summary>
    protected string m_orginalPath;

    protected bool m_openForPurge;

    protected bool m_exportedOpen;

    protected bool m_isAudit;

    protected bool m_isCompact;

    protected bool m_deleteAllReiversions;

    /// <summary>
    /// When true, saveDocumentAs enables worksharing if needed and saves the document as a central
    /// model.
    /// </summary>
    protected bool m_makeCentral;

    /// <summary>
    /// Is the active view among the exported views.
    /// </summary>
    protected bool m_isActiveViewInExport;

    protected int m_workSharingOpt;

    protected CRevGeneralizerSettings m_settings;

    protected List<string> m_elements;

    /// <summary>
    /// Unique id of the active view.
    /// </summary>
    protected string m_activeViewUId;

    /// <summary>
    /// Unique id of the selected view.
    /// </summary>
    protected string m_selctedViewUId;

    /// <summary>
    /// Static, so every instance shares one value, which the static constructor creates once.
    /// </summary>
    protected static string m_VmId;

    /// <summary>
    /// Categories handled by the removal.
    /// </summary>
    protected readonly List<BuiltInCategory> m_cats = new List<BuiltInCategory>();

    static CExtProductInfoRemoval()
    {
      // A new GUID string is produced when the type is initialized, so the id differs from one
      // session to the next.
      m_VmId = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Collects the categories of the document from which product information is removed.
    /// </summary>
    /// <returns>Categories with their names.</returns>
    protected Dictionary<BuiltInCategory, string> removalCategories()
    {
      // The set lists 27 categories covering duct, pipe, plumbing, sprinkler, electrical, cable
      // tray, conduit, device, lighting and mechanical equipment.
      HashSet<BuiltInCategory> cats = new HashSet<BuiltInCategory>();
      cats.Add(BuiltInCategory.OST_DuctTerminal);
      cats.Add(BuiltInCategory.OST_DuctCurves);
      cats.Add(BuiltInCategory.OST_FlexDuctCurves);
      cats.Add(BuiltInCategory.OST_DuctFitting);
      cats.Add(BuiltInCategory.OST_DuctAccessory);
      cats.Add(BuiltInCategory.OST_PlumbingFixtures);
      cats.Add(BuiltInCategory.OST_PipeCurves);
      cats.Add(BuiltInCategory.OST_FlexPipeCurves);
      cats.Add(BuiltInCategory.OST_PipeFitting);
      cats.Add(BuiltInCategory.OST_PipeAccessory);
      cats.Add(BuiltInCategory.OST_Sprinklers);
      cats.Add(BuiltInCategory.OST_ElectricalEquipment);
      cats.Add(BuiltInCategory.OST_ElectricalFixtures);
      cats.Add(BuiltInCategory.OST_FireAlarmDevices);
      cats.Add(BuiltInCategory.OST_CableTray);
      cats.Add(BuiltInCategory.OST_CableTrayFitting);
      cats.Add(BuiltInCategory.OST_CommunicationDevices);
      cats.Add(BuiltInCategory.OST_Conduit);
      cats.Add(BuiltInCategory.OST_ConduitFitting);
      cats.Add(BuiltInCategory.OST_DataDevices);
      cats.Add(BuiltInCategory.OST_LightingDevices);
      cats.Add(BuiltInCategory.OST_LightingFixtures);
      cats.Add(BuiltInCategory.OST_NurseCallDevices);
      cats.Add(BuiltInCategory.OST_SecurityDevices);
      cats.Add(BuiltInCategory.OST_TelephoneDevices);
      cats.Add(BuiltInCategory.OST_ElectricalCircuit);
      cats.Add(BuiltInCategory.OST_MechanicalEquipment);

      Dictionary<BuiltInCategory, string> retVal = new Dictionary<BuiltInCategory, string>();
      foreach (Category cat in m_document.Settings.Categories)
      {
        // Null categories and those with empty names are skipped before the category value is
        // looked up. The result therefore holds only named document categories from the set, keyed
        // by their BuiltInCategory value.
        if (cat == null || string.IsNullOrEmpty(cat.Name) || !cats.Contains(ElemId.GetCategoryValue(cat.Id)))
        {
          continue;
        }
        retVal.Add(ElemId.GetCategoryValue(cat.Id), cat.Name);
      }
      GC.KeepAlive(this);
      return retVal;
    }

    /// <summary>
    /// Saves the document to the target path.
    /// </summary>
    protected void saveDocumentAs()
    {
      // The ModelPath form is used only by the central-model save; the plain save passes the
      // string path.
      ModelPath path = ModelPathUtils.ConvertUserVisiblePathToModelPath(m_targertPath);
      SaveAsOptions options = new SaveAsOptions();
      options.Compact = m_isCompact;
      // Overwrite is forced, so an existing file at the target path is replaced.
      options.OverwriteExistingFile = true;
      if (m_makeCentral)
      {
        // Saving as central applies to workshared documents, so worksharing is enabled first. It
        // is given a shared-levels workset and a default workset, both named through
        // CRevString.localStr.
        if (!m_document.IsWorkshared)
        {
          string sharedWorksetName = CRevString.localStr(32503, "Shared Levels and Grids");
          string worksetName = CRevString.localStr(32505, "Workset1");
          m_document.EnableWorksharing(sharedWorksetName, worksetName);
        }
        WorksharingSaveAsOptions wsOptions = new WorksharingSaveAsOptions();
        // m_makeCentral is always true inside this branch.
        wsOptions.SaveAsCentral = m_makeCentral;
        wsOptions.OpenWorksetsDefault = SimpleWorksetConfiguration.AllWorksets;
        options.SetWorksharingOptions(wsOptions);
        m_document.SaveAs(path, options);
      }
      else
      {
        m_document.SaveAs(m_targertPath, options);
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Checks whether the view is the active view, otherwise stores the first non-template view.
    /// </summary>
    /// <param name="viewUId">Unique id of the view.</param>
    protected void checkActiveView(string viewUId)
    {
      // Once the active view has been seen, later calls change nothing.
      if (m_isActiveViewInExport)
      {
        return;
      }

      // Example: given ids for a template view, then view B, then the active view, the template is
      // skipped and B is stored as the fallback. The active view then sets the flag and clears the
      // fallback.
      if (string.Equals(viewUId, m_activeViewUId))
      {
        m_isActiveViewInExport = true;
        m_selctedViewUId = null;
      }
      else if (m_selctedViewUId == null)
      {
        // Only the first non-template view seen before the active view is kept; later ones are
        // ignored because the fallback is already set.
        View view = m_document.GetElement(viewUId) as View;
        if (view != null && !view.IsTemplate)
        {
          m_selctedViewUId = viewUId;
        }
      }
    }
  }
}
