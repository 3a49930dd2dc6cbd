/*
 * View model for editing a VAV zone's name, units, description and device list, with supply and
 * extract air-flow totals for the listed devices. The constructor sets the labels, stores the flow
 * formatter and builds the zone picker from the Revit elements it is given. It then computes the
 * first totals. SetDevices recomputes the totals after the base class refills DevicesCollection.
 * EditedGroup builds the result from a clone of the original group plus the current field values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using static Welvidor.BelviLix.Common.Data.Serialization.DomesticWaterDeviceGroup;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Data and command handling for VAV Zone edit page.
    /// </summary>
    class EditVAVZoneVM : EditWaterDeviceGroupVM
    {
        public EditVAVZoneVM(DomesticWaterDeviceGroup group, List<Element> revitZones, FlowUIValueDelegate flowConverter)
            : base(group, false, true)
        {
            {
                Original = group;
                CurrentGroupType = (int)GROUPTYPE.TYPE_VAVZONE;
                IsVAVZone = true;
                NameHeaderText = CRevString.localStr(62894, "Code");
                GroupBoxText = CRevString.localStr(62896, "VAV Zone");
                Title = CRevString.localStr(62898, "Edit VAV Zone");
                VAVZone vavZone = group as VAVZone;
                // Description falls back to an empty string when the group is not a VAVZone or its
                // description is null.
                Description = new InputFieldVM<string>(string.Empty)
                {
                    Value = vavZone?.Description ?? string.Empty
                };
                SupplyAirFlowText = CRevString.localStr(62900, "Supply Air Flow");
                ExtractAirFlowText = CRevString.localStr(62902, "Extract Air Flow");
                CRevUnit flowUnitInfo = new CRevUnit(SpecTypeId.AirFlow);
                FlowUnit = flowUnitInfo.unitSymbolLabel;

                // The converter has to be stored before UpdateTotalFlowValues runs at the end of
                // the constructor, because that method passes both totals through it.
                flowUIConverter = flowConverter;
                
                // Add space/zone selection dialog
                List<SimpleItemVM> vmList = new List<SimpleItemVM>();
                // Each zone becomes a picker item that carries the zone's name, the numeric value
                // of its element id and the Revit element itself as its attachment.
                revitZones.ForEach(item => vmList.Add(new SimpleItemVM<Element>(item.Name, ElemId.GetValue(item.Id), item)));
                AddByZoneDlg = new CRevMultiSelectListVM(CRevString.localStr(62904, "Zones"), vmList);
            }
            UpdateTotalFlowValues();    // Finally update total flow values

        }

        public string SupplyAirFlowText
        {
            get { return PropertyValue(() => SupplyAirFlowText); }
            set { SetPropertyValue(() => SupplyAirFlowText, value); }
        }

        /// <summary>
        /// Column header 
        /// </summary>
        public string ExtractAirFlowText
        {
            get { return PropertyValue(() => ExtractAirFlowText); }
            set { SetPropertyValue(() => ExtractAirFlowText, value); }
        }

        /// <summary>
        /// Flow Symbol Label ( l/s)
        /// </summary>
        public string FlowUnit
        {
            get { return PropertyValue(() => FlowUnit); }
            set { SetPropertyValue(() => FlowUnit, value); }
        }

        /// <summary>
        /// Total flow label
        /// </summary>
        public string TotalFlowText { get => CRevString.localStr(62906, "Total flow") + " (" + FlowUnit + "):"; }

        /// <summary>
        /// Total supply flow caluclated 
        /// </summary>
        public string SupplyFlowTotal { get; set; }
        /// <summary>
        /// Total extract flow
        /// </summary>
        public string ExtractFlowTotal { get; set; }

        #region Methods overriden from DeviceGroup
        /// <summary>
        /// EditedGroup combines information to VAV zone with the information in UI
        /// </summary>
        public override DomesticWaterDeviceGroup EditedGroup
        {
            get
            {
                // The hard cast requires Original to be a VAVZone, while the constructor only uses
                // a soft cast for the description. Edits go onto the clone returned by Clone()
                // rather than onto Original.
                VAVZone edited = (VAVZone)Original.Clone();
                edited.Name = Name.Value;
                edited.Units = Units.Value;
                edited.Type = CurrentGroupType;
                edited.Description = Description.Value;
                // The device list is cleared and refilled from DevicesCollection, so the edited
                // zone holds exactly the devices shown in the UI, in display order.
                edited.DeviceList.Clear();
                edited.DeviceList.AddRange(DevicesCollection.Select(si => si.Attachment));
                return edited;
            }
        }

        /// <summary>
        /// Method returns corresponding ToolTip message  of adding devices based on Code/space/zone
        /// </summary>
        protected override string AddBySpaceTooltip => CRevString.localStr(62908, "Add devices by selecting zones.");
        /// <summary>
        /// Method returns label of adding devices based on Code/space/zone
        /// </summary>
        protected override String AddBySpaceLabel => CRevString.localStr(62910, "Add by Zone");
        /// <summary>
        /// Method sets the devices into collection
        /// </summary>
        /// <param name="devices"></param>
        public override void SetDevices(List<DomesticWaterDevice> devices)
        {
            base.SetDevices(devices);
            // Totals are recomputed after the base call, so they reflect the newly set devices.
            UpdateTotalFlowValues();
        }

        #endregion



        #region Methods

        public void UpdateTotalFlowValues()
        {
            double supplyFlow = 0;
            // Every item must be a SimpleItemVM<DomesticWaterDevice> whose attachment is a
            // VAVDevice, because Cast throws on any other item type. For example, devices with
            // supply flows of 0.1 and 0.25 give 0.35. An empty collection gives 0.
            DevicesCollection.Cast<SimpleItemVM<DomesticWaterDevice>>().ToList().ForEach(item =>
            {
                VAVDevice device = item.Attachment as VAVDevice;
                supplyFlow += device.SupplyAirFlow;
            });

            double extractFlow = 0;
            DevicesCollection.Cast<SimpleItemVM<DomesticWaterDevice>>().ToList().ForEach(item =>
            {
                VAVDevice device = item.Attachment as VAVDevice;
                extractFlow += device.ExtractAirFlow;
            });
            // Both raw sums are in the units the devices store. The converter turns each sum into
            // the display string.
            SupplyFlowTotal = flowUIConverter(supplyFlow);
            ExtractFlowTotal = flowUIConverter(extractFlow);
            // SupplyFlowTotal and ExtractFlowTotal are plain auto-properties, so the UI only picks
            // up the new strings through these explicit notifications.
            NotifyPropertyChanged(() => SupplyFlowTotal);
            NotifyPropertyChanged(() => ExtractFlowTotal);
        }
        #endregion

        #region Private fields,

        private FlowUIValueDelegate flowUIConverter;

        #endregion
    }
}
