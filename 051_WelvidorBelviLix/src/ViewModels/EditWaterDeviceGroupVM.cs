/*
 * A view model for a modeless dialog that edits a group of domestic water devices, or a VAV zone
 * when the third constructor argument is true. The constructor copies the group's name, units and
 * devices into input fields and an observable collection. EditedGroup later clones the original
 * and applies those edited values to the clone. The edit panel's Add state decides whether devices
 * passed to SetDevices are added or removed. Highlight, reset-pick and zoom requests go to the
 * host view as Messenger messages, and the apply panel is enabled only while IsFinishAllowed
 * holds.
 */
#region Includes

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Features.Electrical;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;

#endregion

namespace Welvidor.BelviLix.ViewModels
{
	/// <summary>
	/// View model for create and edit water device groups dialog
	/// </summary>
	public class EditWaterDeviceGroupVM : ModelessWindowVM, IRevToolPanelsSource
	{
		public bool HasDeviceType { get; set; }
		public bool HasUnits { get; set; }

		public bool IsVAVZone { get; set; }

		#region Properties and fields

		public string Title
		{
			get => PropertyValue(() => Title);
			set => SetPropertyValue(() => Title, value);
		}

		public string NameHeaderText
		{
			get => PropertyValue(() => NameHeaderText);
			set => SetPropertyValue(() => NameHeaderText, value);
		}

		public string GroupBoxText
		{
			get => PropertyValue(() => GroupBoxText);
			set => SetPropertyValue(() => GroupBoxText, value);
		}

		public InputFieldVM<string> Name { get; protected set; }

		public InputFieldVM<string> Description { get; protected set; }

		public InputFieldVM<int> Units { get; private set; }

		public ObservableCollection<SimpleItemVM<DomesticWaterDevice>> DevicesCollection { get; protected set; }

