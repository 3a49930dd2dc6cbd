using System;
using System.Collections.Generic;
using System.Linq;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Features.Electrical.Utils;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
  /// <summary>
  /// A panel or circuit of the electrical network tree, with the calculation properties of its
  /// parameter groups; its sub elements are its child nodes.
  /// </summary>
  internal class ECalcNetworkItemVM : TreeItemVM, IECalcPropertyHostVM
  {
    /// <summary>
    /// Builds the properties of the element and the nodes of its sub elements. A parameter that
    /// has relationships to other parameters is announced with a PendingDataOverrideMessage, so
    /// that the window applies its overrides.
    /// </summary>
    public ECalcNetworkItemVM(TreeVM owner, TreeItemVM parent, string text, IEcodialNetworkElement model)
      : base(owner, parent, text, model)
    {
      ModelItem = model;
      PropertyItems = new List<ECalcPropertyItemVM>();
      foreach (EcodialParameterGroup group in model.ParameterGroups ?? new List<EcodialParameterGroup>())
      {
        foreach (EcodialParameter parameter in group.Parameters ?? new List<EcodialParameter>())
        {
          PropertyItems.Add(ECalcPropertyItemVM.Create(model, parameter, (int)group.GroupId));
          if (parameter.Relationships?.Any() ?? false)
            Messenger.Default.Send(new PendingDataOverrideMessage(this, parameter, group));
        }
      }
      if (model.HasSubElements)
      {
        // a circuit is named as its components are, by its owner and its number
        foreach (IEcodialNetworkElement sub in model.SubElements)
          Nodes.Add(new ECalcNetworkItemVM(owner, this, sub.IsCircuit ? sub.OwnerName + "-" + sub.CircuitNumber : sub.Name, sub));
      }
    }

    public IEcodialNetworkElement ModelItem { get; }

    public List<ECalcPropertyItemVM> PropertyItems { get; }

    public IEcodialParameterApplicable ParametricModel => ModelItem;

    public List<IECalcPropertyHostVM> SubHosts => Nodes.OfType<IECalcPropertyHostVM>().ToList();

    /// <summary>
    /// Runs the action on this item and on every item below it.
    /// </summary>
    public void ApplyToNetworkTree(Action<ECalcNetworkItemVM> action)
    {
      action(this);
      foreach (ECalcNetworkItemVM node in Nodes.OfType<ECalcNetworkItemVM>())
        node.ApplyToNetworkTree(action);
    }

    /// <summary>
    /// Sets the values that a validation or calculation gave for the elements of this tree as the
    /// properties' new values; forced values are marked to be updated.
    /// </summary>
    public void UpdateParameters(List<EcodialResultParameters> parameters, bool force)
    {
      if (parameters == null)
        return;
      ApplyToNetworkTree(item =>
      {
        EcodialResultParameters result = parameters.FirstOrDefault(p => p.ElemId == item.ModelItem.ApiElement.Id);
        if (result == null)
          return;
        foreach (Tuple<EcodialParameterGroupId, ComponentTypeId, string, string> p in result.Parameters)
        {
          ECalcPropertyItemVM prop = item.PropertyItems.FirstOrDefault(pi =>
            pi.Attachment.GroupId == p.Item1
            && (pi.Attachment.ComponentType?.Id ?? ComponentTypeId.Undefined) == p.Item2
            && string.Equals(pi.Attachment.Name, p.Item3, StringComparison.Ordinal));
          if (prop == null)
            continue;
          // a row not shown yet gets its value and editor first, as showing it does
          _ = prop.NewValue;
          prop.SetNewValue(p.Item4);
          if (force)
            prop.ForceUpdate();
        }
      });
    }

    /// <summary>
    /// Reads the properties of the whole tree again from the model.
    /// </summary>
    public void RefreshProperties()
    {
      ApplyToNetworkTree(item => item.PropertyItems.ForEach(pi => pi.Reset(true)));
    }

    /// <summary>
    /// Drops the user's edits that were not applied.
    /// </summary>
    public void ResetProperties()
    {
      ApplyToNetworkTree(item => item.PropertyItems.ForEach(pi => pi.Reset(false)));
    }

    /// <summary>
    /// The installation or reference method that the cable's live conductor type gives by
    /// default; null where the type or the map gives none.
    /// </summary>
    public string UpdateInstallationMethodParameter(string paramName)
    {
      ECalcPropertyItemVM conductor = PropertyItems.FirstOrDefault(pi => string.Equals(pi.Attachment.Name, "LiveConductorType", StringComparison.Ordinal));
      string code = string.IsNullOrEmpty(conductor?.NewValue) ? conductor?.Attachment.Value : conductor.NewValue;
      if (!Enum.TryParse(code, out EcodialConductorArrangement arrangement))
        return null;
      if (!EcodialParameterManager.Instance.GetInstallationCodeMap().GetDefaultMethod(arrangement, out string installationMethod, out string referenceMethod))
        return null;
      if (string.Equals(paramName, "InstallationMethodNumber", StringComparison.Ordinal))
        return installationMethod;
      if (string.Equals(paramName, "ReferenceMethod", StringComparison.Ordinal))
        return referenceMethod;
      return null;
    }
  }
}
