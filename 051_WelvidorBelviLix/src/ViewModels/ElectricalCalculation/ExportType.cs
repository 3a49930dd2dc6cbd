/*
 * Export kinds for the electrical calculation: EAC is 0 and Report is 1.
 */
namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  internal enum ExportType
  {
    EAC = 0,
    Report,
  }
}
