/*
 * Declares two developer commands, both with manual transactions, no dataset demand and view
 * checks skipped; only the instance tool holds a field.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;

using Welvidor.RevitAPI.Element;

using Element = Autodesk.Revit.DB.Element;


namespace Welvidor.BelviLix.Developer
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [ARevIgnoreViewChecking(true)]
  [ARevDatasetDemand(false)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.UsingCommandData)]
  public class CExtDeleteParameter : CExtBaseCommand
  {
  }


  [ARevDatasetDemand(false)]
  [ARevIgnoreViewChecking(true)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.UsingCommandData)]
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  public class CExtInstanceTool : CExtBaseCommand
  {
  /// <summary>
  /// Set once when the type is initialised and shared by every instance.
  /// </summary>
  static string m_vmId = Guid.NewGuid().ToString();
  }

}
