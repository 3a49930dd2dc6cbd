/*
 * Holds the base state for editing parameter mappings between a local and a remote domain.
 * MapItems holds the ParameterMapItemVM rows. CreateParameterMapList builds those rows from a
 * stored ParameterMap. Adding a row takes two steps: ItemOnEdit opens a pending new item in the
 * view, and HandleItemCommit must then either commit it, fold it into a matching row, or cancel
 * it. Accepted commits and direction changes on any row set unsavedChanges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  public class ParameterMapConfigBaseVM : WindowVM
  {
    /// <summary>
    /// Static, so every instance shares it. It maps category ids to their items, and
    /// CreateParameterMapList drops any category id not found here.
    /// </summary>
    protected static readonly Dictionary<long, SimpleItemVM> LocalPartTypeItems = new Dictionary<long, SimpleItemVM>();
    protected ParameterMapConfigData modelData;
    protected CRevParameterDataProvider localParams;
    protected bool unsavedChanges;
    protected List<CRevParameterItemVM> localParameters;
    protected Func<long, List<CRevParameterItemVM>> remoteParamFunction;
    protected List<SimpleItemVM> remoteSourcesList;

    public ParameterSelectionVM LocalParametersSelection { get; protected set; }

    public ParameterSelectionVM RemoteParametersSelection { get; protected set; }

    [RestorableProperty(IsNested = true)]
    public ParameterMappingEditVM EditVm
    {
      get => this.PropertyValue<ParameterMappingEditVM>(() => this.EditVm);
      protected set => this.SetPropertyValue(() => this.EditVm, value);
    }

    public ListCollectionView MapItems
    {
      get => this.PropertyValue<ListCollectionView>(() => this.MapItems);
      protected set => this.SetPropertyValue(() => this.MapItems, value);
    }

    public bool EditModeEnabled
    {
      get => false;
      set
      {
      }
    }

    /// <summary>
    /// Outside NewCopy mode this returns Empty as it is. In NewCopy mode the current row's values
    /// are copied into it, and an InvalidOperationException is thrown when there is no current row.
    /// </summary>
    protected ParameterMapItemVM NewItem
    {
      get
      {
        ParameterMapItemVM empty = ParameterMapItemVM.Empty;
        if (this.EditVm.Mode != MapItemEditMode.NewCopy)
          return empty;
        ParameterMapItemVM currentItem = this.MapItems.CurrentItem as ParameterMapItemVM;
        if (currentItem != null)
        {
          empty.CopyFrom(currentItem);
          return empty;
        }
        throw new InvalidOperationException("Current is invalid.");
      }
    }

    protected virtual void Init(
      List<CRevParameterItemVM> localParams,
      Func<long, List<CRevParameterItemVM>> remoteParamFunc,
      List<SimpleItemVM> remoteSources)
    {
    }

    protected void ItemDirectionChanged(object sender, EventArgs eventArgs) => this.unsavedChanges = true;

    /// <summary>
    /// With isEdit and a current row, the current row is returned for in-place editing. If isEdit
    /// is true but nothing is current, NewItem is returned and is not added to the view. With
    /// isEdit false, the current row is deselected and the new item is selected and opened through
    /// AddNewItem, which leaves a pending add in the view.
    /// </summary>
    protected ParameterMapItemVM ItemOnEdit(bool isEdit)
    {
      ParameterMapItemVM currentItem1 = this.MapItems.CurrentItem as ParameterMapItemVM;
      ParameterMapItemVM itemOnEdit = isEdit && currentItem1 != null ? currentItem1 : this.NewItem;
      if (!isEdit)
      {
        ParameterMapItemVM currentItem2 = currentItem1;
        if (currentItem2 != null)
          currentItem2.IsSelected = false;
        itemOnEdit.IsSelected = true;
        this.MapItems.AddNewItem((object) itemOnEdit);
      }
      return itemOnEdit;
    }

    protected bool HandleItemCommit(bool accepted) => this.HandleItemCommit(accepted, this.EditVm.Mapping);

    /// <summary>
    /// Returns false only when validation fails, leaving the pending add or edit open. For an
    /// accepted new item with no similar row, it is validated, committed, subscribed to
    /// DirectionChanged, and made current and selected. If a similar row exists, the new item's
    /// categories are merged into that row and the pending add is cancelled. A rejected new item is
    /// cancelled. Any accepted result marks unsaved changes.
    /// </summary>
    protected bool HandleItemCommit(bool accepted, ParameterMapItemVM mapping)
    {
      if (accepted && !this.EditVm.IsEdit)
      {
        ParameterMapItemVM similarMapping = this.FindSimilarMapping(mapping);
        if (similarMapping == null)
        {
          if (!this.ValidateNewItem(mapping))
            return false;
          this.MapItems.CommitNew();
          mapping.DirectionChanged += new EventHandler(this.ItemDirectionChanged);
          this.MapItems.Refresh();
          this.MapItems.MoveCurrentTo((object) ParameterMapItemVM.Empty);
          this.MapItems.MoveCurrentTo((object) mapping);
          mapping.IsSelected = true;
        }
        else
        {
          // Merging here means a duplicate parameter pair never appears as a second row; only its
          // categories are added.
          foreach (SimpleItemVM category in mapping.Categories)
            similarMapping.AddCategory(category);
          this.MapItems.CancelNew();
        }
      }
      else if (accepted && !this.ValidateNewItem(mapping))
        return false;
      if (accepted)
        this.unsavedChanges = true;
      else if (!this.EditVm.IsEdit)
        this.MapItems.CancelNew();
      return true;
    }

    /// <summary>
    /// Fails when another row with the same direction and an overlapping category already uses the
    /// same parameter on the side matched by the second id from GetParameterIds. That is the remote
    /// parameter for local-sourced rows and the local parameter otherwise. The row itself is
    /// excluded, so re-validating an edited row does not conflict with itself.
    /// </summary>
    protected bool ValidateNewItem(ParameterMapItemVM mapping)
    {
      string otherIdStr;
      bool fromLocal = mapping.FromLocal;
      mapping.GetParameterIds(out string _, out otherIdStr);
      return !this.MapItems.Cast<ParameterMapItemVM>().Where<ParameterMapItemVM>((Func<ParameterMapItemVM, bool>) (item => !item.Equals((SimpleItemVM) mapping) && item.FromLocal == fromLocal && item.HasCategoryMatch(mapping) && (item.FromLocal && item.RemoteParameter.IdentifierString == otherIdStr || !item.FromLocal && item.LocalParameter.IdentifierString == otherIdStr))).Any<ParameterMapItemVM>();
    }

    /// <summary>
    /// A similar row has the same direction, the same SumGroupValue and CopyValueToGroupElements
    /// flags, and the same parameter pair, with the two ids swapped for rows not sourced locally.
    /// Its categories may differ. The first match is returned, or null.
    /// </summary>
    protected ParameterMapItemVM FindSimilarMapping(ParameterMapItemVM refItem)
    {
      string localStr;
      string remoteStr;
      bool fromLocal = refItem.FromLocal;
      bool sumValue = refItem.SumGroupValue;
      bool copyValue = refItem.CopyValueToGroupElements;
      refItem.GetParameterIds(out localStr, out remoteStr);
      return this.MapItems.Cast<ParameterMapItemVM>().Where<ParameterMapItemVM>((Func<ParameterMapItemVM, bool>) (item => !item.Equals((SimpleItemVM) refItem) && item.FromLocal == fromLocal && item.SumGroupValue == sumValue && item.CopyValueToGroupElements == copyValue && (item.FromLocal && item.LocalParameter.IdentifierString == localStr && item.RemoteParameter.IdentifierString == remoteStr || !item.FromLocal && item.LocalParameter.IdentifierString == remoteStr && item.RemoteParameter.IdentifierString == localStr))).FirstOrDefault<ParameterMapItemVM>();
    }

    public ListCollectionView CreateParameterMapList(ParameterMap pmap)
    {
      List<ParameterMapItemVM> parameterMapItemVmList = new List<ParameterMapItemVM>();
      List<ParameterMappingGroup> parameterMappingGroupList = pmap.ParameterMappings.FetchMappingGroups();
      foreach (ParameterMappingGroup parameterMappingGroup in parameterMappingGroupList)
      {
        ParameterDefinition definitionById1 = pmap.ParameterDefs.DefinitionById(parameterMappingGroup.SourceSet);
        ParameterDefinition definitionById2 = pmap.ParameterDefs.DefinitionById(parameterMappingGroup.TargetSet);
        // Groups are skipped when either definition is missing or when both sit in the same
        // domain, since a row needs one local and one remote side.
        if (definitionById1 != null && definitionById2 != null && definitionById1.Domain != definitionById2.Domain)
        {
          // Only the first reference of each definition is used. For example, if the source is in
          // the local domain, the local side comes from the source and the remote side from the
          // target. When the source is remote, the two are swapped.
          ParameterReference parameterRef1 = definitionById1.Domain == this.modelData.LocalDomain ? definitionById1.FirstOrDefault() : definitionById2.FirstOrDefault();
          ParameterReference parameterRef2 = definitionById2.Domain == this.modelData.RemoteDomain ? definitionById2.FirstOrDefault() : definitionById1.FirstOrDefault();
          if (parameterRef1 != null && parameterRef2 != null)
          {
            // Parameters already in the selection lists are reused. Otherwise a new item is
            // created from the stored reference.
            CRevParameterItemVM parameter1 = this.LocalParametersSelection.FindParameter(parameterRef1) ?? CRevParameterItemVM.create((Welvidor.RevitAPI.Parameter.IParameter) parameterRef1);
            CRevParameterItemVM parameter2 = this.RemoteParametersSelection.FindParameter(parameterRef2) ?? CRevParameterItemVM.create((Welvidor.RevitAPI.Parameter.IParameter) parameterRef2);
            Func<List<long>, List<SimpleItemVM>> func = (Func<List<long>, List<SimpleItemVM>>) (cats => cats.Where<long>((Func<long, bool>) (c => LocalPartTypeItems.ContainsKey(c))).Select<long, SimpleItemVM>((Func<long, SimpleItemVM>) (c => LocalPartTypeItems[c])).ToList<SimpleItemVM>());
            // A row counts as sourced locally when its source definition belongs to the local
            // domain.
            ParameterMapItemVM parameterMapItemVm = new ParameterMapItemVM(func(parameterMappingGroup.Categories), parameter1, parameter2, parameterMappingGroup.SumGroupValue, parameterMappingGroup.CopyGroupValue, definitionById1.Domain == this.modelData.LocalDomain);
            parameterMapItemVm.DirectionChanged += new EventHandler(this.ItemDirectionChanged);
            parameterMapItemVmList.Add(parameterMapItemVm);
          }
        }
      }
      // Sorted by category names, then by local parameter name, then by remote parameter name.
      ListCollectionView parameterMapList = new ListCollectionView((IList) parameterMapItemVmList);
      parameterMapList.SortDescriptions.Add(new SortDescription("CategoryNames", ListSortDirection.Ascending));
      parameterMapList.SortDescriptions.Add(new SortDescription("LocalParameter.Name", ListSortDirection.Ascending));
      parameterMapList.SortDescriptions.Add(new SortDescription("RemoteParameter.Name", ListSortDirection.Ascending));
      return parameterMapList;
    }
  }
}
