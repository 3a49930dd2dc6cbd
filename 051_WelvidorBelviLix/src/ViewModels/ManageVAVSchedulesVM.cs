/*
 * Backs a window that lists VAV schedules and, for the chosen schedule, its zone entries with a
 * flow state of minimum, normal or boost. One VAVScheduleItemVM is built up front for each zone
 * entry of every schedule. The zone view then shows only those whose ScheduleId matches the
 * current schedule, and it is refreshed whenever the schedule selection moves. Picking a state in
 * one zone's dropdown calls back into UpdateFlowStatuses, which copies that state to the other
 * selected, visible zones. Add, edit and remove commands change both the VAVZones data and the
 * list views, and a validator rejects duplicate schedule names.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{

	internal class ManageVAVSchedulesVM : WindowVM, IFilterableVM<string>
	{
		private VAVZones vavZones;

		/// <summary>
		/// Zone items for all schedules, not only the current one. It stays null until
		/// InitListViews runs, which ApplyFilter checks for.
		/// </summary>
		private List<VAVScheduleItemVM> allZoneConfs = null;

		/// <summary>
		/// Callback each zone item receives so that a change in one item can be pushed to the rest
		/// of the multi-selection.
		/// </summary>
		public delegate void UpdateFlowStatusAction(VAVScheduleItem.VAVScheduleState newState);

		private UpdateFlowStatusAction updateFlowsAction;

		internal class VAVScheduleItemVM : SimpleItemVM<VAVScheduleItem>
		{
			/// <summary>
			/// Shared by every item and built only once, so all zone dropdowns wrap the same list
			/// of choices.
			/// </summary>
			private static List<SimpleItemVM> vavStatusChoices;
			private UpdateFlowStatusAction updateFlowStatusDelegate;

			#region Constructors and init
			public VAVScheduleItemVM(string name, string description, int id, VAVScheduleItem schedItem, bool isEnabled, UpdateFlowStatusAction updateStatusDelegate) : base(name, description, id, schedItem)
			{
				List<SimpleItemVM> states = GetScheduleStates();
				VAVStatusListView = new ListCollectionView(states);
				Role = (int)schedItem.State;
				// Choices are matched by Id against the enum value cast to int, so the ids 1 to 3
				// in GetScheduleStates must equal the VAVScheduleState values.
				SimpleItemVM selected = VAVStatusListView.SourceCollection.Cast<SimpleItemVM>().ToList().Find(item => item.Id == (int)schedItem.State);
				// The handler is attached before MoveCurrentTo, so setting the initial choice may
				// raise OnStatusChanged. At that point the callback is still unassigned and Role
				// already equals the state, so nothing propagates or changes.
				VAVStatusListView.CurrentChanged += OnStatusChanged;
				VAVStatusListView.MoveCurrentTo(selected);
				SelectedFlowType = selected;
				IsEnabled = isEnabled;
				updateFlowStatusDelegate = updateStatusDelegate;

			}
			#endregion


			#region Properties
			public ListCollectionView VAVStatusListView
			{
				get => PropertyValue<ListCollectionView>();
				set => SetPropertyValue(value);
			}

			public SimpleItemVM SelectedFlowType
			{
				get => PropertyValue(() => SelectedFlowType);
				set => SetPropertyValue(() => SelectedFlowType, value);
			}
			#endregion

			#region Event handlers
			/// <summary>
			/// The shared callback runs first. If this item is among the selected visible zones,
			/// its Role is already updated there, so the second check skips it. For example, with
			/// Role 2 and Boost (3) picked, the callback sets Role to 3 and the local update is
			/// skipped. Only an item outside the selection updates itself here.
			/// </summary>
			public void OnStatusChanged(object sender, EventArgs args)
			{
				SimpleItemVM s = VAVStatusListView?.CurrentItem as SimpleItemVM;
				if (s != null)
				{
					if (updateFlowStatusDelegate != null)
					{
						updateFlowStatusDelegate((VAVScheduleItem.VAVScheduleState)s.Id);
					}

					if (Role != (int)s.Id)
					{
						UpdateFlowStatus((VAVScheduleItem.VAVScheduleState)s.Id);
					}
				}
			}
			#endregion  
			#region Methods
			/// <summary>
			/// Keeps Role, the underlying item's State and SelectedFlowType in step. newStatus must
			/// be one of the listed ids, or First throws.
			/// </summary>
			public void UpdateFlowStatus(VAVScheduleItem.VAVScheduleState newStatus)
			{
				Role = (int)newStatus;
				Attachment.State = newStatus;
				SelectedFlowType = VAVStatusListView.SourceCollection.Cast<SimpleItemVM>().First(item => item.Id == (int)newStatus);
			}
			#endregion
			#region static methods
			/// <summary>
			/// Builds the list lazily and reads the localized names only on the first call.
			/// </summary>
			private static List<SimpleItemVM> GetScheduleStates()
			{
				if (vavStatusChoices != null)
				{
					return vavStatusChoices;
				}

				vavStatusChoices = new List<SimpleItemVM>();
				vavStatusChoices.Add(new SimpleItemVM(LocalString.Get(62924, "Minimum flow"), 1));
				vavStatusChoices.Add(new SimpleItemVM(LocalString.Get(62925, "Normal flow"), 2));
				vavStatusChoices.Add(new SimpleItemVM(LocalString.Get(62926, "Boost flow"), 3));

				return vavStatusChoices;
			}
			#endregion

		}


		#region Constructors and init
		public ManageVAVSchedulesVM(VAVZones zones) : base()
		{
			// Set before InitListViews, because each zone item captures the callback when it is
			// constructed.
			updateFlowsAction = UpdateFlowStatuses;
			vavZones = zones;
			InitListViews();
			InitCommands();
		}

		protected virtual void InitListViews()
		{
			ScheduleListView = new ListCollectionView(vavZones.Schedules.Select(item => { return new SimpleItemVM<VAVSchedule>(item.Name, item.IntId, item); }).ToList());
			// The first schedule is made current before the change handler is attached, so the
			// zone filter set below starts from that schedule.
			ScheduleListView.MoveCurrentToFirst();
			ScheduleListView.CurrentChanged += OnCurrentScheduleChanged;
			allZoneConfs = new List<VAVScheduleItemVM>();

			vavZones.Schedules.ForEach(schedItem =>
			{
				schedItem.Zonelist.ForEach(zoneItem =>
				{
					bool isEnabled = !schedItem.IsDefaultSchedule; //Default schedule at least should not be willing to change
					allZoneConfs.Add(new VAVScheduleItemVM(zoneItem.Code, zoneItem.Description, zoneItem.IntId, zoneItem,  isEnabled, updateFlowsAction));
				});
			});
			ZonesListView = new CRevMultiSelListCollectionView<VAVScheduleItemVM>(allZoneConfs);
			// Assigning the filter applies it at once, so only zones of the first schedule are
			// visible initially.
			ZonesListView.Filter = IsZoneInCurrentSchedule;

		}

		protected virtual void InitCommands()
		{
			Func<string, bool, bool> nameValidator = IsScheduleOk;
			ScheduleNameEditDlg = new CRevStringValueEditDlgVM(nameValidator, LocalString.Get(62920, "Add Schedule"), LocalString.Get(62922, "Edit Schedule"));

			ScheduleNameEditDlg.IsEdit = false;
			ScheduleNameEditDlg.Message = LocalString.Get(62912, "Name") + ":";

			EditScheduleName = new RelayCommand(EditScheduleExec, CanEditScheduleExec);
			AddSchedule = new RelayCommand(AddScheduleExec, CanAddScheduleExec);
			// Removes the schedule from both the data and the list view. The view's current item
			// then moves, which raises OnCurrentScheduleChanged and refilters the zones.
			RemoveSchedule = new RelayCommand(p => { vavZones.Schedules.Remove(CurrentSchedule); ScheduleListView.Remove(CurrentScheduleVM); }, CanRemoveScheduleExec);
		}
		#endregion

		#region Event handlers

		private void OnCurrentScheduleChanged(object sender, EventArgs args)
		{
			ZonesListView.Refresh();
		}

		#endregion
		#region Methods

		/// <summary>
		/// Editing and removing both need InUse and a current schedule that is not the default one.
		/// </summary>
		private bool CanEditScheduleExec(object p)
		{
			if (!InUse)
			{
				return false;
			}
			return (ScheduleListView.CurrentItem != null && !CurrentSchedule.IsDefaultSchedule);
		}

		private bool CanAddScheduleExec(object p)
		{
			if (!InUse)
			{
				return false;
			}

			return true;
		}

		private bool CanRemoveScheduleExec(object p)
		{
			if (!InUse)
			{
				return false;
			}
			return (ScheduleListView.CurrentItem != null && !CurrentSchedule.IsDefaultSchedule);
		}

		/// <summary>
		/// DialogResult is read right after IsOpen is set. On OK, the trimmed name goes to both the
		/// list item text and the schedule, so the two stay equal for IsScheduleOk.
		/// </summary>
		private void EditScheduleExec(object p)
		{
			VAVSchedule schedule = CurrentSchedule;
			if (schedule != null)
			{
				ScheduleNameEditDlg.IsEdit = true;
				ScheduleNameEditDlg.InputValue1 = schedule.Name;
				ScheduleNameEditDlg.IsOpen = true;
				if (ScheduleNameEditDlg.DialogResult == ModalDlgResults.OK)
				{
					string newName = ScheduleNameEditDlg.InputValue1.Trim();
					CurrentScheduleVM.Text1 = newName;
					schedule.Name = newName;
				}
			}
		}

		/// <summary>
		/// When AddNewSchedule returns null, no view is changed. New zone items get the same
		/// enabled rule as in InitListViews.
		/// </summary>
		private void AddScheduleExec(object p)
		{
			ScheduleNameEditDlg.IsEdit = false;
			ScheduleNameEditDlg.IsOpen = true;
			if (ScheduleNameEditDlg.DialogResult == ModalDlgResults.OK)
			{
				VAVSchedule newSchedule = vavZones.AddNewSchedule(ScheduleNameEditDlg.InputValue1);
				if (newSchedule != null)
				{
					SimpleItemVM<VAVSchedule> newItem = new SimpleItemVM<VAVSchedule>(newSchedule.Name, newSchedule.IntId, newSchedule);
					ScheduleListView.AddNewItem(newItem);
					ScheduleListView.CommitNew();
					ScheduleListView.Refresh();

					newSchedule.Zonelist.ForEach(zoneItem =>
					{
						 ZonesListView.AddNewItem(new VAVScheduleItemVM(zoneItem.Code, zoneItem.Description, zoneItem.IntId, zoneItem, !newSchedule.IsDefaultSchedule, updateFlowsAction));
						ZonesListView.CommitNew();
					});

					ZonesListView.Refresh();
				}
			}
		}

		/// <summary>
		/// The comparison is on trimmed, case-sensitive text. When editing, keeping the current
		/// name is allowed, and the current schedule's own Id is left out of the search. For
		/// example, adding "Day " when "Day" exists finds a match and returns false.
		/// </summary>
		private bool IsScheduleOk(string newName, bool isEdit) //either add or edit command
		{
			bool rv = false;
			
			string newNameTrimmed = newName.Trim();
			SimpleItemVM<VAVSchedule> scheduleVm = CurrentScheduleVM;

			if (isEdit && scheduleVm != null && scheduleVm.Text1.Equals(newNameTrimmed))
			{
				return true;
			}
			SimpleItemVM<VAVSchedule> foundSchedule = ScheduleListView.SourceCollection.Cast<SimpleItemVM<VAVSchedule>>().ToList().Find(item => { return item.Text1.Equals(newNameTrimmed) && (!isEdit || (item.Id != scheduleVm.Id)); });
			rv = foundSchedule == null;
			if (!rv)
			{
				// Setting true and then false raises two change notifications, a pulse the view
				// can react to, and leaves the flag false.
				DuplicateCheckWarning = true;
				DuplicateCheckWarning = false;
			}

			return rv;
		}

		/// <summary>
		/// Only selected items with IsVisible true and a different Role are changed. Unselected
		/// zones keep their state.
		/// </summary>
		private void UpdateFlowStatuses(VAVScheduleItem.VAVScheduleState newStatus)
		{
			foreach (VAVScheduleItemVM zoneVM in ZonesListView.SelectedItems)
			{
				if (zoneVM.IsVisible && zoneVM.Role != (int)newStatus)
				{
					zoneVM.UpdateFlowStatus(newStatus);
				}
			}
		}

		/// <summary>
		/// With no current schedule, every zone is hidden. Otherwise a zone shows only when its
		/// ScheduleId equals the schedule's Id.
		/// </summary>
		bool IsZoneInCurrentSchedule(object item)
		{
			VAVSchedule schedule = CurrentSchedule;
			if (schedule != null)
			{
				VAVScheduleItemVM vm = item as VAVScheduleItemVM;
				VAVScheduleItem zone = vm?.Attachment;
				return zone.ScheduleId.Equals(schedule.Id);
			}
			return false;
		}
		#endregion

		#region Properties and Commands
		public ListCollectionView ScheduleListView
		{
			get => PropertyValue<ListCollectionView>();
			set => SetPropertyValue(value);
		}

		public CRevMultiSelListCollectionView<VAVScheduleItemVM> ZonesListView
		{
			get => PropertyValue<CRevMultiSelListCollectionView<VAVScheduleItemVM>>();
			set => SetPropertyValue(value);
		}

		/// <summary>
		/// Null when nothing is current or the current item is not a
		/// SimpleItemVM&lt;VAVSchedule&gt;.
		/// </summary>
		public SimpleItemVM<VAVSchedule> CurrentScheduleVM
		{
			get
			{
				if (ScheduleListView.CurrentItem != null)
				{
					return ScheduleListView.CurrentItem as SimpleItemVM<VAVSchedule>;
				}
				return null;
			}
		}

		public VAVSchedule CurrentSchedule
		{
			get
			{
				return CurrentScheduleVM?.Attachment;
			}
		}

		public RelayCommand EditScheduleName { get; private set; }

		public RelayCommand AddSchedule { get; private set; }

		public RelayCommand RemoveSchedule { get; private set; }

		public CRevStringValueEditDlgVM ScheduleNameEditDlg { get => PropertyValue<CRevStringValueEditDlgVM>(); private set => SetPropertyValue(value); }
		
		public bool DuplicateCheckWarning { get => PropertyValue<bool>(); set => SetPropertyValue(value); }
		#endregion

		#region IFilterableVM Interface
		public virtual string FilterCondition 
		{
			get => PropertyValue(() => FilterCondition);
			set
			{
				SetPropertyValue(() => FilterCondition, value);
				ApplyFilter(value);
			}
		}

		/// <summary>
		/// Passes the text to every zone item across all schedules, not only the visible ones, and
		/// does nothing before initialization.
		/// </summary>
		public virtual void ApplyFilter(string filterText)
		{
			if (allZoneConfs == null)
			{
				return;
			}
			foreach(VAVScheduleItemVM vm in allZoneConfs)
			{
				vm?.ApplyFilter(filterText);
			}
		}

		#endregion
	}
}
