/*
 * ICommand that forwards Execute to a delegate and CanExecute to an optional predicate, and hands
 * CanExecuteChanged subscriptions to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// A command that runs a delegate; without a condition it can always run.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute)
        {
            // A null execute is accepted here and fails only when Execute runs.
            this.execute = execute;
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute) : this(execute)
        {
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // The class never raises the event itself; WPF requeries on input and focus changes,
            // and CommandManager.InvalidateRequerySuggested forces a re-check.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);
    }
}
