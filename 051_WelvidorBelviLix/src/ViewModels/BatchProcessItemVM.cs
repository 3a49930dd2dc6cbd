/*
 * Wraps a BatchProcess as a selectable list item, passing its name, description and the process
 * itself to the base item and copying its global id, type and active flag. The validity, reactive
 * and canceling flags are computed once in the constructor, so later changes to the process are
 * not reflected until a new item is built.
 */
namespace Welvidor.BelviLix.ViewModels
{
   using Welvidor.BelviLix.Command.Batch;
   using Welvidor.WPFAPI.ViewModels.Generic;
   using System;
   using System.Windows.Data;

   public class BatchProcessItemVM : SimpleItemVM<BatchProcess>
   {
      public BatchProcessItemVM(BatchProcess bp) : base(bp.Name, bp.Description, bp)
      {
         UniqueId = bp.GlobalId;
         // A process is valid when its Validate returns true, as in BatchManagerVM.
         IsValid = bp.Validate();
         // Role keeps the BatchProcessType as an int, and IsReactive compares it against the
         // Reactive member.
         Role = (int)bp.Type;
         IsReactive = Role == (int)BatchProcessType.Reactive;
         // A null trigger binding or trigger makes the `?.` chain null, which `== true` turns into
         // false.
         IsRevitReactive = IsReactive && (bp.TriggerBinding?.Trigger?.IsRevitNativeTrigger == true); // Revit trigger
         // Native reactive triggers count as canceling unless their event is print, PDF or DWG;
         // for example, an Rvt_Pdf trigger gives IsRevitReactive true but IsCancelingReaction
         // false.
         IsCancelingReaction = IsRevitReactive 
            && (bp.TriggerBinding?.Trigger?.Event != TriggerEvent.Rvt_Print)
            && (bp.TriggerBinding?.Trigger?.Event != TriggerEvent.Rvt_Pdf)
            && (bp.TriggerBinding?.Trigger?.Event != TriggerEvent.Rvt_Dwg);
         IsActive = bp.IsActive;
      }

      public ListCollectionView TypesView { get; set; }
      public bool IsReactive { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }
      public bool IsRevitReactive { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }
      public bool IsCancelingReaction { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }
      public bool IsValid { get { return PropertyValue<bool>(); } set { SetPropertyValue(value); } }
   }
}
