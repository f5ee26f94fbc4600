using System;
using System.Windows.Input;

namespace Ralrotia.PartsList
{
    /// <summary>
    /// ActionCommand of the PartsList
    /// </summary>
    class ActionCommand : ICommand
	{
		protected Predicate<object> m_canExecuteCallback;
		protected Action<object> m_executeCallback;

		/// <summary>
		/// Constructor of class
		/// </summary>
		public ActionCommand(Predicate<object> canExecuteCallback, Action<object> executeCallback) : this(executeCallback)
		{
			m_canExecuteCallback = canExecuteCallback;
		}

		/// <summary>
		/// Constructor of class
		/// </summary>
		public ActionCommand(Action<object> executeCallback)
		{
			m_executeCallback = executeCallback;
		}

		#region ICommand Members

		/// <summary>
		/// CanExecuteChanged of the Button
		/// </summary>
		event EventHandler ICommand.CanExecuteChanged
		{
			// Tied to CommandManager.RequerySuggested, so WPF asks CanExecute again whenever it
			// requeries commands.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
		/// <summary>
		/// CanExecute
		/// </summary>
		public bool CanExecute(object parameter)
		{
			// Without a predicate, the command can run whenever an execute callback is present.
			if (m_canExecuteCallback == null)
			{
				return (m_executeCallback != null);
			}
			else
			{
				return m_canExecuteCallback(parameter);
			}
		}

		/// <summary>
		/// Execute
		/// </summary>
		public void Execute(object parameter)
		{
			// A missing callback makes Execute do nothing rather than throw.
			if (m_executeCallback != null)
			{
				m_executeCallback(parameter);
			}
		}

		#endregion
	}
}
