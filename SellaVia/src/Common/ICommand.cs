using System;

namespace SellaVia.Common
{
    /// <summary>
    /// Framework command with an untyped parameter (independent of WPF).
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Raised when the result of <see cref="CanExecute"/> may have changed.
        /// </summary>
        event EventHandler CanExecuteChanged;

        /// <summary>
        /// Whether the command can run with the given parameter.
        /// </summary>
        bool CanExecute(object parameter);

        /// <summary>
        /// Runs the command.
        /// </summary>
        void Execute(object parameter);
    }
}
