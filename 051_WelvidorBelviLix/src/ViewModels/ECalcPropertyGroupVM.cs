/*
 * Backs one group of electrical-calculation properties for a network item in the UI.
 * InitPropertyView wraps the given property list in a filtered, priority-sorted view grouped by
 * GroupName, and builds a component-type selector when the group has a component-type parameter
 * with several values. Changing the selected type refilters the properties, finds the
 * solution-locked property again, and for tie lines resets the curve and type parameters. The
 * constructor subscribes to parameter-relationship messages and Dispose unsubscribes. Properties
 * stays unset until InitPropertyView runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.BelviLix.Common.Data.Parameters;
using Welvidor.BelviLix.ViewModels.ElectricalCalculation;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Message;

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// Property Group which is used in <see cref="ECalcNetworkItemVM"/>
	/// </summary>
	internal class ECalcPropertyGroupVM : VMBase, IItemVM, IDisposable
	{

		#region Properties

		/// <summary>
		/// Owner of the property group <see cref="ECalcNetworkItemVM"/>
		/// </summary>
		public ECalcNetworkItemVM Owner
		{
			// The network item that holds this group; the relationship handler asks it for
			// installation-method values.
			get;
			private set;
		}

		#region View Properties

		/// <summary>
		/// Group header name
		/// </summary>
		public string Header
		{
			// Reads and writes the Text1 slot, so Header and Text1 always hold the same string.
			get { return PropertyValue(() => Text1); }
			set { SetPropertyValue(() => Text1, value); }
		}

		/// <summary>
		/// Flag for selection
		/// </summary>
		public bool IsActive
		{
			get { return PropertyValue(() => IsActive); }
			set { SetPropertyValue(() => IsActive, value); }
		}

		/// <summary>
		/// Id of the property set
		/// </summary>
		public long Id
		{
			get { return PropertyValue(() => Id); }
			set { SetPropertyValue(() => Id, value); }
		}

		public bool IsSelected
		{
			get { return PropertyValue(() => IsSelected); }
			set { SetPropertyValue(() => IsSelected, value); }
		}

		public bool IsHighlighted
		{
			get { return PropertyValue(() => IsHighlighted); }
			set { SetPropertyValue(() => IsHighlighted, value); }
		}

		/// <summary>
		/// Show/Hide from UI
		/// </summary>
		public bool IsVisible
		{
			get { return PropertyValue(() => IsVisible); }
			set { SetPropertyValue(() => IsVisible, value); }
		}

		/// <summary>
		/// Shows the group where its header holds the filter text, case aside; an empty filter
		/// shows it.
		/// </summary>
		public void ApplyFilter(string filterText)
		{
			// Example: header "Cable sizing" with filter "CAB" is shown, and filter "xyz" hides
			// it; a null header is treated as empty.
			IsVisible = string.IsNullOrEmpty(filterText)
				|| (Header ?? string.Empty).IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}

		/// <summary>
		/// Flag
		/// </summary>
		public bool HasSolutionLocked
		{
			// True only when RefreshByCurrentComponentType has found a locked property in the
			// current view.
			get { return PropertyValue(() => HasSolutionLocked); }
			private set { SetPropertyValue(() => HasSolutionLocked, value); }
		}

		public bool SolutionLocked
		{
			get
			{
				if (solLockedProperty == null) 
				{
					return false;
				}
				
				// Until the property has a NewValue, the stored ValueBool is reported; after that,
				// the edited BoolEdit is reported.
				return
					string.IsNullOrEmpty(solLockedProperty.NewValue)
						? solLockedProperty.ValueBool
						: solLockedProperty.BoolEdit;
			}
			
			set
			{
				// Writes are ignored when no locked property was found, so the null field is never
				// dereferenced here.
				if (HasSolutionLocked)
				{
					solLockedProperty.BoolEdit = value;
					NotifyPropertyChanged(() => SolutionLocked);
				}
			}
		}
		
		/// <summary>
		/// Set Group Header name
		/// </summary>
		public string Text1
		{
			get { return PropertyValue(() => Text1); }
			set { SetPropertyValue(() => Text1, value); }
		}
		
		/// <summary>
		/// Lock option name of the current component type
		/// </summary>
		public string Text2
		{
			get { return PropertyValue(() => Text2); }
			set { SetPropertyValue(() => Text2, value); }
		}
		
		public string Text3
		{
			get { return PropertyValue(() => Text3); }
			set { SetPropertyValue(() => Text3, value); }
		}
		
		public string Text4
		{
			get { return PropertyValue(() => Text4); }
			set { SetPropertyValue(() => Text4, value); }
		}
		
		/// <summary>
		/// Group's properties
		/// </summary>
		public ListCollectionView Properties
		{
			get { return PropertyValue(() => Properties); }
			private set { SetPropertyValue(() => Properties, value); }
		}
		
		public ListCollectionView ComponentTypes
		{
			get { return PropertyValue(() => ComponentTypes); }
			private set { SetPropertyValue(() => ComponentTypes, value); }
		}

		#endregion

		#endregion


		#region Construction

		/// <summary>
		/// Creates a new <see cref="ECalcPropertyGroupVM"/>
		/// </summary>
		/// <param name="owner">owner of the group (<see cref="ECalcNetworkItemVM"/>)</param>
		/// <param name="header">name/header of the group</param>
		/// <param name="id">id of the group</param>
		public ECalcPropertyGroupVM(ECalcNetworkItemVM owner, string header, long id)
		{
			Owner = owner;
			Header = header;
			Id = id;

			// Starts empty; with Count 0, PropertyItemFilter skips the component-type check and
			// CurrentComponentType returns null.
			ComponentTypes = new ListCollectionView(new List<SimpleItemVM>());
			
			// Held until Dispose unregisters this instance.
			Messenger.Default.Register<GenericMessage<Tuple<SimpleItemVM,
				EcodialParameterRelationship>>>(
				this,
				OnParameterRelationshipChanged);
		}

		public void Dispose()
		{
			Messenger.Default.UnRegister(this);
		}

		#endregion


		#region Public methods

		/// <summary>
		/// InitPropertyView
		/// </summary>
		public void InitPropertyView(List<ECalcPropertyItemVM> sourceList)
		{
			// The full unfiltered list is kept because the tie-line reset must reach items the
			// view hides.
			allProps = sourceList;
			var pv = new ListCollectionView(sourceList);
			
			pv.Filter = PropertyItemFilter;
			pv.SortDescriptions.Add(new SortDescription("Priority", ListSortDirection.Ascending));
			pv.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
			
			Properties = pv;
			
			
			// The group Id is cast to the group enum to look up which parameter holds the
			// component type.
			string compTypeParamName = EcodialParameterGroup.ComponentTypePropertyNameByGroup((EcodialParameterGroupId) Id);
			
			compTypeParam = sourceList.Cast<ECalcPropertyItemVM>().Where(p =>
					string.Equals(p.Attachment.Name, compTypeParamName))
				.FirstOrDefault();
			
			if (compTypeParam != null)
			{
				// Turns a stored string into a component type only when it parses as an int that
				// is defined in ComponentTypeId; any other text gives null.
				compTypeParam.Attachment.IternalValueConverter = s => {
					int ctypeId;
					if (int.TryParse(s, out ctypeId) &&
					    Enum.IsDefined(typeof(ComponentTypeId), ctypeId)) {
						return new EcodialComponentType((ComponentTypeId) ctypeId);
					}
					return null;
				};
				
				// The converter is attached first, so it is already set when these initialisers
				// run.
				compTypeParam.InitEdit();
				
				compTypeParam.InitValue();
				compTypeParam.InitNewValue();
				
				InitComponentTypes();
			}
		}
		
		
		public EcodialComponentType? CurrentComponentType()
		{
			// Null when there is no selector, no current item, or the current item's model is not
			// a component type.
			return (ComponentTypes?.CurrentItem as SimpleItemVM)?.Model as EcodialComponentType?;
		}
		
		
		#endregion

		#region Private methods

		private ECalcPropertyItemVM solLockedProperty;
		
		private ECalcPropertyItemVM compTypeParam;
		
		private List<ECalcPropertyItemVM> allProps;
		
		void InitComponentTypes()
		{
			var types = compTypeParam.Attachment.ValueList;
			
			// A selector is built only for more than one value; otherwise ComponentTypes stays the
			// empty view and every item whose Role matches is shown.
			if (types?.Count > 1) {
				//NOTE: When initializing the componet the current value is in the ECalcPropertyItemVM.Value
				// NewValue is added later after editing property
				string ctype = string.IsNullOrEmpty(compTypeParam.NewValue) ? compTypeParam.Value : compTypeParam.NewValue;
								
				ComponentTypes = compTypeParam.ListItemsView;
				// Any pending edit is committed first, because a ListCollectionView refuses
				// Refresh while an item is being edited.
				ComponentTypes.CurrentChanged += (sender, args) => {
					if (Properties?.IsEditingItem ?? false) {
						Properties.CommitEdit();
					}
					RefreshByCurrentComponentType();
				};
				
				// Setting the filter and the current item raises CurrentChanged; the flag makes
				// RefreshByCurrentComponentType stop before the tie-line reset, and finally clears
				// it even on exception.
				selfChange = true;					
				try {
					// Keeps only types that IsSubType accepts for this group; entries without a
					// component-type model are hidden.
					ComponentTypes.Filter = (o) => {
						var ct = (o as SimpleItemVM)?.Model as EcodialComponentType?;
						if (ct != null) {
							return ct.Value.IsSubType((EcodialParameterGroupId) Id);
						}
						return false;
					};
					
					// The stored value is matched against each type's Name; when nothing matches,
					// the view's own current item stays.
					if (!string.IsNullOrEmpty(ctype)) {
						var currentItem = ComponentTypes.Cast<SimpleItemVM>().Where(ctItem =>
								((EcodialComponentType) ctItem.Model).Name.Equals(ctype))
							.FirstOrDefault();
						
						if (currentItem != null) {
							ComponentTypes.MoveCurrentTo(currentItem);
						}
					}
				}
				finally {
					selfChange = false;
				}
			}
		}
		
		private bool selfChange;
		
		/// <summary>
		/// Change properties due to change of component types
		/// </summary>
		void RefreshByCurrentComponentType()
		{
			// Refreshed before the search so FindSolutionLockedProperty sees the items for the
			// newly selected type.
			Properties?.Refresh();
			var cct = CurrentComponentType();
			
			solLockedProperty = FindSolutionLockedProperty();
			HasSolutionLocked = solLockedProperty != null;
			
			NotifyPropertyChanged(() => SolutionLocked);
			
			// Null when no type is selected.
			Text2 = cct?.LockOptionName;
			
			if (selfChange) {
				return;
			}
			
			//NOTE: If user changes the component type of a tie line
			//      update its curve and type parameters
			if (cct != null  &&  Id == (long) EcodialParameterGroupId.TieLine)
			{
				// Searches allProps rather than the filtered view, so Curve and TypeOf items that
				// belong to other component types are reset too.
				var relChangedProps = allProps.Cast<ECalcPropertyItemVM>().
					Where(p => string.Equals(p.Attachment.Name, "Curve", StringComparison.InvariantCulture) ||
					string.Equals(p.Attachment.Name, "TypeOf", StringComparison.InvariantCulture));
					
					if (relChangedProps != null) {
						relChangedProps.ToList().ForEach(p => {
							if (p.Attachment?
							    .Target.RevitParameterBased(p.Attachment) == false) {
								return; // don't override custom value
							}
							
							// Items of the selected type are pushed again with ForceUpdate; items
							// of other types get InitNewValue.
							if (p.Attachment.ComponentType?.Id == cct.Value.Id)
							{                                
								p.ForceUpdate();
							}
							else {
								p.InitNewValue();
							}
						});

					}
			}
		}

		#region Filters

		/// <summary>
		/// Property item VM filter
		/// </summary>
		private bool PropertyItemFilter(object prop)
		{
			var pi = prop as ECalcPropertyItemVM;
			if (pi == null) 
			{
				return false;
			}
			
			// Only items whose Role equals this group's Id can pass.
			if (Id == pi.Role)
			{
				// With a selector present, an item tied to a component type is shown only when it
				// is the selected type or a sub-component of it in this group, and is hidden while
				// nothing is selected; items without a type always pass.
				if (ComponentTypes?.Count > 0) 
				{
					if (pi.Attachment.ComponentType != null)
					{
						var cct = CurrentComponentType();
						var pct = pi.Attachment.ComponentType;
						
						if (cct != null) {
							return cct.Value.Equals(pct.Value) ||
								pct.Value.IsSubComponentOf(cct.Value, (EcodialParameterGroupId) Id);
						}
						
						return false;
					}
				}
				return true;
			}

			return false;
		}
		
		#endregion

		ECalcPropertyItemVM FindSolutionLockedProperty()
		{
			// Searches only the items the filter currently shows.
			var props = Properties?.Cast<ECalcPropertyItemVM>();
			if (props != null && props.Count() > 0)
			{
				// Matches the first item whose name equals the lock-property name for that item's
				// own component type.
				var pc = props.Where(p => p.Attachment.ComponentType != null && 
				                     string.Equals(p.Attachment.Name, 
				                                   EcodialComponentType.LockedPropertyNameByType(p.Attachment.ComponentType.Value.Id), 
				                                   StringComparison.InvariantCulture));
				
				return pc.FirstOrDefault();
			}
			return null;
		}
		
		#region Private event handlers

		private void OnParameterRelationshipChanged(GenericMessage<Tuple<SimpleItemVM, EcodialParameterRelationship>> message)
		{
			var sender = message.Sender as ECalcPropertyItemVM; 
			if (sender == null){
				return;
			}
			
			var relActor = message.Content.Item1;
			var paramName = message.Content.Item2.TargetParameter;

			// Targets are looked up by parameter name in the filtered view only.
			var rps = Properties.Cast<ECalcPropertyItemVM>().Where(prop => prop.Attachment.Name == paramName);
			
			foreach(var relProp in rps) {
				// The first target found in another group or another component type ends the whole
				// handler, so later targets are not updated.
				if (sender.Attachment.GroupId != relProp.Attachment.GroupId ||
				    sender.Attachment.ComponentType?.Id != relProp.Attachment.ComponentType?.Id) {
					return;
				}
				
				// Installation-method updates take their value from Owner, and null leaves the
				// target unchanged; product-selection messages change nothing here.
				if (message.Content.Item2.IsInstallationMethodUpdate) {
					var value = Owner.UpdateInstallationMethodParameter(paramName);
					if(value != null)
						relProp.SetNewValue(value);
					
				} else if (!message.Content.Item2.IsProductSelection)
				{
						// Other relationships ask the sender for the related value, keyed by the
						// actor's Id as a string; an empty result is skipped.
						var value = sender.Attachment.RelatedValue(relActor?.Id.ToString(), paramName);
						if (!string.IsNullOrEmpty(value))
						relProp.SetNewValue(value);
				}
			}
		}
		#endregion


		#endregion

	}
}
