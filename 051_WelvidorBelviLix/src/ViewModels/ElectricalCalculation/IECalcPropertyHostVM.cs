/*
 * View model host that exposes its property items, an Ecodial parametric model, and sub hosts of
 * the same type, so hosts form a tree.
 */
using System.Collections.Generic;
using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  internal interface IECalcPropertyHostVM
  {
    List<ECalcPropertyItemVM> PropertyItems { get; }
    IEcodialParameterApplicable ParametricModel { get; }
    List<IECalcPropertyHostVM> SubHosts { get; }
  }
}
