using System;
using Welvidor.WPFAPI.Utils;

namespace Welvidor.BelviLix.ViewModels
{
  public partial class StandardConnectionVM
  {
    private Action interruptExecutedAction;

    /// <summary>
    /// Runs when the window's interrupt command breaks off to let the user pick in the model; setting
    /// it binds the interrupt command, which marks the window interrupted (with the command's id) first.
    /// </summary>
    public Action InterruptExecutedAction
    {
      get => interruptExecutedAction;
      set
      {
        interruptExecutedAction = value;
        InterruptCommand = new RelayCommand(p =>
        {
          InterruptId = p is int id ? id : 0;
          Interrupted = true;
          interruptExecutedAction?.Invoke();
        });
      }
    }
  }
}
