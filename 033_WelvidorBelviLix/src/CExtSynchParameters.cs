/*
 * Revit command that builds a CRevSynchParameters over the active UI document and runs it, allowed
 * in plan, elevation, section, legend, detail, drafting and 3D views.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor;
using Welvidor.BelviLix.ViewModels;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;


namespace Welvidor.BelviLix
{
  [Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
  [Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
  [ARevDatasetDemand(false)]
  [ARevValidViewType
  (
  ViewType.FloorPlan,
  ViewType.CeilingPlan,
  ViewType.EngineeringPlan,
  ViewType.AreaPlan,
  ViewType.Elevation,
  ViewType.Section,
  ViewType.Legend,
  ViewType.Detail,
  ViewType.DraftingView,
  ViewType.ThreeD
  )]
  [CommandIdAttribute(CommandId.CfgSynchParameters)]
  public class CExtSynchParameters : CExtBaseCommand
  {
    /// <summary>
    /// Reports success whenever run returns normally; an exception from run is not caught here.
    /// </summary>
    private protected override bool performCommandTasks()
    {
      CRevSynchParameters synchParameters = new CRevSynchParameters(m_uiDocument);
      synchParameters.run();
      return true;
    }
  }
}
