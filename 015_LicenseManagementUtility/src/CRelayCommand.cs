/*
 * Wraps an execute delegate and an optional can-execute predicate as a WPF ICommand, so view
 * models can expose actions to bindings without writing a command class for each one.
 */
using System;
using System.Windows.Input;

namespace LicenseManagementUtility
{
    public class CRelayCommand : ICommand
    {
        #region Fields

        readonly Action<object> execute;
        readonly Predicate<object> canExecute;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// With no predicate, CanExecute returns true for any parameter, so the command is always
        /// enabled.
        /// </summary>
        public CRelayCommand(Action<object> exec) : this(exec, null) { }

        public CRelayCommand(Action<object> exec, Predicate<object> canExec)
        {
            if (exec == null)
                throw new ArgumentNullException("execute");

            execute = exec;
            canExecute = canExec;
        }
        #endregion // Constructors
        #region ICommand Members
        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested instead of being stored
            // here, so WPF re-queries CanExecute on its own input and focus events.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            return canExecute == null ? true : canExecute(parameters);
        }
        
        public void Execute(object parameters)
        {
            execute(parameters);
        }
        #endregion // ICommand Members
    }
}