		public SimpleItemVM<DomesticWaterDevice> CurrentDevice
		{
			get => PropertyValue(() => CurrentDevice);
			// Every assignment sends a HighLight refresh, including the reselection done after a
			// device is removed.
			set
			{
				SetPropertyValue(() => CurrentDevice, value);
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.HighLight));
			}
		}

		/// <summary>
		/// The count is computed rather than stored, so each method that changes DevicesCollection
		/// raises the change notification itself.
		/// </summary>
		public int DevicesCount
		{
			get { return DevicesCollection.Count; }
		}

		public int CurrentGroupType { get; protected set; }

		public string GroupTypeName
		{
			get => PropertyValue(() => GroupTypeName);
			set => SetPropertyValue(() => GroupTypeName, value);
		}

		public string GroupSubTypeName
		{
			get => PropertyValue(() => GroupSubTypeName);
			set => SetPropertyValue(() => GroupSubTypeName, value);
		}

		public string GroupConflictMessage
		{
			get
			{
				// Placeholder {1} is a newline. The result is the question, a blank line, and then
				// the Yes, No and Cancel explanations, each on its own line.
				return String.Format("{0}{1}{1}{2}{1}{3}{1}{4}", 
					CRevString.localStr(62864, "Do you want to remove the objects from their current group and add them to the new group?"), Environment.NewLine,
					CRevString.localStr(62866, "Yes: Move from the current to the new"),
					CRevString.localStr(62868, "No: Add only objects that does not belong to any group"),
					CRevString.localStr(62870, "Cancel: Do not add any of the selected objects"));
			}
		}

		public bool AskRemoveAll
		{
			get => PropertyValue(() => AskRemoveAll);
			set => SetPropertyValue(() => AskRemoveAll, value);
		}

		public bool AskGroupConflickt
		{
			get => PropertyValue(() => AskGroupConflickt);
			set => SetPropertyValue(() => AskGroupConflickt, value);
		}

		/// <summary>
		/// These read the edit panel's current state on each access, so they always match the
		/// toolbar.
		/// </summary>
		public bool AddingDevices => EditPanel.Add;
		public bool AddingMultiDevices => EditPanel.AddMulti;
		public int AddingMode => EditPanel.EditMode;

		public MessageBoxResult MessageBoxResult
		{
			get => PropertyValue(() => MessageBoxResult);
			set => SetPropertyValue(() => MessageBoxResult, value);
		}

		public CRevDomesticWaterGroupTypesVM GroupTypes { get; private set; }

		public CRevMultiSelectListVM AddByZoneDlg { get; protected set; }

		public RelayCommand SelectTypeCommand { get; private set; }
		public RelayCommand RemoveDeviceCommand { get; private set; }
		public RelayCommand ZoomDevicesCommand { get; private set; }

		/// <summary>
		/// A new clone of Original is built on every read, so Original stays unchanged until the
		/// caller uses the result. Name, units, type and the full device list (in collection order)
		/// come from the edited state.
		/// </summary>
		public virtual DomesticWaterDeviceGroup EditedGroup
		{
			get
			{
				var group = (DomesticWaterDeviceGroup)Original.Clone();
				group.Name = Name.Value;
				group.Units = Units.Value;
				group.Type = CurrentGroupType;

				group.DeviceList.Clear();
				group.DeviceList.AddRange(DevicesCollection.Select(si => si.Attachment));
				return group;
			}
		}

		public ListCollectionView ToolPanels { get; private set; }

		protected CRevDomesticWaterDeviceGroupEditPanelVM EditPanel { get; private set; }

		/// <summary>
		/// Both texts are virtual and are read inside the constructor, so a subclass override is
		/// already in effect when the edit panel is built.
		/// </summary>
		protected virtual string AddBySpaceTooltip => CRevString.localStr(62880, "Add devices by selecting space.");
		protected virtual string AddBySpaceLabel => CRevString.localStr(-1, "Add by space.");

		#endregion

		#region Fields

		protected DomesticWaterDeviceGroup Original { get; set; }

		#endregion Fields

		#region Constructors

		public EditWaterDeviceGroupVM(DomesticWaterDeviceGroup group, bool useAllPipingFields):
			this(group, useAllPipingFields, false)
		{ }

		/// <summary>
		/// group must not be null: its Type is read at once here and again by SetGroup at the end.
		/// </summary>
		public EditWaterDeviceGroupVM(DomesticWaterDeviceGroup group, bool useAllPipingFields, bool isVAVZone)
		{
			Original = group;
			CurrentGroupType = group.Type;

			HasDeviceType = useAllPipingFields;
			HasUnits = useAllPipingFields;
			IsVAVZone = isVAVZone;

			NameHeaderText = CRevString.localStr(62912, "Name");
			GroupBoxText = CRevString.localStr(62914, "Consumer");

			Title = CRevString.localStr(62916, "Edit Device Group");

			if (IsVAVZone)
			{
				// The VAV panel is stored in a property of the domestic water panel type, so it
				// derives from that type and keeps the same Add, RemoveAll and AddRemoveChanged
				// hooks.
				EditPanel = new CRevVAVZoneEditPanelVM(
					CRevString.localStr(62876, "Add devices."),
					CRevString.localStr(62878, "Add devices (rubber band selection)."),
					AddBySpaceTooltip, AddBySpaceLabel,
					CRevString.localStr(62882, "Remove devices."),
					CRevString.localStr(62884, "Removes all the devices."),
					CRevString.localStr(62918, "Add devices by selecting a branch"));
			}
			else
			{
				EditPanel = new CRevDomesticWaterDeviceGroupEditPanelVM(
					CRevString.localStr(62876, "Add devices."),
					CRevString.localStr(62878, "Add devices (rubber band selection)."),
					AddBySpaceTooltip, AddBySpaceLabel,
					CRevString.localStr(62882, "Remove devices."),
					CRevString.localStr(62884, "Removes all the devices."),
					CRevString.localStr(62918, "Add devices by selecting a branch"),
					false,
					false);
			}

			// The edit panel comes first and the apply panel second. The apply panel's enable
			// callback re-runs IsFinishAllowed each time it is queried.
			ToolPanels = new ListCollectionView(new List<CRevToolbarPanelVM>{EditPanel,
				new CRevDomesticWaterDeviceGroupApplyPanelVM{ IsButtonEnabled = bid => IsFinishAllowed() }
			});

			// The panel's remove-all button goes through the confirmation in RemoveAllDevices.
			// Switching between add and remove resets the pick in the view.
			EditPanel.RemoveAll = RemoveAllDevices;
			EditPanel.AddRemoveChanged = () =>
				{
					Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
				};

			Name = new InputFieldVM<string>(string.Empty) { Value = group?.Name ?? string.Empty };
			Description = new InputFieldVM<string>(string.Empty) { Value = string.Empty };
			Units = new InputFieldVM<int>(CRevString.localStr(62856, "Invalid format for the units")) { Value = group != null ? group.Units : 0 };
			// CreateDeviceItem is virtual, so a derived override runs here before that derived
			// constructor's own body.
			DevicesCollection = new ObservableCollection<SimpleItemVM<DomesticWaterDevice>>
				(group != null ? group.DeviceList.Select(CreateDeviceItem): null);

			// In VAV mode no type tree is built, and GroupTypes and SelectTypeCommand stay null.
			if (!IsVAVZone)
			{
				InitTypes();
				SelectTypeCommand = new RelayCommand(ExecuteSelectTypeCommand);
			}

			RemoveDeviceCommand = new RelayCommand(ExecuteRemoveDeviceCommand, CanExecuteRemoveDeviceCommand);
			// Zoom is available only while the list holds at least one device.
			ZoomDevicesCommand = new RelayCommand(o => Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.Zoom)), // zoom devices command
												  o => DevicesCollection?.Count > 0);

			// A group type of 0 shows the "Group not selected" text.
			SetGroup(group.Type);
			AddByZoneDlg = new CRevMultiSelectListVM(String.Empty, new List<SimpleItemVM>());
		}

		#endregion

		#region Public and protected methods

		/// <summary>
		/// Set devices to the edit window
		/// </summary>
		public virtual void SetDevices(List<DomesticWaterDevice> devices)
		{
			// In add mode, a freshly built item is skipped if Contains finds it, so duplicate
			// detection depends on how SimpleItemVM defines equality. In remove mode the match is
			// made on the attached device itself, and devices not in the list are ignored.
			devices.ForEach(d =>
			{
				if (EditPanel.Add)
				{
					var si = CreateDeviceItem(d);

					if (!DevicesCollection.Contains(si))
					{
						DevicesCollection.Add(si);
					}
				}
				else
				{
					var existing = DevicesCollection.FirstOrDefault(si => si.Attachment.Equals(d));
					if (existing != null)
					{
						DevicesCollection.Remove(existing);
					}
				}
			});
			// Raised once for the whole batch, not once per device.
			NotifyPropertyChanged(() => DevicesCount);
		}

		public void ResetToAddSingle()
		{
			EditPanel.ResetToAddSingle();
		}

		/// <summary>
		/// DialogResult is read right after the dialog is opened. The method returns true only for
		/// OK with at least one selected zone; otherwise selectedZones is an empty list.
		/// </summary>
		public bool SelectZones(out List<SimpleItemVM> selectedZones)
		{
			selectedZones = new List<SimpleItemVM>();

			AddByZoneDlg.IsOpen = true;

			if (AddByZoneDlg.DialogResult == ModalDlgResults.OK)
				selectedZones = AddByZoneDlg.SelectedItems;

			return selectedZones.Count > 0;
		}

		protected virtual SimpleItemVM<DomesticWaterDevice> CreateDeviceItem(DomesticWaterDevice d)
		{
			// A device counts as active only when it has an element name. That same name, or an
			// empty string, becomes the item's id.
			bool hasActiveElement = !string.IsNullOrEmpty(d.ElementName);
			var name = string.IsNullOrEmpty(d.TypeName) ? CRevString.localStr(62872, "N/A") : d.TypeName;

			// VAV zones always show the part class name, replacing the type name or "N/A".
			if (IsVAVZone)
			{
				name = d.PartClassName;
			}

			string id = d.ElementName ?? string.Empty;
			string spaceName = d.Space?.Name ?? string.Empty;
			string spaceNumber = d.Space?.Number ?? string.Empty;

			return new SimpleItemVM<DomesticWaterDevice>(name, spaceName, spaceNumber, id, d.ElementWeakId, d)
			{
				Role = d.Type,
				IsActive = hasActiveElement
			};
		}

		#endregion

		#region Private methods

		private void RemoveAllDevices()
		{
			// Setting the flag true and then false pulses the bound property. MessageBoxResult is
			// checked right after, so the answer has to be stored while the flag is set. Any
			// result other than Yes leaves the list untouched.
			AskRemoveAll = true;
			AskRemoveAll = false;

			if (MessageBoxResult == MessageBoxResult.Yes)
			{
				DevicesCollection.Clear();
				NotifyPropertyChanged(() => DevicesCount);
				Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
			}
		}

		private void InitTypes()
		{
			// Builds a two-level tree: one root per group-type tuple, with children from its third
			// item. ToList runs the Select once, so each node is created a single time.
			var bundleGroups = CRevDomesticWaterDeviceGroupMngr.groupTypes();
			var rootTreeViewModel = new TreeVM();
			var roots = bundleGroups.Select(tuple =>
				{
					var parentVM = new TreeItemVM(rootTreeViewModel, null, tuple.Item2, tuple.Item1);
					var children = tuple.Item3.Select(subTuple => new TreeItemVM(rootTreeViewModel, parentVM, subTuple.Item2, subTuple.Item1));
					parentVM.Nodes.AddRange(children.ToList());
					return parentVM;
				});

			rootTreeViewModel.ItemsView = new ListCollectionView(roots.ToList());

			GroupTypes = new CRevDomesticWaterGroupTypesVM(CRevString.localStr(62858, "Define Device Group"), rootTreeViewModel);
		}

		private bool IsFinishAllowed()
		{
			// For example, name "A" with HasUnits set and blank units fails. So does HasDeviceType
			// set while the type is still 0.
			if (string.IsNullOrEmpty(Name.Value) || 
				(HasUnits && string.IsNullOrEmpty(Units.ValueString)) ||
				(HasDeviceType && CurrentGroupType == 0))
			{
				return false;
			}
			return true;
		}

		private void SetGroup(int subGroupId)
		{
			// The id is stored even when its names can't be found, in which case the "not
			// selected" text is shown instead.
			CurrentGroupType = subGroupId;
			string groupName = null, groupSubName = null;
			if (subGroupId != 0 && CRevDomesticWaterDeviceGroupMngr.getGroupNamesBySubGroup(subGroupId, ref groupName, ref groupSubName))
			{
				GroupTypeName = groupName;
				GroupSubTypeName = groupSubName;
			}
			else
			{
				GroupTypeName = CRevString.localStr(62860, "Group not selected");
				GroupSubTypeName = string.Empty;
			}
		}

		#endregion

		#region Command actions.

		private void ExecuteSelectTypeCommand(object p)
		{
			GroupTypes.IsOpen = true;
			// Cancel, or OK with nothing selected in the tree, keeps the current type.
			if (GroupTypes.DialogResult != ModalDlgResults.OK)
				return;

			if (GroupTypes.TypeTree.SelectedItem == null)
				return;

			SetGroup((int)GroupTypes.TypeTree.SelectedItem.Id);
		}

		private bool CanExecuteRemoveDeviceCommand(object obj)
		{
			return CurrentDevice != null;
		}

		private void ExecuteRemoveDeviceCommand(object obj)
		{
			if (CurrentDevice == null)
				return;

			RemoveDevice(CurrentDevice);
			// Selection moves to the first remaining device, or to null when the list is empty.
			// Null disables this command through CanExecuteRemoveDeviceCommand.
			CurrentDevice = DevicesCollection.FirstOrDefault();
			Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
		}

		private void RemoveDevice(SimpleItemVM<DomesticWaterDevice> toRemove)
		{
			DevicesCollection.Remove(toRemove);
			NotifyPropertyChanged(() => DevicesCount);
		}

		#endregion
	}
}
