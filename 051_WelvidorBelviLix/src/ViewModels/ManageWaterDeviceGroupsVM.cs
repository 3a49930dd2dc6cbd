/*
 * Builds a dialog model that lists domestic water device groups and lets the user remove, add or
 * edit them. Each group is wrapped in an item that carries its name, a group label, a unit text
 * and its id, and these items sit in a list view bound to the dialog. Remove acts at once on both
 * the groups collection and the view. Add and Edit change no data: they only set the interrupt
 * flag and an interrupt id. Zoom is never enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;

namespace Welvidor.BelviLix.ViewModels
{
  internal class ManageWaterDeviceGroupsVM : WindowVM
  {
    /// <summary>
    /// The single useAllFields flag drives both HasDeviceType and HasUnits. Groups must be assigned
    /// before InitGroupListView, which reads it. Both Init methods are virtual and are called from
    /// this constructor, so an override runs before a derived class's own constructor body.
    /// </summary>
    public ManageWaterDeviceGroupsVM(DomesticWaterDeviceGroups groups, bool useAllFields)
    {
      this.Groups = groups;
      this.HasDeviceType = useAllFields;
      this.HasUnits = useAllFields;
      this.Title = CRevString.localStr(62932, "Device Groups");
      this.NameHeaderText = CRevString.localStr(62912, "Name");
      this.IsVAVZone = false;
      this.SupplyAirFlowText = string.Empty;
      this.ExtracAirFlowText = string.Empty;
      this.InitGroupListView();
      this.InitCommands();
    }

    public ListCollectionView GroupListView { get; protected set; }

    public SimpleItemVM<DomesticWaterDeviceGroup> CurrentGroup
    {
      get => this.PropertyValue<SimpleItemVM<DomesticWaterDeviceGroup>>(() => this.CurrentGroup);
      set => this.SetPropertyValue(() => this.CurrentGroup, (SimpleItemVM<DomesticWaterDeviceGroup>) value);
    }

    public string Title
    {
      get => this.PropertyValue<string>(() => this.Title);
      set => this.SetPropertyValue(() => this.Title, value);
    }

    public string NameHeaderText
    {
      get => this.PropertyValue<string>(() => this.NameHeaderText);
      set => this.SetPropertyValue(() => this.NameHeaderText, value);
    }

    public string SupplyAirFlowText
    {
      get => this.PropertyValue<string>(() => this.SupplyAirFlowText);
      set => this.SetPropertyValue(() => this.SupplyAirFlowText, value);
    }

    public string ExtracAirFlowText
    {
      get => this.PropertyValue<string>(() => this.ExtracAirFlowText);
      set => this.SetPropertyValue(() => this.ExtracAirFlowText, value);
    }

    public string FlowUnit
    {
      get => this.PropertyValue<string>(() => this.FlowUnit);
      set => this.SetPropertyValue(() => this.FlowUnit, value);
    }

    public RelayCommand EditGroup { get; private set; }

    public RelayCommand AddGroup { get; private set; }

    public RelayCommand RemoveGroup { get; private set; }

    public RelayCommand ZoomGroup { get; private set; }

    public bool HasDeviceType
    {
      get => this.PropertyValue<bool>(() => this.HasDeviceType);
      set => this.SetPropertyValue(() => this.HasDeviceType, value);
    }

    public bool IsVAVZone
    {
      get => this.PropertyValue<bool>(() => this.IsVAVZone);
      set => this.SetPropertyValue(() => this.IsVAVZone, value);
    }

    public bool HasUnits
    {
      get => this.PropertyValue<bool>(() => this.HasUnits);
      set => this.SetPropertyValue(() => this.HasUnits, value);
    }

    protected DomesticWaterDeviceGroups Groups { get; set; }

    /// <summary>
    /// ToList makes a separate list of wrappers, so the view does not follow later changes to
    /// GroupList. Label and unit text start empty and are filled through ref from the group's Type;
    /// they stay empty if the lookup leaves them untouched. IntId is widened to long for the item
    /// id.
    /// </summary>
    protected virtual void InitGroupListView() => this.GroupListView = new ListCollectionView((IList) this.Groups.GroupList.Select<DomesticWaterDeviceGroup, SimpleItemVM<DomesticWaterDeviceGroup>>((Func<DomesticWaterDeviceGroup, SimpleItemVM<DomesticWaterDeviceGroup>>) (g =>
    {
      string groupLabel = string.Empty;
      string unitText = string.Empty;
      CRevDomesticWaterDeviceGroupMngr.getGroupNamesBySubGroup(g.Type, ref groupLabel, ref unitText);
      return new SimpleItemVM<DomesticWaterDeviceGroup>(g.Name, groupLabel, unitText, (long) g.IntId, g);
    })).ToList<SimpleItemVM<DomesticWaterDeviceGroup>>());

    protected virtual void InitCommands()
    {
      this.EditGroup = new RelayCommand(new Action<object>(this.EditGroupExec), new Func<object, bool>(this.CanEditGroupExec));
      this.AddGroup = new RelayCommand(new Action<object>(this.AddGroupExec), new Func<object, bool>(this.CanAddGroupExec));
      this.RemoveGroup = new RelayCommand(new Action<object>(this.RemoveGroupExec), new Func<object, bool>(this.CanRemoveGroupExec));
      this.ZoomGroup = new RelayCommand(new Action<object>(this.ZoomGroupExec), new Func<object, bool>(this.CanZoomGroupExec));
    }

    /// <summary>
    /// The underlying group (Attachment) and its wrapper are removed separately because the view
    /// holds its own list. CurrentGroup must be non-null, which CanRemoveGroupExec requires before
    /// the command can run.
    /// </summary>
    protected virtual void RemoveGroupExec(object p)
    {
      this.Groups.GroupList.Remove(((SimpleItemVM<DomesticWaterDeviceGroup>) this.CurrentGroup).Attachment);
      this.GroupListView.Remove((object) this.CurrentGroup);
    }

    private bool CanEditGroupExec(object p) => this.CurrentGroup != null;

    private bool CanAddGroupExec(object p) => true;

    private bool CanRemoveGroupExec(object p) => this.CurrentGroup != null;

    private bool CanZoomGroupExec(object p) => false;

    /// <summary>
    /// Edit does not open anything here; it only raises the interrupt with the Edit id.
    /// </summary>
    private void EditGroupExec(object p)
    {
      this.Interrupted = true;
      this.InterruptId = (int)WaterDeviceGroupManageInterupt.Edit;
    }

    /// <summary>
    /// Like Edit, Add raises the interrupt with the Add id and creates no group here.
    /// </summary>
    private void AddGroupExec(object p)
    {
      this.Interrupted = true;
      this.InterruptId = (int)WaterDeviceGroupManageInterupt.Add;
    }

    private void ZoomGroupExec(object p)
    {
    }
  }
}
