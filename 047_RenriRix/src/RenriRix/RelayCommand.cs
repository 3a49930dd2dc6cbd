/*
 * Implements ICommand over two delegates; CanExecuteChanged fires only when RaiseCanExecuteChanged
 * is called.
 */
using System;
using System.Windows.Input;

namespace RenriRix
{
	/// <summary>
	/// A command that runs a delegate when its can-execute delegate allows it.
	/// </summary>
	public class RelayCommand : ICommand
	{
		private readonly Func<object, bool> canExecute;
		private readonly Action<object> execute;

		public RelayCommand(Func<object, bool> canExecute, Action<object> execute)
		{
			this.canExecute = canExecute;
			// A missing execute delegate fails at construction. A missing canExecute is allowed.
			this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// A null canExecute makes the command always executable.
		/// </summary>
		public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);

		public void Execute(object parameter)
		{
			// Execute checks again, so a call that is not allowed is silently ignored.
			if (CanExecute(parameter)) execute(parameter);
		}

		public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
	}
}
