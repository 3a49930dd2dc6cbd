/*
 * Tool panels for the electrical calculation: Project, Network and Export, numbered 0 to 2.
 */
namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  internal enum ToolPanelType
  {
    Project = 0,
    Network,
    Export
  }
}
