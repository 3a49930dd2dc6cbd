/*
 * Runs the new sprinkler sizing command by building a CalculationsCommon calculation typed on
 * CRevSprinklerSizing for the current UI application and running it. The attributes request a
 * manual transaction with dataset demand false, along with the Core and SystemArch virtual data
 * content.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Welvidor;

using Welvidor.BelviLix.Features.Calculation;

using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using System.Runtime.Versioning;

using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Selection;
using Welvidor.BelviLix;

using System.Windows;


using Welvidor.BelviLix.Interop.Calculation;
using Welvidor.BelviLix.Features.Calculation;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.View;

using Welvidor.RevitAPI.Electrical;
using Autodesk.Revit.DB.Structure;
using Welvidor.RevitAPI.Geometry;
using Welvidor.BelviLix.Command;
namespace Welvidor.BelviLix {
  /// <summary>
  /// Performs the CLRSprinklerSizingNew command.
  /// </summary>
  [Transaction(TransactionMode.Manual)]
  [Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevVirtualDbContentId(VirtualDataContentId.Core, VirtualDataContentId.SystemArch)]
  [CommandId(CommandId.SprinklerSizingNew)]
  public class CExtSprinklerSizingNew : CExtBaseCommand
  {
     private protected override bool performCommandTasks()
     {
      bool retVal=false;
      CalculationsCommon<CRevSprinklerSizing> calc=null;

      // A new calculation object is built on every run of the command.
      calc  = new CalculationsCommon<CRevSprinklerSizing>(m_uiApplication);

      // The result of Do becomes the command's result; false signals that an operation failed.
      retVal = calc.Do();

      // GC.KeepAlive keeps this command instance reachable until the calculation has returned.
      GC.KeepAlive(this);
      return retVal;
    }
  }
}
