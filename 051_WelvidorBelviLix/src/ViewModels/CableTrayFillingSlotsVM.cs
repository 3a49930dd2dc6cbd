/*
 * View model for one cable tray filling slot: a header, an in-use flag, width and diameter-factor
 * inputs, and a checkable tree with an electrical root (id 1) and a communication/data root (id
 * 2). Changes are reported to the owner through three callbacks. Checked-node changes pass the
 * header to the selection callback, and width or factor changes call the width callback. Toggling
 * SlotInUse calls the width callback and then the selection callback with null. InUse stays false
 * during construction so that setup does not fire these callbacks. ApplyConfig loads a
 * CableTraySlotItem into the view, and SynchToConfig writes the view's state back into one.
 */
namespace Welvidor.BelviLix.ViewModels
{
   using Welvidor.BelviLix.Common.Data;
   using Welvidor.BelviLix.Common.Data.Serialization;
   using Welvidor.WPFAPI.Utils;
   using Welvidor.WPFAPI.ViewModels;
   using System;
   using System.Collections.Generic;

   public class CableTrayFillingSlotsVM : VMBase
   {
      private readonly Action<string> selectionChangedAction;
      private readonly Action<string> SelectAllAvailable;
      private readonly Action slotWidthUpdateAction;
      public CableTrayFillingSlotsVM(List<CRevSystemData> electricalSystems, List<CRevSystemData> teleDataSystems, string header, bool slotInUse,
               Action<string> selectionChangedAction, Action<string> SelectAllAvailable, Action slotWidthChangedAction)
      {
         // Suppresses the callbacks from the SlotInUse setter and the input and tree handlers
         // while the slot is being built.
         InUse = false;
      
         Header                      = header;
         // SlotInUse is set before the inputs are created because both validators return true
         // without range checks when the slot is unused.
         SlotInUse                   = slotInUse;
         this.selectionChangedAction = selectionChangedAction;
         this.SelectAllAvailable     = SelectAllAvailable;
         slotWidthUpdateAction       = slotWidthChangedAction;

         // Width starts at 300 and the factor at 1.0; each input's ValueChanged leads to the width
         // callback once InUse is true.
         Width = new InputFieldVM<int>(CRevString.localStr(41112, "Invalid format"), ValidateWidth, 300);
         Width.ValueChanged += OnSlotWidthChanged;
         FactorOfDiameter = new InputFieldVM<double>(CRevString.localStr(41112, "Invalid format"), ValidateFactor, 1.0);
         FactorOfDiameter.ValueChanged += OnSlotWidthChanged;

         SystemTree = new TreeVM(true);

         List<TreeItemVM> rootNodes = new List<TreeItemVM>();
         // Root id 1 is what ApplyConfig and SynchToConfig test to route codes into
         // ElectricalSystems; any other root is treated as tele/data.
         TreeItemVM rootItem = new TreeItemVM(SystemTree, null, CRevString.localStr(1400, "Electrical"), 1);
         foreach (CRevSystemData sd in electricalSystems)
         {
            string text = $"{sd.code} - {sd.name}";
            TreeItemVM treeItem = new TreeItemVM(SystemTree, rootItem, text, sd.code);
            treeItem.CheckedNodeCountChanged += OnCheckedCountChanged;
            rootItem.Nodes.Add(treeItem);
         }
         // The Undefined nodes get "-1" and "-2" so the two roots' undefined entries differ.
         TreeItemVM unwanted = new TreeItemVM(SystemTree, rootItem, CRevString.localStr(11108, "Undefined"), "-1");
         unwanted.CheckedNodeCountChanged += OnCheckedCountChanged;
         rootItem.Nodes.Add(unwanted);
         // Sorting runs after Undefined is added, so its place among the codes follows
         // TreeItemVM's ordering.
         rootItem.Nodes.Sort();
         rootNodes.Add(rootItem);

         rootItem = new TreeItemVM(SystemTree, null, CRevString.localStr(73616, "Communication and data"), 2);
         foreach (CRevSystemData sd in teleDataSystems)
         {
            string text = $"{sd.code} - {sd.name}";
            TreeItemVM treeItem = new TreeItemVM(SystemTree, rootItem, text, sd.code);
            treeItem.CheckedNodeCountChanged += OnCheckedCountChanged;
            rootItem.Nodes.Add(treeItem);
         }
         unwanted = new TreeItemVM(SystemTree, rootItem, CRevString.localStr(11108, "Undefined"), "-2");
         unwanted.CheckedNodeCountChanged += OnCheckedCountChanged;
         rootItem.Nodes.Add(unwanted);
         rootItem.Nodes.Sort();
         rootNodes.Add(rootItem);

         rootNodes.ForEach(SystemTree.Items.Add);
         SystemTree.ExpandAllCmd.Execute(null);
         SelectAllAvailableCommand = new RelayCommand(SelectAllAvailableCmdExecute);
         DeselectAllCommand = new RelayCommand(DeselectAllExecute);

         InUse = true;
      }

