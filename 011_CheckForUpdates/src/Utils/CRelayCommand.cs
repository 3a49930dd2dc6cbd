using System;
using System.Diagnostics;
using System.Windows.Input;

namespace CheckForUpdates.Utils
{
    #region Definition

    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other objects such as this class.
    /// </summary>
    /// <seealso cref="ICommand" />
    public class CRelayCommand : ICommand
    {
        #region Fields

        /// <summary>The execute</summary>
        private readonly Action<object> execute;

        /// <summary>The can execute</summary>
        private readonly Predicate<object> canExecute;

        #endregion

        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="CRelayCommand"/> class.
        /// </summary>
        /// <param name="exec">The <see cref="Predicate{Object}"/> to invoke when <see cref="ICommand.Execute(Object)"/> is called</param>
        public CRelayCommand(Action<object> exec)
            : this(exec, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CRelayCommand"/> class.
        /// </summary>
        /// <param name="exec">The <see cref="Predicate{Object}"/> to invoke when <see cref="ICommand.Execute(Object)"/> is called</param>
        /// <param name="canExec">The <see cref="Predicate{Object}"/>  if command can invoke</param>
        /// <exception cref="ArgumentNullException">execute</exception>
        public CRelayCommand(Action<object> exec, Predicate<object> canExec)
        {
            // A command without an action is rejected at construction. canExec may be null.
            if (exec == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = exec;
            this.canExecute = canExec;
        }

        #endregion

        #region Methods
        #region Events

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Routed to CommandManager.RequerySuggested, so WPF re-queries CanExecute on input and
            // focus changes. The command cannot raise the event for itself alone. The manager
            // holds handlers weakly, so subscribers must keep their own reference.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region Public

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameters">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        [DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            // Without a predicate the command is always enabled.
            if (this.canExecute == null)
            {
                return true;
            }

            return this.canExecute(parameters);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameters">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameters)
        {
            // CanExecute is not consulted here. A direct call to Execute bypasses the predicate.
            this.execute(parameters);
        }

        #endregion

        #endregion
    }
    #endregion
}
