/*
 * Dialog view model for entering a batch configuration item's text, plus a message type that
 * carries a BatchUIOperation and optional content. OK is allowed only while InUse and only when
 * the trimmed first input is non-empty. On confirmation, a duplicate reported by the injected
 * check pulses AskDuplicate, and the dialog then closes only if DuplicateWarningResult is Yes.
 */
namespace Welvidor.BelviLix.ViewModels
{
   using Welvidor.BelviLix.Command.Batch;
   using Welvidor.BelviLix.GUI.Interfaces.Markers;
   using Welvidor.WPFAPI.ViewModels.Interfaces;
   using System;
   using System.Windows;

   internal class BatchUIOperationMessage : WPFAPI.Message.MessageBase
   {
      public BatchUIOperationMessage(object sender, BatchUIOperation op) : base(sender)
      {
         Operation = op;
      }

      public BatchUIOperation Operation { get; private set; }
      public object Content { get; set; }
   }

   internal class BatchItemEditVM : CRevInputDlgVM<string>, IRevBatchConfigItemEditDlgVM, IConfirmOnExitVM
   {
      private readonly Func<string, bool> duplicateCheck;
      public BatchItemEditVM(Func<string, bool> duplicateCheck)
      {
         InputValue1 = string.Empty;
         InputValue2 = string.Empty;
         this.duplicateCheck = duplicateCheck;
      }

      public bool AskDuplicate
      {
         get { return PropertyValue<bool>(); }
         set { SetPropertyValue(value); }
      }

      public MessageBoxResult DuplicateWarningResult
      {
         get { return PropertyValue<MessageBoxResult>(); }
         set { SetPropertyValue(value); }
      }

      public bool ConfirmOnOK()
      {
         // The first input is trimmed before the duplicate check, so " A " and "A" are checked
         // alike; a null check delegate counts as no duplicate.
         if (duplicateCheck?.Invoke(InputValue1.Trim()) ?? false)
         {
            // Setting true then false raises two change notifications; DuplicateWarningResult must
            // hold Yes by the time the pulse ends for OK to go through.
            AskDuplicate = true;
            AskDuplicate = false;
            return DuplicateWarningResult == MessageBoxResult.Yes;
         }

         return true;
      }
      public bool ConfirmOnCancel() { return true; }

      protected override bool CanExecuteOKCloseCOmmand() 
      {
         if (!InUse)
            return false;

         // Whitespace-only input trims to empty, so it cannot enable OK.
         return !string.IsNullOrEmpty(InputValue1.Trim()); 
      }
   }

}
