/*
 * Each member passes its call on to one read-only wrapped command, and the wrapper keeps no state
 * of its own.
 */
using System;
using System.Windows.Input;
using FentaVan.Extensions;
using SellaVia.Common;

namespace RalroTia.Windows.Commands
{
	/// <summary>
	/// Exposes an SellaVia command to WPF bindings, passing parameters and change notifications
	/// straight through.
	/// </summary>
	public class UiWrapperCommand : System.Windows.Input.ICommand
	{
		private readonly SellaVia.Common.ICommand m_internalCommand;

		public event EventHandler CanExecuteChanged {
			// Handlers are attached directly to the wrapped command's event. Its notifications
			// reach WPF unchanged, and removing a handler here detaches it there.
			add { m_internalCommand.CanExecuteChanged += value; }
			remove { m_internalCommand.CanExecuteChanged -= value; }
		}

		public UiWrapperCommand(SellaVia.Common.ICommand command) {
			m_internalCommand = command.ThrowIfNull(nameof(command));
		}
		
		public bool CanExecute(object parameter) {
			// The parameter is passed through untyped, so the wrapped command must accept whatever
			// the binding supplies.
			return m_internalCommand.CanExecute(parameter);
		}

		public void Execute(object parameter) {
			m_internalCommand.Execute(parameter);
		}
	}
}
