/*
 * Implements ICommand by wrapping an action and an optional predicate, so view models can bind
 * methods to WPF buttons.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace BelviLix.PluginManager.PluginManagerWPF.Utils
{
  public class CRelayCommand : ICommand
  {
    private readonly Action<object> execute;
    private readonly Predicate<object> canExecute;

    public CRelayCommand(Action<object> exec) : this(exec, null)
    {
    }

    public CRelayCommand(Action<object> exec, Predicate<object> canExec)
    {
      if (exec == null)
      {
        // A missing action is rejected at construction rather than when the command runs.
        throw new ArgumentNullException("execute");
      }

      this.execute = exec;
      this.canExecute = canExec;
    }

    public event EventHandler CanExecuteChanged
    {
      // Handlers hook WPF's global RequerySuggested event, so CanExecute is re-queried after input
      // events with no manual raise.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    [DebuggerStepThrough]
    public bool CanExecute(object parameters)
    {
      if (this.canExecute == null)
      {
        // With no predicate the command is always enabled.
        return true;
      }

      return this.canExecute(parameters);
    }

    public void Execute(object parameters)
    {
      this.execute(parameters);
    }
  }
}
