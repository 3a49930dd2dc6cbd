using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.GUI.Interfaces;
using Welvidor.BelviLix.GUI.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// View model for edit schematic elements group.
    /// </summary>
    public class EditElementGroupVM : Welvidor.WPFAPI.ViewModels.ModelessWindowVM, IRevToolPanelsSource
    {
        private readonly CRevDomesticWaterDeviceGroupEditPanelVM editPanel;
        private ElementGroup original;

        /// <summary>
        /// Creates new instance of <see cref="EditElementGroupVM"/>.
        /// </summary>
        /// <param name="group">Input group</param>
        /// <param name="partClassId">Part class id of created group</param>
        /// <param name="allowAddBySpace">Flag which tells whether spaces can be used to add devices</param>
        /// <param name="allowedViews">List of different views.</param>
		public EditElementGroupVM(ElementGroup group, int partClassId, bool allowAddBySpace, List<View> allowedViews)
		{
            this.original = group;
            this.PartClassId = partClassId;
            this.PartClassName = CRevSchematicUtils.getPartClassName(partClassId);

            // With space adding allowed, the device panel type is used; otherwise the symbol panel
            // type is used. Both get the same texts.
            if (allowAddBySpace)
            {
                this.editPanel = new CRevSchematicDeviceGroupEditPanelVM(
                CRevString.localStr(72024, "Add elements."),
                CRevString.localStr(72026, "Add elements (rubber band selection)."),
                CRevString.localStr(72028, "Add elements by selecting space."),
                CRevString.localStr(72030, "Remove elements."),
                CRevString.localStr(72032, "Removes all the elements."));
            }
            else
            {
                this.editPanel = new CRevSchematicSymbolGroupEditPanelVM(
                CRevString.localStr(72024, "Add elements."),
                CRevString.localStr(72026, "Add elements (rubber band selection)."),
                CRevString.localStr(72028, "Add elements by selecting space."),
                CRevString.localStr(72030, "Remove elements."),
                CRevString.localStr(72032, "Removes all the elements."));
            }

            // The apply panel's button is enabled only while IsFinishAllowed holds.
            this.ToolPanels = new ListCollectionView(new List<CRevToolbarPanelVM>()
            {
                this.editPanel,
                new CRevDomesticWaterDeviceGroupApplyPanelVM() { IsButtonEnabled = (bid) => IsFinishAllowed() }
            });

            this.editPanel.ShowSpaceButton = allowAddBySpace;
            this.editPanel.RemoveAll = RemoveAllDevices;
            // Toggling an add or remove mode resets any pick in progress.
            this.editPanel.AddRemoveChanged = () => { Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick)); };


            // A null group gives an empty name and an empty device list.
            this.Name = new WPFAPI.ViewModels.InputFieldVM<string>(string.Empty) { Value = group?.Name ?? string.Empty };
            this.DevicesCollection = new ObservableCollection<SimpleItemVM<ElementGroupItem>>(group?.DeviceList.Select(CreateDeviceItem) ?? Enumerable.Empty<SimpleItemVM<ElementGroupItem>>());

            this.RemoveDeviceCommand = new RelayCommand(ExecuteRemoveDeviceCommand, CanExecuteRemoveDeviceCommand);
            this.ZoomDeviceCommand = new RelayCommand(ExecuteZoomDeviceCommand, CanExecuteZoomDeviceCommand);
            // Zoom-all is available only while the group holds at least one device.
            this.ZoomAllDevicesCommand = new RelayCommand((o) => { Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.Zoom)); }, (o) => DevicesCollection?.Count > 0);
            this.CurrentGroup = group;

            InitViews(allowedViews);
        }

        /// <summary>
        /// Gets or sets the Part class id of created group
        /// </summary>
        public int PartClassId { get; set; }

		/// <summary>
		/// The name of the group.
		/// </summary>
		public InputFieldVM<string> Name { get; private set; }

		/// <summary>
		/// The collection of devices in group.
		/// </summary>
		public ObservableCollection<SimpleItemVM<ElementGroupItem>> DevicesCollection { get; private set; }

		/// <summary>
		/// Contains list of different views.
		/// </summary>
		public ListCollectionView Views { get; private set; }

		/// <summary>
		/// Active element
		/// </summary>
		public SimpleItemVM<ElementGroupItem> CurrentDevice
        {
            get => PropertyValue(() => CurrentDevice);
            set
            {
                SetPropertyValue(() => CurrentDevice, value);
                // The highlight request is sent on every assignment, even when the value is
                // unchanged.
                Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.HighLight));
            }
        }

        /// <summary>
        /// The Part Class name of current group
        /// </summary>
        public string PartClassName
        {
            get => PropertyValue(() => PartClassName);
            set => SetPropertyValue(() => PartClassName, value);
        }

        /// <summary>
        /// The Devices count.
        /// </summary>
        public int DevicesCount => DevicesCollection.Count;

        /// <summary>
        /// Requests confirmation for removing all devices.
        /// </summary>
        public bool AskRemoveAll
        {
            get => PropertyValue(() => AskRemoveAll);
            set => SetPropertyValue(() => AskRemoveAll, value);
        }

        /// <summary>
        /// Requests confirmation for removing a linked device.
        /// </summary>
        public bool AskRemoveLinked
        {
            get => PropertyValue(() => AskRemoveLinked);
            set => SetPropertyValue(() => AskRemoveLinked, value);
        }

        /// <summary>
        /// Tells if Add mode is active.
        /// </summary>
        public bool AddingDevices => editPanel.Add;

        /// <summary>
        /// AddingMultiDevices mode is active
        /// </summary>
        public bool AddingMultiDevices => editPanel.AddMulti;

        /// <summary>
        /// Tells if Add by space mode is active.
        /// </summary>
        public bool AddingSpace => editPanel.AddSpace;

        /// <summary>
        /// Tells if Remove mode is active.
        /// </summary>
        public bool RemovingDevice => editPanel.Remove;

        /// <summary>
        /// Ask question result
        /// </summary>
        public MessageBoxResult MessageBoxResult
        {
            get => PropertyValue(() => MessageBoxResult);
            set => SetPropertyValue(() => MessageBoxResult, value);
        }

        /// <summary>
        /// Gets the group types.
        /// </summary>
        public CRevDomesticWaterGroupTypesVM GroupTypes { get; private set; }

        /// <summary>
        /// The command that removes given device.
        /// </summary>
        public RelayCommand RemoveDeviceCommand { get; private set; }

        /// <summary>
        /// The command that zooms given device.
        /// </summary>
        public RelayCommand ZoomDeviceCommand { get; private set; }

        /// <summary>
        /// Command to zoom all given devices.
        /// </summary>
        public RelayCommand ZoomAllDevicesCommand { get; private set; }

        /// <summary>
        /// The original group.
        /// </summary>
        public ElementGroup CurrentGroup { get; private set; }

        /// <summary>
        /// The edited group.
        /// </summary>
        public ElementGroup EditedGroup
        {
            get
            {
                // Work on a clone so the group passed in stays untouched until the result is used.
                // Each read builds a new object. Only the name, part class and device list are
                // taken from the dialog; everything else comes from the original, when there is one.
                ElementGroup group = this.original != null ? (ElementGroup)this.original.Clone() : new ElementGroup();
                group.Name = this.Name.Value;
                group.PartClassId = this.PartClassId;
                group.DeviceList.Clear();
                group.DeviceList.AddRange(this.DevicesCollection.Select(si => si.Attachment));
                return group;
            }
        }

        /// <summary>
        /// The modeless window tool panels.
        /// </summary>
        public ListCollectionView ToolPanels { get; private set; }

		/// <summary>
		/// Sets the devices to list.
		/// </summary>
		/// <param name="devices">The devices.</param>
		public void SetDevices( List<ElementGroupItem> devices )
        {
            devices.ForEach((d) =>
            {
                // Outside Add mode each incoming item counts as a removal. It is matched by
                // UniqueId, and items not in the list are ignored.
                if (editPanel.Add)
                {
                    SimpleItemVM<ElementGroupItem> newItem = CreateDeviceItem(d);
                    // The item compared here is newly created, so duplicates are skipped only if
                    // SimpleItemVM equality treats items with the same data as equal.
                    if (!DevicesCollection.Contains(newItem))
                    {
                        DevicesCollection.Add(newItem);
                    }
                }
                else
                {
                    SimpleItemVM<ElementGroupItem> si = this.DevicesCollection.FirstOrDefault(( i ) => i.Attachment.UniqueId == d.UniqueId);
                    
                    if (si != null)
                    {
                        RemoveDevice(si);
                    }
                }
            });

            // DevicesCount is computed from the collection and raises no change of its own, so
            // every path that changes the list must notify it explicitly.
            NotifyPropertyChanged(() => DevicesCount);
        }

        private void InitViews(List<View> allowedViews)
        {
            List<SimpleItemVM> itemList = new List<SimpleItemVM>();
            SimpleItemVM bestMatch = null;
            if (allowedViews != null)
            {
                Document doc = null;
                foreach (var view in allowedViews)
                {
                    SimpleItemVM t = new SimpleItemVM(view.Name, view.Id.GetValue());
                    t.Model = view;
                    // The document is taken from the first view, which assumes all allowed views
                    // belong to one document.
                    doc ??= view.Document;
                    // The active view is matched by name. If several views share that name, the
                    // last one wins, and with no match no view is preselected.
                    if (view.Name == doc.ActiveView.Name)
                    {
                        bestMatch = t;
                    }
                    itemList.Add(t);
                }
            }
            itemList.Sort();
            Views = new ListCollectionView(itemList);
            Views.MoveCurrentTo(bestMatch);
            // Subscribe only after the initial selection, so preselecting the current view does
            // not switch Revit's active view again.
            Views.CurrentChanged += Views_CurrentChanged;
        }

        private void Views_CurrentChanged(object sender, System.EventArgs e)
        {

            // A cleared selection leaves the active view as it is.
            if (Views.CurrentItem == null)
            {
                return;
            }

            if (Views.CurrentItem is SimpleItemVM currentItem)
            {
                if (currentItem.Model is View view)
                {
                    UIDocument uidoc = new UIDocument(view.Document);
                    // Assigning ActiveView switches the view shown in Revit.
                    uidoc.ActiveView = view;
                }
            }
        }

        private bool IsFinishAllowed()
        {
            // Only null or empty names block saving; a name of spaces passes.
            if (string.IsNullOrEmpty(this.Name.Value))
            {
                return false;
            }
            
            return true;
        }

        private SimpleItemVM<ElementGroupItem> CreateDeviceItem(ElementGroupItem d)
        {
            // Items without an element name are shown as inactive. A missing family name is shown
            // as "N/A".
            bool isActive = !string.IsNullOrEmpty(d.ElementName);
            string deviceName = string.IsNullOrEmpty(d.FamilyName) ? CRevString.localStr(62872, "N/A") : d.FamilyName;
            string displayName = d.ElementName ?? string.Empty;

            var item = new SimpleItemVM<ElementGroupItem>(
                deviceName,
                displayName,
                d.ElementId,
                d
            )
            {
                IsActive = isActive
            };
            return item;
        }

        /// <summary>
        /// The command to remove all devices from group.
        /// </summary>
        private void RemoveAllDevices()
        {
            // Setting the flag to true asks the view for a confirmation. The answer is read from
            // MessageBoxResult right after, so it must be written before this setter returns. The
            // reset to false makes the next request a change from false to true again.
            this.AskRemoveAll = true;
            this.AskRemoveAll = false;
            if (this.MessageBoxResult == MessageBoxResult.Yes)
            {
                this.DevicesCollection.Clear();

                NotifyPropertyChanged(() => DevicesCount);
                Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(this, RevitViewRefreshType.ResetPick));
            }
        }

        /// <summary>
        /// The command to remove specific device from the group.
        /// </summary>
        private bool CanExecuteRemoveDeviceCommand(object obj)
        {
            return true;
        }

        private void ExecuteRemoveDeviceCommand(object obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj is SimpleItemVM<ElementGroupItem> si)
            {
                RemoveDevice(si);
                NotifyPropertyChanged(() => DevicesCount);
            }
        }

        private void RemoveDevice(SimpleItemVM<ElementGroupItem> toRemove)
        {
            if (toRemove.Attachment.IsLinked)
            {
                // This uses the same pulse as remove-all. Only an explicit No keeps a linked item;
                // any other result, including Cancel or an unchanged earlier answer, lets the
                // removal go on.
                this.AskRemoveLinked = true;
                this.AskRemoveLinked = false;

                if (this.MessageBoxResult == MessageBoxResult.No)
                {
                    return;
                }
            }

            DevicesCollection.Remove(toRemove);
        }

        /// <summary>
        /// The command to zoom element.
        /// </summary>
        private bool CanExecuteZoomDeviceCommand(object obj)
        {
            return true;
        }

        private void ExecuteZoomDeviceCommand(object obj)
        {
            if (obj == null)
            {
                return;
            }

            if (obj is SimpleItemVM<ElementGroupItem> si)
            {
                this.CurrentDevice = si;
                // Here the item itself is the sender, while zoom-all sends this view model.
                Messenger.Default.Send(new GenericMessage<RevitViewRefreshType>(si, RevitViewRefreshType.Zoom));
            }
        }
    }
}
