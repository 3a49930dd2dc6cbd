/*
 * Turns a Revit parameter into a list row: Text1 holds its name, Text2 its display value, and
 * Text3 its parameter group label. Yes/No parameters get Role 1 with a bool value. Rows sort by
 * group label, then by name.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
  public class ParameterAndValueItemVM : SimpleItemVM<Parameter>, IComparable
  {
    public ParameterAndValueItemVM(Parameter param) : base(param)
    {
      this.Text1 = param.Definition.Name;
      // An ElementId parameter that points at no element shows an empty value instead of a
      // formatted one.
      if (param.StorageType == StorageType.ElementId && param.AsElementId() == ElementId.InvalidElementId)
        this.Text2 = string.Empty;
      else
        this.Text2 = CRevUtil.parameterValueToString(param, UnitConversionMethod.Display, true);
      this.Text3 = ForgeCalls.LabelUtils_GetLabelForGroup(ForgeCalls.Definition_ParameterGroup(param.Definition));
      if (ForgeCalls.Definition_ParameterType(param.Definition) == FParameterType.GetId("YesNo"))
      {
        this.Role = 1;
        this.ValueBool = param.AsInteger() != 0;
        return;
      }
      this.Role = 0;
    }

    public override int CompareTo(object obj)
    {
      ParameterAndValueItemVM other = obj as ParameterAndValueItemVM;
      // Comparing with anything other than this type returns 0, so such items count as equal.
      if (other == null)
        return 0;
      NaturalStringOrderComparer comparer = new NaturalStringOrderComparer();
      int result = comparer.Compare(this.Text3, other.Text3);
      if (result != 0)
        return result;
      return comparer.Compare(this.Text1, other.Text1);
    }
  }
}
