/*
 * Reuses the water-device group manager for VAV zones. The constructor swaps in VAV titles and
 * headers, plus the air-flow unit symbol taken from Revit's AirFlow spec. Group list items also
 * carry each zone's description. An extra command asks the host to open the schedule manager, and
 * removing a zone also updates the schedules' zone data.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Utility;

using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels.Generic;

using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
	internal class ManageVAVZonesVM : ManageWaterDeviceGroupsVM
	{
		#region Constructors and init
		public ManageVAVZonesVM(DomesticWaterDeviceGroups groups) : base(groups, false)
		{
			Title = CRevString.localStr(62928, "VAV Zones");
			IsVAVZone = true;
			NameHeaderText = CRevString.localStr(62930, "Code");
			SupplyAirFlowText = CRevString.localStr(62900, "Supply Air Flow");
			ExtracAirFlowText = CRevString.localStr(62902, "Extract Air Flow");
			CRevUnit unit = new CRevUnit(SpecTypeId.AirFlow);
			FlowUnit = unit.unitSymbolLabel;
		}
		#endregion

		#region Methods and Events
		protected override void InitGroupListView()
		{
			// Each group is treated as a VAVZone so its Description can fill the item's second
			// text.
			GroupListView = new ListCollectionView(Groups.GroupList.Select(g => { VAVZone vav = g as VAVZone; return new SimpleItemVM<DomesticWaterDeviceGroup>(g.Name, vav.Description, g.IntId, g); }).ToList());
		}
		protected override void InitCommands()
		{
			base.InitCommands();
			OpenSchedules = new RelayCommand(OpenSchedulesExec, CanOpenSchedulesExec);
		}

		protected override void RemoveGroupExec(object p)
		{
			base.RemoveGroupExec(p);
			VAVZones zones = Groups as VAVZones;
			// Called after the base removal so that the schedules reflect the removed zone.
			zones.UpdateScheduleZoneData();
		}
		/// <summary>
		/// Opens nothing itself. It sets Interrupted and the OpenSchedules id for the host to act
		/// on.
		/// </summary>
		private void OpenSchedulesExec(object p)
		{
			Interrupted = true;
			InterruptId = (int)WaterDeviceGroupManageInterupt.OpenSchedules;
		}

		private bool CanOpenSchedulesExec(object p)
		{
			return true; // No criteria need to open the ManageVAVSchedules
		}

		#endregion


		public RelayCommand OpenSchedules { get; private set; }
	}
}
