/*
 * Electrical calculation tool buttons, numbered 1 to 7 from Update to ExportReport, so 0 matches
 * no button.
 */
using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  internal enum ToolButtonType
  {
    Update = 1,
    Cancel,
    Properties,
    Calculate,
    Validate,
    ExportEac,
    ExportReport,
  }
}
