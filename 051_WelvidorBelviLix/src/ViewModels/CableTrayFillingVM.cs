/*
 * Drives the cable tray filling dialog by taking layouts from the configuration, loading the
 * chosen one into five slot view models and the size and shape fields, and rebuilding the preview
 * through the injected updatePreview callback. A change in any slot, in the effective height or in
 * the shape calls RefreshPreview. RefreshPreview builds SelectedConfigItem from the dialog's
 * values and passes it, with the picked cables, to the callback. The constructor must create all
 * slots before it applies the first layout. It then calls InitUserSelections, which supplies the
 * cables the preview needs.
 */
namespace Welvidor.BelviLix.ViewModels
{
   using Autodesk.Revit.DB;
   using Welvidor.BelviLix.Common.Data.Serialization;
   using Welvidor.WPFAPI.Utils;
   using Welvidor.WPFAPI.ViewModels;
   using System;
   using System.Collections.Generic;
   using System.Drawing;
   using System.Linq;

   /// <summary>
   /// The cable tray filling dialog: the layouts of the configuration file, the slots of the chosen
   /// layout, the tray's section and a preview of the packed cables. Picking other cable packets
   /// or another reference tray breaks the dialog off with InterruptId 1 or 2.
   /// </summary>
   public class CableTrayFillingVM : WindowVM
   {
      /// <summary>The layouts have five slots, one for each set of slot parameters of the layout element.</summary>
      private const int SlotCount = 5;

      private readonly Document document;
      private readonly CableTrayFillingConfig config;
      private readonly Func<CableTrayFillingConfigItem, Dictionary<string, List<CableData>>, Image> updatePreview;
      private readonly Func<bool> saveConfig;
      private Dictionary<string, List<CableData>> selectedCables;
      private bool applying;

      public CableTrayFillingVM(Document document, CableTrayFillingConfig config, CableTrayFillingConfigItem configItem,
                                List<CRevSystemData> electricalSystems, List<CRevSystemData> teleDataSystems,
                                Func<CableTrayFillingConfigItem, Dictionary<string, List<CableData>>, Image> updatePreview,
                                Func<bool> saveConfig,
                                Dictionary<string, List<CableData>> selectedCables,
                                string referenceTrayUniqueId,
                                int selectedPacketCount,
                                double scaleFactor)
      {
         this.document = document;
         this.config = config;
         this.updatePreview = updatePreview;
         this.saveConfig = saveConfig;
         Title = "Cable tray filling";

         EffectiveWidth = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"), 0);
         EffectiveHeight = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"), 0);
         // Only the height refreshes on its own here, because width edits reach the preview
         // through OnSlotWidthChanged after being summed from the slots.
         EffectiveHeight.ValueChanged += (s, e) => RefreshPreview();
         ScaleFactor = new InputFieldVM<double>(CRevString.localStr(41112, "Invalid format"), scaleFactor);
         // Each slot receives three callbacks: a refresh, a check of the available systems, and a
         // width change that recomputes the tray width.
         for (int i = 1; i <= SlotCount; i++)
         {
            Slots.Add(new CableTrayFillingSlotsVM(electricalSystems, teleDataSystems, "Slot " + i, i == 1,
                                                  code => RefreshPreview(), SelectAvailable, OnSlotWidthChanged));
         }

         // An edited layout is shown as it was stored; a new one starts from the first layout of
         // the file.
         ConfigItems = config.Items.ToList();
         if (configItem != null)
         {
            // Removing any layout with the same Id first keeps the edited layout from appearing
            // twice once it is inserted at the top.
            ConfigItems.RemoveAll(c => c.Id == configItem.Id);
            ConfigItems.Insert(0, configItem);
         }
         currentConfigItem = ConfigItems.FirstOrDefault();
         // The preview is not drawn yet, because selectedCables is still unset until
         // InitUserSelections runs below.
         ApplyConfigItem(currentConfigItem);

         SelectCablePacketsCommand = new RelayCommand(o => Interrupt(1));
         SelectReferenceTrayCommand = new RelayCommand(o => Interrupt(2));
         SaveConfigCommand = new RelayCommand(o => SaveConfig());
         InitUserSelections(selectedCables, referenceTrayUniqueId, selectedPacketCount);
      }

      public List<CableTrayFillingConfigItem> ConfigItems { get; }

      public List<CableTrayFillingSlotsVM> Slots { get; } = new List<CableTrayFillingSlotsVM>();

      public InputFieldVM<int> EffectiveWidth { get; }

      public InputFieldVM<int> EffectiveHeight { get; }

      public InputFieldVM<double> ScaleFactor { get; }

      /// <summary>0 channel, 1 ladder, 2 as the user keeps it.</summary>
      public int Shape
      {
         get => PropertyValue(() => Shape);
         set { SetPropertyValue(() => Shape, value); RefreshPreview(); }
      }

      public string ReferenceCableTrayId { get; private set; }

      public string SelectedCablePacketsText
      {
         get => PropertyValue(() => SelectedCablePacketsText);
         set => SetPropertyValue(() => SelectedCablePacketsText, value);
      }

      public Image PreviewImage
      {
         get => PropertyValue(() => PreviewImage);
         set => SetPropertyValue(() => PreviewImage, value);
      }

      public RelayCommand SelectCablePacketsCommand { get; }

      public RelayCommand SelectReferenceTrayCommand { get; }

      public RelayCommand SaveConfigCommand { get; }