      public string Header
      {
         get { return PropertyValue<string>(() => Header); }
         set { SetPropertyValue(() => Header, value); }
      }

      public bool SlotInUse
      {
         get { return PropertyValue<bool>(() => SlotInUse); }
         set 
         { 
            SetPropertyValue(() => SlotInUse, value);
            // Runs the width callback first and then the selection callback with null instead of
            // the header; it is skipped during construction or when either callback is missing.
            if (InUse && selectionChangedAction != null && slotWidthUpdateAction != null)
            { 
               slotWidthUpdateAction();
               selectionChangedAction(null);
            }
         }
      }

      public TreeVM SystemTree
      {
         get { return PropertyValue<TreeVM>(() => SystemTree); }
         set { SetPropertyValue(() => SystemTree, value); }
      }

      public InputFieldVM<int> Width
      {
         get { return PropertyValue<InputFieldVM<int>>(() => Width); }
         set { SetPropertyValue(() => Width, value); }
      }

      public InputFieldVM<double> FactorOfDiameter
      {
         get { return PropertyValue<InputFieldVM<double>>(() => FactorOfDiameter); }
         set { SetPropertyValue(() => FactorOfDiameter, value); }
      }

      public RelayCommand SelectAllAvailableCommand { get; private set; }
      public RelayCommand DeselectAllCommand { get; private set; }

      private void SelectAllAvailableCmdExecute(object param)
      {
         if (!InUse || SelectAllAvailable == null)
         {
            return; 
         }
         // The owner decides which systems are available and receives only this slot's header.
         SelectAllAvailable(Header);
      }

      private void DeselectAllExecute(object param)
      {
         // Only the second-level nodes are cleared; root nodes are not set directly.
         foreach (TreeItemVM rootNode in SystemTree.Items)
         {
            foreach (TreeItemVM child in rootNode.Nodes)
            {
               if (child.IsChecked)
                  child.IsChecked = false;

               child.IsSelected = false;
            }
         }
      }

      public void ApplyConfig(CableTraySlotItem slotItem)
      {
         // With InUse true, this assignment already fires both callbacks before the new width and
         // factor are applied.
         SlotInUse = slotItem.SlotInUse;
         Width.Value = slotItem.Width;
         FactorOfDiameter.Value = slotItem.Spacing;
         foreach (TreeItemVM rootNode in SystemTree.Items)
         {
            foreach (TreeItemVM child in rootNode.Nodes)
            {
               if (rootNode.Id == 1)
               {
                  // Every child is overwritten, so codes missing from the item's lists end up
                  // unchecked.
                  child.IsChecked = slotItem.ElectricalSystems.Contains(child.Text2);
               }
               else
               {
                  child.IsChecked = slotItem.TeleDataSystems.Contains(child.Text2);
               }
            }
         }

      }

      /// <summary>
      /// Codes are only added and never removed, so the item's system lists should be empty
      /// beforehand, or earlier entries remain alongside the new ones.
      /// </summary>
      public void SynchToConfig(ref CableTraySlotItem slotItem)
      {
         slotItem.SlotInUse = SlotInUse;
         slotItem.Width = Width.Value;
         slotItem.Spacing = FactorOfDiameter.Value;

         foreach (TreeItemVM rootNode in SystemTree.Items)
         {
            foreach (TreeItemVM child in rootNode.Nodes)
            {
               if (child.IsChecked)
               { 
                  if (rootNode.Id == 1)
                  {
                     slotItem.ElectricalSystems.Add(child.Text2);
                  }
                  else
                  {
                     slotItem.TeleDataSystems.Add(child.Text2);
                  }
               }
            }
         }
      }

      private void OnCheckedCountChanged(object sender, EventArgs e)
      {
         // Both callbacks must be present, although only the selection callback is invoked.
         if (!InUse || selectionChangedAction == null || slotWidthUpdateAction == null)
            return;

         selectionChangedAction(Header);
      }

      private void OnSlotWidthChanged(object sender, EventArgs e)
      {
         if (!InUse || slotWidthUpdateAction == null)
            return;

         slotWidthUpdateAction();
      }

      private bool ValidateWidth(int val, out string str)
      {
         // An unused slot accepts any value, so a width of 0 passes; with the slot in use, 0 fails
         // with the "1 ... 9999" hint.
         if (!SlotInUse)
         {
            str = "";
            return true;
         }

         if (val >= 1 && val <= 9999)
         {
            str = "";
            return true;
         }

         str = "1 ... 9999";
         return false;
      }

      private bool ValidateFactor(double val, out string str)
      {
         if (!SlotInUse)
         {
            str = "";
            return true;
         }

         // The range is inclusive: 1.0 and 5.0 pass, while 0.5 or 5.1 fail.
         if (val >= 1.0 && val <= 5.0)
         {
            str = "";
            return true;
         }

         str = "1.0 ... 5.0";
         return false;
      }
   }
}
