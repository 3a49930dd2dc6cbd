/*
 * Wraps delegates as a WPF ICommand. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own after input and focus
 * changes, and the command never raises the event itself.
 */
using System;
using System.Windows.Input;

namespace ConfigurationFileManager.Utils
{
  /// <summary>
  /// A command that runs a delegate, enabled while the optional predicate allows it.
  /// </summary>
  public class CRelayCommand : ICommand
  {
    private readonly Action<object> execute;
    private readonly Predicate<object> canExecute;

    public CRelayCommand(Action<object> execute)
      : this(execute, null)
    {
    }

    public CRelayCommand(Action<object> execute, Predicate<object> canExecute)
    {
      // The action is required; only the predicate may be null.
      if (execute == null)
      {
        throw new ArgumentNullException("execute");
      }

      this.execute = execute;
      this.canExecute = canExecute;
    }

    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object parameter)
    {
      // Without a predicate, the command is always enabled.
      return this.canExecute == null || this.canExecute(parameter);
    }

    public void Execute(object parameter)
    {
      this.execute(parameter);
    }
  }
}