      private CableTrayFillingConfigItem currentConfigItem;

      /// <summary>The layout being edited; setting another one shows it.</summary>
      public CableTrayFillingConfigItem CurrentConfigItem
      {
         get => currentConfigItem;
         set
         {
            currentConfigItem = value;
            ApplyConfigItem(value);
            RefreshPreview();
         }
      }

      /// <summary>The layout as the dialog shows it: the current layout with the dialog's values written into it.</summary>
      public CableTrayFillingConfigItem SelectedConfigItem
      {
         get
         {
            CableTrayFillingConfigItem item = currentConfigItem;
            item.ReferenceCableTrayId = ReferenceCableTrayId ?? string.Empty;
            item.EffectiveHeight = EffectiveHeight.Value;
            item.Shape = Shape;
            item.ScaleFactor = ScaleFactor.Value;
            item.SlotItems = new List<CableTraySlotItem>();
            foreach (CableTrayFillingSlotsVM slotVM in Slots)
            {
               CableTraySlotItem slot = new CableTraySlotItem();
               slotVM.SynchToConfig(ref slot);
               item.SlotItems.Add(slot);
            }
            // The stored width is derived from the slot items, so the EffectiveWidth field's own
            // value is not written back.
            item.EffectiveWidth = item.EffectiveWidthFromSlots();
            return item;
         }
      }

      /// <summary>Takes the cables, the reference tray and the packet count picked (again) in the model, and clears the break-off.</summary>
      public void InitUserSelections(Dictionary<string, List<CableData>> selectedCables, string referenceTrayUniqueId, int selectedPacketCount)
      {
         Interrupted = false;
         InterruptId = 0;
         // A null cable map becomes an empty one, so SelectAvailable and the preview callback
         // never receive null.
         this.selectedCables = selectedCables ?? new Dictionary<string, List<CableData>>();
         SelectedCablePacketsText = "Selected cable packets: " + selectedPacketCount;
         ReferenceCableTrayId = referenceTrayUniqueId ?? string.Empty;
         // The tray's dimensions are taken only when an id is present and the lookup succeeds;
         // otherwise the current width and height stay.
         if (!string.IsNullOrEmpty(ReferenceCableTrayId) &&
             Features.Electrical.CableTrayFilling.GetEffectiveDimensions(document.GetElement(ReferenceCableTrayId), out double width_mm, out double height_mm))
         {
            // The cast truncates toward zero, so a width of 99.7 mm becomes 99.
            EffectiveWidth.Value = (int)width_mm;
            EffectiveHeight.Value = (int)height_mm;
         }
         RefreshPreview();
      }

      private void ApplyConfigItem(CableTrayFillingConfigItem item)
      {
         if (item == null)
            return;
         // The flag stops the setters below and the slot callbacks from each redrawing the
         // preview; callers such as CurrentConfigItem refresh once afterwards.
         applying = true;
         for (int i = 0; i < Slots.Count; i++)
         {
            // Slots past the layout's stored slot items are reset to an empty item, so a layout
            // with three slots clears slots 4 and 5.
            Slots[i].ApplyConfig(i < item.SlotItems.Count ? item.SlotItems[i] : new CableTraySlotItem());
         }
         EffectiveWidth.Value = item.EffectiveWidth;
         EffectiveHeight.Value = item.EffectiveHeight;
         Shape = item.Shape;
         ReferenceCableTrayId = item.ReferenceCableTrayId;
         applying = false;
      }

      /// <summary>Checks, in the slot of the header, every system whose cables were found in the packets.</summary>
      private void SelectAvailable(string header)
      {
         CableTrayFillingSlotsVM slot = Slots.FirstOrDefault(s => s.Header == header);
         if (slot == null)
            return;
         // Only the second level of the tree is checked, and a node whose Tag is not a string is
         // looked up under the empty key.
         foreach (TreeItemVM root in slot.SystemTree.Items)
         {
            foreach (TreeItemVM child in root.Nodes)
            {
               if (selectedCables.ContainsKey(child.Tag as string ?? string.Empty))
                  child.IsChecked = true;
            }
         }
      }

      private void OnSlotWidthChanged()
      {
         // Unused slots are ignored: with slots in use of 100 and 200 and an unused one of 300,
         // the width becomes 300.
         EffectiveWidth.Value = Slots.Where(s => s.SlotInUse).Sum(s => s.Width.Value);
         RefreshPreview();
      }

      private void RefreshPreview()
      {
         // Returning early also covers the constructor, where slots fire their callbacks before
         // all five exist, and the case of a missing layout, where SelectedConfigItem would
         // dereference null.
         if (applying || updatePreview == null || currentConfigItem == null || Slots.Count < SlotCount)
            return;
         PreviewImage = updatePreview(SelectedConfigItem, selectedCables);
      }

      private void Interrupt(int id)
      {
         // The dialog closes through the OK path with the break-off flags set, and
         // InitUserSelections clears them when the caller passes in new picks.
         Interrupted = true;
         InterruptId = id;
         ExecuteOKCloseCommand();
      }

      /// <summary>Writes the current layout into the configuration and saves the file.</summary>
      private bool SaveConfig()
      {
         CableTrayFillingConfigItem item = SelectedConfigItem;
         // A layout not yet in the file's list is appended before saving.
         if (!config.Items.Contains(item))
            config.Items.Add(item);
         // Without a save callback this reports false and writes nothing to disk.
         return saveConfig != null && saveConfig();
      }
   }
}
