/*
 * Runs the create-manhole command: performCommandTasks, the override this command supplies to
 * CExtBaseCommand, passes the current UI application to CDrainListManager.ShowRevitManholeDialog
 * and reports that call's result as the command's success. The attributes limit the command to
 * floor, ceiling, engineering and area plan views. They also request a manual transaction with
 * dataset demand set to true.
 */
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;


using Welvidor.BelviLix.Features.Calculation;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Resources;
using System.Windows;

using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Calculation;
using System.Security.Policy;
using Autodesk.Revit.DB.ExtensibleStorage;

using Welvidor.RevitAPI;

using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;

using Autodesk.Revit.DB.Structure;
using System.Runtime.Versioning;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Electrical;





namespace Welvidor.BelviLix
{
  #region  Command handler

  /// <summary>
  /// Create manholes command handler 
  /// </summary>
  [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan)]
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(true)]
  [CommandId(CommandId.CreateGenericDrainageManhole)]
  public class CExtCreateGenericDrainageManhole : CExtBaseCommand
  {
    /// <summary>
    /// Performs generic drain creation tasks.
    /// </summary>
    /// <returns>True if success, false if an operation failed</returns>
    private protected override bool performCommandTasks()
    {
      // The dialog's boolean result passes straight through as the command result. The
      // update-manhole command makes this same call.
      return CDrainListManager.ShowRevitManholeDialog(m_uiApplication);
    }
  }
  #endregion
}
