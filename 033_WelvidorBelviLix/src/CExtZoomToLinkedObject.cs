/*
 * Declares the zoom to linked object command, which its attribute limits to plan, elevation,
 * section, legend, detail, drafting and 3D views, with manual transactions and no dataset demand.
 */
using Welvidor.BelviLix.Command;
using System;

namespace Welvidor.BelviLix
{
  [ARevValidViewType(new Autodesk.Revit.DB.ViewType[] { Autodesk.Revit.DB.ViewType.FloorPlan, Autodesk.Revit.DB.ViewType.CeilingPlan, Autodesk.Revit.DB.ViewType.EngineeringPlan, Autodesk.Revit.DB.ViewType.AreaPlan, Autodesk.Revit.DB.ViewType.Elevation, Autodesk.Revit.DB.ViewType.Section, Autodesk.Revit.DB.ViewType.Legend, Autodesk.Revit.DB.ViewType.Detail, Autodesk.Revit.DB.ViewType.DraftingView, Autodesk.Revit.DB.ViewType.ThreeD })]
  [CommandIdAttribute(CommandId.CMD_ZOOM_TO_LINK_OBJECT)]
  [ARevDatasetDemand(false)]
  [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
  [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
  public class CExtZoomToLinkedObject : CExtBaseCommand
  {
    // Set once when the type is initialised, so every instance shares the same random identifier.
    protected static string m_VmId = Guid.NewGuid().ToString();
  }
}
