using System.Threading;
using System.Threading.Tasks;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.BelviLix.GUI.ViewModels
{
  public class CRevProgressMsgBoxVM : ModalDlgVM, IRevProgressDlgBoxVM, IConfirmOnExitVM
  {
    public CRevProgressMsgBoxVM( double min, double max )
    {
      ProgressbarVm = new ProgressbarVM( min, max );
    }

    /// <summary>
    /// With no bounds given the progress bar range is 0 to 0.
    /// </summary>
    public CRevProgressMsgBoxVM() : this( 0, 0 )
    {
    }

    public ProgressbarVM ProgressbarVm { get; private set; }

    public virtual bool ConfirmOnOK()
    {
      return true;
    }

    /// <summary>
    /// Cancelling is allowed once the dialog is closed, or while open only if a cancel action was
    /// supplied.
    /// </summary>
    public virtual bool ConfirmOnCancel()
    {
      return !IsOpen || CanExecuteCloseCommand();
    }

    #region Closing logic

    private System.Action cancelAction;

    /// <summary>
    /// Opens after the continuation is attached; the dialog closes when the task ends, whether it
    /// completes, faults or is cancelled. The close runs on the calling (UI) thread's queue, so a
    /// task that has already ended closes the dialog once it is open.
    /// </summary>
    public void Show( Task task , System.Action onCancel )
    {
      cancelAction = onCancel;
      TaskScheduler scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
      task.ContinueWith( t => { IsOpen = false; }, scheduler );
      IsOpen = true;
    }

    /// <summary>
    /// The base close runs first, then the caller's cancel action, so the task is asked to stop
    /// after the dialog closes.
    /// </summary>
    protected override void ExecuteCloseCommand()
    {
      base.ExecuteCloseCommand();
      cancelAction?.Invoke();
    }

    protected override bool CanExecuteCloseCommand()
    {
      return cancelAction != null;
    }

    #endregion
  }
}
