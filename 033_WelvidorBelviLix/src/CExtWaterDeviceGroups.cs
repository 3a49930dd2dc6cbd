/*
 * Opens the water device group dialog and controls when the command is offered. Revit calls
 * IsCommandAvailable through IExternalCommandAvailability to decide whether the command is
 * enabled. The command is allowed only for an active document whose CRevDocument wrapper uses the
 * BS or NRA domestic water standard, and performCommandTasks then delegates to
 * CWaterDeviceGroupHandler. The attributes limit the command to floor, 3D, ceiling, elevation and
 * section views.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Welvidor;
using Welvidor.BelviLix.Command;

using System.Windows.Forms;
using Autodesk.Revit.DB.Electrical;

using Welvidor.BelviLix.Interop.Calculation;

using Welvidor.BelviLix.Features.Calculation;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Resources;
using System.Windows;
using Autodesk.Revit.DB.Analysis;
using System.Runtime.Versioning;


using Autodesk.Revit.DB.ExtensibleStorage;
using System.Reflection.Emit;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Electrical;



using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Electrical;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Common.Data;






namespace Welvidor.BelviLix
{
 /// <summary>
 /// Class for BelviLix water devcie group commands
 /// </summary>
 [Transaction(TransactionMode.Manual)]
 [Journaling(JournalingMode.NoCommandData)]
 [ARevDatasetDemand(false)]
 [ARevValidViewType(ViewType.FloorPlan, ViewType.ThreeD, ViewType.CeilingPlan, ViewType.Elevation, ViewType.Section)]
  [CommandId(CommandId.WaterDeviceGroups)]
 public class CExtWaterDeviceGroups : CExtBaseCommand, IExternalCommandAvailability
  {
    /// <summary>
    /// Checks the command availability (see Autodesk.Revit.UI documentation)
    /// </summary>
    /// <param name="uiApp">Database</param>
    /// <param name="cSet">CategorySet</param>
    /// <returns>Is command available</returns>
    public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet cSet)
    {
      // Each link of the chain is checked, so having no active UI document or no document yields
      // false rather than an exception.
      if (uiApp != null && uiApp.ActiveUIDocument != null && uiApp.ActiveUIDocument.Document != null)
      {
        CRevDocument doc = CRevDocument.get(uiApp.ActiveUIDocument.Document);
        if (doc != null)
        {
          // The standard is stored as an int, so the enum values are cast for the comparison; any
          // standard other than BS or NRA disables the command.
          bool retVal = doc.domesticWaterStandard == (int)CommonCalculation.eDomesticWaterStandard.BS || doc.domesticWaterStandard == (int)CommonCalculation.eDomesticWaterStandard.NRA;
          GC.KeepAlive(this);
          return retVal;
        }
      }

      // Reached when there is no active document or CRevDocument.get returns no wrapper for it.
      GC.KeepAlive(this);
      return false;
    }

    /// <summary>
    /// Performs command tasks
    /// </summary>
    /// <returns>False if an operation failed else true</returns>
    private protected override bool performCommandTasks()
    {
      GC.KeepAlive(this);
      // The handler's boolean result from the dialog is the command's result.
      return CWaterDeviceGroupHandler.showWaterDeviceGroupDialog(m_uiApplication);
    }
  }
}
