using System;
using System.Windows.Input;

namespace SellaVia.WPF.Controlls
{
    /// <summary>
    /// Command that runs a delegate. Without a predicate it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        /// <summary>
        /// Creates a command that can always execute.
        /// </summary>
        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Creates a command whose availability <paramref name="canExecute"/> decides.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="execute"/> is null.</exception>
        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            this.m_execute = execute;
            this.m_canExecute = canExecute;
        }

        /// <summary>
        /// Follows <see cref="CommandManager.RequerySuggested"/>, so bound controls ask again
        /// whenever WPF re-evaluates its commands (focus, input).
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// The predicate's answer, or true when there is none.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return this.m_canExecute == null || this.m_canExecute(parameter);
        }

        /// <summary>
        /// Runs the delegate with the parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            this.m_execute(parameter);
        }
    }
}
